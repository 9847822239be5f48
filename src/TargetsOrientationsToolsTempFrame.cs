using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;

namespace RS_3DP
{
    internal partial class TargetsOrientationsTools
    {
        // Shows (true) the active tool at the first and the last target frame of the tuned path, as the previews
        // place them, or clears it (false).
        public static void SetTempFrame(bool show)
        {
            // Old preview graphics are deleted first, so repeated calls replace the frames instead
            // of stacking them; with false the method only clears them.
            foreach (TemporaryGraphic tf in s_tempFrames)
            {
                tf.Delete();
            }
            s_tempFrames.Clear();
            if (!show) return;

            Station station = Station.ActiveStation;
            RsToolData toolData = station.ActiveTask.ActiveTool;
            // The geometry comes from the first tool mechanism in the station, and the TCP offset
            // comes from the active tool data.
            Mechanism tool = station.GraphicComponents.OfType<Mechanism>().FirstOrDefault(m => m.MechanismType == MechanismType.Tool);
            if (tool == null || toolData == null) return;

            List<Data3DP> list3DP = ImportTools.PreviewPoints(Main3DP.Filtered3DPData);

            // the tool's base where its TCP is on the target
            Matrix4 matRel = toolData.Frame.Matrix.Inverse();
            Matrix4 matWobj = station.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
            // Only the first and last previewed points are drawn, and a one-point list draws the
            // same frame twice. matWobj * matPoint turns the work-object-relative point into
            // station coordinates.
            foreach (Data3DP data3DP in new[] { list3DP[0], list3DP[list3DP.Count - 1] })
            {
                Matrix4 matPoint = ImportTools.PointCalc(ImportTools.VecPos(data3DP.X, data3DP.Y, data3DP.Z), data3DP.RX, data3DP.RY, data3DP.RZ, data3DP.OrientVector);
                DrawTempToolParts(tool, matWobj * matPoint, matRel);
            }
        }
    }
}
