/*
 * Reads a binary protobuf toolpath with protobuf-net and flattens it, layer by layer and segment
 * by segment, into one Data3DP row per point in file order. The ProtoContract classes fix the wire
 * layout by their ProtoMember tag numbers, which must stay unchanged for existing files to read.
 * Besides returning the rows, the import sets Main3DP.CylDiaAutoActive and overwrites
 * Main3DP.CylDiaTube and ImportFormats.ExtruderWidth from layer heights. Read or format errors are
 * logged and rethrown to the caller.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.IO;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Environment;
using System.Windows.Forms;
using System.Drawing;

namespace RS_3DP
{
    /// <summary>
    /// Used for both a point's position and its orientation; an all-zero orientation counts as none
    /// during import.
    /// </summary>
    [ProtoContract]
    public class Vector3D
    {
        [ProtoMember(1)]
        public double X { get; set; }

        [ProtoMember(2)]
        public double Y { get; set; }

        [ProtoMember(3)]
        public double Z { get; set; }
    }

    [ProtoContract]
    public class FanData
    {
        [ProtoMember(1)]
        public int Num { get; set; }

        [ProtoMember(2)]
        public int Speed { get; set; }
    }

    [ProtoContract]
    public class EventData
    {
        [ProtoMember(1)]
        public int Num { get; set; }

        [ProtoMember(2)]
        public int Speed { get; set; }
    }


    [ProtoContract]
    public class Parameters
    {
        [ProtoMember(1)]
        public double layerHeight { get; set; }
    }

    [ProtoContract]
    public class Point
    {
        [ProtoMember(1)]
        public Vector3D Position { get; set; }

        [ProtoMember(2)]
        public Vector3D Orientation { get; set; }

        [ProtoMember(3)]
        public double[] externalAxes { get; set; }

        [ProtoMember(4)]
        public double Deposition { get; set; }

        [ProtoMember(5)]
        public double Speed { get; set; }

        /// <summary>
        /// Get-only with an initializer: protobuf-net adds decoded items into this existing list
        /// instead of assigning a new one.
        /// </summary>
        [ProtoMember(6)]
        public List<FanData> Fans { get; } = new List<FanData>();

        [ProtoMember(7)]
        public List<EventData> userEvents { get; } = new List<EventData>();
    }

    [ProtoContract]
    public class PathSegment
    {
        [ProtoMember(1)]
        public bool processOn { get; set; }

        /// <summary>
        /// Tag 3 although declared before Points (tag 2); protobuf-net matches fields by tag, not
        /// by declaration order.
        /// </summary>
        [ProtoMember(3)]
        public Parameters Parameters { get; set; }

        [ProtoMember(2)]
        public List<Point> Points { get; } = new List<Point>();
    }

    [ProtoContract]
    public class Layer
    {
        [ProtoMember(1)]
        public List<PathSegment> pathSegments { get; } = new List<PathSegment>();

        [ProtoMember(2)]
        public double layerHeight { get; set; }

        [ProtoMember(3)]
        public double layerLength { get; set; }
    }

    [ProtoContract]
    public class ToolPath
    {
        [ProtoMember(1)]
        public List<Layer> Layers { get; } = new List<Layer>();
    }

    class ImportAdaOne
    {
        /// <summary>
        /// Returns every point of the file as a Data3DP. CylDiaAutoActive is set before the file is
        /// opened, so it stays true even when the read fails.
        /// </summary>
        public static List<Data3DP> AdaOneData3DP(string strFileName)
        {
            Main3DP.CylDiaAutoActive = true;

            // Initialize a list to hold all the data points
            List<Data3DP> arrAdaOnefileValues = new List<Data3DP>();

            try
            {
                using (var file = File.OpenRead(strFileName))
                {
                    ToolPath path = Serializer.Deserialize<ToolPath>(file);

                    // Iterate through the structure and populate the arrAdaOnefileValues list

                    bool firstProcessed = false;

                    // Layer numbers in the output are 1-based: index 0 becomes Layer 1. Segments
                    // are not kept as objects; their start and end survive only in each row's
                    // Process value.
                    for (int i = 0; i < path.Layers.Count; i++)
                    {
                        for (int j = 0; j < path.Layers[i].pathSegments.Count; j++)
                        {
                            for (int k = 0; k < path.Layers[i].pathSegments[j].Points.Count; k++)
                            {
                                var point = path.Layers[i].pathSegments[j].Points[k];

                                // Create a Data3DP object for each point
                                var data = new Data3DP
                                {
                                    Layer = i + 1, // Layer number
                                    LayerHeight = path.Layers[i].layerHeight,
                                    X = point.Position.X,
                                    Y = point.Position.Y,
                                    Z = point.Position.Z,
                                    RX = point.Orientation.X,
                                    RY = point.Orientation.Y,
                                    RZ = point.Orientation.Z

                                };
                                // Overwritten for every point, so after the import both hold the
                                // layer height of the last point read; with layers at 0.4 and then
                                // 0.6, both end at 0.6.
                                Main3DP.CylDiaTube = (Decimal)data.LayerHeight;
                                ImportFormats.ExtruderWidth = (Decimal)data.LayerHeight;

                                // Only a nonzero component sets OrientVector; an all-zero
                                // orientation leaves the Data3DP default.
                                if (point.Orientation.X != 0 || point.Orientation.Y != 0 || point.Orientation.Z != 0)
                                {
                                    data.OrientVector = true;
                                }

                                // Axes are copied only when the point carries them; otherwise
                                // ExtAxesGcode keeps its default.
                                if (point.externalAxes != null)
                                {
                                    data.ExtAxesGcode = point.externalAxes;
                                }

                                // Determine if it's the first or last in the path
                                if (k == 0)
                                {
                                    // The first point resets the flag and is marked 1 only when
                                    // its segment has process on; otherwise its Process stays at
                                    // the Data3DP default. A one-point segment takes only this
                                    // branch, so it is never marked 2.
                                    firstProcessed = false;
                                    if ((path.Layers[i].pathSegments[j].processOn))
                                    {
                                        data.Process = 1;
                                        firstProcessed = true;
                                    }
                                }
                                else if ((k == path.Layers[i].pathSegments[j].Points.Count - 1) && firstProcessed)
                                {
                                    // The end marker is set only for segments that started with
                                    // process on: a four-point process-on segment gives 1, 0, 0,
                                    // 2, and a process-off one gives default, 0, 0, 0.
                                    data.Process = 2; // Last
                                }
                                else
                                {
                                    data.Process = 0; // Neither first nor last
                                }

                                // Deposition is copied straight into ExtrusionLength and Speed
                                // unchanged, with no unit conversion here.
                                data.ExtrusionLength = point.Deposition;
                                data.Speed = point.Speed;

                                arrAdaOnefileValues.Add(data);
                            }
                        }
                    }

                }

                return arrAdaOnefileValues;
            }

            catch (Exception e)
            {
                // A point without Position or Orientation data also ends up here, because reading
                // its components throws; the exception is logged at Error severity, followed by a
                // second plain entry.
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                Logger.AddMessage(new LogMessage("arrAdaOnefileValues"));
                // a file read partway is no toolpath: the caller gets the failure, not the points read so far
                throw;
            }

        }
    }
}
