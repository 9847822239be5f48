/*
 * Filters, reshapes, measures and previews lists of Data3DP points, scaling their X, Y and Z by
 * 1/1000 into Vector3 positions (VecPos) before most geometry. Each list method but LayerLength
 * returns a new list, several of them built from clones, so they can be chained; LayerLength edits
 * the items it is given. PointCalc turns a point into a frame using the shared CtrlOrientation and
 * GlobalData.YZvector. The preview methods draw such frames and tube meshes and keep each
 * temporary graphic in TempFramesList or TempTubesList until ClearTempFrames or ClearTempTube
 * deletes it. Other methods read speed, zone and RAPID values from the active station's
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.Math;
using System.Linq;
using RobApi = global::RobotStudio.Services.RobApi;
using RobSer = global::RobotStudio.Services.Rapid;

namespace RS_3DP
{
    class ImportTools
    {
        /// <summary>
        /// Holds one of the FileType values declared below; nothing in this class reads or writes
        /// it.
        /// </summary>
        public static FileType ActFileType;
        /// <summary>
        /// Angles that PointCalc applies as a final turn to every frame: z first, then y, then x,
        /// each about the frame's own axis through the point. A zero vector leaves frames
        /// unchanged.
        /// </summary>
        public static Vector3 CtrlOrientation;
        public static bool FullSimSpeed_RS;
        /// <summary>
        /// True while the current local time is at or before dateExpire. The exact moment of
        /// dateExpire still passes, because Compare returns 0 then.
        /// </summary>
        public static bool CheckDate(DateTime dateExpire)
        {
            bool isOK = false;
            var currentDate = DateTime.Now;
            if (DateTime.Compare(currentDate, dateExpire) <= 0)
            {
                isOK = true;
            }
            return isOK;
        }
        /// <summary>
        /// Toggles Simulator.FullSpeed. While a simulation runs, the change is made between a pause
        /// and a resume; otherwise it is set directly. The button's help text and image are then
        /// switched to describe the other speed, the one a further click would select.
        /// </summary>
        public static void SimulationSpeed()
        {
            if (Simulator.FullSpeed)
            {
                if (Simulator.State == SimulationState.Started) // RUNNING
                {
                    Simulator.PauseAsync();
                    Simulator.FullSpeed = false;
                    Simulator.ResumeAsync();
                }
                else
                {
                    Simulator.FullSpeed = false;
                }
                RS_3DP.SimFullSpeedBtn.HelpText = "Change to Maximum Simulation Speed.";
                RS_3DP.SimFullSpeedBtn.Image = Properties.Resources.SimulationNormalSpeed;
            }
            else
            {
                if (Simulator.State == SimulationState.Started) // RUNNING
                {
                    Simulator.PauseAsync();
                    Simulator.FullSpeed = true;
                    Simulator.ResumeAsync();
                }
                else
                {
                    Simulator.FullSpeed = true;
                }
                RS_3DP.SimFullSpeedBtn.HelpText = "Change to Normal Simulation Speed.";
                RS_3DP.SimFullSpeedBtn.Image = Properties.Resources.SimulationFullSpeed;
            }
        }
        /// <summary>
        /// Divides each coordinate by 1000, so point values are treated as millimetres and the
        /// result as metres. Example: (1500, 0, 250) gives (1.5, 0, 0.25). Every distance computed
        /// from VecPos results is therefore in metres.
        /// </summary>
        public static Vector3 VecPos(double dblXpos, double dblYpos, double dblZpos)
        {
            Vector3 vecPos = new Vector3
            {
                x = dblXpos / 1000,
                y = dblYpos / 1000,
                z = dblZpos / 1000
            };
            return vecPos;
        }
        /// <summary>
        /// Builds the frame of one point at vecPos. When aligned targets data is not valid and
        /// OrientVector is set, (dblRX, dblRY, dblRZ) is a direction used as the frame's z axis;
        /// otherwise the three values are Euler ZYX angles. Either way the frame is then turned by
        /// CtrlOrientation. The method reads and writes GlobalData.YZvector, so the order of
        /// consecutive calls affects their results. On an exception it logs and returns the matrix
        /// built so far.
        /// </summary>
        public static Matrix4 PointCalc(Vector3 vecPos, double dblRX, double dblRY, double dblRZ, bool OrientVector)
        {
            Matrix4 matPoint = new Matrix4();
            Vector3 eulerOri = new Vector3(0, 0, 0);
            
            try
            {
                matPoint.Translation = vecPos;
                // Starts from the identity orientation, which is also what a zero direction vector
                // leaves in place.
                matPoint.EulerZYX = eulerOri;
                // The direction branch runs only without valid aligned targets. With them, or with
                // OrientVector false, the values go to the Euler branch below.
                if (!ExternalAxisTools.AlignedTargetsData.Valid & OrientVector)
                {
                    if (dblRX != 0 || dblRY != 0 || dblRZ != 0) //to avoid divide by zero when normalize
                    {
                        // A direction of (±1, 0, z) or (0, ±1, z) gets its zero component nudged
                        // to 0.00001. For (1, 0, 0) this matters: the cross product with the X
                        // reference below would otherwise be the zero vector, which gives no
                        // usable axis.
                        if ((Math.Abs(dblRX) == 1 & Math.Abs(dblRY) == 0) |
                           (Math.Abs(dblRY) == 1 & Math.Abs(dblRX) == 0))
                        {
                            if (Math.Abs(dblRX) == 1)
                            {
                                dblRY = 0.00001;
                            }
                            else
                            {
                                dblRX = 0.00001;
                            }
                        }
                        Vector3 dirtVector = new Vector3(dblRX, dblRY, dblRZ);
                        dirtVector.Normalize();
                        Vector3 refVecDefault = Vector3.XVector;

                        // The y axis is direction × X. Written out, (dx, dy, dz) × (1, 0, 0) = (0,
                        // dz, -dy), so its x part is always 0, and its y part is 0 exactly when
                        // the direction lies in the XY plane; the axis is then ±Z.
                        Vector3 refVectorAux = dirtVector.Cross(refVecDefault);
                        refVectorAux.Normalize();
                        // For such in-plane directions the sign of the ±Z axis is taken from the
                        // value the previous call stored, so neighbouring frames stay on the same
                        // side. Example: direction (0, 1, 0) gives (0, 0, -1); if YZvector was
                        // positive, z becomes 1. A stored 0 keeps the computed sign.
                        if (refVectorAux.x == 0 & refVectorAux.y == 0
                            & GlobalData.YZvector != 0)
                        {
                            if (GlobalData.YZvector > 0)
                            {
                                refVectorAux.z = 1;
                            }
                            else
                            {
                                refVectorAux.z = -1;
                            }
                        }
                        // Stores this frame's y-axis z part for the next call, so calls made in
                        // path order see each other's choice.
                        GlobalData.YZvector = refVectorAux.z;
                        // The x axis completes the set as y × direction, normalised again; the
                        // frame is built from these three axes and the position.
                        refVecDefault = refVectorAux.Cross(dirtVector);
                        refVecDefault.Normalize();

                        matPoint = new Matrix4(refVecDefault, refVectorAux, dirtVector, vecPos);
                    }
                }
                else
                {
                    // Here the three values are taken as Euler ZYX angles.
                    matPoint.EulerZYX = new Vector3(dblRX, dblRY, dblRZ);
                }
                //Orientation correction 
                Vector3 eulZYX = matPoint.UpperLeft.z;
                // Turns the frame by CtrlOrientation.z about its own z axis through the point. The
                // y and then the x axis are re-read after each turn, so the order z, y, x changes
                // the result.
                matPoint.Rotate(vecPos, eulZYX, CtrlOrientation.z);
                eulZYX = matPoint.UpperLeft.y;
                matPoint.Rotate(vecPos, eulZYX, CtrlOrientation.y);
                eulZYX = matPoint.UpperLeft.x;
                matPoint.Rotate(vecPos, eulZYX, CtrlOrientation.x);

                return matPoint;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                Logger.AddMessage(new LogMessage("Calculate Orientation failed"));
                return matPoint;
            }
        }

        /// <summary>
        /// Drops points that lie almost on a straight line between their neighbours. For each
        /// middle point it fits a circle through the last kept point, the middle point and the next
        /// point. When the radius is above dblMaxRadius or returned as 0, and the middle point's
        /// Process is 0, the middle point is skipped, unless DistanceFilterMaxDist is non-zero and
        /// the gap to the last kept point has reached it (compared in metres, as VecPos gives). The
        /// first and last points are always kept, and items are added uncloned.
        /// </summary>
        public static List<Data3DP> LinearFilter(List<Data3DP> list3DPdata, double dblMaxRadius)
        {
            double dblRadius = 0;
            Vector3 OriginPos = new Vector3();
            Vector3 CenterPos = new Vector3(0);

            Vector3 nextPos = new Vector3(0);
            List<Data3DP> listPrintData = new List<Data3DP>();
            Vector3 FinalPos;
            FinalPos = new Vector3(0);

            bool countPoints = false;

            for (int i = 0; i < list3DPdata.Count; i++)
            {
                // FinalPos is the last kept position, OriginPos the candidate middle point (the
                // item at i - 1), and nextPos the point at i.
                Data3DP currentData = list3DPdata[i];
                if (i == 0)
                {
                    FinalPos = VecPos(currentData.X, currentData.Y, currentData.Z);
                    listPrintData.Add(currentData);
                }
                else
                {
                    // The second point only becomes the first candidate; nothing is tested until a
                    // third point exists.
                    if (!countPoints)
                    {
                        OriginPos = VecPos(currentData.X, currentData.Y, currentData.Z);
                        countPoints = true;
                    }
                    else
                    {
                        nextPos = VecPos(currentData.X, currentData.Y, currentData.Z);

                        MathFunctions.ThreePointCircle(FinalPos, OriginPos, nextPos, out dblRadius, out CenterPos, out var _);
                        var data3DP = list3DPdata[i - 1];
                        var distance = Math.Abs(OriginPos.Distance(FinalPos));
                        bool skipPoint = false;
                        // Example: three points on one line give a very large or zero radius, so
                        // the middle one is dropped when its Process is 0. Points with any other
                        // Process are kept, so process changes survive the filter.
                        if ((dblRadius > dblMaxRadius  || dblRadius == 0) && data3DP.Process == 0)
                        {
                            if (Main3DP.PathTuneSettings.DistanceFilterMaxDist == 0 || Math.Abs(OriginPos.Distance(FinalPos)) < Main3DP.PathTuneSettings.DistanceFilterMaxDist)
                            {
                                // Skipping leaves FinalPos where it was, so the next circle again
                                // starts from the same kept point and the gap to it keeps growing
                                // until DistanceFilterMaxDist stops the skipping.
                                OriginPos = nextPos;
                                countPoints = true;
                                skipPoint = true;
                            }
                        }
                        if (!skipPoint)
                        {
                            // The candidate is kept and the window slides one point: the candidate
                            // becomes the last kept position.
                            listPrintData.Add(data3DP);
                            FinalPos = OriginPos;
                            OriginPos = nextPos;
                            countPoints = true;
                        }
                    }
                    // The last input point is added unconditionally, after the decision on the
                    // point before it; a two-point list reaches here at i = 1.
                    if (i == list3DPdata.Count - 1)
                    {
                        listPrintData.Add(currentData);
                    }
                }
            }
            return listPrintData;
        }

        /// <summary>
        /// Thins the path so that kept points are at least dblDistance apart, in metres as VecPos
        /// gives. Points with Process above 0 are always kept. A too-close Process 0 point is
        /// dropped, but first hands its fan and user event settings to the last kept point, so
        /// those events are not lost.
        /// </summary>
        public static List<Data3DP> DistanceFilter(List<Data3DP> list3DPdata, double dblDistance)
        {
            List<Data3DP> listPrintData = new List<Data3DP>();
            Vector3 FinalPos;
            FinalPos = new Vector3(0);
            Vector3 NextPos;
            NextPos = new Vector3(0);
            Data3DP Data3DP = new Data3DP();

            for (int i = 0; i < list3DPdata.Count; i++)

            {
                // Each item is cloned, so the merging below edits only these clones and never the
                // input items.
                Data3DP = Data3DP.Clone(list3DPdata[i]);

                if (i == 0)
                {
                    FinalPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    listPrintData.Add(Data3DP);
                }
                else
                {
                    NextPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    // Distance is measured from the last kept point, not from the previous input
                    // point, so a run of tiny steps is thinned until the straight-line gap reaches
                    // dblDistance.
                    if (DistanceDiff(FinalPos, NextPos, dblDistance))
                    {
                        listPrintData.Add(Data3DP);
                        FinalPos = NextPos;
                    }
                    else
                    {
                        // A too-close point with a process change is kept anyway. The kept point
                        // before it is then removed if its Process is 0, so the process point
                        // takes the place of the nearby ordinary point. The first point is always
                        // in the list, so Count - 2 is at least 0 here.
                        if (Data3DP.Process > 0)
                        {
                            listPrintData.Add(Data3DP);
                            FinalPos = NextPos;
                            Data3DP = listPrintData[listPrintData.Count - 2];
                            if (Data3DP.Process == 0)
                            {
                                listPrintData.Remove(Data3DP);
                            }
                        }
                        else
                        {
                            // When the dropped point has FanNo[0] set and the last kept point does
                            // too, each fan the kept point has on but the dropped point lacks is
                            // first copied, with its speed, into the dropped point's arrays. The
                            // kept point then takes those arrays; if it had no FanNo[0], it simply
                            // takes the dropped point's fan settings.
                            if (Data3DP.FanNo[0])
                            {
                                var data3DPprev = listPrintData[listPrintData.Count - 1];
                                if (data3DPprev.FanNo[0])
                                {
                                    for (int fanNoInd = 0; fanNoInd < Data3DP.FanNo.Length; fanNoInd++)
                                    {
                                        if (data3DPprev.FanNo[fanNoInd] & !Data3DP.FanNo[fanNoInd])
                                        {
                                            Data3DP.FanNo[fanNoInd] = data3DPprev.FanNo[fanNoInd];
                                            Data3DP.FanSpeed[fanNoInd] = data3DPprev.FanSpeed[fanNoInd];
                                        }
                                    }
                                }
                                data3DPprev.FanNo = Data3DP.FanNo;
                                data3DPprev.FanSpeed = Data3DP.FanSpeed;
                            }
                            // A user event of the dropped point moves to the last kept point only
                            // if that point has none, so an event already there wins.
                            if (Data3DP.UserEvent > 0)
                            {
                                var data3DPprev = listPrintData[listPrintData.Count - 1];
                                if (data3DPprev.UserEvent == 0)
                                {
                                    data3DPprev.UserEvent = Data3DP.UserEvent;
                                }
                            }
                        }
                    }
                }
            }
            return listPrintData;
        }

        /// <summary>
        /// Removes short process breaks. For every Process 2 point it scans forward; if a Process 1
        /// point appears before any point at least minDistanceProcessOffOn away (straight line from
        /// the Process 2 point, in metres), both points become Process 0 and the break disappears.
        /// Example: Process 2 at x = 10 mm, a move at 10.2 and Process 1 at 10.4 with a minimum of
        /// 0.001: both distances stay under 1 mm, so both points turn to 0. Works on clones; on an
        /// exception it logs and returns the list as built so far.
        /// </summary>
        public static List<Data3DP> DistanceProcessOffOnFilter(List<Data3DP> list3DPdata, double minDistanceProcessOffOn)
        {
            List<Data3DP> listPrintDataTrimmed = new List<Data3DP>();
            try
            {
                for (int i = 0; i < list3DPdata.Count; i++)
                {
                    var data3DP = Data3DP.Clone(list3DPdata[i]);
                    listPrintDataTrimmed.Add(data3DP);
                }

                for (int i = 0; i < listPrintDataTrimmed.Count; i++)
                {
                    var Data3DP = listPrintDataTrimmed[i];
                    if (Data3DP.Process == 2)
                    {
                        var OriginPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                        // The scan starts at the Process 2 point itself, which is 0 away. With a
                        // minimum of 0 or less that already ends the scan, so nothing is merged.
                        for (int k = i; k < listPrintDataTrimmed.Count; k++)
                        {
                            var nextData = listPrintDataTrimmed[k];
                            var NextPos = VecPos(nextData.X, nextData.Y, nextData.Z);
                            if (DistanceDiff(OriginPos, NextPos, minDistanceProcessOffOn))
                            {
                                break;
                            }
                            else
                            {
                                if (nextData.Process == 1)
                                {
                                    Data3DP.Process = 0;
                                    nextData.Process = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
                return listPrintDataTrimmed;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return listPrintDataTrimmed;
            }
        }

        /// <summary>
        /// After a closed printed loop, adds a wipe: Process 3 points that retrace the start of the
        /// loop for WipeDist. The list is walked from the end backwards, so points inserted after
        /// index i never shift the indices still to visit. Without WipeAll only the last Process 2
        /// point in the list is looked at. On an exception it logs and returns the list as built so
        /// far.
        /// </summary>
        public static List<Data3DP> WipeFwd(List<Data3DP> list3DPdata, Data3DPpathTune pathTune)
        {
            List<Data3DP> list3DPpath = new List<Data3DP>();
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                var data3DP = Data3DP.Clone(list3DPdata[i]);
                list3DPpath.Add(data3DP);
            }

            // A zero or negative WipeDist returns the plain clone. The factor 1000 puts WipeDist
            // in the units of the raw X, Y, Z used for distances in this method (VecPos elsewhere
            // divides those by 1000).
            var wipedist = pathTune.WipeDist;
            if (wipedist <= 0)
            {
                return list3DPpath;
            }
            else
            {
                wipedist = wipedist * 1000;
            }

            try
            {
                // prev holds the point after the current Process 2 point; the last item is its
                // starting value.
                var prev = Data3DP.Clone(list3DPpath[list3DPpath.Count - 1]);
                for (int i = list3DPpath.Count - 1; i >= 1; i--)
                {
                    bool lastmove = false;
                    var Data3DP = list3DPpath[i];
                    if (Data3DP.Process == 2)
                    {
                        // While the wipe is built, the Process 2 point takes the layer of the
                        // point before it. oldLayer is restored at the wipe end or when a walk
                        // stops.
                        var oldLayer = Data3DP.Layer;
                        Data3DP.Layer = list3DPpath[i - 1].Layer;
                        double zadd = 0;
                        // When the point after the Process 2 point lies straight above it (same X
                        // and Y, higher Z) and is not Process 1, that lift is treated as the last
                        // move: it is removed later and re-added at the wipe end, raised by the
                        // same zadd. Example: off point at Z 20 and the next point at Z 25 with
                        // the same X, Y gives zadd = 5.
                        if (i < list3DPpath.Count - 1)
                        {
                            prev = Data3DP.Clone(list3DPpath[i + 1]);
                            if (Data3DP.X == prev.X & Data3DP.Y == prev.Y & prev.Z > Data3DP.Z & prev.Process != 1)
                            {
                                lastmove = true;
                                zadd = prev.Z - Data3DP.Z;
                            }
                        }
                        // Walks back for the loop start. Only a candidate (Process 1, a lower
                        // layer, or index 0) at exactly the off point's coordinates triggers the
                        // wipe; candidates elsewhere are passed over and the walk goes on.
                        for (int k = i - 1; k >= 0; k--)
                        {
                            var dataprev = Data3DP.Clone(list3DPpath[k]);
                            if ((dataprev.Process == 1) || (dataprev.Layer < oldLayer) || (k == 0))
                            {
                                if (dataprev.X == Data3DP.X && dataprev.Y == Data3DP.Y && dataprev.Z == Data3DP.Z)
                                {
                                    // Index i + 1 is still the lift found above, because nothing
                                    // has been inserted yet.
                                    if (lastmove) { list3DPpath.RemoveAt(i + 1); }
                                    int insertCount = 0;
                                    Matrix4 matRotStart = new Matrix4();
                                    Matrix4 matRotLast = new Matrix4();
                                    // With WipeZoffset, a lifted copy of the off point is inserted
                                    // right after it as Process 3, so the nozzle first moves away.
                                    // The frame is built at the off point from the point before it
                                    // and a point 1 unit above, then shifted WipeZoffset * 1000
                                    // along its local z. When both points share X and Y, no copy
                                    // is added.
                                    if (pathTune.WipeZoffset > 0)
                                    {
                                        Data3DP data0 = Data3DP.Clone(list3DPpath[i]);
                                        Vector3 dataLastpos = new Vector3(data0.X, data0.Y, data0.Z);
                                        Data3DP data1 = Data3DP.Clone(list3DPpath[i - 1]);
                                        Vector3 dataStartpos = new Vector3(data1.X, data1.Y, data1.Z);

                                        if (dataLastpos.x != dataStartpos.x || dataLastpos.y != dataStartpos.y)
                                        {
                                            var dataTemppos = dataLastpos;
                                            dataTemppos.z = dataTemppos.z + 1;
                                            matRotStart = Matrix4.FromTwoPointXZ(dataLastpos, dataStartpos, dataTemppos);
                                            matRotLast = matRotStart;
                                            // Move away from start position
                                            matRotStart.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);
                                            data0.X = matRotStart.Translation.x;
                                            data0.Y = matRotStart.Translation.y;
                                            data0.Z = matRotStart.Translation.z;
                                            data0.Process = 3;
                                            data0.Layer = list3DPpath[i - 1].Layer;
                                            data0.UserEvent = 0;
                                            list3DPpath.Insert(i + 1, data0);
                                            insertCount++;
                                        }
                                    }


                                    // len is the path length walked so far from the loop start,
                                    // and wpd the length up to the last point actually inserted.
                                    // posnow starts at the loop start, which equals the off
                                    // point's position.
                                    double len = 0;
                                    double wpd = 0;
                                    Vector3 posnow = new Vector3(dataprev.X, dataprev.Y, dataprev.Z);

                                    Matrix4 matRot = new Matrix4();

                                    // Retraces the points after the loop start. Each is cloned,
                                    // gets the off point's axes, extrusion, layer, layer length
                                    // and speed, loses its user event and BwdExtruder, and becomes
                                    // Process 3. The walk stops at a repeated position or at any
                                    // point whose Process is not 0.
                                    for (int j = k + 1; j < list3DPpath.Count; j++)
                                    {
                                        var datat0 = Data3DP.Clone(list3DPpath[j]);
                                        Vector3 posnxt = new Vector3(datat0.X, datat0.Y, datat0.Z);

                                        if (posnow == posnxt)
                                        {
                                            Data3DP.Layer = oldLayer;
                                            break;
                                        }
                                        len += Math.Abs(posnow.Distance(posnxt));
                                        datat0.BwdExtruder = false;
                                        datat0.ExtAxes = Data3DP.ExtAxes;
                                        datat0.ExtrusionLength = Data3DP.ExtrusionLength;
                                        datat0.Layer = Data3DP.Layer;
                                        datat0.LayerLength = Data3DP.LayerLength;
                                        datat0.UserEvent = 0;
                                        if (datat0.Process == 0)
                                        {
                                            datat0.Process = 3;
                                        }
                                        else
                                        {
                                            Data3DP.Layer = oldLayer;
                                            break;
                                        }

                                        datat0.Speed = Data3DP.Speed;

                                        var dataTemppos = posnxt;
                                        // Each wipe point is lifted by WipeZoffset using a frame
                                        // built from it, the previous position and a point 1 unit
                                        // above. matRot is kept so the final point can be lifted
                                        // the same way.
                                        if (pathTune.WipeZoffset > 0 && posnow != posnxt)
                                        {
                                            dataTemppos = posnxt;
                                            dataTemppos.z = dataTemppos.z + 1;
                                            matRot = Matrix4.FromTwoPointXZ(posnxt, posnow, dataTemppos);
                                            matRot.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);
                                            datat0.X = matRot.Translation.x;
                                            datat0.Y = matRot.Translation.y;
                                            datat0.Z = matRot.Translation.z;
                                        }

                                        Vector3 posstart = new Vector3(Data3DP.X, Data3DP.Y, Data3DP.Z);
                                        // A whole point is inserted while the walked length stays
                                        // within the wipe and at least DistanceFilterMinDist *
                                        // 1000 of the wipe remains after it, or when the distance
                                        // filter is off. insertCount keeps the inserted points in
                                        // order after the off point and its lifted copy.
                                        if (len > 0 && len <= wipedist)
                                        {
                                            if (wipedist - len >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 || (!Main3DP.PathTuneSettings.DistanceFilter && datat0.Process == 3)) //RSS-578
                                            {
                                                list3DPpath.Insert(i + insertCount + 1, datat0);
                                                insertCount++;
                                                posnow = posnxt;
                                                wpd = len;
                                                matRotStart = matRot;
                                                continue;
                                            }
                                        }
                                        // Otherwise the wipe ends inside the current segment, at
                                        // remDist = wipedist - wpd from posnow toward posnxt.
                                        // Example: WipeDist 0.005 gives 5; with segments of 3
                                        // along X, the first point (len 3) is inserted, the second
                                        // gives len 6 > 5, so the end lands 2 past the first
                                        // point.
                                        if (wipedist - wpd >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 || (!Main3DP.PathTuneSettings.DistanceFilter && datat0.Process == 3))//RSS-578
                                        {
                                            var remDist = wipedist - wpd;
                                            var delta = posnxt - posnow;
                                            Vector3 pos = posnow + delta.Normalized() * remDist;

                                            datat0.X = pos.x;
                                            datat0.Y = pos.y;
                                            datat0.Z = pos.z; // final pos
                                            // The end point is lifted with the frame of the last
                                            // inserted wipe point, moved to the end position.
                                            if (pathTune.WipeZoffset > 0)
                                            {
                                                dataTemppos = pos;
                                                dataTemppos.z = dataTemppos.z + 1;
                                                matRotStart.Translation = pos;
                                                matRotStart.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);
                                                datat0.X = matRotStart.Translation.x;
                                                datat0.Y = matRotStart.Translation.y;
                                                datat0.Z = matRotStart.Translation.z;
                                            }

                                            // Without a lift the end point takes back the off
                                            // point's old layer; with one, the re-added lift point
                                            // below carries that layer instead.
                                            if (zadd == 0)
                                            {
                                                datat0.Layer = oldLayer;
                                            }
                                            list3DPpath.Insert(i + insertCount + 1, datat0);
                                            insertCount++;

                                            // Re-adds the removed lift as a Process 0 point zadd
                                            // above the wipe end, with the fan and user event data
                                            // of the removed point.
                                            if (zadd > 0)
                                            {
                                                Data3DP data3DPcol = Data3DP.Clone(datat0);
                                                data3DPcol.Process = 0;
                                                data3DPcol.Z = data3DPcol.Z + zadd;
                                                data3DPcol.Layer = oldLayer;

                                                data3DPcol.FanNo = prev.FanNo;
                                                data3DPcol.FanSpeed = prev.FanSpeed;
                                                data3DPcol.UserEvent = prev.UserEvent;

                                                list3DPpath.Insert(i + insertCount + 1, data3DPcol);
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            // The rest of the wipe is too short for another point,
                                            // so only the lift, if any, is re-added, above this
                                            // candidate's position.
                                            if (zadd > 0)
                                            {
                                                Data3DP data3DPcol = Data3DP.Clone(datat0);
                                                data3DPcol.Process = 0;
                                                data3DPcol.Z = data3DPcol.Z + zadd;
                                                data3DPcol.Layer = oldLayer;

                                                data3DPcol.FanNo = prev.FanNo;
                                                data3DPcol.FanSpeed = prev.FanSpeed;
                                                data3DPcol.UserEvent = prev.UserEvent;

                                                list3DPpath.Insert(i + insertCount + 1, data3DPcol);
                                            }
                                            break;
                                        }
                                    }
                                    // Ends the search for the loop start once a matching one has
                                    // been handled.
                                    break;
                                }
                            }
                        }
                        // Without WipeAll the loop stops after the first Process 2 point met from
                        // the end, whether or not it got a wipe.
                        if (!pathTune.WipeAll)
                        {
                            break;
                        }
                    }
                }
                return list3DPpath;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return list3DPpath;
            }
        }
        /// <summary>
        /// Like WipeFwd, but the wipe runs backwards over the path just printed: from each Process
        /// 2 point it walks to earlier Process 0 points and inserts Process 3 copies after the off
        /// point until WipeDist (scaled by 1000) is covered. No closed loop is needed. The lift
        /// handling, the WipeZoffset lift and the backward walk over the list work as in WipeFwd.
        /// </summary>
        public static List<Data3DP> WipeBwd(List<Data3DP> list3DPdata, Data3DPpathTune pathTune)
        {
            List<Data3DP> list3DPpath = new List<Data3DP>();
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                var data3DP = Data3DP.Clone(list3DPdata[i]);
                list3DPpath.Add(data3DP);
            }

            var wipedist = pathTune.WipeDist;
            if (wipedist <= 0) { return list3DPpath; } else { wipedist = wipedist * 1000; }

            try
            {
                // prev starts as the last item and is replaced by the point after the current one
                // whenever such a point exists.
                var prev = Data3DP.Clone(list3DPpath[list3DPpath.Count - 1]);
                for (int i = list3DPpath.Count - 1; i >= 1; i--)
                {
                    var Data3DP = list3DPpath[i];
                    if (Data3DP.Process == 2)
                    {
                        var oldLayer = Data3DP.Layer;
                        Data3DP.Layer = list3DPpath[i - 1].Layer;
                        if (i < list3DPpath.Count - 1)
                        {
                            prev = Data3DP.Clone(list3DPpath[i + 1]);
                        }
                        double zadd = 0;
                        // A vertical lift right after the off point is removed here and re-added,
                        // raised by zadd, at the wipe end.
                        if (Data3DP.X == prev.X & Data3DP.Y == prev.Y & prev.Z > Data3DP.Z & i < list3DPpath.Count - 1 & prev.Process != 1)
                        {
                            list3DPpath.RemoveAt(i + 1);
                            zadd = prev.Z - Data3DP.Z;
                        }
                        int insertCount = 0;
                        Matrix4 matRotStart = new Matrix4();
                        Matrix4 matRotLast = new Matrix4();
                        // With WipeZoffset, a lifted Process 3 copy of the off point, built from a
                        // frame toward the point before it, goes right after the off point.
                        if (pathTune.WipeZoffset > 0) // FIX WIPE Z GAP
                        {
                            Vector3 dataelponto = new Vector3(Data3DP.X, Data3DP.Y, Data3DP.Z);
                            Data3DP data0 = Data3DP.Clone(list3DPpath[i - 1]);
                            Vector3 dataelpontoseguinte = new Vector3(data0.X, data0.Y, data0.Z);
                            Data3DP data1ponto = Data3DP.Clone(Data3DP);
                            if (dataelponto.x != dataelpontoseguinte.x || dataelponto.y != dataelpontoseguinte.y)
                            {
                                var dataTemppos = dataelponto;
                                dataTemppos.z = dataTemppos.z + 1;
                                matRotStart = Matrix4.FromTwoPointXZ(dataelponto, dataelpontoseguinte, dataTemppos);
                                matRotLast = matRotStart;
                                // Move away from start position
                                matRotStart.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);
                                data1ponto.X = matRotStart.Translation.x;
                                data1ponto.Y = matRotStart.Translation.y;
                                data1ponto.Z = matRotStart.Translation.z;
                                data1ponto.Process = 3;
                                data1ponto.UserEvent = 0;
                                list3DPpath.Insert(i + 1, data1ponto);
                                insertCount++;
                            }
                        }
                        // len sums the path walked back from the off point, and wpd the length up
                        // to the last inserted point. elptoseguinte is the position the next
                        // segment starts from; at first that is the off point itself.
                        double len = 0;
                        double wpd = 0;

                        Data3DP elptoseguinte = Data3DP.Clone(Data3DP);

                        Matrix4 matRot = new Matrix4();

                        // Index j only goes down and stays below i, so inserting after i never
                        // shifts the points still to be read.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            var datat0 = Data3DP.Clone(list3DPpath[j]);
                            Vector3 posnow = new Vector3(elptoseguinte.X, elptoseguinte.Y, elptoseguinte.Z);
                            Vector3 posStart = new Vector3(datat0.X, datat0.Y, datat0.Z);
                            if (posnow == posStart)
                            {
                                Data3DP.Layer = oldLayer;
                                break;
                            }
                            len += Math.Abs(posnow.Distance(posStart));

                            datat0.ExtrusionLength = Data3DP.ExtrusionLength;
                            // Only Process 0 points can be retraced; a point with a process ends
                            // the walk, as does a repeated position.
                            if (datat0.Process == 0)
                            {
                                datat0.Process = 3;
                            }
                            else
                            {
                                Data3DP.Layer = oldLayer;
                                break;
                            }
                            datat0.Speed = Data3DP.Speed;
                            if (pathTune.WipeZoffset > 0) // FIX WIPE Z GAP
                            {
                                if (posStart.x != posnow.x || posStart.y != posnow.y)
                                {
                                    var dataTemppos = posStart;
                                    dataTemppos.z = dataTemppos.z + 1;
                                    matRot = Matrix4.FromTwoPointXZ(posStart, posnow, dataTemppos);
                                    matRot.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);
                                    datat0.X = matRot.Translation.x;
                                    datat0.Y = matRot.Translation.y;
                                    datat0.Z = matRot.Translation.z;
                                }


                            }
                            // As in WipeFwd, a whole point is inserted while within the wipe and
                            // with at least DistanceFilterMinDist * 1000 left, or with the
                            // distance filter off. The next segment then starts from that
                            // original, unlifted point.
                            if (len > 0 && len <= wipedist)
                            {
                                if (wipedist - len >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 || !Main3DP.PathTuneSettings.DistanceFilter) //RSS-578
                                {
                                    if (datat0.Process == 3)
                                    {
                                        list3DPpath.Insert(i + insertCount + 1, datat0);
                                        insertCount++;
                                        wpd = len;
                                        matRotStart = matRot;
                                        elptoseguinte = Data3DP.Clone(list3DPpath[j]);
                                        continue;
                                    }
                                }
                            }
                            // Otherwise the wipe ends on the current segment, at wipedist - wpd
                            // from posnow toward posStart. Example: WipeDist 0.004 gives 4; with
                            // earlier points 3 apart, one whole point is inserted at 3, then the
                            // end lies 1 further back.
                            if (Math.Abs(wipedist - wpd) >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 || !Main3DP.PathTuneSettings.DistanceFilter) //RSS-578
                            {
                                if (datat0.Process == 3)
                                {
                                    var remDist = wipedist - wpd;
                                    var delta = posStart - posnow;
                                    Vector3 posini = posnow + delta.Normalized() * remDist;
                                    datat0.X = posini.x;
                                    datat0.Y = posini.y;
                                    datat0.Z = posini.z;
                                    if (pathTune.WipeZoffset > 0)
                                    {
                                        var dataTemppos = posini;
                                        dataTemppos.z = dataTemppos.z + 1;
                                        matRotStart.Translation = posini;
                                        matRotStart.TranslateLocal(0, 0, pathTune.WipeZoffset * 1000);

                                        datat0.X = matRotStart.Translation.x;
                                        datat0.Y = matRotStart.Translation.y;
                                        datat0.Z = matRotStart.Translation.z;
                                    }
                                    if (zadd == 0)
                                    {
                                        datat0.Layer = oldLayer;
                                    }
                                    datat0.UserEvent = 0;
                                    list3DPpath.Insert(i + insertCount + 1, datat0);
                                    insertCount++;

                                    if (zadd > 0)
                                    {
                                        Data3DP data3DPcol = Data3DP.Clone(datat0);
                                        data3DPcol.Process = 0;
                                        data3DPcol.Z = data3DPcol.Z + zadd;
                                        data3DPcol.Layer = oldLayer;

                                        data3DPcol.FanNo = prev.FanNo;
                                        data3DPcol.FanSpeed = prev.FanSpeed;
                                        data3DPcol.UserEvent = prev.UserEvent;
                                        list3DPpath.Insert(i + insertCount + 1, data3DPcol);
                                    }
                                    break;
                                }
                            }
                            // The leftover is too short for an end point; only a removed lift is
                            // re-added, and the walk stops.
                            if (zadd > 0)
                            {
                                Data3DP data3DPcol = Data3DP.Clone(datat0);
                                data3DPcol.Process = 0;
                                data3DPcol.Z = data3DPcol.Z + zadd;
                                data3DPcol.Layer = oldLayer;

                                data3DPcol.FanNo = prev.FanNo;
                                data3DPcol.FanSpeed = prev.FanSpeed;
                                data3DPcol.UserEvent = prev.UserEvent;
                                list3DPpath.Insert(i + insertCount + 1, data3DPcol);
                                break;
                            }
                            datat0.Layer = oldLayer;
                            break;
                        }
                        // Without WipeAll only the Process 2 point nearest the end is handled.
                        if (!pathTune.WipeAll)
                        {
                            break;
                        }
                    }
                    prev = Data3DP;
                }
                return list3DPpath;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return list3DPpath;
            }

        }

        /// <summary>
        /// Moves process switches along the path. A Process 1 point gets a new Process 1 point
        /// inserted before it, DisplacementOnDist * 1000 along the negative local x of a frame at
        /// it, and itself becomes Process 0. A Process 2 point's switch moves back along the path
        /// by DisplacementOffDist * 1000, to an interpolated new point or onto an existing one.
        /// Works on clones; on any exception, such as a Process 1 point as the last item, it logs
        /// and returns the list as built so far.
        /// </summary>
        public static List<Data3DP> DisplacementProcessOnOff(List<Data3DP> list3DPdata, Data3DPpathTune tuneDispl)
        {
            List<Data3DP> listPrintData = new List<Data3DP>();
            try
            {
                bool processOnDisplacement = false;
                if (tuneDispl.DisplacementOnDist > 0)
                {
                    // The on displacement is used only when it is at least this tune's
                    // DistanceFilterMinDist or this tune's distance filter is off. These two come
                    // from tuneDispl, while the later checks read Main3DP.PathTuneSettings.
                    if (tuneDispl.DisplacementOnDist >= tuneDispl.DistanceFilterMinDist || !tuneDispl.DistanceFilter)
                    {
                        processOnDisplacement = true;
                    }
                }
                bool processOffDisplacement = false;
                if (tuneDispl.DisplacementOffDist > 0)
                {
                    processOffDisplacement = true;
                }
                for (int i = 0; i < list3DPdata.Count; i++)
                {
                    var data3DP = Data3DP.Clone(list3DPdata[i]);
                    listPrintData.Add(data3DP);
                }
                if (processOnDisplacement | processOffDisplacement)
                {
                    for (int i = 0; i < listPrintData.Count; i++)
                    {
                        var Data3DP = listPrintData[i];
                        if (Data3DP.Process == 1 & processOnDisplacement) // Displacement ON
                        {
                            var Data3DPLast = listPrintData[i + 1];
                            Vector3 NextPos = new Vector3(Data3DPLast.X, Data3DPLast.Y, Data3DPLast.Z);
                            Vector3 OriginPos = new Vector3(Data3DP.X, Data3DP.Y, Data3DP.Z);

                            // A point followed by one at the same position is left as it is. The
                            // frame is built at the on point from the next point and a point 1
                            // unit above, and the shift of -DisplacementOnDist * 1000 is along
                            // that frame's local x.
                            if (NextPos != OriginPos)
                            {
                                Matrix4 matRot = new Matrix4(OriginPos);
                                var dataTemppos = OriginPos;
                                dataTemppos.z = dataTemppos.z + 1;
                                matRot = Matrix4.FromTwoPointXZ(OriginPos, NextPos, dataTemppos);

                                matRot.TranslateLocal(-1 * tuneDispl.DisplacementOnDist * 1000, 0, 0);

                                Data3DP data3DPitem = Data3DP.Clone(Data3DP);
                                data3DPitem.X = matRot.Translation.x;
                                data3DPitem.Y = matRot.Translation.y;
                                data3DPitem.Z = matRot.Translation.z;
                                // The shifted copy keeps Process 1 and goes before the original,
                                // which turns to 0; i++ skips the original on the next pass.
                                listPrintData.Insert(i, data3DPitem);
                                Data3DP.Process = 0;
                                i++;
                            }
                        }
                        else if (Data3DP.Process == 2 & processOffDisplacement)
                        {
                            Vector3 OriginPos = new Vector3(Data3DP.X, Data3DP.Y, Data3DP.Z);
                            double len = 0;
                            // Walks back from the off point, summing segment lengths until
                            // DisplacementOffDist * 1000 is reached or a point is not Process 0.
                            // Index 0 is never read by this walk.
                            for (int j = i - 1; j > 0; j--)
                            {
                                var Data3DP1 = listPrintData[j];
                                Vector3 posStart = new Vector3(Data3DP1.X, Data3DP1.Y, Data3DP1.Z);
                                len += Math.Abs(OriginPos.Distance(posStart));
                                if (Data3DP.Process == 2 && len < tuneDispl.DisplacementOffDist * 1000 && Data3DP1.Process == 0)
                                {
                                    OriginPos = posStart;
                                }
                                else
                                {
                                    // If the walk stops at the Process 1 point, including when the
                                    // displacement would end on its final segment, both switches
                                    // become 0 and the stretch is no longer processed.
                                    if (Data3DP1.Process == 1)
                                    {
                                        Data3DP.Process = 0;
                                        Data3DP1.Process = 0;
                                        break;
                                    }
                                    // Data3DP0 is a clone of the point after j, the near end of
                                    // the segment where the walk stopped. len minus the
                                    // displacement is how far from point j the new switch lies.
                                    var Data3DP0 = Data3DP.Clone(listPrintData[j + 1]);
                                    Vector3 posnxt = new Vector3(Data3DP0.X, Data3DP0.Y, Data3DP0.Z);
                                    if (Data3DP.Process == 1)
                                    {
                                        len = len - tuneDispl.DisplacementOnDist * 1000;
                                    }
                                    else
                                    {
                                        len = len - tuneDispl.DisplacementOffDist * 1000;
                                    }

                                    if (len >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 || !Main3DP.PathTuneSettings.DistanceFilter)//RSS-578
                                    {
                                        if (Math.Abs(posnxt.Distance(posStart)) > len)
                                        {
                                            // Example: off point at x = 10, earlier points at 8
                                            // and 4, displacement 3. len is 2, then 6; 6 - 3 = 3,
                                            // and the segment from 4 to 8 is 4 long, so the new
                                            // point lies 3 from 4, at 7, which is 3 back along the
                                            // path from 10.
                                            Vector3 posIni = posStart + ((posnxt - posStart).Normalized() * len);

                                            double diOut = Math.Abs(posIni.Distance(posStart));
                                            double diffDist = Math.Abs(posIni.Distance(posnxt));
                                            diffDist = Math.Round(diffDist, 1);
                                            // The new point takes the switch when it is at least
                                            // DistanceFilterMinDist * 1000 from both segment ends
                                            // (diffDist is rounded to one decimal first), when the
                                            // distance filter is off, or when the switch is
                                            // Process 2. It copies Process and Layer from the
                                            // switch and goes after j; the old switch becomes 0,
                                            // and i++ keeps i on it.
                                            if ((diOut >= (Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000)
                                                && diffDist >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000)//RSS-578
                                                || (!Main3DP.PathTuneSettings.DistanceFilter || Data3DP.Process == 2))
                                            {
                                                Data3DP0.X = posIni.x;
                                                Data3DP0.Y = posIni.y;
                                                Data3DP0.Z = posIni.z;

                                                Data3DP0.Process = Data3DP.Process;
                                                Data3DP0.Layer = Data3DP.Layer;
                                                Data3DP.Process = 0;
                                                listPrintData.Insert(j + 1, Data3DP0);
                                                i++;
                                                break;
                                            }
                                            else
                                            {
                                                if (diffDist >= Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000)
                                                {
                                                    Data3DP1.Process = Data3DP.Process;
                                                    Data3DP.Process = 0;
                                                }
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // When the segment is not longer than len, point j
                                            // itself takes the switch.
                                            Data3DP1.Process = Data3DP.Process;
                                            Data3DP.Process = 0;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // When the remaining len is below the minimum with the
                                        // filter on, point j takes the switch as well.
                                        Data3DP1.Process = Data3DP.Process;
                                        Data3DP.Process = 0;
                                        break;
                                    }
                                }
                            }
                            // Without MoveToProgOffPoint, the run of Process 0 points ending at
                            // the old switch (index i) is removed, back to the first point with a
                            // process, so the path ends at the new switch. In the example above,
                            // the points at 8 and 10 are removed and the path stops at 7.
                            if (!tuneDispl.MoveToProgOffPoint)
                            {
                                for (int j = i; j > 0; j--)
                                {
                                    var Data3DP1 = listPrintData[j];
                                    if (Data3DP1.Process == 0)
                                    {
                                        listPrintData.Remove(Data3DP1);
                                        i--;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return listPrintData;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return listPrintData;
            }
        }

        /// <summary>
        /// Returns the Process 1 items themselves, uncloned and in input order; since Data3DP is a
        /// reference type, edits to them reach the source list.
        /// </summary>
        public static List<Data3DP> ProcessOnFilter(List<Data3DP> list3DPdata)
        {
            List<Data3DP> listPrintData = new List<Data3DP>();
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP Data3DP = list3DPdata[i];
                if (Data3DP.Process == 1) { listPrintData.Add(Data3DP); }
            }
            return listPrintData;
        }

        /// <summary>
        /// Same as ProcessOnFilter, for Process 2 items.
        /// </summary>
        public static List<Data3DP> ProcessOffFilter(List<Data3DP> list3DPdata)
        {
            List<Data3DP> listPrintData = new List<Data3DP>();
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP Data3DP = list3DPdata[i];
                if (Data3DP.Process == 2) { listPrintData.Add(Data3DP); }
            }
            return listPrintData;
        }

        /// <summary>
        /// Writes each point's LayerLength in place on the list passed in, which is also returned.
        /// Segment lengths are summed in metres and stored times 1000. When a point starts a higher
        /// layer, or the last point is reached, the sum goes to every point since the previous
        /// boundary, not counting the current point; the segment into a new layer counts toward the
        /// layer before it. Example: (0,0,0) and (10,0,0) on layer 1 and (10,0,5) on layer 2 as the
        /// last point: 15 goes to the first two, and the last keeps its old value.
        /// </summary>
        public static List<Data3DP> LayerLength(List<Data3DP> list3DPdata)

        {
            List<Data3DP> listPrintData = list3DPdata;
            Vector3 FinalPos = new Vector3(0);
            Vector3 NextPos = new Vector3(0);

            int currentLayer = 0;
            int lenToLayer = 0;
            double CurrentLayerLength = 0;

            for (int i = 0; i < listPrintData.Count; i++)
            {
                Data3DP Data3DP = listPrintData[i];
                if (i == 0)
                {
                    FinalPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    currentLayer = Data3DP.Layer;
                }
                else
                {
                    NextPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    CurrentLayerLength = CurrentLayerLength + Math.Abs(NextPos.Distance(FinalPos));
                    if (Data3DP.Layer > currentLayer || i == list3DPdata.Count - 1)
                    {
                        currentLayer = Data3DP.Layer;
                        for (int j = lenToLayer; j < i; j++)
                        {
                            listPrintData[j].LayerLength = CurrentLayerLength * 1000;
                        }
                        lenToLayer = i;
                        CurrentLayerLength = 0;
                    }
                    FinalPos = NextPos;
                }
            }
            return listPrintData;
        }

        /// <summary>
        /// Sum of straight segment lengths between consecutive points, in the input units: VecPos
        /// divides by 1000 and the result multiplies back. Empty or single-point lists give 0.
        /// </summary>
        public static double PathLength(List<Data3DP> list3DPdata)
        {
            double length = 0;
            Vector3 FinalPos;
            FinalPos = new Vector3(0);
            Vector3 NextPos;
            NextPos = new Vector3(0);

            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP Data3DP = list3DPdata[i];
                if (i == 0)
                {
                    FinalPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                }
                else
                {
                    NextPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    length = length + NextPos.Distance(FinalPos);
                    FinalPos = NextPos;
                }
            }
            return length * 1000;
        }

        /// <summary>
        /// Length of processed stretches only. Measuring starts at a Process 1 point and adds each
        /// following Process 0 or 1 point until a Process 2 point closes the stretch. Process 3
        /// points are skipped without moving the start of the next segment. Example: Process 1 at x
        /// = 0, 0 at 10, 2 at 15, then 0 at 40 gives 10 + 5 = 15.
        /// </summary>
        public static double ProcessLength(List<Data3DP> list3DPdata)
        {
            double length = 0;
            Vector3 FinalPos;
            FinalPos = new Vector3(0);
            Vector3 NextPos;
            NextPos = new Vector3(0);
            bool countPoints = false;

            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP Data3DP = list3DPdata[i];
                int intProcessType = Data3DP.Process;
                if (intProcessType == 1 & countPoints == false)
                {
                    FinalPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    countPoints = true;
                }
                else if (intProcessType < 2 & countPoints == true)
                {
                    NextPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    length = length + NextPos.Distance(FinalPos);
                    FinalPos = NextPos;
                }
                else if (intProcessType == 2 & countPoints == true)
                {
                    NextPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    length = length + NextPos.Distance(FinalPos);
                    countPoints = false;
                }
            }
            return length * 1000;
        }

        /// <summary>
        /// Estimates a time as dblLength divided by the active process template's speed, plus 10 %.
        /// The speed is the Speed argument of the last matching linear template (MoveL, DispL,
        /// ExtrudeL, ArcL, ArcLStart, ArcLEnd), or of MoveJ for joint motion, else the default.
        /// Example: 5000 with v100 gives 5000 / 100 * 1.1 = 55.
        /// </summary>
        public static double CycleTime(double dblLength)
        {
            double cycleTime = 0;

            // Default used when no template sets a non-empty Speed.
            string speed = "v100,";

            RsProcessTemplate processTemplate = Station.ActiveStation.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate;

            try
            {
                foreach (object obj in processTemplate.Children)
                {
                    RsInstructionTemplate instrTemplate = null;

                    if (obj is RsInstructionTemplate)
                    {
                        instrTemplate = obj as RsInstructionTemplate;
                        if (processTemplate.ActiveMotionType == MotionType.Linear)
                        {
                            if (instrTemplate.Name == "MoveL" | instrTemplate.Name == "DispL" | instrTemplate.Name == "ExtrudeL" | instrTemplate.Name == "ArcL" | instrTemplate.Name == "ArcLStart" | instrTemplate.Name == "ArcLEnd")
                            {
                                for (int i = 1; i < instrTemplate.InstructionArguments.Count; i++)
                                {
                                    RsInstructionArgument arg = instrTemplate.InstructionArguments[i];
                                    if (arg.Name == "Speed")
                                    {
                                        if (!string.IsNullOrEmpty(arg.Value))
                                            speed = arg.Value;
                                    }
                                }
                            }
                        }
                        else if (processTemplate.ActiveMotionType == MotionType.Joint)
                        {
                            if (instrTemplate.Name == "MoveJ")
                            {
                                for (int i = 1; i < instrTemplate.InstructionArguments.Count; i++)
                                {
                                    RsInstructionArgument arg = instrTemplate.InstructionArguments[i];
                                    if (arg.Name == "Speed")
                                    {
                                        if (!string.IsNullOrEmpty(arg.Value))
                                            speed = arg.Value;
                                    }
                                }
                            }
                        }
                    }
                }

                // Only speed names starting with v are converted: the text is split on v and the
                // first remaining part is parsed with the invariant culture, so v1000 gives 1000.
                // A name that fails to parse, or one not starting with v, gives 0.
                if (speed.Substring(0, 1) == "v")
                {
                    try
                    {
                        var velocity = Convert.ToDouble(speed.Split(new char[] { 'v' }, StringSplitOptions.RemoveEmptyEntries)[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        cycleTime = (dblLength / velocity) * 1.1;
                    }
                    catch { cycleTime = 0; }
                }
                return cycleTime;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return cycleTime;
            }
        }

        /// <summary>
        /// Reads one setting of the active process template. With strProcessType "Process" it maps
        /// the instruction name to a label such as Move, Disp, Extrude or Arc1; otherwise it
        /// returns the value of the argument with that name. It returns "Not supported" when there
        /// is no template or nothing matches; when several templates match, the last one wins.
        /// </summary>
        public static string ProcessData(string strProcessType)
        {
            string strParaName = "Not supported";
            // A missing station, task, process definition or template returns "Not supported" at
            // once.
            RsProcessTemplate processTemplate = Station.ActiveStation?.ActiveTask?.ActiveProcessDefinition?.ActiveProcessTemplate;
            if (processTemplate == null) { return strParaName; }

            try
            {
                foreach (object obj in processTemplate.Children)
                {
                    RsInstructionTemplate instrTemplate = null;
                    if (obj is RsInstructionTemplate)
                    {

                        instrTemplate = obj as RsInstructionTemplate;

                        if (processTemplate.ActiveMotionType == MotionType.Linear)
                        {
                            // Linear templates count only when ProcessSettings.SupportedProcesses
                            // lists their name.
                            if (ProcessSettings.SupportedProcesses.Contains(instrTemplate.Name))
                            {
                                if (strProcessType == "Process")
                                {
                                    if (instrTemplate.Name == "MoveL")
                                    {
                                        strParaName = "Move";
                                    }
                                    else if (instrTemplate.Name == "DispL")
                                    {
                                        strParaName = "Disp";
                                    }
                                    else if (instrTemplate.Name == "PrintL") //RSS-672
                                    {
                                        strParaName = "PrintL";
                                    }
                                    else if (instrTemplate.Name == "ExtrudeL")
                                    {
                                        strParaName = "Extrude";
                                    }
                                    else if (instrTemplate.Name == "CalibL")
                                    {
                                        strParaName = "Calibrate";
                                    }
                                    else if (instrTemplate.Name.Substring(0, 3) == "Arc")
                                    {
                                        // Arc names are read at their fifth character: ArcL1 gives
                                        // Arc1, ArcL2 gives Arc2, and any other fifth character,
                                        // or a name of four characters or fewer, gives Arc.
                                        if (instrTemplate.Name.Length > 4)
                                        {
                                            var arcNum = instrTemplate.Name.Substring(4, 1);
                                            switch (arcNum)
                                            {
                                                case "1":
                                                    strParaName = "Arc1";
                                                    break;
                                                case "2":
                                                    strParaName = "Arc2";
                                                    break;
                                                default:
                                                    strParaName = "Arc";
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            strParaName = "Arc";
                                        }
                                    }
                                    else
                                    {
                                        strParaName = "Unknown";
                                    }
                                }
                                else
                                {

                                    for (int i = 1; i < instrTemplate.InstructionArguments.Count; i++)
                                    {
                                        RsInstructionArgument arg = instrTemplate.InstructionArguments[i];
                                        if (arg.Name == strProcessType && !string.IsNullOrEmpty(arg.Value))
                                        {
                                            // Speed and zone values are checked against the
                                            // controller's speed or zone names. A value not found
                                            // there is replaced by the first name of the sorted
                                            // list, and that name is written back into the
                                            // template argument, so this read can also change the
                                            // template. The list is never empty, thanks to the
                                            // built-in fallback names.
                                            if (arg.Name == "Speed" || arg.Name == "Zone")
                                            {
                                                List<string> tempList = new List<string>();
                                                if (arg.Name == "Speed")
                                                {
                                                    tempList = GetSpeedData();
                                                }
                                                else if (arg.Name == "Zone")
                                                {
                                                    tempList = GetZoneData();
                                                }
                                                if (tempList.Contains(arg.Value))
                                                {
                                                    strParaName = arg.Value;
                                                }
                                                else
                                                {
                                                    strParaName = tempList[0];
                                                    arg.Value = tempList[0];
                                                }
                                            }
                                            else
                                            {
                                                strParaName = arg.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (processTemplate.ActiveMotionType == MotionType.Joint)
                        {
                            // Joint motion looks only at MoveJ, labelled Move, and returns its
                            // arguments unchecked.
                            if (instrTemplate.Name == "MoveJ")
                            {
                                if (strProcessType == "Process")
                                {
                                    strParaName = "Move";
                                }
                                else
                                {
                                    for (int i = 1; i < instrTemplate.InstructionArguments.Count; i++)
                                    {
                                        RsInstructionArgument arg = instrTemplate.InstructionArguments[i];
                                        if (arg.Name == strProcessType && !string.IsNullOrEmpty(arg.Value))
                                        {
                                            strParaName = arg.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return strParaName;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return strParaName;
            }
        }

        /// <summary>
        /// Keeps whole layers at a spacing: the first point, every point on the layer last kept,
        /// every point of a layer more than LayerInterval above it (which becomes the new kept
        /// layer), and every point on the final point's layer. The kept items are the original
        /// objects. Example: interval 2 with layers 1 to 7 keeps layers 1, 4 and 7.
        /// </summary>
        public static List<Data3DP> LayerIntervalFilter(List<Data3DP> list3DPdata, int LayerInterval)
        {
            List<Data3DP> listPrintData = new List<Data3DP>();
            int lastLayer = 1;
            // The final point's layer is always kept, so the print still ends on its last layer.
            var lastdata3DP = list3DPdata[list3DPdata.Count - 1];
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP Data3DP = Data3DP.Clone(list3DPdata[i]);

                if (listPrintData.Count == 0 || Data3DP.Layer == lastLayer || (Data3DP.Layer > lastLayer + LayerInterval) || Data3DP.Layer == lastdata3DP.Layer)
                {
                    listPrintData.Add(list3DPdata[i]);
                    lastLayer = Data3DP.Layer;
                }
            }
            return listPrintData;
        }

        /// <summary>
        /// Same scaling as VecPos for a whole list: each X, Y and Z is divided by 1000 into an
        /// array in list order.
        /// </summary>
        public static Vector3[] vecPoints(List<Data3DP> listPoints)
        {
            Vector3[] arrayPos = new Vector3[listPoints.Count];

            for (int i = 0; i < listPoints.Count; i++)
            {
                var item = listPoints[i];
                Vector3 vecPos = new Vector3
                {
                    x = item.X / 1000,
                    y = item.Y / 1000,
                    z = item.Z / 1000
                };
                arrayPos[i] = vecPos;
            }
            return arrayPos;
        }

        /// <summary>
        /// Every frame TempFrames draws; ClearTempFrames deletes them and empties the list.
        /// </summary>
        public static List<TemporaryGraphic> TempFramesList = new List<TemporaryGraphic>();
        /// <summary>
        /// Every arrow and tube mesh TempPath draws; ClearTempTube deletes them and empties the
        /// list.
        /// </summary>
        public static List<TemporaryGraphic> TempTubesList = new List<TemporaryGraphic>();

        /// <summary>
        /// Draws point frames into the given collection, placed by matWobj. With bInvisible only
        /// the first point, the last point and every decVisibleInterval-th point are drawn;
        /// otherwise every point is. These graphics are not added to TempFramesList. Example with
        /// interval 3: points 0, 3, 6 and the last are drawn; interval 1 draws all, and 0 draws
        /// only the first and last.
        /// </summary>
        public static void TempFramesColl(List<Data3DP> list3DPdata, Matrix4 matWobj, bool bInvisible, decimal decVisibleInterval, TemporaryGraphicCollection tgc)
        {
            Project project = Project.ActiveProject;

            int skipCounter = 0;

            for (int i = 0; i < list3DPdata.Count; i++)
            {
                if (bInvisible && skipCounter != decVisibleInterval - 1 && i != 0 && i != list3DPdata.Count - 1)
                {
                    skipCounter++;
                    continue;
                }
                else
                {
                    if (i > 0)
                    {
                        skipCounter = 0;
                    }

                    Data3DP data3DP = list3DPdata[i];

                    Matrix4 matPoint = PointCalc(VecPos(data3DP.X, data3DP.Y, data3DP.Z), data3DP.RX, data3DP.RY, data3DP.RZ, data3DP.OrientVector);

                    // The frame size option is read again for every drawn frame and scales both
                    // size arguments.
                    double FrameSize = Convert.ToDouble(Options.GetValue("RobotStudio", "Graphics.FrameSize.Current"));
                    tgc.DrawFrame(matWobj * matPoint, FrameSize * 1.25, FrameSize * 75);
                }
            }
        }

        /// <summary>
        /// Redraws the frame preview: clears the old frames, transforms the list with PreviewPoints
        /// and draws every FrameInterval-th frame. Returns the transformed list, or the input
        /// unchanged when the main window's control is undocked or there is no active station. The
        /// finally block resets the cursor on every path.
        /// </summary>
        public static List<Data3DP> PreviewFrames(List<Data3DP> listPreviewList, decimal FrameInterval)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if ((RS_3DP.Window3DP?.Control as Main3DP)?.Dock == DockStyle.None) { return listPreviewList; }
                ClearTempFrames();
                Station station = Project.ActiveProject as Station;
                if (station == null) { return listPreviewList; }
                var wobjPos = station.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
                listPreviewList = PreviewPoints(listPreviewList);
                TempFrames(listPreviewList, FrameInterval);
                Cursor.Current = Cursors.Default;
                return listPreviewList;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                return listPreviewList;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        // The points as the previews show them: path or base frame aligned targets, then the print bed calibration.
        public static List<Data3DP> PreviewPoints(List<Data3DP> listPreviewList)
        {
            // Works on clones here, so the input items are not handed to the alignment methods.
            // Aligned targets data takes precedence over base-frame alignment.
            if (ExternalAxisTools.AlignedTargetsData.Valid || TargetsOrientationsTools.BaseFrameAlignedTargets.Valid)// RS2022
            {
                var listPreviewListTemp = new List<Data3DP>();
                for (int i = 0; i < listPreviewList.Count; i++)
                {
                    var data3DP = Data3DP.Clone(listPreviewList[i]);
                    listPreviewListTemp.Add(data3DP);
                }
                if (ExternalAxisTools.AlignedTargetsData.Valid)
                {
                    listPreviewListTemp = ExternalAxisTools.AddExtraPoints(listPreviewListTemp, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
                    listPreviewListTemp = ExternalAxisTools.ApplyAlignedTargetsOrientation(listPreviewListTemp, ExternalAxisTools.AlignedTargetsData);
                }
                else
                {
                    listPreviewListTemp = TargetsOrientationsTools.ApplyTargetBaseFrameAlignment(listPreviewListTemp, true);
                }
                listPreviewList = listPreviewListTemp;
            }
            if (CalibrationTools.CalibratePrint)
            {
                listPreviewList = CalibrationTools.CalibratePoints(listPreviewList, CalibrationTools.CalibZheightFullComp, CalibrationTools.CalibZheightEndComp, CalibrationTools.CalibAlign, false);
            }
            return listPreviewList;
        }

        /// <summary>
        /// Draws frames relative to the active work object, skipping points as TempFramesColl does
        /// with bInvisible always on, and records each graphic in TempFramesList so ClearTempFrames
        /// can remove it.
        /// </summary>
        private static void TempFrames(List<Data3DP> list3DPdata, decimal decVisibleInterval)
        {
            int skipCounter = 0;
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                if (skipCounter != decVisibleInterval - 1 && i != 0 && i != list3DPdata.Count - 1)
                {
                    skipCounter++;
                    continue;
                }
                else
                {
                    if (i > 0) { skipCounter = 0; }
                    Data3DP Data3DP = list3DPdata[i];
                    Matrix4 matPoint = PointCalc(VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z), Data3DP.RX, Data3DP.RY, Data3DP.RZ, Data3DP.OrientVector);
                    double FrameSize = Convert.ToDouble(Options.GetValue("RobotStudio", "Graphics.FrameSize.Current"));
                    TemporaryGraphic tempFrame = Station.ActiveStation.TemporaryGraphics.DrawFrame(Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix * matPoint, FrameSize * 1.25, FrameSize * 75);
                    TempFramesList.Add(tempFrame);
                }
            }
        }
        /// <summary>
        /// Builds a closed tube of the given radius around a polyline as a single-face mesh. A ring
        /// of precision vertices is swept along the points, each joint is cut by the plane that
        /// bisects the two segments, and both ends are capped with triangle fans. At least two
        /// points are needed. Example: 3 points with precision 8 give 2 × 16 side vertices plus 9
        /// per cap, 50 in all.
        /// </summary>
        public static MeshPart CreateTubeMeshPart(Vector3[] inputVertices, int precision, double radius, Color meshColor)
        {
            var reversalOffset = 0.00001;
            List<Vector3> tempList = new List<Vector3>((int)(inputVertices.Length * 1.1));
            tempList.Add(inputVertices[0]);
            tempList.Add(inputVertices[1]);
            for (int i = 2; i < inputVertices.Length; i++)
            {
                var v1 = (inputVertices[i - 1] - inputVertices[i - 2]).Normalized();
                var v2 = (inputVertices[i] - inputVertices[i - 1]).Normalized();
                var dotProduct = v1.Dot(v2);
                // Where the path nearly reverses (dot product within 0.1 of -1), an extra point
                // 0.00001 off the corner, along a normal of the incoming direction, is inserted.
                // Without it the two directions would sum to almost zero, and the bisecting plane
                // used below could not be formed.
                if (Math.Abs(dotProduct - (-1)) < 0.1)
                {
                    Vector3 reversalOffsetPos = inputVertices[i - 1] + reversalOffset * v1.Normal();
                    tempList.Add(reversalOffsetPos);
                }

                tempList.Add(inputVertices[i]);
            }

            MeshPart meshBody = new MeshPart();
            MeshBody b1 = new MeshBody();
            meshBody.Bodies.Add(b1);
            MeshFace f1 = new MeshFace();
            f1.Material = new Material(meshColor);
            b1.Faces.Add(f1);


            Vector3[] directionVectors = new Vector3[tempList.Count - 1];
            for (int i = 0; i < tempList.Count - 1; i++)
            {
                var diff = tempList[i + 1] - tempList[i];
                diff.Normalize();
                directionVectors[i] = diff;
            }
            Vector3[] currentVertices = new Vector3[precision];
            // The first ring lies in the plane normal to the first segment, spanned by a normal of
            // that direction and their cross product, at angles 2πk/precision.
            var ortho = directionVectors[0].Normal();
            var orthoZ = directionVectors[0].Cross(ortho);
            for (int k = 0; k < precision; k++)
            {
                var angle = 2 * Math.PI * k / precision;
                var cos = Math.Cos(angle);
                var sin = Math.Sin(angle);
                var dir = ortho * cos + orthoZ * sin;
                var point = tempList[0] + dir * radius;
                currentVertices[k] = point;
            }


            for (int i = 0; i < tempList.Count - 1; i++)
            {
                int vertIndex = i * precision * 2;
                Vector3[] nextVertices = new Vector3[precision];

                Vector3 commonDir;
                // The cut plane at each joint is normal to the sum of the two adjoining
                // directions, so it bisects the bend; the last joint is normal to the final
                // segment.
                if (i == tempList.Count - 2)
                {
                    commonDir = directionVectors[i];
                }
                else
                {
                    commonDir = directionVectors[i + 1] + directionVectors[i];
                }
                commonDir.Normalize();

                var center = tempList[i + 1];

                var basedot = directionVectors[i].Dot(commonDir);
                // A ring point moves along the segment direction until it meets that plane: lambda
                // = (center - cv)·n / (d·n). With d·n = 0 the plane would be parallel to the
                // segment, so the method throws instead.
                if (basedot == 0)
                {
                    throw new Exception();
                }
                for (int k = 0; k < precision; k++)
                {
                    var cv = currentVertices[k];
                    var lambda = (center - cv).Dot(commonDir) / basedot;
                    var offset = directionVectors[i] * lambda;
                    var nextVert = cv + offset;

                    nextVertices[k] = nextVert;

                    f1.Vertices.Add(currentVertices[k]);
                    f1.Vertices.Add(nextVert);


                    // Vertices are stored in pairs (ring point, next ring point) from index i *
                    // precision * 2, and each pair with the following pair forms two triangles;
                    // the modulo closes the ring.
                    int vIndex1 = (k + 1) % precision;
                    var idk = nextVert - center;
                    // The normal is the part of nextVert - center at right angles to the segment.
                    // The two negations cancel, so it points outward from the axis.
                    var normalVector = -idk + idk.Dot(directionVectors[i]) * directionVectors[i];
                    normalVector.Normalize();
                    f1.Normals.Add(-normalVector);
                    f1.Normals.Add(-normalVector);

                    f1.TriangleIndices.Add(k * 2 + vertIndex);
                    f1.TriangleIndices.Add(vIndex1 * 2 + vertIndex);
                    f1.TriangleIndices.Add(vIndex1 * 2 + vertIndex + 1);
                    f1.TriangleIndices.Add(k * 2 + vertIndex);
                    f1.TriangleIndices.Add(vIndex1 * 2 + vertIndex + 1);
                    f1.TriangleIndices.Add(k * 2 + vertIndex + 1);
                }

                currentVertices = nextVertices;
            }
            // Start cap: a fan from the first point to copies of the first ring, which sits at the
            // even indices 0, 2, 4 and so on, with normals along the reversed first direction and
            // the opposite winding of the end cap, so it faces backward.
            var vertIndexD = f1.Vertices.Count;
            f1.Vertices.Add(tempList[0]);
            f1.Normals.Add(-directionVectors[0]);
            for (int i = 0; i < precision; i++)
            {
                int p1 = (i + 1) % precision;

                f1.Vertices.Add(f1.Vertices[i * 2]);
                f1.Normals.Add(-directionVectors[0]);
                f1.TriangleIndices.Add(vertIndexD);
                f1.TriangleIndices.Add(vertIndexD + p1 + 1);
                f1.TriangleIndices.Add(vertIndexD + i + 1);
            }

            // End cap: a fan from the last point to the last computed ring, with normals along the
            // final direction.
            vertIndexD = f1.Vertices.Count;
            f1.Vertices.Add(tempList[tempList.Count - 1]);
            f1.Normals.Add(directionVectors[directionVectors.Length - 1]);
            for (int i = 0; i < precision; i++)
            {
                int p1 = (i + 1) % precision;
                f1.Vertices.Add(currentVertices[i]);
                f1.Normals.Add(directionVectors[directionVectors.Length - 1]);
                f1.TriangleIndices.Add(vertIndexD);
                f1.TriangleIndices.Add(vertIndexD + i + 1);
                f1.TriangleIndices.Add(vertIndexD + p1 + 1);
            }
            return meshBody;
        }

        /// <summary>
        /// Sweeps a lens-shaped cross section along the points vv: a circular arc of the given
        /// height over a chord of the given width, mirrored below the chord, with precision points
        /// per half. Each point gets a frame from its direction to the next point; the last point
        /// reuses the previous direction, so at least two points are needed. Side triangles join
        /// each ring to the one before, and both ends are fanned to the end points.
        /// </summary>
        public static MeshPart CreateWeldMeshPart(Vector3[] vv, int precision, double height, double width, Color MeshColor)
        {
            MeshPart meshBody = new MeshPart();
            MeshBody b1 = new MeshBody();
            meshBody.Bodies.Add(b1);
            MeshFace f1 = new MeshFace();
            f1.Material = new Material(MeshColor);
            b1.Faces.Add(f1);

            int precision2 = precision * 2;

            Vector3[] vertices = new Vector3[vv.Length];
            for (int i = 0; i < vv.Length - 1; i++)
            {
                var diff = vv[i + 1] - vv[i];
                diff.Normalize();
                vertices[i] = diff;
            }
            vertices[vv.Length - 1] = vertices[vv.Length - 2];

            Vector3[] currentVertices = new Vector3[precision2];
            Vector3[] currentNormals = new Vector3[precision2];


            // r is the radius of the circle through the chord ends and the apex, and theta the
            // half-angle of the arc, from sin(theta) = (width/2)/r. Example: width 4 and height 1
            // give r = 2.5 and sin(theta) = 0.8.
            double r = ((width * width / 4) + (height * height)) / (2 * height);
            double theta = Math.Asin((width * height) / ((width * width / 4) + (height * height)));
            if (theta > Math.PI / 2)
            {
                theta = Math.PI - theta;
            }
            double alpha = 2 * theta;
            // Arc points run from -theta to +theta, and z is shifted so the chord ends sit at 0
            // and the apex at height. With the example numbers the ends are at x = ±2, z = 0, and
            // the middle is at x = 0, z = 1.
            for (int i = 0; i < precision; i++)
            {
                double angle = i / (double)(precision - 1);
                double x = r * Math.Sin(alpha * (angle - 0.5));
                double z = r * Math.Cos(alpha * (angle - 0.5));

                currentVertices[i] = new Vector3 { x = x, y = 0, z = z - r + height };
                currentNormals[i] = new Vector3 { x = x, y = 0, z = z };
                currentNormals[i].Normalize();
            }
            // The second half mirrors the first in reverse order with z negated. Because the arc
            // ends sit at z = 0, the last mirrored point coincides with the first arc point, and
            // the outline closes without a joining triangle.
            for (int i = 0; i < precision; i++)
            {
                currentVertices[i + precision] = new Vector3 { x = currentVertices[precision - i - 1].x, y = currentVertices[precision - i - 1].y, z = -currentVertices[precision - i - 1].z };
                currentNormals[i + precision] = new Vector3 { x = currentNormals[precision - i - 1].x, y = currentNormals[precision - i - 1].y, z = -currentNormals[precision - i - 1].z };
                currentNormals[i].Normalize();
            }

            for (int k = 0; k < vv.Length; k++)
            {
                int vertIndex = k * precision2;
                var direction = vertices[k];

                // The profile's x axis is direction × Z, which is horizontal and sideways; a
                // vertical direction falls back to X. The profile's z axis is direction × that
                // side axis. For direction +X this gives side -Y and z axis -Z; because the
                // profile is mirrored, the shape is the same either way.
                Vector3 el = direction.Cross(Vector3.ZVector);

                if (el.AlmostEquals(Vector3.ZeroVector))
                {
                    el = Vector3.XVector;
                }
                el.Normalize();

                Vector3 ortho = direction.Cross(el);
                var center = vv[k];
                for (int i = 0; i < precision2; i++)
                {
                    Vector3 point = center + el * currentVertices[i].x + ortho * currentVertices[i].z;
                    f1.Vertices.Add(point);
                    var normal = currentNormals[i].x * el + currentNormals[i].z * ortho;
                    f1.Normals.Add(normal);
                    // The first ring, and the first point of each ring, only add vertices. Every
                    // later point joins the previous point on this ring and the same two points on
                    // the ring before.
                    if (i == 0 || k == 0) { continue; }

                    int vIndex1 = (i - 1) % precision2;

                    f1.TriangleIndices.Add(vertIndex + vIndex1);
                    f1.TriangleIndices.Add(vertIndex + i);
                    f1.TriangleIndices.Add(vertIndex - precision2 + vIndex1);
                    f1.TriangleIndices.Add(vertIndex - precision2 + vIndex1);
                    f1.TriangleIndices.Add(vertIndex + i);
                    f1.TriangleIndices.Add(vertIndex - precision2 + i);
                }

            }

            int vertIndexStart = 0;
            f1.Vertices.Add(vv[0]);
            int vertIndexD = f1.Vertices.Count - 1;
            f1.Normals.Add(-vertices[0]);
            for (int i = 0; i < precision2; i++)
            {
                int p1 = (i + 1) % precision2;

                f1.TriangleIndices.Add(vertIndexD);
                f1.TriangleIndices.Add(vertIndexStart + i);
                f1.TriangleIndices.Add(vertIndexStart + p1);
            }

            // Count - 1 - precision2 is the start of the last ring, since only the start-cap
            // centre was added after it.
            vertIndexStart = f1.Vertices.Count - 1 - precision2;
            f1.Vertices.Add(vv[vv.Length - 1]);
            vertIndexD = f1.Vertices.Count - 1;
            f1.Normals.Add(vertices[vertices.Length - 1]);
            for (int i = 0; i < precision2; i++)
            {
                int p1 = (i + 1) % precision2;
                f1.TriangleIndices.Add(vertIndexStart + i);
                f1.TriangleIndices.Add(vertIndexD);
                f1.TriangleIndices.Add(vertIndexStart + p1);
            }
            return meshBody;
        }

        /// <summary>
        /// Draws the path preview: moves outside processed stretches as thin arrows in ColorGunOff,
        /// and processed stretches as tube meshes in ColorTube, keeping each graphic in
        /// TempTubesList. Points are placed by matWobj. boundingBox draws every segment as an arrow
        /// and no tubes; bHideGunOff hides the arrows outside stretches, and bHideGunOn hides the
        /// tubes. Any exception ends the drawing silently.
        /// </summary>
        public static void TempPath(List<Data3DP> list3DPdata, Matrix4 matWobj, int intStyle, double dblCylRadius, double dblCylHeight, bool bHideGunOn, bool bHideGunOff, bool boundingBox)
        {
            try
            {
                List<Vector3> verticesList = new List<Vector3>();

                Vector3 PntPos;
                PntPos = new Vector3(0);

                Station station = Project.ActiveProject as Station;
                int verticesAviable = 1000;
                bool isNextGunOnprocess = false;
                bool isGunOn = false;
                bool printFinished = false;
                for (int i = 0; i < list3DPdata.Count; i++)
                {
                    Data3DP Data3DP = list3DPdata[i];
                    if (i > 0)
                    {
                        PntPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    }

                    // The flags form a small state machine. printFinished is true while points
                    // belong to a processed stretch: it is switched on at a Process 1 point
                    // (isNextGunOnprocess marks that point until the next one) and off at the
                    // following Process 2 point. isGunOn is true only on that closing Process 2
                    // point and makes its tube be drawn.
                    if (Data3DP.Process == 0 || Data3DP.Process == 3)
                    {
                        if (isNextGunOnprocess) //the next one will be gun on and gun off so we want the strat point.
                        {
                            isNextGunOnprocess = false;
                            printFinished = true;
                        }
                        else if (isGunOn) //end of GunOn
                        {
                            isGunOn = false;
                            printFinished = false;
                        }
                    }
                    else if (Data3DP.Process == 1)
                    {
                        if (!isNextGunOnprocess)
                        {
                            if (!printFinished)
                            {
                                isNextGunOnprocess = true;
                                printFinished = true;
                            }
                        }
                        else //generate temp graphics from gun on tube
                        {
                            isNextGunOnprocess = false;
                            printFinished = true;
                        }
                        isGunOn = false;
                    }
                    else if (Data3DP.Process == 2)
                    {
                        if (!isGunOn && printFinished != false)
                        {
                            isGunOn = true;
                            printFinished = false;
                        }
                        else
                        {
                            isGunOn = false;
                            printFinished = false;
                        }
                        isNextGunOnprocess = false;
                    }

                    // The position is scaled to metres and placed by matWobj; only the translation
                    // of the product is used.
                    PntPos = VecPos(Data3DP.X, Data3DP.Y, Data3DP.Z);
                    Matrix4 mats = new Matrix4(PntPos);
                    mats = matWobj * mats;
                    PntPos = mats.Translation;

                    if (i > 0)
                    {
                        // The previous point goes through the same transform, so the arrow joins
                        // the two placed positions.
                        Data3DP PrevPoint = list3DPdata[i - 1];
                        Vector3 PrevPntPos = VecPos(PrevPoint.X, PrevPoint.Y, PrevPoint.Z);
                        Matrix4 mats2 = new Matrix4(PrevPntPos);
                        mats2 = matWobj * mats2;
                        PrevPntPos = mats2.Translation;
                        if ((!printFinished && !bHideGunOff) | boundingBox)
                        {
                            // Segments shorter than 0.00001 after scaling get no arrow.
                            if (PntPos.Distance(PrevPntPos) > 0.00001)
                            {
                                TemporaryGraphic _tCylinder = station.TemporaryGraphics.DrawArrow(PrevPntPos, PntPos, 0.7 / 1000, 1, Main3DP.ColorGunOff);
                                TempTubesList.Add(_tCylinder);
                            }
                        }
                    }

                    if (!bHideGunOn && !boundingBox)
                    {
                        {
                            // A tube is flushed when the buffer reaches verticesAviable points, on
                            // a closing Process 2 point (after adding it), or when the path turns
                            // back by more than about 96 degrees (dot product below -0.1), so no
                            // single tube holds such a turn.
                            bool genTube = verticesList.Count >= verticesAviable;
                            if (isGunOn)
                            {
                                if (verticesList.Count > 0)
                                {
                                    if (verticesList[verticesList.Count - 1] != PntPos)
                                        verticesList.Add(PntPos);
                                }
                                else
                                    verticesList.Add(PntPos);

                                genTube = true;
                            }
                            if (!genTube && verticesList.Count > 1)
                            {
                                var diff = verticesList[verticesList.Count - 1] - verticesList[verticesList.Count - 2];
                                var diff2 = PntPos - verticesList[verticesList.Count - 1];
                                diff.Normalize();
                                diff2.Normalize();
                                var dot = diff.Dot(diff2);
                                if (dot < -0.1)
                                {
                                    genTube = true;
                                }
                            }
                            if (genTube)
                            {
                                if (verticesList.Count > 1)
                                {
                                    MeshPart tube = CreateTubeMeshPart(verticesList.ToArray(), 8, dblCylRadius, Main3DP.ColorTube);
                                    TemporaryGraphic _t = station.TemporaryGraphics.DrawMesh(Matrix4.Identity, tube);
                                    TempTubesList.Add(_t);

                                    // After a flush the last vertex seeds the next tube, so
                                    // consecutive tubes join, except after a closing point, where
                                    // the stretch ends.
                                    var tempPos = verticesList[verticesList.Count - 1];
                                    verticesList.Clear();
                                    if (!isGunOn)
                                    {
                                        verticesList.Add(tempPos);
                                    }
                                    genTube = false;
                                }
                                else
                                {
                                    verticesList.Clear();
                                }
                            }
                            // While inside a stretch each point joins the tube buffer, skipping
                            // exact repeats of the last vertex.
                            if (printFinished)
                            {
                                if (verticesList.Count > 0)
                                {
                                    if (verticesList[verticesList.Count - 1] != PntPos)
                                        verticesList.Add(PntPos);
                                }
                                else
                                    verticesList.Add(PntPos);
                            }

                            if (list3DPdata.Count - i < verticesAviable)
                            {
                                verticesAviable = list3DPdata.Count - i;
                            }
                            // The last point flushes any buffered tube.
                            if ((i >= list3DPdata.Count - 1 && verticesList.Count > 1))
                            {
                                MeshPart tube = CreateTubeMeshPart(verticesList.ToArray(), 8, dblCylRadius, Main3DP.ColorTube);
                                TemporaryGraphic _t = station.TemporaryGraphics.DrawMesh(Matrix4.Identity, tube);
                                TempTubesList.Add(_t);
                                verticesList.Clear();
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Deletes every tracked frame graphic and empties the list. PreviewFrames calls it before
        /// redrawing; without it the old frames would stay on screen.
        /// </summary>
        public static void ClearTempFrames()
        {
            foreach (TemporaryGraphic tempFrame in TempFramesList)
            {
                tempFrame.Delete();
            }
            TempFramesList.Clear();
        }
        /// <summary>
        /// Same as ClearTempFrames, for the arrows and tubes TempPath recorded.
        /// </summary>
        public static void ClearTempTube()
        {
            foreach (TemporaryGraphic tempTube in TempTubesList)
            {
                tempTube.Delete();
            }
            TempTubesList.Clear();
        }
        /// <summary>
        /// Kinds of file that ActFileType can hold.
        /// </summary>
        public enum FileType
        {
            cls,
            gcode,
            aptsource,
            ada3dp
        }

        public static int[] CreateBinaryFiles(string strSuffix, List<Data3DP> list3DPdata, int Index, int Length, int intModCount, int intMaxPathLength, double version3DP)
        {
            int[] ArrayReturnValue = new int[4];

            try
            {
                return ArrayReturnValue;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                ArrayReturnValue[3] = 0;
                return ArrayReturnValue;
            }
        }
        /// <summary>
        /// Cleans a file name into a program name: trims it, removes spaces and dots, turns hyphens
        /// into underscores, strips leading digits, then cuts it to intLength characters. Other
        /// characters are left as they are. Example: " 3D-print.v2 " becomes "3D_printv2" after the
        /// replacements, "D_printv2" after the digit strip, and "D_pri" with length 5.
        /// </summary>
        public static string GetValidRapidName(string strFileName, int intLength)
        {
            String strProgName = strFileName;

            // CHeck if the filename is already have invalid char
            strProgName = strFileName.Trim();
            strProgName = strProgName.Replace(" ", "");

            strProgName = strProgName.Replace(".", "");
            strProgName = strProgName.Replace("-", "_");

            strProgName = strProgName.TrimStart('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');

            // Restrict the length
            if (strProgName.Length > intLength)
            {
                strProgName = strProgName.Remove(intLength);
            }
            return strProgName;
        }

        /// <summary>
        /// True when the straight-line distance between the two positions is at least dblDistance,
        /// in the positions' own units. Equal counts as far enough, so a threshold of 0 always
        /// gives true.
        /// </summary>
        public static bool DistanceDiff(Vector3 vecPreviousPos, Vector3 vecActPos, double dblDistance)
        {

            bool blPrint = false;

            // Calculate the Distance with previous postion
            if (Math.Abs(vecActPos.Distance(vecPreviousPos)) >= dblDistance)
            {
                blPrint = true;
            }
            else
            {
                blPrint = false;
            }
            return blPrint;
        }

        /// <summary>
        /// Builds frames from each position and Euler orientation, takes the frame of the current
        /// one relative to the previous one, and returns true when the absolute Euler ZYX x, y and
        /// z of that change are all within dblAngle[0], [1] and [2]. Unlike DistanceDiff, true here
        /// means the change is small. dblAngle needs at least three entries.
        /// </summary>
        public static bool AngleDiff(Vector3 vecPreviousPos, Vector3 vecActPos, Vector3 vecPreviousOri, Vector3 vecActOri, double[] dblAngle)
        {
            bool blPrint = false;

            Matrix4 mat0 = new Matrix4(vecActPos, vecActOri);
            Matrix4 mat1 = new Matrix4(vecPreviousPos, vecPreviousOri);

            Matrix4 mat2 = Matrix4.RelativeMatrix(mat1, mat0);
            double dblX, dblY, dblZ;

            dblX = Math.Abs(mat2.EulerZYX.x);
            dblY = mat2.EulerZYX.y;
            dblY = Math.Abs(dblY);
            dblZ = mat2.EulerZYX.z;
            dblZ = Math.Abs(dblZ);

            if (dblX <= dblAngle[0] && dblY <= dblAngle[1] && dblZ <= dblAngle[2])
            {
                blPrint = true;
            }
            else
            {
                blPrint = false;
            }
            return blPrint;
        }

        /// <summary>
        /// Compares two strings so that digit runs order by number: runs of different length order
        /// by length, runs of equal length by their digits, and other characters by char value.
        /// Example: v5 sorts before v10 because the run 5 is shorter than 10, and z05 sorts after
        /// z5. When one string runs out first, the longer one sorts after.
        /// </summary>
        public static int NaturalOrderSort(string lhs, string rhs)
        {
            // 键入最短的字符串长度
            int minLength = (lhs.Length < rhs.Length) ? lhs.Length : rhs.Length;
            int lhsCount = 0, rhsCount = 0;
            while ((lhsCount < lhs.Length) && (rhsCount < rhs.Length))
            {
                var lhsIsDigital = char.IsDigit(lhs[lhsCount]);
                var rhsIsDigital = char.IsDigit(rhs[rhsCount]);
                //判断是否都是数字
                if (lhsIsDigital && rhsIsDigital)
                {
                    var lhsBuffer = "";
                    var rhsBuffer = "";
                    // Both digit runs are consumed whole, so the two indexes can differ from here
                    // on.
                    while ((lhsCount < lhs.Length) && (char.IsDigit(lhs[lhsCount])))
                    { lhsBuffer += lhs[lhsCount++]; }
                    while ((rhsCount < rhs.Length) && (char.IsDigit(rhs[rhsCount])))
                    { rhsBuffer += rhs[rhsCount++]; }

                    int lhsBufferLength = lhsBuffer.Length;
                    int rhsBufferLength = rhsBuffer.Length;
                    int result = lhsBufferLength.CompareTo(rhsBufferLength);
                    if (result == 0) { result = lhsBuffer.CompareTo(rhsBuffer); }
                    if (result != 0) { return result; }
                }
                else
                {
                    int result = lhs[lhsCount].CompareTo(rhs[rhsCount]);
                    if (result == 0)
                    {
                        lhsCount++;
                        rhsCount++;
                        continue;
                    }
                    else
                    {
                        return result;
                    }
                }
            }

            if (lhsCount < lhs.Length) { return 1; }
            if (rhsCount < rhs.Length) { return -1; }
            return 0;
        }

        /// <summary>
        /// Speed data names from the active controller, sorted with NaturalOrderSort. When the
        /// controller gives none, the built-in list is used instead, already in that order.
        /// ProcessData relies on the result never being empty.
        /// </summary>
        public static List<string> GetSpeedData()
        {
            string[] strRAPIDDataList = new string[]{ "v5", "v10", "v20", "v30", "v40", "v50", "v60",         //mm/sec
                "v80", "v100", "v150", "v200", "v300", "v400", "v500", "v600", "v800",  //mm/sec
                "v1000",  "v1500", "v2000", "v2500", "v3000", "v4000", "v5000", "v6000", "v7000" }; //mm/sec
            List<string> strSpeedDataList = new List<string>();
            GetSpeedDataList(strSpeedDataList);
            strSpeedDataList.Sort(NaturalOrderSort);
            if (strSpeedDataList.Count < 1)
            {
                strSpeedDataList.AddRange(strRAPIDDataList);
            }
            return strSpeedDataList;
        }


        /// <summary>
        /// Same as GetSpeedData for zone names; fine sorts first, since f comes before z.
        /// </summary>
        public static List<string> GetZoneData()
        {
            string[] strRAPIDDataList = new string[]{ "fine", "z0", "z1", "z5", "z10", "z15", "z20", "z30", "z40", "z50", "z60", "z80",
                "z100", "z150", "z200" };
            List<string> strZoneDataList = new List<string>();
            GetZoneDataList(strZoneDataList);
            strZoneDataList.Sort(NaturalOrderSort);
            if (strZoneDataList.Count < 1)
            {
                strZoneDataList.AddRange(strRAPIDDataList);
            }
            return strZoneDataList;
        }

        /// <summary>
        /// Fills the list with the speeddata declarations visible in the active task. Only tasks
        /// under an RsIrc5Controller are read; otherwise the list is left untouched. The names
        /// v3DPprocess and vv3DPvia are skipped. Errors are logged, and the list keeps whatever it
        /// held at that moment.
        /// </summary>
        private static void GetSpeedDataList(List<string> listSpeedData)
        {
            try
            {
                RsTask activeTask = Station.ActiveStation.ActiveTask;
                var parent = activeTask.Parent;
                RsIrc5Controller controller = null;
                if (parent is RsIrc5Controller)
                    controller = (RsIrc5Controller)parent;
                else
                {
                    return;
                }
                if (controller == null)
                {
                    return;
                }
                // GetAwaiter().GetResult() blocks the calling thread until the base symbol table
                // is complete, so the declarations read next are available.
                RobSer.RapidTaskContext taskCtx = RobSer::Language.ControllerSymbolManager.GetTaskContext(controller.ControllerConnection.RobConnection as RobApi.RobControllerConnection, activeTask.Name);
                taskCtx.BaseSymbolTableComplete.GetAwaiter().GetResult();
                var symbols = taskCtx.SymbolTable.GetVisibleDataDeclarations(taskCtx.TaskUrl, "speeddata");
                listSpeedData.Clear();
                foreach (var symbo in symbols)
                {
                    if (symbo.Name == "v3DPprocess" || symbo.Name == "vv3DPvia")
                    {
                        continue;
                    }
                    listSpeedData.Add(symbo.Name);
                }
                return;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
            }
        }
        /// <summary>
        /// Same as GetSpeedDataList for zonedata, skipping z3DPprocess, z3DPprocessOnOff and
        /// z3DPvia.
        /// </summary>
        private static void GetZoneDataList(List<string> listZoneData)
        {
            try
            {
                RsTask activeTask = Station.ActiveStation.ActiveTask;
                var parent = activeTask.Parent;
                RsIrc5Controller controller = null;
                if (parent is RsIrc5Controller)
                    controller = (RsIrc5Controller)parent;
                else
                {
                    return;
                }
                if (controller == null)
                {
                    return;
                }

                RobSer.RapidTaskContext taskCtx = RobSer::Language.ControllerSymbolManager.GetTaskContext(controller.ControllerConnection.RobConnection as RobApi.RobControllerConnection, activeTask.Name);
                taskCtx.BaseSymbolTableComplete.GetAwaiter().GetResult();
                var symbols = taskCtx.SymbolTable.GetVisibleDataDeclarations(taskCtx.TaskUrl, "zonedata");
                listZoneData.Clear();
                foreach (var symbo in symbols)
                {
                    if (symbo.Name == "z3DPprocess" || symbo.Name == "z3DPprocessOnOff" || symbo.Name == "z3DPvia")
                    {
                        continue;
                    }
                    listZoneData.Add(symbo.Name);
                }
                return;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
            }
        }
        /// <summary>
        /// Reads a RAPID value through the controller's data store under the key
        /// RAPID/task/module/name. Only the exact text TRUE gives true; a missing value, any other
        /// text, no controller, or any exception gives false.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> ReadRapidBool(string task, string module, string name)
        {

            bool returnValue = false;
            try
            {
                RsIrc5Controller controller = (Station.ActiveStation.ActiveTask?.Parent) as RsIrc5Controller;
                if (controller == null)
                {
                    return returnValue;
                }
                string aKey = string.Format("RAPID/{0}/{1}/{2}", task, module, name);
                string pgNameString = await (controller.ControllerConnection.RobConnection as RobApi.RobControllerConnection).RobData?.TryGetValue(aKey);
                if (pgNameString != null && pgNameString == "TRUE")
                {
                    returnValue = true;
                }
                return returnValue;
            }
            catch
            {
                return returnValue;
            }
        }
        /// <summary>
        /// Reads a RAPID value under the same key form and parses it with the invariant culture, so
        /// 12.5 is read with a dot as the decimal separator. A missing value, no controller, or a
        /// failed parse gives 0.
        /// </summary>
        public static async System.Threading.Tasks.Task<double> ReadRapidNum(string task, string module, string name)
        {

            double returnValue = 0;
            try
            {
                RsIrc5Controller controller = (Station.ActiveStation.ActiveTask?.Parent) as RsIrc5Controller;
                if (controller == null)
                {
                    return returnValue;
                }
                string aKey = string.Format("RAPID/{0}/{1}/{2}", task, module, name);
                string pgNameString = await (controller.ControllerConnection.RobConnection as RobApi.RobControllerConnection).RobData?.TryGetValue(aKey);
                if (pgNameString != null)
                {
                    returnValue = Convert.ToDouble(pgNameString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return returnValue;
            }
            catch
            {
                return returnValue;
            }
        }
    }

}
