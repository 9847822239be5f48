/*
 * Orients 3D-print targets and draws a tool's parts as temporary graphics. DrawTempToolParts walks
 * a tool's graphic components and recurses into groups through AddChildParts, drawing each Part
 * and collecting the graphic in s_tempFrames. PathAlignTargets stores the reorientation settings
 * in ExternalAxisTools.AlignedTargetsData and BaseFrameAlignedTargets, then refreshes the preview
 * and the window's lists. ApplyTargetBaseFrameAlignment reads those settings and turns each
 * target's Z rotation toward the ROB_1 base, shifted by external axis values and a distance-based
 * angle offset.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RS_3DP
{
    internal partial class TargetsOrientationsTools
    {
        /// <summary>
        /// Every part graphic drawn by DrawTempToolParts and AddChildParts is appended here.
        /// </summary>
        private static List<TemporaryGraphic> s_tempFrames = new List<TemporaryGraphic>();

        /// <summary>
        /// Holds the Valid, DynamicOffset, StartReduce, StopReduce, MaxOffsetAngle and
        /// MinOffsetAngle values that ApplyTargetBaseFrameAlignment reads for each target.
        /// </summary>
        public static Data3DP_BF_alignedTargets BaseFrameAlignedTargets = new Data3DP_BF_alignedTargets();


        private static void DrawTempToolParts(Mechanism actTool, Matrix4 matToolPos, Matrix4 matRel)
        {

            foreach (GraphicComponent graComCh in actTool.GraphicComponents)
            {
                if (graComCh is Part)
                {
                    Part part = graComCh as Part;
                    // A part directly under the tool has matRel applied to its own transform and
                    // is then placed by matToolPos.
                    Matrix4 matPosPart = matRel * part.Transform.Matrix;
                    TemporaryGraphic tf = Station.ActiveStation.TemporaryGraphics.DrawPart(matToolPos * matPosPart, ((Part)graComCh));
                    s_tempFrames.Add(tf);
                }
                // Groups are walked recursively; a component that is neither a Part nor a group
                // draws nothing.
                if (graComCh is GraphicComponentGroup)
                {
                    AddChildParts(((GraphicComponentGroup)graComCh), matToolPos, matRel);
                }


            }
        }

        private static void AddChildParts(GraphicComponentGroup grChild, Matrix4 matToolPos, Matrix4 matRel)
        {
            foreach (ProjectObject child in grChild.Children)
            {
                if (child is Part)
                {
                    Part part = child as Part;
                    // Inside a group, the group's transform is applied before the part's own
                    // transform, so the part keeps its offset within that group.
                    Matrix4 matPosPart = grChild.Transform.Matrix * part.Transform.Matrix;
                    Matrix4 matPosPartTool = matRel * matPosPart;
                    TemporaryGraphic tf = Station.ActiveStation.TemporaryGraphics.DrawPart(matToolPos * matPosPartTool, ((Part)child));
                    s_tempFrames.Add(tf);
                }
                if (child is GraphicComponentGroup)
                {
                    AddChildParts(((GraphicComponentGroup)child), matToolPos, matRel);
                }
            }

        }


        public static void PathAlignTargets(double ReorientDistance, bool PathAligned, bool BfAligned)
        {
            // With no filtered targets it returns before any settings or the cursor change.
            if (Main3DP.Filtered3DPData.Count < 1) { return; }

            Cursor.Current = Cursors.WaitCursor;
            // With the distance filter on, the distance is raised to the filter minimum, e.g. a
            // request of 2 with a minimum of 5 becomes 5.
            if (ReorientDistance < Main3DP.PathTuneSettings.DistanceFilterMinDist && Main3DP.PathTuneSettings.DistanceFilter)
                ReorientDistance = Main3DP.PathTuneSettings.DistanceFilterMinDist;

            ExternalAxisTools.AlignedTargetsData.ReorientDistance = ReorientDistance;
            ExternalAxisTools.AlignedTargetsData.Angle = 0;
            ExternalAxisTools.AlignedTargetsData.Valid = PathAligned;

            BaseFrameAlignedTargets.Valid = BfAligned;

            List<Data3DP> pos = new List<Data3DP>();
            // pos stays empty unless frame preview is active, so the info text then shows no
            // targets.
            if (Main3DP.FramePreviewActive)
            {
                pos = ImportTools.PreviewFrames(Main3DP.Filtered3DPData, Main3DP.FrameVisibilityInterval);
            }

            (RS_3DP.Window3DP?.Control as Main3DP)?.UpdateInfoText(pos);
            SetTempFrame(true);

            (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Returns a new list over listExport's items with RX, RY and RZ recomputed per target; it
        /// returns early, with angles unchanged, when the task has no IRC5 controller or no robot
        /// unit.
        /// </summary>
        public static List<Data3DP> ApplyTargetBaseFrameAlignment(List<Data3DP> listExport, bool Preview)
        {
            List<Data3DP> list3DP = new List<Data3DP>(listExport);

            Data3DPexternalAxis tcpExtAx = null;
            Data3DPexternalAxis ufExtAx = null;

            Matrix4 matWOF = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;

            RsIrc5Controller RobCtrl = Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller;
            if (RobCtrl == null) { return list3DP; }
            RsMechanicalUnit rob1 = null;

            // Stops at the robot unit named ROB_1; if none has that name, the last robot unit
            // found is used.
            foreach (RsMechanicalUnit m in (RobCtrl != null ? RobCtrl.MechanicalUnits.Where(m => m.MechanicalUnitType == MechanicalUnitType.Robot) : null))
            {
                rob1 = m;
                if (rob1.Name == "ROB_1") { break; }

            }
            if (rob1 == null) { return list3DP; }

            Matrix4 matRob1 = rob1.BaseFrame.GlobalMatrix;
            // In preview the mechanism's own transform replaces the base frame, and external axis
            // shifts are skipped further down.
            if (Preview) { matRob1 = rob1.Mechanism.Transform.GlobalMatrix; }

            // The last linear axis becomes tcpExtAx; a rotational axis is used only when it drives
            // the work object's user frame and that frame is not programmed.
            foreach (Data3DPexternalAxis ExtAx in ExternalAxisTools.ExternalAxesList)
            {
                if (ExtAx.JointType == JointType.Linear)
                {
                    tcpExtAx = ExtAx;
                }
                else
                {
                    if (ExtAx.JointType == JointType.Rotational && Station.ActiveStation.ActiveTask.ActiveWorkObject.UserFrameMechanicalUnit == ExtAx.MechUnit.Name && !Station.ActiveStation.ActiveTask.ActiveWorkObject.UserFrameProgrammed)
                    {
                        ufExtAx = ExtAx;
                    }
                }

            }

            for (int i = 0; i < list3DP.Count; i++)
            {
                Data3DP p3DP = list3DP[i];
                Matrix4 matRotWOF = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;

                // Target coordinates are divided by 1000, turning millimetres into the metres used
                // by station matrices.
                Vector3 trans = new Vector3(p3DP.X / 1000, p3DP.Y / 1000, p3DP.Z / 1000);
                matRotWOF.TranslateLocal(trans);
                Matrix4 matOrigTargPos = matRotWOF;


                if (ufExtAx != null && !Preview)
                {
                    Matrix4 matUserFramePosition = Station.ActiveStation.ActiveTask.ActiveWorkObject.UserFrame.GlobalMatrix;
                    // ExtAxes is indexed by logical axis minus 7, so logical axis 7 reads index 0
                    // and axis 8 reads index 1.
                    double val = p3DP.ExtAxes[ufExtAx.MechUnit.GetLogicalAxis()[ufExtAx.JointNumber] - 7];
                    // The target position is rotated about the user frame's z axis, through its
                    // origin, by the axis value in degrees.
                    matRotWOF.Rotate(matUserFramePosition.Translation, matUserFramePosition.UpperLeft.z, Globals.DegToRad(val));
                }
                if (tcpExtAx != null && !Preview)
                {
                    // matRob1 is reset to the linear axis base frame for every target, then moved
                    // along the axis direction by that target's axis value, so shifts never add up
                    // across targets.
                    matRob1 = tcpExtAx.MechUnit.BaseFrame.GlobalMatrix;
                    ExternalAxisTools.CFaxisDirection dir = ExternalAxisTools.CFaxisDirection.X;

                    dir = ExternalAxisTools.GetAxisDirection(tcpExtAx.MechUnit, tcpExtAx.JointNumber);
                    int axisnr = tcpExtAx.MechUnit.GetLogicalAxis()[tcpExtAx.JointNumber];
                    double val = p3DP.ExtAxes[tcpExtAx.MechUnit.GetLogicalAxis()[tcpExtAx.JointNumber] - 7];
                    switch (dir)
                    {
                        case ExternalAxisTools.CFaxisDirection.X:
                            matRob1.TranslateLocal(val/1000, 0, 0);
                            break;
                        case ExternalAxisTools.CFaxisDirection.Y:
                            matRob1.TranslateLocal(0, val/1000 , 0);
                            break;
                        case ExternalAxisTools.CFaxisDirection.Z:
                            matRob1.TranslateLocal(0, 0, val/ 1000);
                            break;
                        default:
                            break;
                    }
                }
                Vector3 vec1 = matRob1.Translation;
                Vector3 vec2 = matRotWOF.Translation;
                vec2.z = vec2.z + 1;

                // The frame is built from the target position, the robot base point and a point 1
                // m above the target, then expressed in work object coordinates.
                Matrix4 matlookat = Matrix4.FromTwoPointXZ(matRotWOF.Translation, vec1, vec2);
                Matrix4 matWObj = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
                matlookat = matWObj.Inverse() * matlookat;

                if (BaseFrameAlignedTargets.Valid && BaseFrameAlignedTargets.DynamicOffset)
                {

                    // v0 takes the target's x and y with the robot's z, so dist is the horizontal
                    // distance to the robot base.
                    Vector3 v0 = new Vector3(matOrigTargPos.t.x, matOrigTargPos.t.y, matRob1.t.z);
                    double dist = System.Math.Abs(v0.Distance(matRob1.Translation));
                    // Below StartReduce the full MaxOffsetAngle applies, above StopReduce
                    // MinOffsetAngle, and between them a linear blend; e.g. start 0.5, stop 1.5,
                    // max 0.2, min 0 and dist 1.0 give 0.2 - 0.5 × 0.2 = 0.1.
                    if (dist < BaseFrameAlignedTargets.StartReduce )
                        matlookat.Rotate(matlookat.UpperLeft.z, BaseFrameAlignedTargets.MaxOffsetAngle);
                    else if (dist > BaseFrameAlignedTargets.StopReduce)
                        matlookat.Rotate(matlookat.UpperLeft.z, BaseFrameAlignedTargets.MinOffsetAngle);
                    else
                    {
                        //linear ratio between start and stop.. 0-1 to offset range
                        double offset = BaseFrameAlignedTargets.MaxOffsetAngle - (dist - BaseFrameAlignedTargets.StartReduce) / (BaseFrameAlignedTargets.StopReduce - BaseFrameAlignedTargets.StartReduce) *
                            (BaseFrameAlignedTargets.MaxOffsetAngle - BaseFrameAlignedTargets.MinOffsetAngle);
                        matlookat.Rotate(matlookat.UpperLeft.z, offset);
                    }
                }

                Vector3 angles = matlookat.EulerZYX;
                // Only the Z angle is taken from the aligned frame, then the frame is rebuilt from
                // the original RX and RY with that RZ.
                p3DP.RZ = angles.z;

                matlookat.EulerZYX = new Vector3(p3DP.RX, p3DP.RY, p3DP.RZ);

                // All three angles are read back from the rebuilt matrix, so the stored set comes
                // from one consistent decomposition.
                angles = matlookat.EulerZYX;
                p3DP.RX = angles.x;
                p3DP.RY = angles.y;
                p3DP.RZ = angles.z;
            }// for each target

            return list3DP;
        }



    }//class....
}
