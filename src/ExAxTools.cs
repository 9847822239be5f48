/*
 * Computes external-axis values, extruder and nozzle values and extra path points for a list of
 * 3D-printing points in the active RobotStudio station. FinalizePointList is the main path. It
 * homes the mechanisms, densifies the path, then applies target orientation, extruder rotation,
 * G-code axis values, rotational and then linear axis values, frame alignment, nozzle angle and
 * calibration in a fixed order, each stage taking the list returned by the one before. The stages
 * share static state: the axes in ExternalAxesList, the extruder, nozzle and aligned-target
 * structs, the unit names loaded by GetVCmechUnits, and the FlipRotation/WobjTargetRotType pair
 * that RotateMatrixCoordWobj keeps between calls. Most stages build a new list but edit the point
 * objects inside it, and many log an exception and return the list as it stood.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RS_3DP
{
    class ExternalAxisTools
    {
        // List to keep track of external axis
        public static int NumberOfExtJoints = -1;
        /// <summary>
        /// Axes configured for calculation. FinalizePointList, the Rotate* helpers, ApplyExAxValues
        /// and AddExtraPointsMaxDistance walk it in order and read each entry's mechanical unit,
        /// joint number, joint type and calculation type.
        /// </summary>
        public static List<Data3DPexternalAxis> ExternalAxesList = new List<Data3DPexternalAxis>();
        public static List<Data3DPexternalJoint> ExternalJointsList = new List<Data3DPexternalJoint>();

        // Struct for rotating extruder data
        public static Data3DPextruderAxis ExtruderData = new Data3DPextruderAxis();
        // Struct for rotating nozzle angle data
        public static Data3DPNozzleAxis AlignedNozzleData = new Data3DPNozzleAxis();

        // Struct for external axes data
        public static Data3DPexternalAxis ExternalAxisData = new Data3DPexternalAxis();
        public static Data3DPexternalAxis ExternalAxisRotData = new Data3DPexternalAxis();

        // Struct for aligned/oriented targets data
        public static Data3DPalignedTargets AlignedTargetsData = new Data3DPalignedTargets();

        // Rotation state used when rotating the wobj for target orientation
        public static bool FlipRotation;
        /// <summary>
        /// 0 means no rotation column has been chosen yet. RotateMatrixCoordWobj sets it to 1, 2 or
        /// 3 (target x, y or z column) on its first matching call and keeps using that column
        /// afterwards, deciding FlipRotation at the same moment. The three IRBP_A rotation methods
        /// reset both fields to 0 and false.
        /// </summary>
        public static int WobjTargetRotType;

        // String list with mechanical units in the virtual controller
        private static string[] s_mechunitsInVC;

        /// <summary>
        /// Get the external joints present in the station
        /// </summary>
        /// <returns>List with the external joints</returns>
        public static List<Data3DPexternalJoint> ExternalJoints(bool Extruder, bool Gcode)
        {
            // Returned as it stands, possibly empty, on each early exit and on exceptions, so
            // callers get a list rather than null.
            List<Data3DPexternalJoint> listExternalJoints = new List<Data3DPexternalJoint>();
            try
            {
                // The controller that owns the active task supplies the mechanical units. If the
                // task's parent is not an IRC5 controller, the empty list is returned.
                RsIrc5Controller controller = 
                    Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return listExternalJoints;
                }

                // s_mechunitsInVC is filled by GetVCmechUnits. Until that has run, no joints are
                // reported, because below only units that the virtual controller lists are
                // accepted.
                if (s_mechunitsInVC == null)
                {
                    return listExternalJoints;
                }


                foreach (RsMechanicalUnit rsmuMechUnit in controller.MechanicalUnits)
                {
                    Transform transBaseFrameMus = rsmuMechUnit.BaseFrame;
                    // Positioner units pass this test whatever Extruder is. Robot units pass only
                    // when Extruder is false, so the extruder-axis search looks at positioners
                    // alone.
                    if (rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Positioner ||
                        (rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Robot && !Extruder)
                        )
                    {
                        if (s_mechunitsInVC.Contains(rsmuMechUnit.Name))
                        {
                            // One candidate is made per active joint, and JointNumber is the
                            // 0-based position in the active-joint list.
                            int[] actJoints = rsmuMechUnit.GetActiveJoints();
                            for (int i = 0; i < actJoints.Length; i++)
                            {
                                Data3DPexternalJoint ExtJoint = new Data3DPexternalJoint();
                                ExtJoint.MechUnit = rsmuMechUnit;
                                ExtJoint.JointNumber = i;

                                // Without Extruder, a joint qualifies if its unit's base frame is
                                // offset from the station origin, if the joint is linear, or if
                                // the unit is a robot. With Extruder, only rotational joints of a
                                // unit whose base frame sits exactly at the origin qualify.
                                // Example: a positioner with its base at (0,0,0) and rotational
                                // joints is listed for the extruder search but not for the normal
                                // one.
                                if ((!Extruder && (transBaseFrameMus.X != 0 || transBaseFrameMus.Y != 0 || transBaseFrameMus.Z != 0)) || 
                                    (!Extruder && (GetJointType(rsmuMechUnit, i) == JointType.Linear)) ||
                                    (!Extruder && (rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Robot)) ||
                                    (Extruder && (transBaseFrameMus.X == 0 && transBaseFrameMus.Y == 0 && transBaseFrameMus.Z == 0) && GetJointType(rsmuMechUnit, i) == JointType.Rotational))
                                {
                                    // A joint index beyond the mechanism's joint-type array comes
                                    // back as Undefined from GetJointType and is dropped.
                                    if (GetJointType(rsmuMechUnit, i) != JointType.Undefined)
                                    {
                                        listExternalJoints.Add(ExtJoint);
                                    }
                                }
                            }
                            // If this is a Robot, add the IRBP floating joint
                            if (Main3DP.Filtered3DPData.Count > 0 && rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Robot &&
                                !Extruder && !Gcode && rsmuMechUnit.Mechanism.Name.PadRight(6).Substring(0, 6) == "IRBP_A" && Main3DP.Filtered3DPData[0].OrientVector)
                            {
                                // Reached only for robot units when neither Extruder nor Gcode is
                                // set, the first filtered point uses OrientVector, and the
                                // mechanism name starts with IRBP_A. PadRight(6) keeps Substring
                                // from throwing on shorter names. The extra entry gets JointNumber
                                // equal to the active-joint count plus one, beyond the last active
                                // index used above.
                                Data3DPexternalJoint ExtJoint = new Data3DPexternalJoint();
                                ExtJoint.MechUnit = rsmuMechUnit;
                                ExtJoint.JointNumber = actJoints.Length + 1;
                                
                                listExternalJoints.Add(ExtJoint);
                            }

                        }
                    }
                }
                
                return listExternalJoints;
            }
            catch (Exception ex)
            {
                // The method name is prefixed to the logged message, and the joints gathered so
                // far are returned.
                Logger.AddMessage(new LogMessage("ExternalJoints" + ex.Message));
                return listExternalJoints;
            }
        }

        /// <summary>
        /// Get the number of single joints present in the station
        /// </summary>
        /// <returns>Number of single joints in the station</returns>
        public static int NumOfSingleJoints()
        {
            // Counts every active joint with a defined type on positioner and robot units that the
            // virtual controller lists. Unlike ExternalJoints, it applies no base-frame, linear or
            // Extruder filter.
            int numJoints = 0;
            try
            {
                // Same controller lookup as ExternalJoints, reached through the active project
                // cast to Station.
                RsIrc5Controller controller =
                    ((Station)Project.ActiveProject).ActiveTask.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return numJoints;
                }

                foreach (RsMechanicalUnit rsmuMechUnit in controller.MechanicalUnits)
                {
                    if (rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Positioner ||
                        rsmuMechUnit.MechanicalUnitType == MechanicalUnitType.Robot)
                    {
                        // s_mechunitsInVC is not null-checked here. If GetVCmechUnits has not
                        // filled it, Enumerable.Contains throws, and the catch returns the count
                        // reached so far.
                        if (s_mechunitsInVC.Contains(rsmuMechUnit.Name))
                        {
                            int[] actJoints = rsmuMechUnit.GetActiveJoints();
                            for (int i = 0; i < actJoints.Length; i++)
                            {
                                if (GetJointType(rsmuMechUnit, i) != JointType.Undefined)
                                {
                                    numJoints++;
                                }
                            }
                        }
                    }
                }

                return numJoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return numJoints;
            }
        }

        /// <summary>
        /// Get the mechanical unit corresponding to the selected value in the combobox
        /// </summary>
        /// <param name="cmbMechUnit">Mechanical unit comboBox</param>
        /// <returns>Mechanical unit</returns>
        public static RsMechanicalUnit DefineActMech(ComboBox cmbMechUnit)
        {
            // Returns the last unit whose name equals the combo box's selected item text. It
            // returns null when there is no IRC5 controller, nothing is selected, or no name
            // matches.
            RsIrc5Controller controller = Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller;
            RsMechanicalUnit rsmuActMech = null;
            if (controller == null)
            {
                return rsmuActMech;
            }

            foreach (RsMechanicalUnit rsmuMechUnit in controller?.MechanicalUnits)
            {
                if (cmbMechUnit.SelectedItem != null)
                {
                    if (rsmuMechUnit.Name == cmbMechUnit.SelectedItem.ToString())
                    {
                        rsmuActMech = rsmuMechUnit;
                    }
                }
            }

            return rsmuActMech;
        }

        /// <summary>
        /// Move the mechanical units to its zero position
        /// </summary>
        public static void ExternalAxesMoveHome()
        {
            try
            {
                RsIrc5Controller controller = ((Station)Project.ActiveProject).ActiveTask.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return;
                }

                foreach (RsMechanicalUnit rsmuMechUnit in controller?.MechanicalUnits)
                {
                    // Tool and Undefined units are left untouched. Every other unit type has its
                    // joints reset as decided below.
                    if (rsmuMechUnit.MechanicalUnitType != MechanicalUnitType.Tool && rsmuMechUnit.MechanicalUnitType != MechanicalUnitType.Undefined)
                    {
                        JointType[] jointTypes = rsmuMechUnit?.Mechanism.GetJointTypes();
                        // The current joint values are the starting point, so joints that are not
                        // reset keep their position.
                        double[] values = rsmuMechUnit.Mechanism.GetJointValues();
                        for (int i = 0; i < jointTypes.Length; i++)
                        {
                            // A joint is set to 0 when it is rotational, or when the unit's base
                            // frame is not moved by another mechanism. A linear joint on a unit
                            // carried by another mechanism keeps its value.
                            if (jointTypes[i] == JointType.Rotational || 
                                !ExtAxCoordinated.BaseFrameMovedbyMech(rsmuMechUnit)
                               )
                            {
                                values[i] = 0;
                            }
                        }
                        rsmuMechUnit.Mechanism.SetJointValues(values, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
            }
        }

        /// <summary>
        /// Get the joint type of an specific joint of a mechanical unit
        /// </summary>
        /// <param name="rsm">Mechanical unit</param>
        /// <param name="intJoint">joint index</param>
        /// <returns>Joint type (See ABB.Robotics.RobotStudio.Stations.JointType)</returns>
        public static JointType GetJointType(RsMechanicalUnit rsm, int intJoint) 
        {
            // Undefined is the fallback for two cases. One is a null rsm: the ?. chain yields null
            // and the lifted comparison is false. The other is an index past the end of the
            // joint-type array. Example: a 2-joint mechanism asked for intJoint 3 compares 3 <= 1,
            // which is false, so Undefined is returned.
            JointType actJointType = JointType.Undefined;
            JointType[] jointTypes = rsm?.Mechanism.GetJointTypes();
            if (intJoint <= jointTypes?.Length - 1)
            {
                actJointType = jointTypes[intJoint];
            }
            return actJointType;
        }

        /// <summary>
        /// Dominant travel direction of a linear joint in its unit's base frame, where the m prefix
        /// marks the negative sense. LinearOffset and LinearOffsetCoordWobj use it to pick the
        /// coordinate and its sign.
        /// </summary>
        public enum CFaxisDirection
        {
            X, Y, Z, mX, mY, mZ
        }

        /// <summary>
        /// Get the joint axis direction in station coordinates
        /// </summary>
        /// <param name="Mech">Mechanical unit</param>
        /// <param name="Joint">Joint index</param>
        /// <returns>Axis direction (CFaxisDirection)</returns>
        public static CFaxisDirection GetAxisDirection(RsMechanicalUnit Mech, int Joint)
        {
            // X is returned for non-linear joints, for a null unit (the ?. comparison is false)
            // and when an exception is logged.
            CFaxisDirection axisDir = CFaxisDirection.X;
            try
            {
                if (Mech?.Mechanism.GetJointTypes()[Joint] == JointType.Linear)
                {
                    // The probe poses are sized by the active joints, and every active joint
                    // except Joint is set to 0 so that only the probed joint moves the flange.
                    int[] logAxes = Mech.Mechanism.GetActiveJoints();

                    double[] jointsMin; double[] jointsMax;
                    Mech.Mechanism.GetJointLimits(out jointsMin, out jointsMax);
                    double jointMax = jointsMax[Joint];
                    // jointActValues is read here so that the pose can be restored after both
                    // probe poses.
                    double[] jointActValues = Mech.Mechanism.GetJointValues();
                    double[] jointValues = Mech.Mechanism.GetJointValues();
                    for (int i = 0; i < logAxes.Length; i++)
                    {
                        if (i == Joint)
                        {
                            jointValues[i] = jointMax;
                        }
                        else
                        {
                            jointValues[i] = 0.0;
                        }
                    }
                    
                    ABB.Robotics.Math.Matrix4 MatrixMaxPos;
                    ABB.Robotics.Math.Matrix4 MatrixMinPos;
                    // The mechanism is moved to the joint's upper limit. The base frame's rotation
                    // is combined with flange 0's global position, then expressed relative to the
                    // base frame, which leaves the flange position in base-frame coordinates.
                    Mech.Mechanism.SetJointValues(jointValues, false);
                    MatrixMaxPos = Mech.BaseFrame.GlobalMatrix;
                    MatrixMaxPos.Translation = Mech.Mechanism.GetFlanges()[0].GlobalMatrix.Translation;
                    MatrixMaxPos = Mech.BaseFrame.GlobalMatrix.Inverse() * MatrixMaxPos;
                    // The same variable is reused for the lower limit, giving the second probe
                    // pose.
                    jointMax = jointsMin[Joint];
                    for (int i = 0; i < logAxes.Length; i++)
                    {
                        if (i == Joint)
                        {
                            jointValues[i] = jointMax;
                        }
                        else
                        {
                            jointValues[i] = 0.0;
                        }
                    }
                    Mech.Mechanism.SetJointValues(jointValues, false);
                    MatrixMinPos = Mech.BaseFrame.GlobalMatrix;
                    MatrixMinPos.Translation = Mech.Mechanism.GetFlanges()[0].GlobalMatrix.Translation;
                    MatrixMinPos = Mech.BaseFrame.GlobalMatrix.Inverse() * MatrixMinPos;

                    // Both probe matrices share the base frame's orientation, so MatrixDiff's
                    // translation is the flange displacement between the two limits. The largest
                    // component picks the axis, and comparing the max-limit and min-limit
                    // positions along it gives the sign. Example: x goes from -0.3 at min to 1.2
                    // at max with small y and z, which gives X; if x were larger at min, the
                    // result would be mX.
                    ABB.Robotics.Math.Matrix4 MatrixDiff = MatrixMinPos.Inverse() * MatrixMaxPos;
                    if (Math.Abs(MatrixDiff.Translation.x) > Math.Abs(MatrixDiff.Translation.y) &&
                        Math.Abs(MatrixDiff.Translation.x) > Math.Abs(MatrixDiff.Translation.z))
                    {
                        if (MatrixMaxPos.Translation.x > MatrixMinPos.Translation.x)
                        {
                            axisDir = CFaxisDirection.X;
                        }
                        else
                        {
                            axisDir = CFaxisDirection.mX;
                        }
                    }
                    else if (Math.Abs(MatrixDiff.Translation.y) > Math.Abs(MatrixDiff.Translation.x) &&
                            Math.Abs(MatrixDiff.Translation.y) > Math.Abs(MatrixDiff.Translation.z))
                    {
                        if (MatrixMaxPos.Translation.y > MatrixMinPos.Translation.y)
                        {
                            axisDir = CFaxisDirection.Y;
                        }
                        else
                        {
                            axisDir = CFaxisDirection.mY;
                        }
                    }
                    else if (MatrixMaxPos.Translation.z > MatrixMinPos.Translation.z)
                    {
                        axisDir = CFaxisDirection.Z;
                    }
                    else
                    {
                        axisDir = CFaxisDirection.mZ;
                    }

                    // Restores the pose read before probing, so the station is left as it was
                    // found.
                    jointValues = jointActValues;
                    Mech.Mechanism.SetJointValues(jointValues, false);
                }
                else
                {
                    axisDir = CFaxisDirection.X;
                }
                return axisDir;
                
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return axisDir;
            }
        }

        /// <summary>
        /// Finalize the point list calculating the external axes values and staying nozzle orientation with the optional extruder rotation axis
        /// </summary>
        /// <param name="listExport">List with modified targets</param>
        /// <param name="dataProcessPreDist">Struct for the data needed to correct the start of the process</param>
        /// <param name="ToFile">true if the list will be exported to file</param>
        /// <returns>Modified 3DP point list with the calculations</returns>
        public static List<Data3DP> FinalizePointList(List<Data3DP> listExport, Data3DPprocess dataProcessPreDist, bool ToFile)
        {
            // Each stage's returned list becomes the next stage's input, so the order of the
            // blocks below is the order in which changes are applied. The mechanisms are homed
            // first. GetAxisDirection, RotationalOffset and the IRBP_A methods read current flange
            // and base frames, and homing gives them the same starting pose on each run.
            List<Data3DP> listExportRet = listExport;
            int i;

            // Move mechanical units to its zero position
            ExternalAxesMoveHome();

            // Add new points to the list depending of the max reorientation distance or number of steps
            if ((AlignedNozzleData.Valid && AlignedNozzleData.Aligned))
            {
                // Points are inserted before any orientation is derived, so that every later stage
                // also sees the new points. AddExtraPoints uses the nozzle's ReorientDistance
                // unless AlignedTargetsData is valid, in which case the targets' distance is used.
                listExportRet = AddExtraPoints(listExportRet, AlignedNozzleData, AlignedTargetsData);
            }
            // Add extra points when aligned targets are valid
            else if (AlignedTargetsData.Valid)
            {
                // Aligned targets get their path orientation here only when the nozzle is not both
                // valid and aligned.
                listExportRet = AddExtraPoints(listExportRet, AlignedNozzleData, AlignedTargetsData);
                listExportRet = ApplyAlignedTargetsOrientation(listExportRet, AlignedTargetsData);
            }

            // Apply extruder rotation
            if (ExtruderData.Valid && ProcessSettings.DataProcess.ProcessType == "Extrude")
            {
                // Extruder stages run only for the Extrude process type. Rewind points and
                // backward flags are added first, and each point's ExtruderPos is then computed
                // either from travelled distance or, with DynamicFlow, from extrusion-length
                // increments.
                listExportRet = AddExtraPointsExtruder(listExportRet, ExtruderData);
                if (!ExtruderData.DynamicFlow)
                {
                    listExportRet = ApplyExtruderRotation(listExportRet, ExtruderData);
                }
                else
                {
                    listExportRet = ApplyDynamicExtruderRotation(listExportRet, ExtruderData);
                }
            }

            // Apply external axis from GCode values
            for (i = 0; i < ExternalAxesList.Count; i++)
            {
                Data3DPexternalAxis actExAx = ExternalAxesList[i];
                if (actExAx.CalculationType == 4)
                {
                    // Calculation type 4 copies axis values straight from the G-code columns. Such
                    // axes are left out of the computed passes below, because the rotational pass
                    // takes types below 3 and the linear pass types below 4.
                    listExportRet = ExAxFromGcode(listExportRet, actExAx);
                }
            }

            // Finally calculate the external axes values when path is correcl
            bool calcRotations = false; ;
            for (i = 0; i < ExternalAxesList.Count; i++)
            {
                Data3DPexternalAxis actExAx = ExternalAxesList[i];
                // First pass: rotational axes of type 0, 1 or 2. Types 1 and 2 are limited to the
                // mechanism's last active joint. calcRotations records whether any ran, which
                // later chooses between the J1 and the combined J2/J1 IRBP_A calculations.
                if (actExAx.JointType == JointType.Rotational && actExAx.CalculationType < 3)
                {
                    if (actExAx.JointNumber == actExAx.MechUnit.Mechanism.NumActiveJoints - 1 ||
                         actExAx.CalculationType == 0)
                    {
                        if (actExAx.JointNumber == actExAx.MechUnit.Mechanism.NumActiveJoints - 1 ||
                            actExAx.CalculationType == 0)
                        {
                            listExportRet = ApplyExAxValues(actExAx.MechUnit,
                                                    actExAx.JointNumber,
                                                    listExportRet,
                                                    actExAx.StartOffset,
                                                    actExAx.MinMovement,
                                                    actExAx.CalculationType,
                                                    actExAx.MinOffset,
                                                    actExAx.StartInterpolate,
                                                    actExAx.EndInterpolate,
                                                    actExAx.SmoothInterpolation
                                                    );
                            calcRotations = true;
                        }
                    }
                }
            }

            for (i = 0; i < ExternalAxesList.Count; i++)
            {
                Data3DPexternalAxis actExAx = ExternalAxesList[i];
                // First six characters of the mechanism name, padded so that shorter names do not
                // throw.
                string mechColName = actExAx.MechUnit.Mechanism.Name.PadRight(6).Substring(0,6);
                if (actExAx.JointType == JointType.Rotational)
                {
                    // Type 3 on the last active rotational joint derives J2 from the target
                    // orientation. For IRBP_A, a type 3 rotational joint before the last one then
                    // gets J1, but only if the first pass computed rotations. RotateIRBPA_J1 reads
                    // the J2 value already stored in each point.
                    if (actExAx.CalculationType == 3 && actExAx.JointNumber == actExAx.MechUnit.Mechanism.NumActiveJoints - 1)//check last rot axis
                    {
                        listExportRet = RotateIRBPA_J2(listExportRet, actExAx);
                    }
                    if (mechColName == "IRBP_A" && actExAx.JointNumber < actExAx.MechUnit.Mechanism.NumActiveJoints-1 && actExAx.CalculationType == 3 && calcRotations)
                    {
                        listExportRet = RotateIRBPA_J1(listExportRet, actExAx);
                    }
                }
                if (actExAx.JointType == JointType.Undefined)
                {
                    // When no rotational pass ran, an Undefined-type IRBP_A entry numbered 3, such
                    // as the extra joint ExternalJoints can add, triggers the combined J2/J1
                    // calculation.
                    if (mechColName == "IRBP_A" && actExAx.JointNumber == 3 && actExAx.CalculationType == 3 && !calcRotations)
                    {
                        listExportRet = RotateIRBPA_J2_J1(listExportRet, actExAx);
                        actExAx.JointNumber = 1;

                    }

                }
            }

            for (i = 0; i < ExternalAxesList.Count; i++)
            {
                Data3DPexternalAxis actExAx = ExternalAxesList[i];
                // Linear axes run after the rotational ones. When the work object is carried by a
                // mechanism, LinearOffset rotates each target by the carrying axis value already
                // stored in that point.
                if (actExAx.JointType == JointType.Linear)
                {
                    if (actExAx.CalculationType < 4)
                    {
                        listExportRet = ApplyExAxValues(actExAx.MechUnit,
                                                    actExAx.JointNumber,
                                                    listExportRet,
                                                    actExAx.StartOffset,
                                                    actExAx.MinMovement,
                                                    actExAx.CalculationType,
                                                    actExAx.MinOffset,
                                                    actExAx.StartInterpolate,
                                                    actExAx.EndInterpolate,
                                                    actExAx.SmoothInterpolation
                                                    );
                    }
                }
            }

            // Apply aligned targets frame alignment
            if (TargetsOrientationsTools.BaseFrameAlignedTargets.Valid)
            {
                // Frame alignment and the nozzle angle come after all axis values are set.
                // ApplyNozzleAngle subtracts the orientation that each point holds at that moment.
                listExportRet = TargetsOrientationsTools.ApplyTargetBaseFrameAlignment(listExportRet, false);
            }

            // Apply nozzle orientation
            if (AlignedNozzleData.Valid)
            {
                if (AlignedNozzleData.Aligned)
                {
                    // For an aligned nozzle, RotateNozzleCoordWobj runs first on the nozzle axis
                    // values, and ApplyNozzleAngle then writes that same axis slot.
                    listExportRet = RotateNozzleCoordWobj(listExportRet, AlignedNozzleData);
                }

                listExportRet = ApplyNozzleAngle(listExportRet, AlignedNozzleData);
            }

            // Apply extra compesation for top part of the layer
            if (CalibrationTools.CalibratePrint)
            {
                // Calibration compensation runs last, on the fully computed list.
                listExportRet = CalibrationTools.CalibratePoints(listExportRet, CalibrationTools.CalibZheightFullComp, CalibrationTools.CalibZheightEndComp, true, true);
            }

            return listExportRet;
        }

        /// <summary>
        /// Apply extruder rotation to extruder axis position in each point
        /// </summary>
        /// <param name="listExport">List with modified targets</param>
        /// <param name="dataExtruderRotation">Struct with the data of the extruder axis</param>
        /// <returns>Target list with extruder axis position</returns>
        private static List<Data3DP> ApplyExtruderRotation(List<Data3DP> listExport, Data3DPextruderAxis dataExtruderRotation)
        {
            // ExtruderPos is the extruder increment for the move into each point:
            // ExtruderRotation, or ExtruderRotationBWD on backward points, times 360 times the
            // segment length in metres. Example: ExtruderRotation 2 and a 50 mm segment give
            // 2*360*0.05 = 36, stored as 36, or as -36 on a backward point. An empty input list
            // throws at the next line, since this method has no catch.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            Data3DP actPoint = exportList[0];
            Vector3 vectorPoint_old = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
            bool bExtrudingMoves = false;
            double dblDistToolMoved = 0.0;
            double dblDistToolMoveTotal = 0.0;
            bool bFirstPrintMovePerLayer = true;
            bool bZeroExtruderNextLayer = false;
            int intBwdStart = 1; //Assume layer at 0 is forward extrude
            for (int j = 0; j < exportList.Count; j++)
            {
                actPoint = exportList[j];
                Vector3 vectPoint = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                // A process 1 point opens an extruding section. Its own value is 0, because the
                // total is reset and the distance branch is skipped.
                if (!bExtrudingMoves && actPoint.Process == 1)
                {
                    bExtrudingMoves = true;
                    bFirstPrintMovePerLayer = true;
                    dblDistToolMoveTotal = 0.0;
                }
                else
                {
                    if (bExtrudingMoves)
                    {
                        // The first move after the opening point carries the Zeroing flag decided
                        // when the previous section closed.
                        if (bFirstPrintMovePerLayer)
                        {
                            if (bZeroExtruderNextLayer)
                            {
                                exportList[j].Zeroing = true;
                            }
                            else
                            {
                                exportList[j].Zeroing = false;
                            }
                            bFirstPrintMovePerLayer = false;
                            bZeroExtruderNextLayer = false;
                        }


                        // Segment length in the points' units (mm), later divided by 1000 to give
                        // metres.
                        dblDistToolMoved = Math.Abs(vectPoint.Distance(vectorPoint_old));
                        if (dblDistToolMoved > 0)
                        {
                            if (!actPoint.BwdExtruder)
                            {
                                dblDistToolMoveTotal = (dataExtruderRotation.ExtruderRotation * 360 * (dblDistToolMoved / 1000));
                            }
                            else
                            {
                                dblDistToolMoveTotal = (dataExtruderRotation.ExtruderRotationBWD * 360 * (dblDistToolMoved / 1000));
                            }
                        }
                        else
                        {
                            dblDistToolMoveTotal = 0.0;
                        }

                        // Process 2 closes the section. With Zeroing enabled, it scans forward up
                        // to and including the next process 1 point. If a point with Layer above
                        // intBwdStart appears first, the next section's first move is flagged and
                        // intBwdStart goes up by one. Example: intBwdStart 1 and the following
                        // point is on layer 2, so the flag is set and intBwdStart becomes 2.
                        if (actPoint.Process == 2)
                        {
                            bExtrudingMoves = false;
                            if (dataExtruderRotation.Zeroing)
                            {
                                for (int i = j + 1; i < exportList.Count; i++)
                                {
                                    Data3DP futurePoint = exportList[i];
                                    if (futurePoint.Layer > intBwdStart)
                                    {   // layer 1 = 0
                                        bZeroExtruderNextLayer = true;
                                        intBwdStart++;
                                        break;
                                    }
                                    if (futurePoint.Process == 1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Travel outside an extruding section gives an increment of 0.
                        dblDistToolMoveTotal = 0.0;
                    }
                }

                //Update value in matrix corresp to extrudeRotation_x
                vectorPoint_old = vectPoint;
                // Backward points, flagged by AddExtraPointsExtruder, store the increment negated
                // and rounded to 3 decimals.
                if (!exportList[j].BwdExtruder)
                {
                    exportList[j].ExtruderPos = Math.Round(dblDistToolMoveTotal, 3);
                }
                else
                {
                    exportList[j].ExtruderPos = Math.Round(-dblDistToolMoveTotal, 3);
                }


            }
            return exportList;
        }

        /// <summary>
        /// Calculate the best material flow value in extruding points in mm^3/m
        /// </summary>
        /// <param name="listExport">List with modified targets</param>
        /// <param name="dataExtruderRotation">Struct with the data of the extruder axis</param>
        /// <param name="dataExtruderRotationOut">out struct with the data of the extruder axis with the new calc values</param>
        public static void DynamicFlowValue(List<Data3DP> listExport, Data3DPextruderAxis dataExtruderRotation, out Data3DPextruderAxis dataExtruderRotationOut)
        {
            // Uses only the first closed extruding section (process 1 to process 2) to find
            // extrusion length per metre of travel. FlowFactor and FlowFactorBWD then turn an
            // extrusion-length increment into degrees for ApplyDynamicExtruderRotation. Example:
            // lengths 10 at process 1 and 40 at process 2 over 300 mm give 30/0.3 = 100, and
            // ExtruderRotation 2 gives FlowFactor 720/100 = 7.2. If no section closes, the output
            // keeps the input values.
            dataExtruderRotationOut = dataExtruderRotation;
            
            // exportList[0] is read directly, so an empty list throws here.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            Data3DP actPoint = exportList[0]; Data3DP prevPoint = exportList[0];
            Vector3 vectorPoint_old = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
            bool bExtrudingMoves = false;            
            double dblDistToolMoveTotal = 0.0;
            double dblExtruderPos_old = 0.0;

            for (int j = 0; j < exportList.Count; j++)
            {
                actPoint = exportList[j];
                if (j > 0)
                {
                    prevPoint = exportList[j - 1];
                }
                Vector3 vectPoint = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                if (!bExtrudingMoves && actPoint.Process == 1)
                {
                    bExtrudingMoves = true;
                    dblExtruderPos_old = actPoint.ExtrusionLength;
                }
                else
                {
                    if (bExtrudingMoves)
                    {
                        // Travel is summed from the opening point onwards, because vectorPoint_old
                        // is refreshed at the end of every iteration.
                        dblDistToolMoveTotal += Math.Abs(vectPoint.Distance(vectorPoint_old));
                        // A drop in ExtrusionLength between neighbours resets the reference to 0,
                        // so the section's final absolute value is used. Example: 90, 95, then 3
                        // up to 12 at process 2 gives a gain of 12.
                        if (actPoint.ExtrusionLength < prevPoint.ExtrusionLength)
                        {
                            dblExtruderPos_old = 0;
                        }

                        if (actPoint.Process == 2)
                        {
                            bExtrudingMoves = false;

                            // A ratio that is not positive sets all three values to 0. Either way,
                            // the method returns at the first process 2 point inside a section.
                            if (((actPoint.ExtrusionLength - dblExtruderPos_old) / (dblDistToolMoveTotal / 1000)) > 0)
                            {
                                dataExtruderRotationOut.E_valuePerMeter = (actPoint.ExtrusionLength - dblExtruderPos_old) / (dblDistToolMoveTotal / 1000);
                                dataExtruderRotationOut.FlowFactor = (dataExtruderRotation.ExtruderRotation * 360) / dataExtruderRotationOut.E_valuePerMeter;
                                dataExtruderRotationOut.FlowFactorBWD = (dataExtruderRotation.ExtruderRotationBWD * 360) / dataExtruderRotationOut.E_valuePerMeter;
                                return;
                            }
                            else
                            {
                                dataExtruderRotationOut.E_valuePerMeter = 0.0;
                                dataExtruderRotationOut.FlowFactor = 0.0;
                                dataExtruderRotationOut.FlowFactorBWD = 0.0;
                                return;
                            }

                        }
                    }
                }
                vectorPoint_old = vectPoint;
            }
        }


        /// <summary>
        /// Apply extruder rotation based on material flow to extruder axis position in each point
        /// </summary>
        /// <param name="listExport">List with modified targets</param>
        /// <param name="dataExtruderRotation">Struct with the data of the extruder axis</param>
        /// <returns>Target list with extruder axis position</returns>
        private static List<Data3DP> ApplyDynamicExtruderRotation(List<Data3DP> listExport, Data3DPextruderAxis dataExtruderRotation)
        {
            // Uses the same section and Zeroing logic as ApplyExtruderRotation, but the increment
            // follows the extrusion length. It is the ExtrusionLength gain since the previous
            // point times FlowFactor, or FlowFactorBWD on backward points. Example: a gain of 1.5
            // with FlowFactor 7.2 gives 10.8. An empty list throws on the next line.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            Data3DP actPoint = exportList[0];
            Data3DP prevPoint = exportList[0];
            double dblDistToolMoved = 0.0;
            Vector3 vectorPoint_old = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
            bool bExtrudingMoves = false;
            double dblDistToolMoveTotal = 0.0;
            bool bFirstPrintMovePerLayer = true;
            bool bZeroExtruderNextLayer = false;
            int intBwdStart = 1; //Assume layer at 0 is forward extrude
            double dblDistToolMoveLength = 0.0;

            dblDistToolMoved = 0.0;
            dblDistToolMoveLength = 0.0;


            for (int j = 0; j < exportList.Count; j++)
            {
                actPoint = exportList[j];
                if (j > 0)
                {
                    prevPoint = exportList[j - 1];
                }
                Vector3 vectPoint = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                if (!bExtrudingMoves && actPoint.Process == 1)
                {
                    bExtrudingMoves = true;
                    bFirstPrintMovePerLayer = true;
                    dblDistToolMoveTotal = 0.0;
                }
                else
                {
                    if (bExtrudingMoves)
                    {
                        if (bFirstPrintMovePerLayer)
                        {
                            if (bZeroExtruderNextLayer)
                            {
                                exportList[j].Zeroing = true;
                            }
                            else
                            {
                                exportList[j].Zeroing = false;
                            }
                            bFirstPrintMovePerLayer = false;
                            bZeroExtruderNextLayer = false;
                        }

                        dblDistToolMoved = Math.Abs(vectPoint.Distance(vectorPoint_old));
                        // A point that does not move gets 0, even if its extrusion length grew.
                        if (dblDistToolMoved > 0)
                        {
                            if (actPoint.ExtrusionLength >= prevPoint.ExtrusionLength)
                            {
                                dblDistToolMoveLength = actPoint.ExtrusionLength - prevPoint.ExtrusionLength;
                                if (!actPoint.BwdExtruder)
                                {
                                    dblDistToolMoveTotal = dblDistToolMoveLength * dataExtruderRotation.FlowFactor;
                                }
                                else
                                {
                                    dblDistToolMoveTotal = dblDistToolMoveLength * dataExtruderRotation.FlowFactorBWD;
                                }
                            }
                            else
                            {
                                // When ExtrusionLength drops between neighbours, the increment
                                // falls back to the distance-based formula of
                                // ApplyExtruderRotation.
                                if (!actPoint.BwdExtruder)
                                {
                                    dblDistToolMoveTotal = (dataExtruderRotation.ExtruderRotation * 360 * (dblDistToolMoved / 1000));
                                }
                                else
                                {
                                    dblDistToolMoveTotal = (dataExtruderRotation.ExtruderRotationBWD * 360 * (dblDistToolMoved / 1000));
                                }
                            }
                        }
                        else
                        {
                            dblDistToolMoveTotal = 0.0;
                        }

                        // Closing a section and flagging the next layer's first move for zeroing
                        // works exactly as in ApplyExtruderRotation.
                        if (actPoint.Process == 2)
                        {
                            bExtrudingMoves = false;
                            if (dataExtruderRotation.Zeroing)
                            {
                                for (int i = j + 1; i < exportList.Count; i++)
                                {
                                    Data3DP futurePoint = exportList[i];
                                    if (futurePoint.Layer > intBwdStart)
                                    {   // layer 1 = 0
                                        bZeroExtruderNextLayer = true;
                                        intBwdStart++;
                                        break;
                                    }
                                    if (futurePoint.Process == 1)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        dblDistToolMoveTotal = 0.0;
                    }
                }

                //Update value in matrix corresp to extrudeRotation_x
                vectorPoint_old = vectPoint;
                if (!exportList[j].BwdExtruder)
                {
                    exportList[j].ExtruderPos = Math.Round(dblDistToolMoveTotal, 3);
                }
                else
                {
                    exportList[j].ExtruderPos = Math.Round(-dblDistToolMoveTotal, 3);
                }
            }
            return exportList;
        }

        /// <summary>
        /// Apply the aligned targets variables: orientation and distance to reorient targets
        /// </summary>
        /// <param name="listExport">List with modified targets</param>
        /// <param name="dataAlignedTargets">Struct with aligned targets variables</param>
        /// <returns>Modified targets with aligned options</returns>
        public static List<Data3DP> ApplyAlignedTargetsOrientation(List<Data3DP> listExport, Data3DPalignedTargets dataAlignedTargets)
        {
            // Writes RX/RY/RZ as the Euler ZYX angles of a frame built by Matrix4.FromTwoPointXZ.
            // The inputs are the point, its successor and a root point 1 m above the point, all in
            // metres. Points inside extruding sections take their segment's direction, and travel
            // points keep the last extruding orientation.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            Data3DP actPoint = new Data3DP(); Data3DP nextPoint = new Data3DP();
            bool bExtruding = false;
            bool bFirstPrintMovePerLayer = true;
            Vector3 vecOrient = new Vector3(0, 0, 0);
            Vector3 vecOrientOld = new Vector3(0, 0, 0);

            try
            {
                // The loop stops one before the end because each step also writes to the next
                // point. The last point is only set as j+1.
                for (int j = 0; j < exportList.Count - 1; j++)
                {
                    actPoint = exportList[j];
                    nextPoint = exportList[j + 1];

                    // Only a change in X or Y gives a direction. Vertical moves and repeated
                    // points reuse the last saved orientation.
                    if (actPoint.X != nextPoint.X || actPoint.Y != nextPoint.Y)
                    {
                        Matrix4 matrix4 = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
                        Vector3 pos = new Vector3(actPoint.X / 1000, actPoint.Y / 1000, actPoint.Z / 1000);
                        matrix4.Translation = pos;
                        Vector3 nextPos = new Vector3(nextPoint.X / 1000, nextPoint.Y / 1000, nextPoint.Z / 1000);
                        Vector3 rootpos = matrix4.Translation;
                        // The root point lies 1 m straight above the current point, since
                        // positions here are in metres.
                        rootpos.z += 1;
                        // If either end of the segment is a process 3 point, the two points are
                        // swapped unless WipeFwd is set, which reverses the frame's direction.
                        if (actPoint.Process == 3 || nextPoint.Process == 3)
                        {
                            if (!Main3DP.PathTuneSettings.WipeFwd)
                            {
                                matrix4 = Matrix4.FromTwoPointXZ(nextPos, pos, rootpos);
                            }
                            else
                            {
                                matrix4 = Matrix4.FromTwoPointXZ(pos, nextPos, rootpos);
                            }
                        }
                        else
                        {
                            matrix4 = Matrix4.FromTwoPointXZ(pos, nextPos, rootpos);
                        }
                        vecOrient = matrix4.EulerZYX;
                    }
                    else
                    {
                        vecOrient = vecOrientOld;
                    }

                    // At the opening process 1 point, the orientation of its outgoing segment is
                    // written to both it and the next point.
                    if (!bExtruding && actPoint.Process == 1)
                    {
                        bExtruding = true;
                        bFirstPrintMovePerLayer = true;
                        exportList[j].RX = vecOrient.x;
                        exportList[j].RY = vecOrient.y;
                        exportList[j].RZ = vecOrient.z;
                        exportList[j + 1].RX = vecOrient.x;
                        exportList[j + 1].RY = vecOrient.y;
                        exportList[j + 1].RZ = vecOrient.z;
                    }
                    else
                    {
                        if (bExtruding)
                        {
                            if (bFirstPrintMovePerLayer)
                            {
                                bFirstPrintMovePerLayer = false;
                            }

                            // A section ends at a process 2 or 3 point followed by a process 0
                            // point. That segment's orientation is not saved or passed forward.
                            if ((actPoint.Process == 2 && nextPoint.Process == 0) || 
                                (actPoint.Process == 3 && nextPoint.Process == 0))
                            {
                                bExtruding = false;
                            }
                            else
                            {
                                vecOrientOld = vecOrient;
                                exportList[j + 1].RX = vecOrient.x;
                                exportList[j + 1].RY = vecOrient.y;
                                exportList[j + 1].RZ = vecOrient.z;
                            }
                        }
                        else
                        {
                            // Outside a section, each point takes the orientation last saved
                            // during extrusion, which is (0,0,0) before the first section.
                            exportList[j].RX = vecOrientOld.x;
                            exportList[j].RY = vecOrientOld.y;
                            exportList[j].RZ = vecOrientOld.z;
                        }
                    }

                }
                return exportList;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return exportList;
            }
        }

        /// <summary>
        /// Calculate the nozzle angle for each point in the print
        /// </summary>
        /// <param name="listExport">List of modified 3DP points</param>
        /// <param name="dataNozzleAlign">Struct with the optional nozzle orientation</param>
        /// <returns>Modified 3DP points with the nozzle orientation</returns>
        private static List<Data3DP> ApplyNozzleAngle(List<Data3DP> listExport, Data3DPNozzleAxis dataNozzleAlign)
        {
            // Writes the nozzle axis value into each point's ExtAxes. When the nozzle is not
            // aligned, every point gets the fixed Angle in degrees. When aligned, the value is the
            // negated sum of the path direction's Z angle and Angle, minus the Z Euler angle of
            // the point's own orientation, unwrapped against the previous point.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            Data3DP actPoint = new Data3DP(); Data3DP nextPoint = new Data3DP(); Data3DP prevPoint = new Data3DP();
            double dblAngleZoldglob = 0.0;
            bool bPrinting = false;
            try
            {
                int[] logAxes = dataNozzleAlign.MechUnit.GetLogicalAxis();
                Data3DP tempData = Data3DP.Clone(exportList[0]);
                double[] externalAxes = tempData.ExtAxes;
                // Logical axis numbers 7 to 12 map to ExtAxes indexes 0 to 5, the same mapping as
                // the switch in ApplyExAxValues.
                int axIndex = logAxes[dataNozzleAlign.JointNumber] - 7;
                for (int i = 0; i < listExport.Count; i++)
                {
                    if (!dataNozzleAlign.Aligned)
                    {
                        exportList[i].ExtAxes[axIndex] = ABB.Robotics.Math.Globals.RadToDeg(dataNozzleAlign.Angle);
                    }
                    else
                    {
                        actPoint = Data3DP.Clone(exportList[i]);
                        if (i < listExport.Count - 1)
                        {
                            nextPoint = Data3DP.Clone(exportList[i + 1]);
                        }
                        else
                        {
                            // The last point uses itself as the next point.
                            nextPoint = actPoint;
                        }
                        if (actPoint.Process == 1) bPrinting = true;
                        else if (actPoint.Process == 2) bPrinting = false;

                        // At a process 1 point and at the first point, the reference point is the
                        // following point rather than the preceding one, so these points are
                        // oriented along their outgoing segment.
                        if (actPoint.Process == 1 || i == 0)
                        {
                            prevPoint = Data3DP.Clone(exportList[i + 1]);
                        }
                        else
                        {
                            prevPoint = Data3DP.Clone(exportList[i - 1]);
                        }

                        Matrix4 matrix4 = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
                        Vector3 pos = new Vector3(actPoint.X / 1000, actPoint.Y / 1000, actPoint.Z / 1000);
                        matrix4.Translation = pos;
                        Vector3 prevPos = new Vector3(prevPoint.X / 1000, prevPoint.Y / 1000, prevPoint.Z / 1000);
                        Vector3 rootpos = matrix4.Translation;
                        // The root point lies 1 m above the point, since positions here are in
                        // metres.
                        rootpos.z += 1;

                        // The previous value is the default, so points without an XY change, or
                        // outside printing with process 0 or 1, keep the last angle.
                        double dblAngleZglob = dblAngleZoldglob;
                        if (pos.x != prevPos.x || pos.y != prevPos.y)
                        {
                            if (bPrinting || actPoint.Process > 1)
                            {
                                // Usually the earlier point is passed first: (pos, next) at
                                // process 1 and the first point, (prev, pos) elsewhere. The order
                                // is reversed, later point first, for points just before a process
                                // 1 point and for process 3 points when WipeFwd is off.
                                if (actPoint.Process == 1 || nextPoint.Process == 1 || 
                                    (actPoint.Process == 3 && !Main3DP.PathTuneSettings.WipeFwd) || i == 0)
                                {
                                    matrix4 = Matrix4.FromTwoPointXY(pos, prevPos, rootpos);
                                }
                                else
                                {
                                    matrix4 = Matrix4.FromTwoPointXY(prevPos, pos, rootpos);
                                }
                                dblAngleZglob = ABB.Robotics.Math.Globals.RadToDeg(matrix4.EulerZYX.z);
                                dblAngleZglob += ABB.Robotics.Math.Globals.RadToDeg(dataNozzleAlign.Angle);

                                //Now calculate local alignment of angle
                                Matrix4 pointMatrix = ImportTools.PointCalc(new Vector3(actPoint.X,actPoint.Y,actPoint.Z),actPoint.RX, actPoint.RY, actPoint.RZ, actPoint.OrientVector);
                                // Subtracting the Z rotation of the point's own orientation leaves
                                // the nozzle angle relative to the target rather than to the work
                                // object.
                                dblAngleZglob -= ABB.Robotics.Math.Globals.RadToDeg(pointMatrix.EulerZYX.z);

                                int m = 1;
                                dblAngleZglob = Math.Round(dblAngleZglob, 3);
                                double dblAngleKeep = dblAngleZglob;
                                // Whole turns of 360 are added or subtracted until the angle lies
                                // within 180 of the previous value, so the axis never swings a
                                // full turn between neighbours. Example: previous 170 and new -175
                                // differ by -345, so 360 is added once, giving 185.
                                while (dblAngleZglob - dblAngleZoldglob > 180 || dblAngleZglob - dblAngleZoldglob < -180)
                                {
                                    if (dblAngleZglob - dblAngleZoldglob > 180)
                                    {
                                        dblAngleZglob = (-360 * m) + dblAngleKeep;
                                    }
                                    else if (dblAngleZglob - dblAngleZoldglob < -180)
                                    {
                                        dblAngleZglob = (360 * m) + dblAngleKeep;
                                    }
                                    m++;
                                }
                                dblAngleZglob = Math.Round(dblAngleZglob, 3);
                            }
                        }

                        double[] externalAxestemp = actPoint.ExtAxes.Clone() as double[];
                        // The negated angle is stored in a copy of the point's axis array, which
                        // then replaces the point's ExtAxes.
                        externalAxestemp[axIndex] = -dblAngleZglob;
                        exportList[i].ExtAxes = externalAxestemp;
                        // The un-negated angle is kept as the reference for unwrapping the next
                        // point.
                        dblAngleZoldglob = dblAngleZglob;
                    }
                }
                return exportList;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return exportList;
            }
        }

        /// <summary>
        /// Add extra data points for each extruded section in the path in order of filling extruder pre-distribution with material
        /// </summary>
        /// <param name="listExport">List of modified 3DP points</param>
        /// <param name="dataExtruderRotation">Struct with the optional extruder rotation</param>
        /// <returns>Target list with added points</returns>
        private static List<Data3DP> AddExtraPointsExtruder(List<Data3DP> listExport, Data3DPextruderAxis dataExtruderRotation)
        {
            // For each process 2 point whose section path is at least PreDistRewind long, three
            // things happen. The point and the process 0 points within that distance before it are
            // marked BwdExtruder. A process 0 point is inserted PreDistRewind back along the path,
            // marking where the backward stretch begins. PreDistRewind is in metres and is
            // multiplied by 1000 to compare with the mm path.
            List<Data3DP> exportList = new List<Data3DP>(listExport);

            if (dataExtruderRotation.PreDistRewind > 0)
            {
                //find any point prints: pointprint followed by targets < distance
                for (int i = 0; i < exportList.Count; i++)
                {
                    Data3DP actPoint = exportList[i];
                    if (actPoint.Process == 2)
                    {
                        //check the distance between target and previous target is big enough
                        double pathDistance = 0.0;
                        Vector3 actVectorTarget = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                        bool bDistanceOK = false;
                        // The first walk sums segment lengths backwards until the section's
                        // process 1 point. It fails when the section is shorter than the rewind
                        // distance, and bDistanceOK also stays false if no process 1 point comes
                        // before.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            Data3DP prevPoint = exportList[j];
                            Vector3 prevVectorTarget = new Vector3(prevPoint.X, prevPoint.Y, prevPoint.Z);
                            pathDistance += Math.Abs(actVectorTarget.Distance(prevVectorTarget));
                            actVectorTarget = prevVectorTarget;
                            if (prevPoint.Process == 1)
                            {
                                if ((pathDistance) >= (dataExtruderRotation.PreDistRewind * 1000))
                                {
                                    bDistanceOK = true;
                                    break; //from loop
                                }
                                else
                                {
                                    bDistanceOK = false; //and no point before is >  distance, no point in continuing
                                    break;
                                }
                            }
                        }
                        if (bDistanceOK)
                        {
                            pathDistance = 0;
                            actVectorTarget = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                            // actPoint is the list's own object, so the flag is set on the point
                            // in the list.
                            actPoint.BwdExtruder = true;
                            //The distance between the point print and the previous point in the path is [ > distance]
                            //Need to Loop in reverse path until distance of X from point print is reach, then insert that target
                            // store initial point
                            for (int j = i - 1; j >= 0; j--)
                            {
                                Data3DP prevPoint = exportList[j];
                                Vector3 prevVectorTarget = new Vector3(prevPoint.X, prevPoint.Y, prevPoint.Z);
                                pathDistance += Math.Abs(actVectorTarget.Distance(prevVectorTarget));
                                if (pathDistance < (dataExtruderRotation.PreDistRewind * 1000))
                                {
                                    // Only process 0 points are flagged and become the new
                                    // measuring start. Other points are measured from the last
                                    // process 0 point, or from the process 2 point.
                                    if (prevPoint.Process == 0)
                                    {
                                        prevPoint.BwdExtruder = true;
                                        actVectorTarget = prevVectorTarget;
                                    }
                                    continue;
                                }
                                else
                                {
                                    //dist > pathdist; add a new point.
                                    Data3DP pointAfter = exportList[j + 1];
                                    // The rewind position lies on the segment between prevPoint
                                    // and the point after it. The new point is cloned from that
                                    // later point and takes prevPoint's layer.
                                    Data3DP newPoint = Data3DP.Clone(pointAfter);
                                    newPoint.Layer = prevPoint.Layer;
                                    newPoint.Process = 0;
                                    Vector3 pointAfterVector = new Vector3(newPoint.X, newPoint.Y, newPoint.Z);
                                    //Need to change the distance traversed to compare whether will be too small
                                    pathDistance = pathDistance - (dataExtruderRotation.PreDistRewind * 1000);
                                    // pathDistance now holds the overshoot past the rewind
                                    // distance, which is how far from prevPoint the new point must
                                    // lie. Example: a 20 mm rewind reached with 25 mm accumulated
                                    // puts the point 5 mm from prevPoint. With the filter on and 5
                                    // mm below the minimum filter distance, nothing is inserted.
                                    if (pathDistance < Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000 &&
                                        Main3DP.PathTuneSettings.DistanceFilter)
                                    {
                                        //then too close to add a point
                                        break;
                                    }
                                    else
                                    {
                                        double distTargetBefafter = Math.Abs(pointAfterVector.Distance(prevVectorTarget));
                                        // A point is inserted only when the segment is longer than
                                        // the overshoot.
                                        if (distTargetBefafter > pathDistance)
                                        {
                                            Vector3 newTargetVector = prevVectorTarget + (pointAfterVector - prevVectorTarget).Normalized() * (pathDistance);
                                            double distNewTargetOld = Math.Abs(newTargetVector.Distance(prevVectorTarget));
                                            double distNewTargetAfter = Math.Abs(newTargetVector.Distance(pointAfterVector));
                                            // The && pair binds tighter than ||. Insertion needs
                                            // both new sub-segments longer than the minimum filter
                                            // distance, or the distance filter to be off.
                                            if ((distNewTargetOld > Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000) &&
                                                (distNewTargetAfter > Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000) ||
                                                !Main3DP.PathTuneSettings.DistanceFilter)
                                            {
                                                //Add to point
                                                newPoint.X = newTargetVector.x;
                                                newPoint.Y = newTargetVector.y;
                                                newPoint.Z = newTargetVector.z;
                                                newPoint.Process = 0;
                                                newPoint.UserEvent = 0;
                                                newPoint.BwdExtruder = false;
                                                // Extrusion length is interpolated linearly from
                                                // prevPoint towards the later point by overshoot
                                                // over segment length. Example: 10 and 14 over a 20
                                                // mm segment with the point 5 mm in gives 10 +
                                                // 4*5/20 = 11.
                                                newPoint.ExtrusionLength = exportList[j].ExtrusionLength + ((newPoint.ExtrusionLength - exportList[j].ExtrusionLength)*pathDistance/distTargetBefafter);

                                                exportList.Insert(j + 1, newPoint);
                                                // The insertion at j+1 shifted the process 2 point
                                                // up by one. Raising i makes the outer loop continue
                                                // after that point instead of visiting it again.
                                                i += 1;
                                                break;
                                            }
                                            else
                                            {
                                                // When the rewind position is too close to a point
                                                // and nearer the later one, that later point's
                                                // backward flag is cleared.
                                                if (distNewTargetAfter < distNewTargetOld)
                                                {
                                                    //then not extruding
                                                    pointAfter.BwdExtruder = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //If both points are closer together (i.e. between) don't add a new point.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return exportList;
        }

        /// <summary>
        /// Add extra data points for each extruded section in the path in order of rotate the aligned target
        /// </summary>
        /// <param name="listExport">List of modified 3DP points</param>
        /// <param name="dataNozzle">Struct with the nozzle orientation data</param>
        /// <param name="dataAlignedTargets">Struct with the optional target orientation and distance</param>
        /// <returns>List with added targets</returns>
        public static List<Data3DP> AddExtraPoints(List<Data3DP> listExport, Data3DPNozzleAxis dataNozzle, Data3DPalignedTargets dataAlignedTargets)
        {
            // Inserts at most one point into each segment longer than the reorient distance,
            // placed one step from the segment start. The step is the reorient distance, but half
            // the segment when the segment is shorter than two steps, and never below the minimum
            // filter distance. Example: a 10 mm reorient distance gives a point 7.5 mm into a 15
            // mm segment and 10 mm into a 50 mm segment.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            
            try
            {
                // Distances are set in metres and compared in mm. The aligned-target distance
                // overrides the nozzle distance when valid, and a value of 0 or less turns
                // insertion off.
                double dblReorientDist = dataNozzle.ReorientDistance * 1000;
                if (dataAlignedTargets.Valid) dblReorientDist = dataAlignedTargets.ReorientDistance * 1000;
                if (dblReorientDist > 0)
                {
                    Data3DP actPoint = exportList[0]; Data3DP prevPoint = exportList[0];
                    Vector3 vectorPoint_old = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                    bool bExtruding = false;

                    for (int i = 1; i < exportList.Count; i++)
                    {
                        // prevPoint holds a clone of point i, the segment's end, and actPoint
                        // holds the segment's start.
                        prevPoint = Data3DP.Clone(exportList[i]);

                        if (prevPoint.Process == 1) bExtruding = true;
                        else if (prevPoint.Process == 2) bExtruding = false;

                        Vector3 vectPoint = new Vector3(prevPoint.X, prevPoint.Y, prevPoint.Z);
                        double distance = Math.Abs(vectorPoint_old.Distance(vectPoint));
                        if(distance > dblReorientDist)
                        {
                            // Purely vertical segments get no extra point.
                            if (vectorPoint_old.x != vectPoint.x || vectorPoint_old.y != vectPoint.y)
                            {
                                double stepDist = dblReorientDist;
                                if (distance < stepDist*2)
                                {
                                    stepDist = distance / 2;
                                }
                                if(stepDist < Main3DP.PathTuneSettings.DistanceFilterMinDist*1000)
                                {
                                    stepDist = Main3DP.PathTuneSettings.DistanceFilterMinDist * 1000;
                                }

                                // The new point is cloned from the segment start, so it keeps that
                                // point's orientation, axes and other fields unless overwritten
                                // below.
                                Data3DP newPoint = Data3DP.Clone(actPoint);
                                if (prevPoint.Process == 3)
                                {
                                    newPoint.Process = 3;
                                } else
                                {
                                    newPoint.Process = 0;
                                }

                                // Process 0 points inside an extruding section give the new point
                                // the speed of the point after the segment end.
                                if(bExtruding && prevPoint.Process == 0 && i < exportList.Count - 1)
                                {
                                    newPoint.Speed = exportList[i + 1].Speed;
                                }
                                Vector3 newVector = vectorPoint_old + (vectPoint - vectorPoint_old).Normalized() * (stepDist);
                                if((bExtruding && prevPoint.Process != 1) || prevPoint.Process == 2)
                                {                                    
                                    // Inside extrusion, or when ending at process 2, extrusion
                                    // length is interpolated by step over segment length. Example:
                                    // 10 to 14 over 20 mm with a 5 mm step gives 11.
                                    newPoint.ExtrusionLength = newPoint.ExtrusionLength + ((prevPoint.ExtrusionLength - newPoint.ExtrusionLength) * stepDist / distance);
                                }
                                newPoint.UserEvent = 0;
                                newPoint.X = newVector.x;
                                newPoint.Y = newVector.y;
                                newPoint.Z = newVector.z;
                                // After insertion the next iteration reads the original end point
                                // again at i+1. Its distance to itself is zero, so nothing more is
                                // added there and the loop moves on to the following segment.
                                exportList.Insert(i, newPoint);
                            }
                        }

                        vectorPoint_old = vectPoint;
                        actPoint = prevPoint;
                        
                    }
                }
                return exportList;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return exportList;
            }

        }

        /// <summary>
        /// Calculate the linear axis offset [mm] using station coordinate system from a target
        /// </summary>
        /// <param name="rsmuActMechLin">Mechanical unit</param>
        /// <param name="intActJointLin">Joint index</param>
        /// <param name="dataTargetLin">Current target data</param>
        /// <param name="intLogicalAxesLin">Int array with logical axes to find corresponding extAx index</param>
        /// <param name="bWobjMovedByMechLin">true if user frame is programmed with mechunit and is moving</param>
        /// <param name="dblStartOffsetLin">double [mm] linear value offset from start pos in station coordinate</param>
        /// <param name="dblMinMovementLin">double [mm] if value less, keep last one</param>
        /// <param name="intCalcTypeLin">ExAx calc type</param>
        /// <param name="dblEndOffsetLin">Dyn: double [mm] linear value offset from start pos in station coordinate</param>
        /// <param name="dblDynStartValueLin">Dyn: double [m] linear value start moving</param>
        /// <param name="dblDynEndValueLin">Dyn: double [m] linear value end of dynamic, full offset</param>
        /// <returns>double with the calculated linear position [mm]</returns>
        private static double LinearOffset(RsMechanicalUnit rsmuActMechLin, int intActJointLin, Data3DP dataTargetLin, int[] intLogicalAxesLin, bool bWobjMovedByMechLin, double dblStartOffsetLin, double dblMinMovementLin, int intCalcTypeLin, double dblEndOffsetLin, double dblDynStartValueLin, double dblDynEndValueLin)
        {
            //station frame offset
            double dblExtAx = 0.0;
            // Places the target in the station through the active work object's object frame and
            // can first rotate it by the carrying mechanism's stored axis value. It then expresses
            // the target in this unit's base frame and returns the coordinate along the joint's
            // travel direction plus the offset, negated for m directions. The result is in
            // base-frame units (metres), and ApplyExAxValues multiplies linear results by 1000
            // before storing.
            double dblStartOffsetDynamic = dblStartOffsetLin;

            RsWorkObject wobTarget = Station.ActiveStation.ActiveTask.ActiveWorkObject;

            Matrix4 matrixActFrame = wobTarget.ObjectFrame.GlobalMatrix;
            // Target X/Y/Z are in mm, and dividing by 1000 gives metres for the matrix.
            matrixActFrame.TranslateLocal(dataTargetLin.X / 1000, dataTargetLin.Y / 1000, dataTargetLin.Z / 1000);

            // GetAxisDirection moves the mechanism through its limits temporarily, then restores
            // the pose.
            CFaxisDirection axisDir = GetAxisDirection(rsmuActMechLin, intActJointLin);

            //Check if user frame defined with current mechanical unit and if it is moving
            if (bWobjMovedByMechLin) //true if moving
            {
                // When the work object is carried by a mechanism, the value already stored for
                // that mechanism's first logical axis is read as degrees. The target is rotated by
                // it about the user frame's z axis through the user frame origin, so it follows
                // the carrying rotation.
                double dblExAxis = dataTargetLin.ExtAxes[intLogicalAxesLin[0]-7];
                Matrix4 matrixActUser = wobTarget.UserFrame.GlobalMatrix;
                matrixActFrame.Rotate(matrixActUser.Translation, matrixActUser.UpperLeft.z, ABB.Robotics.Math.Globals.DegToRad(dblExAxis));
            }

            matrixActFrame = rsmuActMechLin.BaseFrame.GlobalMatrix.Inverse() * matrixActFrame;

            //Begin of dynamic calculation
            if (intCalcTypeLin == 2)
            {
                // For dynamic type 2, the coordinate across the travel direction decides how far
                // the offset moves from StartOffset towards EndOffset: y for X travel, x for Y
                // travel, and 0 for Z travel.
                double dblFrameAxis = 0.0;
                switch (axisDir)
                {
                    case CFaxisDirection.X:
                    case CFaxisDirection.mX:
                        dblFrameAxis = matrixActFrame.Translation.y;
                        break;

                    case CFaxisDirection.Y:
                    case CFaxisDirection.mY:
                        dblFrameAxis = matrixActFrame.Translation.x;
                        break;
                }

                //Check if within dynamic limit
                if (Math.Abs(dblFrameAxis) > Math.Abs(dblDynStartValueLin))
                {
                    // Beyond the dynamic end value the end offset applies in full. Inside the
                    // start value the start offset is unchanged, and between the two the change is
                    // blended linearly.
                    if (Math.Abs(dblFrameAxis) >= Math.Abs(dblDynEndValueLin))
                    {
                        dblStartOffsetDynamic = dblEndOffsetLin;
                    }
                    else
                    {
                        double toolOffsetDiff = Math.Abs(dblStartOffsetLin - dblEndOffsetLin); // should be always positive 
                        if (toolOffsetDiff > 0)
                        {
                            if (dblDynEndValueLin > 0)
                            {
                                // The start value is pulled back so that it does not lie past the
                                // end value in the end value's sign direction.
                                if (dblDynStartValueLin > dblDynEndValueLin) //force start to be within limits
                                {
                                    dblDynStartValueLin = dblDynEndValueLin;
                                }
                            }
                            else
                            {
                                if (dblDynStartValueLin < dblDynEndValueLin) //force start to be within limits
                                {
                                    dblDynStartValueLin = dblDynEndValueLin;
                                }
                            }

                            double dblLimitsDiff = Math.Abs(dblDynEndValueLin) - Math.Abs(dblDynStartValueLin);
                            double coeffOffset = 1;
                            if (Math.Abs(dblFrameAxis) < Math.Abs(dblDynEndValueLin))
                            {
                                // Example: start 0.2, end 0.5, frame value 0.35 and offsets 0.3 to
                                // 0.1 give a difference of 0.2, a limits difference of 0.3 and
                                // coeff = 1 - 0.15/0.3 = 0.5. The offset is then 0.3 - 0.2*0.5 =
                                // 0.2.
                                coeffOffset = 1 - (Math.Abs(dblDynEndValueLin) - Math.Abs(dblFrameAxis)) / dblLimitsDiff;
                            }

                            if (dblStartOffsetDynamic > 0)
                            {
                                dblStartOffsetDynamic = dblStartOffsetDynamic - toolOffsetDiff * coeffOffset;
                            }
                            else
                            {
                                dblStartOffsetDynamic = dblStartOffsetDynamic + toolOffsetDiff * coeffOffset;
                            }
                        }
                    }
                }
            }
            //End of dynamic calculation

            switch (axisDir)
            {
                // For the m directions the sum of coordinate and offset is negated as a whole.
                case CFaxisDirection.X:
                    dblExtAx = matrixActFrame.Translation.x + dblStartOffsetDynamic;
                    break;

                case CFaxisDirection.mX:
                    dblExtAx = -(matrixActFrame.Translation.x + dblStartOffsetDynamic);
                    break;

                case CFaxisDirection.Y:
                    dblExtAx = matrixActFrame.Translation.y + dblStartOffsetDynamic;
                    break;

                case CFaxisDirection.mY:
                    dblExtAx = -(matrixActFrame.Translation.y + dblStartOffsetDynamic);
                    break;

                case CFaxisDirection.Z:
                    dblExtAx = matrixActFrame.Translation.z + dblStartOffsetDynamic;
                    break;

                case CFaxisDirection.mZ:
                    dblExtAx = -(matrixActFrame.Translation.z + dblStartOffsetDynamic);
                    break;
            }

            return dblExtAx;
        }

        /// <summary>
        /// Calculate the linear axis offset [mm] using User coordinate system with the origin in station coordinate (Estun style)
        /// </summary>
        /// <param name="rsmuActMechLin">Mechanical unit</param>
        /// <param name="intActJointLin">Joint index</param>
        /// <param name="dataTargetLin">Current target data</param>
        /// <param name="dblStartOffsetLin">double [mm] linear value offset from start pos in station coordinate</param>
        /// <returns>double with the calculated linear position [mm]</returns>
        private static double LinearOffsetCoordWobj(RsMechanicalUnit rsmuActMechLin, int intActJointLin, Data3DP dataTargetLin, double dblStartOffsetLin)
        {
            //station frame offset
            double dblExtAx = 0.0;

            // Used for a linear unit that carries the work object's user frame while its own base
            // frame is not moved by a mechanism. The value is StartOffset minus the target's
            // coordinate in the unit's base frame, so a target further along the axis gives a
            // smaller value. Example: offset 0.5 and target x 0.2 give 0.3, or -0.3 for mX. The
            // result is 0 when the user frame belongs to a different unit.
            RsWorkObject wobTarget = Station.ActiveStation.ActiveTask.ActiveWorkObject;

            Matrix4 matrixActFrame = wobTarget.ObjectFrame.GlobalMatrix;
            matrixActFrame.TranslateLocal(dataTargetLin.X / 1000, dataTargetLin.Y / 1000, dataTargetLin.Z / 1000);

            CFaxisDirection axisDir = GetAxisDirection(rsmuActMechLin, intActJointLin);


            if (wobTarget.UserFrameMechanicalUnit != rsmuActMechLin.Name)
            {
                return dblExtAx;
            }

            matrixActFrame = rsmuActMechLin.BaseFrame.GlobalMatrix.Inverse() * matrixActFrame;


            switch (axisDir)
            {
                case CFaxisDirection.X:
                    dblExtAx = (dblStartOffsetLin - matrixActFrame.Translation.x);
                    break;

                case CFaxisDirection.mX:
                    dblExtAx = -(dblStartOffsetLin - matrixActFrame.Translation.x);
                    break;

                case CFaxisDirection.Y:
                    dblExtAx = (dblStartOffsetLin - matrixActFrame.Translation.y);
                    break;

                case CFaxisDirection.mY:
                    dblExtAx = -(dblStartOffsetLin - matrixActFrame.Translation.y);
                    break;

                case CFaxisDirection.Z:
                    dblExtAx = (dblStartOffsetLin - matrixActFrame.Translation.z);
                    break;

                case CFaxisDirection.mZ:
                    dblExtAx = -(dblStartOffsetLin - matrixActFrame.Translation.z);
                    break;
            }

            return dblExtAx;
        }

        /// <summary>
        /// Calculate the rotational axis offset [rad] using base frame of current mechanic unit coordination system
        /// </summary>
        /// <param name="rsmuActMechRot">Mechanical unit</param>
        /// <param name="dataTargetRot">Current target data</param>
        /// <param name="dblRotOffset">Rotational offset from start position in variable coordinate system</param>
        /// <param name="dblPrevOffset">Variable to keep last known value</param>
        /// <returns>double with the calculated rotational position [rad]</returns>
        private static double RotationalOffset(RsMechanicalUnit rsmuActMechRot, Data3DP dataTargetRot, double dblRotOffset, double dblPrevOffset)
        {
            // Expresses the target in flange 0's frame and takes the atan2 angle of its XY
            // position, rounded to 3 decimals. It subtracts dblRotOffset, negates the result and
            // unwraps it by whole turns to within pi of dblPrevOffset, all in radians. Example:
            // previous 3.0 and raw -3.1 differ by -6.1, so 2pi is added once, giving about 3.18.
            double dblExtAx = 0.0;

            Matrix4 matrixActFrame = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
            matrixActFrame.TranslateLocal(dataTargetRot.X / 1000, dataTargetRot.Y / 1000, dataTargetRot.Z / 1000);
            matrixActFrame = rsmuActMechRot.Mechanism.GetFlanges()[0].GlobalMatrix.Inverse() * matrixActFrame;

            dblExtAx = Math.Round(Math.Atan2(matrixActFrame.Translation.y, matrixActFrame.Translation.x), 3) - dblRotOffset;
            dblExtAx = -dblExtAx;
            int m = 1;
            double dblAngleKeep = dblExtAx;
            while (dblExtAx - dblPrevOffset > ABB.Robotics.Math.Globals.DegToRad(180d) || dblExtAx - dblPrevOffset < ABB.Robotics.Math.Globals.DegToRad(-180d))
            {
                if (dblExtAx - dblPrevOffset > ABB.Robotics.Math.Globals.DegToRad(180d))
                {
                    dblExtAx = ABB.Robotics.Math.Globals.DegToRad(-360) * m + dblAngleKeep;
                }
                else if (dblExtAx - dblPrevOffset < ABB.Robotics.Math.Globals.DegToRad(-180d))
                {
                    dblExtAx = ABB.Robotics.Math.Globals.DegToRad(360) * m + dblAngleKeep;
                }
                m++;
            }

            return dblExtAx;
        }

        /// <summary>
        /// Rotate J2 of IRBP_A when singularity is detected
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="ExtAxis">Struct with the external axis related to the manipulator and joint to rotate</param>
        /// <returns>List of modified 3DP points with modified external axis</returns>
        public static List<Data3DP> RotateIRBPA_J2(List<Data3DP> list3DPdata, Data3DPexternalAxis ExtAxis)
        {
            // Computes the last-joint angle for each point when the work object's unprogrammed
            // user frame is carried by the axis' unit and the axis is type 3 rotational. The
            // target, in flange 0's frame, is turned by pi about its x or y column, and atan2 of
            // its z column's y and x gives the angle. That angle is unwrapped against the previous
            // point, negated, offset, clamped 0.5 degrees inside joint index 1's limits and stored
            // in degrees with 5 decimals.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                Data3DP Current3DP = new Data3DP();
                int RotAxis = 0;
                WobjTargetRotType = 0;
                FlipRotation = false;
                double zOld = 0;
                for (int i = 0; i < list3DPpoints.Count; i++)
                {
                    Current3DP = Data3DP.Clone(list3DPpoints[i]);
                    RsWorkObject actWobjAK = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                    RsMechanicalUnit actManipAK = null;
                    actManipAK = ExtAxis.MechUnit;

                    Matrix4 TargetMatrixAK = ImportTools.PointCalc(
                            new Vector3(Current3DP.X / 1000, Current3DP.Y / 1000, Current3DP.Z / 1000),
                            Current3DP.RX, Current3DP.RY, Current3DP.RZ, Current3DP.OrientVector);

                    TargetMatrixAK = actWobjAK.ObjectFrame.GlobalMatrix * TargetMatrixAK;
                    TargetMatrixAK = actManipAK.Mechanism.GetFlanges()[0].GlobalMatrix.Inverse() * TargetMatrixAK;

                    double[] extAxes = Current3DP.ExtAxes;

                    double Zangle = 0;
                    if (actWobjAK.UserFrameMechanicalUnit == actManipAK.Name &&
                        !actWobjAK.UserFrameProgrammed &&
                        ExtAxis.CalculationType == 3 &&
                        ExtAxis.JointType == JointType.Rotational)
                    {
                        // The column is chosen at the first point only: whichever of x or y has
                        // the largest z component wins, and RotAxis keeps it for all later points.
                        // If neither wins at the first point, each point logs "Not supported" and
                        // Zangle stays 0.
                        if (Math.Abs(TargetMatrixAK.UpperLeft.x.z) > Math.Abs(TargetMatrixAK.UpperLeft.y.z) &&
                            Math.Abs(TargetMatrixAK.UpperLeft.x.z) > Math.Abs(TargetMatrixAK.UpperLeft.z.z) && i == 0 ||
                            RotAxis == 1)
                        {
                            RotAxis = 1;
                            TargetMatrixAK.Rotate(TargetMatrixAK.UpperLeft.x, Math.PI);
                            Zangle = Math.Atan2(TargetMatrixAK.UpperLeft.z.y, TargetMatrixAK.UpperLeft.z.x);
                        }
                        else if (Math.Abs(TargetMatrixAK.UpperLeft.y.z) > Math.Abs(TargetMatrixAK.UpperLeft.x.z) &&
                            Math.Abs(TargetMatrixAK.UpperLeft.y.z) > Math.Abs(TargetMatrixAK.UpperLeft.z.z) && i == 0 ||
                            RotAxis == 2)
                        {
                            RotAxis = 2;
                            TargetMatrixAK.Rotate(TargetMatrixAK.UpperLeft.y, Math.PI);
                            Zangle = Math.Atan2(TargetMatrixAK.UpperLeft.z.y, TargetMatrixAK.UpperLeft.z.x);
                        }
                        else
                        {
                            Logger.AddMessage(new LogMessage("Not supported"));
                        }

                        int m = 1;
                        double dblAngleKeepOld = Zangle;
                        // Whole turns of 2pi are added or subtracted until the angle is within pi
                        // of the previous point's angle, before negation and offset.
                        while (Zangle - zOld > Math.PI || Zangle - zOld < -Math.PI)
                        {
                            if (Zangle - zOld > Math.PI)
                            {
                                Zangle = -2 * Math.PI * m + dblAngleKeepOld;
                            }
                            else if (Zangle - zOld < -Math.PI)
                            {
                                Zangle = 2 * Math.PI * m + dblAngleKeepOld;
                            }
                            m++;
                        }
                        zOld = Zangle;
                        Zangle = -Zangle + ExtAxis.StartOffset;

                        int[] logAxes = ExtAxis.MechUnit.GetLogicalAxis();
                        double[] jointsMin; double[] jointsMax;
                        actManipAK.Mechanism.GetJointLimits(out jointsMin, out jointsMax);
                        double dblSoftLim = Globals.DegToRad(0.5);
                        // Joint index 1's limits are used, 0.5 degrees inside each end.
                        if (Zangle < jointsMin[1] + dblSoftLim)
                        {
                            Zangle = jointsMin[1] + dblSoftLim;
                        }
                        else if (Zangle > jointsMax[1] - dblSoftLim)
                        {
                            Zangle = jointsMax[1] - dblSoftLim;
                        }

                        Zangle = Math.Round(Globals.RadToDeg(Zangle), 5);
                        // The degree value goes into the ExtAxes slot of the axis' logical number
                        // (7 maps to index 0), and the array is then assigned back to the point in
                        // the list.
                        extAxes[logAxes[ExtAxis.JointNumber] - 7] = Zangle;

                        list3DPpoints[i].ExtAxes = extAxes;
                    }
                }
                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Rotate J1 of IRBP_A when singularity is detected
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="ExtAxis">Struct with the external axis related to the manipulator and joint to rotate</param>
        /// <returns>List of modified 3DP points with modified external axis</returns>
        public static List<Data3DP> RotateIRBPA_J1(List<Data3DP> list3DPdata, Data3DPexternalAxis ExtAxis)
        {
            // Computes joint index 0 for type 3 axes whose unit carries the active work object's
            // unprogrammed user frame. The target, in user-frame coordinates, is rotated about the
            // user frame's z by the last joint's stored value in degrees, and atan2(z.y, z.z) of
            // its z column is then moved by pi towards zero. The result is offset, clamped 0.5
            // degrees inside joint 0's limits and stored in degrees with 2 decimals. It reads the
            // last joint's value, so RotateIRBPA_J2 has to have set it first.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                Data3DP Current3DP = new Data3DP();
                WobjTargetRotType = 0;
                FlipRotation = false;
                double Zangle = 0;
                for (int i = 0; i < list3DPpoints.Count; i++)
                {
                    Current3DP = Data3DP.Clone(list3DPpoints[i]);
                    RsWorkObject actWobjAK = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                    RsMechanicalUnit actManipAK = null;
                    actManipAK = ExtAxis.MechUnit;

                    Matrix4 TargetMatrixAK = ImportTools.PointCalc(
                            new Vector3(Current3DP.X / 1000, Current3DP.Y / 1000, Current3DP.Z / 1000),
                            Current3DP.RX, Current3DP.RY, Current3DP.RZ, Current3DP.OrientVector);

                    TargetMatrixAK = actWobjAK.ObjectFrame.GlobalMatrix * TargetMatrixAK;
                    TargetMatrixAK = actWobjAK.UserFrame.GlobalMatrix.Inverse() * TargetMatrixAK;

                    int[] LogAxAK = new int[6];
                    double[] extAxes = Current3DP.ExtAxes;


                    if (actWobjAK.UserFrameMechanicalUnit == actManipAK.Name &&
                        !actWobjAK.UserFrameProgrammed &&
                        ExtAxis.CalculationType == 3)
                    {
                        LogAxAK = actManipAK.GetLogicalAxis();

                        TargetMatrixAK.Rotate(actWobjAK.UserFrame.Matrix.UpperLeft.z, Globals.DegToRad(extAxes[LogAxAK[actManipAK.Mechanism.NumActiveJoints - 1] - 7]));

                        Zangle = 0;
                        Zangle = Math.Atan2(TargetMatrixAK.UpperLeft.z.y, TargetMatrixAK.UpperLeft.z.z);
                        // Example: 3.0 rad becomes 3.0 - pi, about -0.14, and -2.9 becomes about
                        // 0.24.
                        if (Zangle > 0)
                        {
                            Zangle -= Math.PI;
                        }
                        else
                        {
                            Zangle += Math.PI;
                        }

                        Zangle += ExtAxis.StartOffset;
                        double[] jointsMin; double[] jointsMax;
                        actManipAK.Mechanism.GetJointLimits(out jointsMin, out jointsMax);
                        double dblSoftLim = Globals.DegToRad(0.5);
                        if (Zangle < jointsMin[0] + dblSoftLim)
                        {
                            Zangle = jointsMin[0] + dblSoftLim;
                        }
                        else if (Zangle > jointsMax[0] - dblSoftLim)
                        {
                            Zangle = jointsMax[0] - dblSoftLim;
                        }

                        Zangle = Math.Round(Globals.RadToDeg(Zangle), 2);
                        extAxes[LogAxAK[0] - 7] = Zangle;

                        list3DPpoints[i].ExtAxes = extAxes;
                    }
                }
                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Rotate J2 and J1 of IRBP_A when singularity is detected
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="ExtAxis">Struct with the external axis related to the manipulator and joint to rotate</param>
        /// <returns>List of modified 3DP points with modified external axis</returns>
        public static List<Data3DP> RotateIRBPA_J2_J1(List<Data3DP> list3DPdata, Data3DPexternalAxis ExtAxis)
        {
            // Computes both IRBP_A joints for every point, with no work-object condition. Joint
            // index 1 is atan2(z.x, z.y) of the target's z column in flange 0's frame, unwrapped
            // by half turns. The target is then rotated by it about flange z, and joint index 0 is
            // atan2(z.z, z.y) minus StartOffset. Both are clamped 0.5 degrees inside their limits
            // and stored in degrees with 2 decimals, joint 0 as -(90 + angle).
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                Data3DP Current3DP = new Data3DP();
                WobjTargetRotType = 0;
                FlipRotation = false;
                double AnAxisOld = 0;

                for (int i = 0; i < list3DPpoints.Count; i++)
                {
                    Current3DP = Data3DP.Clone(list3DPpoints[i]);
                    RsWorkObject actWobjAK = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                    RsMechanicalUnit actManipAK = null;
                    actManipAK = ExtAxis.MechUnit;

                    Matrix4 TargetMatrixAK = ImportTools.PointCalc(
                            new Vector3(Current3DP.X / 1000, Current3DP.Y / 1000, Current3DP.Z / 1000),
                            Current3DP.RX, Current3DP.RY, Current3DP.RZ, Current3DP.OrientVector);

                    TargetMatrixAK = actWobjAK.ObjectFrame.GlobalMatrix * TargetMatrixAK;
                    TargetMatrixAK = actManipAK.Mechanism.GetFlanges()[0].GlobalMatrix.Inverse() * TargetMatrixAK;

                    double[] extAxes = Current3DP.ExtAxes;

                    double currentAxis = 0.0;
                    for (int joint = 1; joint >= 0; joint--)
                    {
                        if (joint == 1)
                        {
                            currentAxis = Math.Atan2(TargetMatrixAK.UpperLeft.z.x, TargetMatrixAK.UpperLeft.z.y);
                        }
                        else
                        {
                            currentAxis = Math.Atan2(TargetMatrixAK.UpperLeft.z.z, TargetMatrixAK.UpperLeft.z.y);
                        }
                        if (joint == 1)
                        {
                            int m = 1;
                            double AnAxisKeep = currentAxis;
                            // Steps of pi are added or subtracted until the angle is within pi/2
                            // of the previous point's. Example: previous 0.2 and new 2.0 differ by
                            // 1.8, so pi is subtracted, giving about -1.14.
                            while (currentAxis - AnAxisOld > Math.PI/2 || currentAxis - AnAxisOld < -Math.PI/2)
                            {
                                if (currentAxis - AnAxisOld > Math.PI/2)
                                {
                                    currentAxis = -Math.PI * m + AnAxisKeep;
                                }
                                else if (currentAxis - AnAxisOld < -Math.PI/2)
                                {
                                    currentAxis = Math.PI * m + AnAxisKeep;
                                }
                                m++;
                            }
                            AnAxisOld = currentAxis;
                            // The target is rotated by the joint 1 angle before joint 0 is read,
                            // so joint 0 is measured on the already-turned target.
                            TargetMatrixAK.Rotate(actManipAK.Mechanism.GetFlanges()[0].GlobalMatrix.UpperLeft.z, currentAxis);
                        }
                        if (joint == 0)
                        {
                            currentAxis = currentAxis - ExtAxis.StartOffset;
                        }
                        int[] logAxes = new int[6];
                        logAxes = actManipAK.GetLogicalAxis();
                        double[] jointsMin; double[] jointsMax;
                        actManipAK.Mechanism.GetJointLimits(out jointsMin, out jointsMax);
                        double dblSoftLim = Globals.DegToRad(0.5);
                        if (currentAxis < jointsMin[joint] + dblSoftLim)
                        {
                            currentAxis = jointsMin[joint] + dblSoftLim;
                        }
                        else if (currentAxis > jointsMax[joint] - dblSoftLim)
                        {
                            currentAxis = jointsMax[joint] - dblSoftLim;
                        }

                        currentAxis = Math.Round(Globals.RadToDeg(currentAxis), 2);
                        if (joint == 0)
                        {
                            extAxes[logAxes[joint] - 7] = -(90 + currentAxis);
                        }
                        else
                        {
                            extAxes[logAxes[joint] - 7] = currentAxis;
                        }
                    }
                    list3DPpoints[i].ExtAxes = extAxes;
                }
                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Calculate the nozzle rotation based on nozzle angle and rotated target coordinate system 
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="NozzleAxis">Struct with the nozzle data</param>
        /// <returns>list of modified 3DP points with modified nozzle joint angle</returns>
        public static List<Data3DP> RotateTargetsCoordWobj(List<Data3DP> list3DPdata, Data3DPNozzleAxis NozzleAxis)
        {
            // Rebuilds each point's orientation for the first type 1 rotational axis whose unit
            // carries the active work object's unprogrammed user frame. RX/RY/RZ are set as Euler
            // angles on flange 0's matrix and rotated about flange z by minus that axis value in
            // degrees. With a valid aligned nozzle, the nozzle axis value is reduced by the same
            // axis value. The break stops after the first matching axis.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                RsWorkObject actWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                int[] logAxes = new int[6];
                RsMechanicalUnit actManip = null;
                for (int k = 0; k < ExternalAxesList.Count; k++)
                {
                    Data3DPexternalAxis actExAx = ExternalAxesList[k];
                    actManip = actExAx.MechUnit;
                    int i = actExAx.JointNumber;
                    if (actWobj.UserFrameMechanicalUnit == actManip.Name &&
                        !actWobj.UserFrameProgrammed &&
                        actExAx.CalculationType == 1 &&
                        actExAx.JointType == JointType.Rotational)
                    {
                        for (int j = 0; j < list3DPpoints.Count; j++)
                        {
                            logAxes = actManip.GetLogicalAxis();

                            Data3DP tempData = list3DPpoints[j];
                            Matrix4 matrix4Pos = actManip.Mechanism.GetFlanges()[0].GlobalMatrix;
                            matrix4Pos.EulerZYX = new Vector3(tempData.RX, tempData.RY, tempData.RZ);

                            Matrix4 matrix4Pos_old = actManip.Mechanism.GetFlanges()[0].GlobalMatrix;
                            Vector3 rotationAxis = matrix4Pos_old.UpperLeft.z;
                            double[] extAxes = tempData.ExtAxes;
                            double ax4 = extAxes[logAxes[i] - 7];
                            matrix4Pos.Rotate(matrix4Pos.Translation, rotationAxis, Globals.DegToRad(-ax4));

                            Vector3 eulerAngles = matrix4Pos.EulerZYX;
                            tempData.RX = eulerAngles.x;
                            tempData.RY = eulerAngles.y;
                            tempData.RZ = eulerAngles.z;

                            //Calculate nozzle orientation axis 
                            if (NozzleAxis.Valid && NozzleAxis.Aligned)
                            {
                                logAxes = NozzleAxis.MechUnit.GetLogicalAxis();
                                // Example: nozzle 30 and carrying axis 10 give a nozzle value of
                                // 20.
                                double dAxis5 = extAxes[logAxes[NozzleAxis.JointNumber] - 7] - ax4;
                                extAxes[logAxes[NozzleAxis.JointNumber] - 7] = dAxis5;
                            }                            

                            list3DPpoints[j] = Data3DP.Clone(tempData);
                        }
                        break;
                    }
                }

                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Rotate the wobj to generate the external axis value for orientation of the targets
        /// </summary>
        /// <param name="matTarget">current target matrix</param>
        /// <param name="dataTarget">current target data</param>
        /// <returns></returns>
        public static Matrix4 RotateMatrixCoordWobj(Matrix4 matTarget, Data3DP dataTarget)
        {
            // Rotates a target matrix about its own position by the stored value, in degrees, of
            // each matching axis. These are type 1 rotational last joints of the unit carrying the
            // work object's user frame, or type 3 Undefined last joints. The rotation column is
            // picked once from the column with the largest z component and kept in
            // WobjTargetRotType. FlipRotation, also decided once, negates the angle when that
            // column's z is positive. Both fields carry over between calls until reset.
            Data3DP dataTargetCurr = Data3DP.Clone(dataTarget);
            try
            {
                RsWorkObject actWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                int[] logAxes = new int[6];
                RsMechanicalUnit actManip = null;
                for (int k = 0; k < ExternalAxesList.Count; k++)
                {
                    Data3DPexternalAxis actExAx = ExternalAxesList[k];
                    actManip = actExAx.MechUnit;
                    int i = actExAx.JointNumber;
                    string mechColName = actExAx.MechUnit.Mechanism.Name.PadRight(6).Substring(0, 6);
                    if ((actWobj.UserFrameMechanicalUnit == actManip.Name &&
                        !actWobj.UserFrameProgrammed &&
                        actExAx.CalculationType == 1 &&
                        actExAx.JointType == JointType.Rotational &&
                        i == actManip.Mechanism.NumActiveJoints - 1) ||
                        (actExAx.CalculationType == 3 && 
                        i == actManip.Mechanism.NumActiveJoints-1 &&
                        actExAx.JointType == JointType.Undefined))
                    {
                        logAxes = actManip.GetLogicalAxis();
                        Vector3 vecRotWobj = new Vector3();
                        // && binds tighter than ||, so the x column is taken either when it
                        // dominates on the first decision or whenever type 1 has already been
                        // chosen.
                        if (Math.Abs(matTarget.UpperLeft.x.z) > Math.Abs(matTarget.UpperLeft.y.z) &&
                            Math.Abs(matTarget.UpperLeft.x.z) > Math.Abs(matTarget.UpperLeft.z.z) && WobjTargetRotType == 0 ||
                            WobjTargetRotType == 1)
                        {
                            vecRotWobj = matTarget.UpperLeft.x;
                            if (matTarget.UpperLeft.x.z > 0 && WobjTargetRotType == 0)
                            {
                                FlipRotation = true;
                            }
                            WobjTargetRotType = 1;
                        }
                        else if (Math.Abs(matTarget.UpperLeft.y.z) > Math.Abs(matTarget.UpperLeft.x.z) &&
                            Math.Abs(matTarget.UpperLeft.y.z) > Math.Abs(matTarget.UpperLeft.z.z) && WobjTargetRotType == 0 ||
                            WobjTargetRotType == 2)
                        {
                            vecRotWobj = matTarget.UpperLeft.y;
                            if (matTarget.UpperLeft.y.z > 0 && WobjTargetRotType == 0)
                            {
                                FlipRotation = true;
                            }
                            WobjTargetRotType = 2;
                        }
                        else
                        {
                            vecRotWobj = matTarget.UpperLeft.z;
                            if (matTarget.UpperLeft.z.z > 0 && WobjTargetRotType == 0)
                            {
                                FlipRotation = true;
                            }
                            WobjTargetRotType = 3;
                        }

                        double dAxis4 = dataTargetCurr.ExtAxes[logAxes[i] - 7];
                        if (FlipRotation)
                        {
                            dAxis4 = -dAxis4;
                        }
                        matTarget.Rotate(matTarget.Translation, vecRotWobj, Globals.DegToRad(dAxis4));
                    }
                }

                return matTarget;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return matTarget;
            }

        }

        /// <summary>
        /// Calculate the nozzle rotation based on nozzle angle and rotated target coordinate system 
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="NozzleAxis">Struct with the nozzle data</param>
        /// <returns>list of modified 3DP points with modified nozzle joint angle</returns>
        public static List<Data3DP> RotateNozzleCoordWobj(List<Data3DP> list3DPdata, Data3DPNozzleAxis NozzleAxis)
        {
            // Uses the same axis search as RotateTargetsCoordWobj but leaves orientation alone.
            // For each point it subtracts the carrying axis value from the nozzle axis value when
            // the nozzle is valid and aligned. Example: nozzle 30 and carrying axis 10 give 20.
            // Only the first matching axis is used.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                RsWorkObject actWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                int[] logAxes = new int[6];
                RsMechanicalUnit actManip = null;
                for (int k = 0; k < ExternalAxesList.Count; k++)
                {
                    Data3DPexternalAxis actExAx = ExternalAxesList[k];
                    actManip = actExAx.MechUnit;
                    int i = actExAx.JointNumber;
                    if (actWobj.UserFrameMechanicalUnit == actManip.Name &&
                        !actWobj.UserFrameProgrammed &&
                        actExAx.CalculationType == 1 &&
                        actExAx.JointType == JointType.Rotational)
                    {
                        for (int j = 0; j < list3DPpoints.Count; j++)
                        {
                            logAxes = actManip.GetLogicalAxis();

                            Data3DP tempData = list3DPpoints[j];
                            
                            double[] extAxes = tempData.ExtAxes;
                            double ax4 = extAxes[logAxes[i] - 7];

                            //Calculate nozzle orientation axis 
                            if (NozzleAxis.Valid && NozzleAxis.Aligned)
                            {
                                logAxes = NozzleAxis.MechUnit.GetLogicalAxis();
                                double dAxis5 = extAxes[logAxes[NozzleAxis.JointNumber] - 7] - ax4;
                                extAxes[logAxes[NozzleAxis.JointNumber] - 7] = dAxis5;
                            }

                            list3DPpoints[j] = Data3DP.Clone(tempData);
                        }
                        break;
                    }
                }

                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Calculate an external axis position using the data from a gcode file
        /// </summary>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="exAxis">Struct with the information for the external axis to calculate</param>
        /// <returns>List of modified 3DP points with modified external axis from gcode</returns>
        public static List<Data3DP> ExAxFromGcode(List<Data3DP> list3DPdata, Data3DPexternalAxis exAxis)
        {
            // Copies column GcodeExtAx of each point's ExtAxesGcode into the ExtAxes slot of the
            // axis' logical number. A null unit or a negative joint number returns the list
            // unchanged.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {
                if (exAxis.MechUnit == null || exAxis.JointNumber < 0)
                {
                    return list3DPpoints;
                }
                int[] logAxes = new int[6];
                logAxes = exAxis.MechUnit.GetLogicalAxis();
                for (int i = 0; i < list3DPpoints.Count; i++)
                {
                    Data3DP data3DP = list3DPdata[i];
                    double[] extAxes = data3DP.ExtAxes;
                    double[] extAxesGcode = data3DP.ExtAxesGcode;

                    // The source point's own ExtAxes array is written first. A copy is then
                    // assigned, and the point is cloned into the result list.
                    extAxes[logAxes[exAxis.JointNumber] - 7] = extAxesGcode[exAxis.GcodeExtAx];
                    double[] extAxesToModify = extAxes.Clone() as double[];
                    data3DP.ExtAxes = extAxesToModify;
                    list3DPpoints[i] = Data3DP.Clone(data3DP);
                }

                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Get the mechanical units present in the virtual controller
        /// </summary>
        /// <returns>void</returns>
        public static async Task GetVCmechUnits()
        {
            // Asks the virtual controller connection for the mechanical-unit names of the active
            // task and stores them in s_mechunitsInVC. ExternalJoints and NumOfSingleJoints filter
            // on that array, so this has to complete first. Without a RobControllerConnection the
            // previous value is kept.
            try
            {
                RobControllerConnection robControllerConnection = 
                    (Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller)?.ControllerConnection
                    .RobConnection as RobControllerConnection;
                if (robControllerConnection != null)
                {
                    s_mechunitsInVC = await robControllerConnection.Motion.GetMechUnits(Station.ActiveStation.ActiveTask.Name);
                }
            }
            catch (Exception ex) 
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
            }            
        }

        /// <summary>
        /// Apply the values to the targets            
        /// </summary>
        /// <param name="rsmuActMech">Mech unit</param>
        /// <param name="intActJoint">Joint index</param>
        /// <param name="list3DPdata">List of modified 3DP points</param>
        /// <param name="dblStartOffset">mm/deg Value of linear start offset</param>
        /// <param name="dblMinMovement">mm/deg Value of linear min movement</param>
        /// <param name="intCalcType">see ExCalcOption</param>
        /// <param name="dblEndOffset">mm/deg Value of linear end offset</param>
        /// <param name="dblDynStartValue">m Value in axis mov dir for dynamic start</param>
        /// <param name="dblDynEndValue">m Value in axis mov dir for dynamic end</param>
        /// <param name="bSoftMin">switch soft min on/off</param>
        /// <returns>List of modified 3DP points with modified external axes</returns>
        public static List<Data3DP> ApplyExAxValues(RsMechanicalUnit rsmuActMech,
                                         int intActJoint,
                                         List<Data3DP> list3DPdata,
                                         double dblStartOffset,
                                         double dblMinMovement,
                                         int intCalcType,
                                         double dblEndOffset,
                                         double dblDynStartValue,
                                         double dblDynEndValue,
                                         bool bSoftMin)
        {
            // Computes one joint's value for every point and writes it into the matching ExtAxes
            // slot. Type 0 uses StartOffset throughout. Types 1 and 2 take a raw value per point
            // from LinearOffset, LinearOffsetCoordWobj or RotationalOffset, then apply a
            // minimum-movement hysteresis so the axis changes in steps of at least dblMinMovement,
            // spread over the points since the last step when bSoftMin is set. Values are clamped
            // inside the joint limits and converted: linear times 1000, rotational to degrees.
            List<Data3DP> list3DPpoints = new List<Data3DP>(list3DPdata);
            try
            {

                double dblAngleZ = 0.0;
                double dblAngleZold = 0.0;
                string uFrMecUnit = "";

                if ((rsmuActMech == null) || (intActJoint < 0))
                {
                    return list3DPpoints;
                }

                JointType intCurJointType = GetJointType(rsmuActMech, intActJoint);
                RsWorkObject wobSelectedWorkobject = Station.ActiveStation.ActiveTask.ActiveWorkObject;

                bool bWobjMovedByMech = false;
                int[] logAxes = new int[6];

                // bWobjMovedByMech is true if any configured axis belongs to the unit carrying the
                // work object's unprogrammed user frame. logAxes then holds that unit's logical
                // axes (the last match wins), which LinearOffset uses to read the carrying
                // rotation.
                for (int i = 0; i < ExternalAxesList.Count; i++)
                {
                    RsMechanicalUnit mechUnitWobj = ExternalAxesList[i].MechUnit;

                    if (wobSelectedWorkobject.UserFrameMechanicalUnit == mechUnitWobj.Name &&
                        !wobSelectedWorkobject.UserFrameProgrammed)
                    {
                        bWobjMovedByMech = true;
                        logAxes = mechUnitWobj.GetLogicalAxis();
                    }
                }

                // dblAngleZold is the value the axis holds now, the pivot. bIncrOffset and
                // bDecrOffset mean the axis is following the raw value up or down.
                // intLimitOffsetPoint and distTravelled mark the last step point and the path
                // length since it, in metres.
                bool bIncrOffset = false;
                bool bDecrOffset = false;

                int intLimitOffsetPoint = 0;

                double distTravelled = 0;
                Vector3 vecPoint = new Vector3(0, 0, 0);
                Vector3 vecPointOld = new Vector3(0, 0, 0);


                for (int j = 0; j < list3DPpoints.Count; j++)
                {
                    Data3DP actPoint = list3DPpoints[j];
                    vecPoint = new Vector3(actPoint.X / 1000, actPoint.Y / 1000, actPoint.Z / 1000);
                    if (j > 0)
                    {
                        distTravelled += Math.Abs(vecPoint.Distance(vecPointOld));
                    }
                    vecPointOld = vecPoint;
                    double dblNewExAx = 0;

                    //get logical number
                    int[] logAxesCurToolAx = rsmuActMech.GetLogicalAxis();
                    switch (intCalcType)
                    {
                        case 0: //ord
                            dblNewExAx = dblStartOffset;
                            break;
                        case 1: //ext cor
                        case 2: //dyn
                            // A linear unit whose base is moved by a mechanism uses LinearOffset.
                            // Other linear units use LinearOffsetCoordWobj when the work object is
                            // carried. The work object's rotational unit uses RotationalOffset,
                            // and any other case leaves the raw value at 0.
                            double dblNewTempExAx = dblStartOffset;
                            uFrMecUnit = wobSelectedWorkobject.UserFrameMechanicalUnit;
                            if (intCurJointType == JointType.Linear && ExtAxCoordinated.BaseFrameMovedbyMech(rsmuActMech))
                            {
                                dblNewExAx = LinearOffset(rsmuActMech, intActJoint, actPoint, logAxes, bWobjMovedByMech,
                                    dblStartOffset, dblMinMovement, intCalcType, dblEndOffset, dblDynStartValue, dblDynEndValue);
                            }
                            else if (intCurJointType == JointType.Linear && bWobjMovedByMech &&
                                !ExtAxCoordinated.BaseFrameMovedbyMech(rsmuActMech))
                            {
                                dblNewExAx = LinearOffsetCoordWobj(rsmuActMech, intActJoint, actPoint, dblStartOffset);
                            }
                            else if (intCurJointType == JointType.Rotational && rsmuActMech.Name == uFrMecUnit)
                            {
                                if (!AlignedTargetsData.Valid)
                                {
                                    dblNewExAx = RotationalOffset(rsmuActMech, actPoint, dblNewTempExAx, dblAngleZold);
                                }
                                else
                                {
                                    dblNewExAx = 0;
                                    // This break leaves the switch and skips the hysteresis, so
                                    // with valid aligned targets the axis is held at 0, clamped to
                                    // the limits.
                                    break;
                                }
                            }
                            // The first point seeds the pivot with its own raw value.
                            if (j == 0)
                            {
                                dblAngleZold = dblNewExAx;
                            }
                            // While following upwards, the pivot tracks the raw value until it
                            // turns down. That point then becomes the new step origin and
                            // following stops. The downward case mirrors this.
                            if (bIncrOffset)
                            {
                                if (dblNewExAx < dblAngleZold)
                                {
                                    bIncrOffset = false;
                                    intLimitOffsetPoint = j;
                                    distTravelled = 0;
                                }
                                else
                                {
                                    dblAngleZold = dblNewExAx;
                                }
                            }
                            if (bDecrOffset)
                            {
                                if (dblNewExAx > dblAngleZold)
                                {
                                    bDecrOffset = false;
                                    intLimitOffsetPoint = j;
                                    distTravelled = 0;
                                }
                                else
                                {
                                    dblAngleZold = dblNewExAx;
                                }
                            }

                            if (!bIncrOffset && !bDecrOffset)
                            {
                                double diffCurrPivot = dblNewExAx - dblAngleZold;

                                // When not following, a change of at least dblMinMovement from the
                                // pivot is a step, and the point takes the raw value.
                                if (Math.Abs(diffCurrPivot) >= dblMinMovement)
                                {
                                    // Soft stepping ramps the points between the last step point
                                    // and this one from the pivot towards dblMinMovement, in
                                    // proportion to path length. Example: pivot 0.10,
                                    // dblMinMovement 0.02 and 40 mm covered of 80 mm give 0.11.
                                    // The values are clamped and converted the same way as the
                                    // main value.
                                    if (j > 1 && (dblMinMovement > 0) && bSoftMin)
                                    {
                                        Data3DP pivotPoint = list3DPpoints[intLimitOffsetPoint];
                                        Vector3 actVector = new Vector3(pivotPoint.X / 1000, pivotPoint.Y / 1000, pivotPoint.Z / 1000);
                                        double dblNewAx = 0.0;
                                        double act_dist = 0;
                                        for (int k = intLimitOffsetPoint + 1; k < j; k++)
                                        {
                                            Data3DP futurePoint = list3DPpoints[k];
                                            Vector3 nextVector = new Vector3(futurePoint.X / 1000, futurePoint.Y / 1000, futurePoint.Z / 1000);
                                            act_dist += Math.Abs(nextVector.Distance(actVector));
                                            if (dblNewExAx > dblAngleZold)
                                            {
                                                dblNewAx = dblAngleZold + (dblMinMovement * (act_dist / distTravelled));
                                            }
                                            else
                                            {
                                                dblNewAx = dblAngleZold - (dblMinMovement * (act_dist / distTravelled));
                                            }
                                            //Change ax in target here!
                                            double[] extAxesFuture = futurePoint.ExtAxes;
                                            double[] ls, lh;
                                            rsmuActMech.Mechanism.GetJointLimits(out ls, out lh);
                                            double dblSoftLim = 0;
                                            if (intCurJointType == JointType.Linear)
                                            {
                                                // The margin is 0.05 for linear joints and 0.5
                                                // degrees (in radians) for rotational joints, in the
                                                // limit values' units.
                                                dblSoftLim = 0.05;
                                            }
                                            else if (intCurJointType == JointType.Rotational)
                                            {
                                                dblSoftLim = Globals.DegToRad(0.5);
                                            }
                                            if (dblNewAx < ls[intActJoint] + dblSoftLim)
                                            {
                                                dblNewAx = ls[intActJoint] + dblSoftLim;
                                            }
                                            else if (dblNewAx > lh[intActJoint] - dblSoftLim)
                                            {
                                                dblNewAx = lh[intActJoint] - dblSoftLim;
                                            }
                                            if (intCurJointType == JointType.Linear)
                                            {
                                                dblNewAx = dblNewAx * 1000;
                                            }
                                            else
                                            {
                                                dblNewAx = Globals.RadToDeg(dblNewAx);
                                            }
                                            // Logical axes 7 to 12 map to ExtAxes indexes 0 to 5,
                                            // and other numbers write nothing.
                                            switch (logAxesCurToolAx[intActJoint])
                                            {
                                                case 7:
                                                    extAxesFuture[0] = dblNewAx;
                                                    break;
                                                case 8:
                                                    extAxesFuture[1] = dblNewAx;
                                                    break;
                                                case 9:
                                                    extAxesFuture[2] = dblNewAx;
                                                    break;
                                                case 10:
                                                    extAxesFuture[3] = dblNewAx;
                                                    break;
                                                case 11:
                                                    extAxesFuture[4] = dblNewAx;
                                                    break;
                                                case 12:
                                                    extAxesFuture[5] = dblNewAx;
                                                    break;
                                            }
                                            actVector = nextVector;
                                        }
                                    }
                                    // The stepped point becomes the new pivot, and distance is
                                    // counted from it.
                                    dblAngleZold = dblNewExAx;
                                    intLimitOffsetPoint = j;
                                    distTravelled = 0;
                                }
                                else if (diffCurrPivot != 0)
                                {
                                    // For a change below dblMinMovement, the loop looks ahead. If
                                    // later raw values keep moving the same way until they are at
                                    // least dblMinMovement beyond this point's value, following
                                    // starts and the pivot jumps to this value. If they reverse
                                    // first, or the list ends, this point keeps the pivot.
                                    // Example: pivot 0, dblMinMovement 5, this point 2, later 4
                                    // then 8: since 8 - 2 = 6 >= 5, following starts at 2.
                                    double dblOldAngleZ = dblNewExAx;
                                    for (int k = j + 1; k <= list3DPpoints.Count; k++)
                                    {
                                        Data3DP futurePoint = new Data3DP();

                                        if (k < list3DPpoints.Count)
                                        {
                                            futurePoint = list3DPpoints[k];
                                        }
                                        else
                                        {
                                            dblNewExAx = dblAngleZold;
                                            break;
                                        }

                                        double dblTempExAx2 = 0;
                                        if (intCurJointType == JointType.Linear && ExtAxCoordinated.BaseFrameMovedbyMech(rsmuActMech))
                                        {
                                            dblTempExAx2 = LinearOffset(rsmuActMech, intActJoint, futurePoint, logAxes, bWobjMovedByMech, dblStartOffset, dblMinMovement, intCalcType, dblEndOffset, dblDynStartValue, dblDynEndValue);
                                        }
                                        else if (intCurJointType == JointType.Linear && bWobjMovedByMech && !ExtAxCoordinated.BaseFrameMovedbyMech(rsmuActMech))
                                        {
                                            dblTempExAx2 = LinearOffsetCoordWobj(rsmuActMech, intActJoint, futurePoint, dblStartOffset);
                                        }
                                        else if (intCurJointType == JointType.Rotational && rsmuActMech.Name == uFrMecUnit)
                                        {
                                            // The current pivot is passed as the unwrap reference
                                            // for the look-ahead values.
                                            dblTempExAx2 = RotationalOffset(rsmuActMech, futurePoint, dblNewTempExAx, dblAngleZold);
                                        }

                                        if (dblNewExAx > dblAngleZold)
                                        {
                                            if (dblTempExAx2 >= dblOldAngleZ)
                                            {
                                                if (dblTempExAx2 - dblNewExAx >= dblMinMovement)
                                                {
                                                    bIncrOffset = true;
                                                    dblAngleZold = dblNewExAx;
                                                    break;
                                                }
                                                else
                                                {
                                                    dblOldAngleZ = dblTempExAx2;
                                                }
                                            }
                                            else
                                            {
                                                dblNewExAx = dblAngleZold;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (dblTempExAx2 < dblOldAngleZ)
                                            {
                                                if ((dblNewExAx - dblTempExAx2) >= dblMinMovement)
                                                {
                                                    bDecrOffset = true;
                                                    dblAngleZold = dblNewExAx;
                                                    break;
                                                }
                                                else
                                                {
                                                    dblOldAngleZ = dblTempExAx2;
                                                }
                                            }
                                            else
                                            {
                                                dblNewExAx = dblAngleZold;
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                            break;
                    }

                    //Safe limits
                    double[] jointsMin, jointsMax;
                    rsmuActMech.Mechanism.GetJointLimits(out jointsMin, out jointsMax);
                    double dblSoftLimit = 0;
                    if (intCurJointType == JointType.Linear)
                    {
                        dblSoftLimit = 0.05;
                    }
                    else if (intCurJointType == JointType.Rotational)
                    {
                        dblSoftLimit = Globals.DegToRad(0.5);
                    }
                    // Undefined joints are not clamped, because their type gives no limit margin.
                    if (intCurJointType != JointType.Undefined)
                    {
                        if (dblNewExAx < jointsMin[intActJoint] + dblSoftLimit)
                        {
                            dblNewExAx = jointsMin[intActJoint] + dblSoftLimit;
                        }
                        else if (dblNewExAx > jointsMax[intActJoint] - dblSoftLimit)
                        {
                            dblNewExAx = jointsMax[intActJoint] - dblSoftLimit;
                        }
                    }

                    //Convert to correct value for the controller
                    if (intCurJointType == JointType.Linear)
                    {
                        // Linear values go from metres to mm. Rotational and Undefined values go
                        // from radians to degrees.
                        dblNewExAx = dblNewExAx * 1000;
                    }
                    else if (intCurJointType == JointType.Rotational || intCurJointType == JointType.Undefined)
                    {
                        dblNewExAx = Globals.RadToDeg(dblNewExAx);
                    }
                    double[] extAxes = list3DPpoints[j].ExtAxes;
                    // For IRBP_A, an Undefined joint writes into the slot of joint index 1.
                    if (intCurJointType == JointType.Undefined && rsmuActMech.Mechanism.Name.Substring(0,6) == "IRBP_A")
                    {
                        intActJoint = 1;
                    }
                    switch (logAxesCurToolAx[intActJoint])
                    {
                        case 7:
                            extAxes[0] = dblNewExAx;
                            break;
                        case 8:
                            extAxes[1] = dblNewExAx;
                            break;
                        case 9:
                            extAxes[2] = dblNewExAx;
                            break;
                        case 10:
                            extAxes[3] = dblNewExAx;
                            break;
                        case 11:
                            extAxes[4] = dblNewExAx;
                            break;
                        case 12:
                            extAxes[5] = dblNewExAx;
                            break;
                    }

                    // A copy of the axis array replaces the point's ExtAxes, and a clone of the
                    // point replaces the list entry.
                    double[] extAxesToModify = extAxes.Clone() as double[];
                    actPoint.ExtAxes = extAxesToModify;
                    list3DPpoints[j] = Data3DP.Clone(actPoint);
                    // The shared progress counter rises once per processed point.
                    ProgressBar3DP.IntProgressBarInc++;
                }
                return list3DPpoints;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return list3DPpoints;
            }

        }

        /// <summary>
        /// Adding extra points to filter that needs to travel a long distance
        /// </summary>
        /// <param name="listExport">List of modified 3DP points</param>
        /// <returns>Target list with added points</returns>
        public static List<Data3DP> AddExtraPointsMaxDistance(List<Data3DP> listExport)
        {
            // Splits segments longer than the maximum filter distance (metres, times 1000 for mm)
            // into equal parts. A rotational last joint with calculation type above 0, on the unit
            // carrying the work object's unprogrammed user frame, caps the limit at 20 mm when the
            // setting exceeds 20 mm. That case forces splitting even with the filter off.
            List<Data3DP> exportList = new List<Data3DP>(listExport);
            double maxDist = Main3DP.PathTuneSettings.DistanceFilterMaxDist * 1000;
            bool bIRBP_J2 = false;
            try
            {
                RsWorkObject actWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                RsMechanicalUnit actManip = null;
                if (ExternalAxesList.Count > 0)
                {
                    for (int i = 0; i < ExternalAxesList.Count; i++)
                    {
                        Data3DPexternalAxis actExAx = ExternalAxesList[i];
                        actManip = actExAx.MechUnit;
                        if (actWobj.UserFrameMechanicalUnit == actManip.Name &&
                            !actWobj.UserFrameProgrammed &&
                            actExAx.CalculationType > 0 &&
                            actExAx.JointType == JointType.Rotational &&
                            actExAx.JointNumber == actManip.Mechanism.NumActiveJoints - 1 &&
                            Main3DP.PathTuneSettings.DistanceFilterMaxDist * 1000 > 20)
                        {
                            maxDist = 20;
                            bIRBP_J2 = true;
                        }
                    }
                }
                // Splitting also runs when the distance filter is on with a positive limit and the
                // path is not a calibration path.
                if ((Main3DP.PathTuneSettings.DistanceFilter && maxDist > 0 && !CalibrationTools.CalibPath) || 
                    (bIRBP_J2))
                {
                    Vector3 vectorPoint_old = new Vector3(0, 0, 0);
                    Vector3 vectPoint = new Vector3(0, 0, 0);

                    Data3DP actPoint = new Data3DP();
                    bool bExtrudingMoves = false;

                    for (int i = 0; i < exportList.Count; i++)
                    {
                        actPoint =  Data3DP.Clone(exportList[i]);

                        if (actPoint.Process == 1) bExtrudingMoves = true;
                        else if (actPoint.Process == 2) bExtrudingMoves = false;

                        if (i == 0)
                        {
                            vectorPoint_old = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                        }
                        else
                        {
                            vectPoint = new Vector3(actPoint.X, actPoint.Y, actPoint.Z);
                            double distance = Math.Abs(vectPoint.Distance(vectorPoint_old));
                            if (distance > maxDist)
                            {
                                // Purely vertical segments are not split.
                                if (vectorPoint_old.x != vectPoint.x || vectorPoint_old.y != vectPoint.y)
                                {
                                    // Finds the smallest number of equal parts whose length is at
                                    // most maxDist. Example: 45 mm with a 20 mm limit gives
                                    // ceil(2.25) = 3 parts of 15 mm and 2 new points.
                                    double numGaps = maxDist + 10;
                                    int numGapsInt = (int)Math.Ceiling(distance / maxDist);
                                    while (numGaps > maxDist)
                                    {
                                        numGaps = distance / numGapsInt;
                                        if (numGaps > maxDist)
                                        {
                                            numGapsInt++;
                                        }
                                    }
                                    
                                    double oldExtLeng = exportList[i-1].ExtrusionLength;
                                    // numGapsInt - 1 points are inserted before point i, each one
                                    // part further along than the last. i advances with each
                                    // insertion, so it ends on the original point again.
                                    for (int j = 0; j < numGapsInt - 1; j++)
                                    {
                                        // Each new point clones the point just before it, which
                                        // after the first insertion is the previously inserted
                                        // point.
                                        Data3DP newPoint = Data3DP.Clone(exportList[i-1]);
                                        Vector3 newVector = vectorPoint_old + (vectPoint - vectorPoint_old).Normalized() * (numGaps);

                                        newPoint.UserEvent = 0;
                                        newPoint.X = newVector.x;
                                        newPoint.Y = newVector.y;
                                        newPoint.Z = newVector.z;
                                        if (actPoint.Process == 3)
                                        {
                                            newPoint.Process = 3;
                                        } else
                                        {
                                            newPoint.Process = 0;
                                        }
                                        if ((bExtrudingMoves && actPoint.Process != 1) || actPoint.Process == 2)
                                        {
                                            // Extrusion length grows by one fraction per inserted
                                            // point because of that chaining. Example: 10 and 13
                                            // over 45 mm in three parts give 11, then 12.
                                            newPoint.ExtrusionLength = newPoint.ExtrusionLength + ((actPoint.ExtrusionLength - oldExtLeng) * (numGaps/distance));
                                        }
                                        if (bExtrudingMoves && actPoint.Process == 0)
                                        {
                                            // Process 0 points inside an extruding section take
                                            // the speed of the point after the segment end.
                                            newPoint.Speed = exportList[i + 1].Speed; 
                                        }

                                        exportList.Insert(i, newPoint);
                                        i++;
                                        vectorPoint_old = newVector;
                                    }
                                }
                            }
                            // The original end point becomes the start of the next segment.
                            vectorPoint_old = vectPoint;
                        }
                    }
                }
                return exportList;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
                return exportList;
            }
        }
    }
}
