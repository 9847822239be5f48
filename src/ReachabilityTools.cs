/*
 * Checks whether the active robot can reach a 3D printing toolpath by sampling its point data and
 * running auto-configuration on a temporary path. CheckReach drives the run: CheckPreparations
 * validates the controller and layer data and sets the shared LayerInterval. Then either
 * ReachabilityBoundingBox reduces each sampled layer to its bounding corners, or
 * ReachabilityCheckPoints thins the points by travel distance. Each kept point becomes a hidden
 * robtarget, target and move instruction on a path named path3DP, which ConfigurePath3DP
 * configures and reports on; ShowConfigurationsDialog asks the user when the first target has no
 * configuration. Afterwards the temporary objects are removed and the external-axis state saved at
 * the start is restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using QualeLia;
using QualeLia.AdditionalTools;
using ABBInternal.ElementCommands;
using RobotStudio.API.Internal;

namespace RS_3DP
{
    /// <summary>
    /// Holds only static members; LayerInterval is state shared between CheckPreparations and the
    /// filtering done later in CheckReach.
    /// </summary>
    class ReachabilityTools
    {
        /// <summary>
        /// Bounds on how many layers are sampled: CheckPreparations aims for one sample per
        /// LayerDistance of height, clamped into MinLayers..MaxLayers samples.
        /// </summary>
        private const int MaxLayers = 20;
        private const int MinLayers = 10;
        /// <summary>
        /// Height that one sampled layer should cover, in the same unit as LayerHeight multiplied
        /// by a layer count.
        /// </summary>
        private const int LayerDistance = 100;
        /// <summary>
        /// Point count below which the check-point mode keeps every layer; ReachabilityCheckPoints
        /// also spreads up to this many points over the selected layers.
        /// </summary>
        private const int CheckPointsTotal = 2000;
        /// <summary>
        /// Passed to ReachabilityCheckPoints as its maxDistance argument.
        /// </summary>
        private const double CheckPointsMaxDistance = 0.05;  //50 mm

        /// <summary>
        /// Step between sampled layers. A layer is sampled when its number exceeds the last sampled
        /// one by more than this value, so 0 samples every layer and 5 samples layers 0, 6, 12 and
        /// so on.
        /// </summary>
        public static int LayerInterval = 1;


        /// <summary>
        /// Returns false, after telling the user, when the check cannot run. On success it stores
        /// the sampling step in LayerInterval as a side effect, which the filtering in CheckReach
        /// depends on.
        /// </summary>
        private static bool CheckPreparations(List<Data3DP> layerList, bool boundingBox)
        {
            // The check needs a virtual controller, so the active task must belong to an IRC5
            // controller; otherwise nothing in the station is changed.
            if (!(Station.ActiveStation.ActiveTask.Parent is RsIrc5Controller))
            {
                MessageBox.Show("Reachability check failed!\n\nVirtual Controller not found.", "Reachability", MessageBoxButtons.OK);
                return false;
            }

            //check layer information
            Data3DP firstLayer = Data3DP.Clone(layerList[0]);
            // Only the first and last entries are read, so the list is expected in layer order. An
            // empty list throws here, and the exception is caught by CheckReach's handler.
            Data3DP lastLayer = Data3DP.Clone(layerList[layerList.Count - 1]);
            double layerHeight = lastLayer.LayerHeight;
            // A zero or negative height, or a final layer number below 1, means the file carried
            // no layer data.
            if (layerHeight <= 0 || lastLayer.Layer < 1)
            {
                MessageBox.Show("Reachability check failed!\n\nLayer information missing in file.", "Reachability", MessageBoxButtons.OK);
                return false;
            }
            // Span = layer count × height / LayerDistance. Example: layers 0 to 500 at height 2
            // give 500 × 2 / 100 = 10 samples, which is within 10..20, so the step is floor(500 /
            // 10) = 50.
            if (((lastLayer.Layer - firstLayer.Layer) * lastLayer.LayerHeight / LayerDistance >= MinLayers) && ((lastLayer.Layer - firstLayer.Layer) * lastLayer.LayerHeight / LayerDistance <= MaxLayers))
            {
                LayerInterval = (int)Math.Floor((double)(lastLayer.Layer - firstLayer.Layer) / ((lastLayer.Layer - firstLayer.Layer) * lastLayer.LayerHeight / LayerDistance));
            }
            else if ((lastLayer.Layer - firstLayer.Layer) * lastLayer.LayerHeight / LayerDistance > MaxLayers)
            {
                // Too many samples: layers 0 to 2000 at height 2 give a span of 40, so the step
                // becomes floor(2000 / 20) = 100.
                LayerInterval = (int)Math.Floor((double)(lastLayer.Layer - firstLayer.Layer) / MaxLayers);
            }
            else
            {
                // Too few samples: layers 0 to 50 at height 2 give a span of 1, so the step
                // becomes floor(50 / 10) = 5.
                LayerInterval = (int)Math.Floor((double)(lastLayer.Layer - firstLayer.Layer) / MinLayers);
            }
            // Fewer than MinLayers layers in total floor to 0 here and are raised to 1.
            if (LayerInterval <= 0)
            {
                LayerInterval = 1;
            }
            // With fewer than CheckPointsTotal points, a step of 0 makes ReachabilityCheckPoints
            // keep every layer.
            if (!boundingBox && layerList.Count < CheckPointsTotal)  //always the lowest interval if not bounding box and small available nr. of points
            {
                LayerInterval = 0;
            }
            return true;
        }



        /// <summary>
        /// Declared async void, so callers cannot await it. Any exception, including one raised
        /// after the await, lands in the catch at the end, which logs the message and clears
        /// ReachabilityActive.
        /// </summary>
        public static async void CheckReach(object sender, List<Data3DP> list3DPdata, bool boundingBox)
        {
            try
            {
                //ExternalAxis Backup
                List<Data3DPexternalAxis> backup_ExternalAxesList = new List<Data3DPexternalAxis>();
                // Deep copies of the external-axis list are taken first, because later steps
                // change it and the list is restored from these copies at the end.
                for (int i = 0; i < ExternalAxisTools.ExternalAxesList.Count; i++)
                {
                    backup_ExternalAxesList.Add(Data3DPexternalAxis.Clone(ExternalAxisTools.ExternalAxesList[i]));
                }
                ToolControlServices.CloseActiveToolControl();

                //check if everything is OK to work with
                if (!CheckPreparations(list3DPdata, boundingBox))
                {
                    return;
                }
                // The flag stays set until the run ends or fails. Each return after this point
                // resets it.
                Main3DP.ReachabilityActive = true;
                Cursor.Current = Cursors.WaitCursor;
                Station station = Station.ActiveStation;
                RsToolData activeTool = station.ActiveTask.ActiveTool;
                RsWorkObject activeWObj = station.ActiveTask.ActiveWorkObject;
                RsProcessDefinition activeProcDef = station.ActiveTask.ActiveProcessDefinition;
                // The move instructions are built from the active process definition and its
                // template, so both must exist; the MoveAbs and MoveExt definitions are refused.
                if (activeProcDef == null || activeProcDef.ActiveProcessTemplate == null || activeProcDef.Name == "MoveAbs" || activeProcDef.Name == "MoveExt")
                {
                    MessageBox.Show("Reachability check failed!\n\nMake sure a valid Motion Template is selected in the active Instruction Template.", "Reachability", MessageBoxButtons.OK);
                    Cursor.Current = Cursors.Default;
                    Main3DP.ReachabilityActive = false;
                    return;
                }

                // Adaptation on external axes - START
                ExternalAxisTools.ExternalJointsList = ExternalAxisTools.ExternalJoints(false, false);
                // The mechanical unit that carries the work object's user frame is deactivated for
                // the check and reactivated by name after the configuration step.
                for (int i = 0; i < ExternalAxisTools.ExternalJointsList.Count; i++)
                {
                    Data3DPexternalJoint exJ = ExternalAxisTools.ExternalJointsList[i];
                    if (activeWObj.UserFrameMechanicalUnit == exJ.MechUnit.Name)
                    {
                        exJ.MechUnit.ActivationMode = MechanicalUnitActivationMode.Deactivated;  //deactivate this external axis
                    }
                }
                // Adaptation on external axes - END

                //Reset variables
                List<RsPathProcedure> remove_3DPpaths = new List<RsPathProcedure>();
                // Path procedures named path3DP left by earlier runs are collected first and
                // removed afterwards, so the collection is not changed while it is being
                // enumerated.
                foreach (RsPathProcedure path in station.ActiveTask.PathProcedures)
                {
                    if (path.Name == "path3DP")
                    {
                        remove_3DPpaths.Add(path);
                    }
                }
                for (int i = 0; i < remove_3DPpaths.Count; i++)
                {
                    station.ActiveTask.PathProcedures.Remove(remove_3DPpaths[i]);
                }
                remove_3DPpaths.Clear();

                //create new path and add to station
                RsPathProcedure path3DP = new RsPathProcedure("path3DP");
                path3DP.Visible = false;
                station.ActiveTask.PathProcedures.Add(path3DP);

                //variables
                List<RsTarget> checkTargets = new List<RsTarget>();
                List<RsRobTarget> firstTargets = new List<RsRobTarget>();

                //find and remove all targets with name first_point in RAPID code
                foreach (RsDataDeclaration data in station.ActiveTask.DataDeclarations)
                {
                    if (data is RsRobTarget)
                    {
                        string name = data.Name;
                        // The length test guards Substring(0, 6). Names such as first_point and
                        // first_point12 match and are removed before new ones are added.
                        if (name.Length > 5)
                        {
                            name = name.Substring(0, 6);
                            if (name == "first_")
                            {
                                firstTargets.Add((RsRobTarget)data);
                            }
                        }

                    }
                }
                for (int i = 0; i < firstTargets.Count; i++)
                {
                    station.ActiveTask.DataDeclarations.Remove(firstTargets[i]);
                }
                firstTargets.Clear();

                //filter calculated points and robot target
                List<Data3DP> bbFilteredByLayersData = new List<Data3DP>();
                // Bounding-box mode works from the full file data, while check-point mode adds
                // layer lengths to the current filtered list and then thins it. Either way,
                // Main3DP.Filtered3DPData is replaced by the reduced points.
                if (boundingBox)
                {
                    Main3DP.Filtered3DPData = ReachabilityBoundingBox(Main3DP._3DPFileData, LayerInterval);
                }
                else
                {
                    Main3DP.Filtered3DPData = ImportTools.LayerLength(Main3DP.Filtered3DPData);
                    Main3DP.Filtered3DPData = ReachabilityCheckPoints(Main3DP.Filtered3DPData, LayerInterval, CheckPointsTotal, CheckPointsMaxDistance);
                }
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(false, true);
                ImportTools.ClearTempTube();

                //create targets and move instructions for all check points
                Matrix4 wobjMatrix = station.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
                // The work-object frame matrix is passed along so the preview path is drawn
                // relative to the active work object.
                ImportTools.TempPath(Main3DP.Filtered3DPData, wobjMatrix, 2, 1, 1, true, false, true);
                for (int i = 0; i < Main3DP.Filtered3DPData.Count; i++)
                {
                    Data3DP pointCopy = Data3DP.Clone(Main3DP.Filtered3DPData[i]);
                    bbFilteredByLayersData.Add(pointCopy);
                }
                // Clones are finalized, so the shared filtered list is not changed by
                // FinalizePointList.
                bbFilteredByLayersData = ExternalAxisTools.FinalizePointList(bbFilteredByLayersData, ProcessSettings.DataProcess, false);
                ExternalAxisTools.WobjTargetRotType = 0;
                ExternalAxisTools.FlipRotation = false;
                for (int i = 0; i < bbFilteredByLayersData.Count; i++)
                {
                    Data3DP point = bbFilteredByLayersData[i];
                    Matrix4 pointMatrix = ImportTools.PointCalc(ImportTools.VecPos(point.X, point.Y, point.Z), point.RX, point.RY, point.RZ, point.OrientVector);
                    // Targets are rotated into work-object coordinates only when no valid
                    // aligned-target data exists.
                    if (!ExternalAxisTools.AlignedTargetsData.Valid)
                    {
                        pointMatrix = ExternalAxisTools.RotateMatrixCoordWobj(pointMatrix, point);
                    }

                    RsRobTarget robTarget = new RsRobTarget();
                    robTarget.Name = "first_point";
                    // Names run first_point, first_point1, first_point2 and so on, keeping each
                    // declaration name unique within this run.
                    if (i > 0)
                    {
                        robTarget.Name = robTarget.Name + i.ToString();
                    }
                    firstTargets.Add(robTarget);
                    robTarget.Frame.GlobalMatrix = pointMatrix;
                    station.ActiveTask.DataDeclarations.Add(robTarget);

                    RsTarget target = new RsTarget(activeWObj, robTarget);
                    ExternalAxisValues extAxisValues = new ExternalAxisValues();
                    double[] extAxes = point.ExtAxes;
                    // Up to six external-axis values map in order to Eax_a through Eax_f. Any
                    // further entries fall through the switch and are ignored.
                    for (int j = 0; j < extAxes.Length; j++)
                    {
                        switch (j)
                        {
                            case 0:
                                extAxisValues.Eax_a = extAxes[0];
                                break;
                            case 1:
                                extAxisValues.Eax_b = extAxes[1];
                                break;
                            case 2:
                                extAxisValues.Eax_c = extAxes[2];
                                break;
                            case 3:
                                extAxisValues.Eax_d = extAxes[3];
                                break;
                            case 4:
                                extAxisValues.Eax_e = extAxes[4];
                                break;
                            case 5:
                                extAxisValues.Eax_f = extAxes[5];
                                break;
                        }
                    }
                    target.RobTarget.SetExternalAxes(extAxisValues, false);
                    target.Visible = false;
                    station.ActiveTask.Targets.Add(target);
                    checkTargets.Add(target);

                    string procDefName = station.ActiveTask.ActiveProcessDefinition.Name;
                    string procTemplateName = station.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate.Name;
                    MotionType motionType = activeProcDef.ActiveProcessTemplate.ActiveMotionType;
                    // Each instruction uses the active process definition, template and motion
                    // type together with the captured work object and tool, so every check point
                    // is reached the same way.
                    RsMoveInstruction moveInstruction = new RsMoveInstruction(station.ActiveTask, procDefName, procTemplateName, motionType, activeWObj.Name, robTarget.Name, activeTool.Name);
                    path3DP.Instructions.Add(moveInstruction);
                }

                //action
                await ConfigurePath3DP(sender, path3DP, true, boundingBox);

                //clear targets in station for next paths
                for (int i = 0; i < checkTargets.Count; i++)
                {
                    // Reached once ConfigurePath3DP has returned, including after a cancelled
                    // dialog or a logged configuration error. The hidden targets and first_
                    // declarations are removed so the next run starts clean.
                    station.ActiveTask.Targets.Remove(checkTargets[i]);
                }
                checkTargets.Clear();
                for (int i = 0; i < firstTargets.Count; i++)
                {
                    station.ActiveTask.DataDeclarations.Remove(firstTargets[i]);
                }
                firstTargets.Clear();

                //Finish
                Cursor.Current = Cursors.WaitCursor;
                station.ActiveTask.PathProcedures.Remove(path3DP);
                station.ActiveTask.Visible = true;
                // Reactivates exactly the unit that was deactivated before, matched again by the
                // work object's user-frame unit name.
                ExternalAxisTools.ExternalJointsList.ForEach(exJ => { if (activeWObj.UserFrameMechanicalUnit == exJ.MechUnit.Name) exJ.MechUnit.ActivationMode = MechanicalUnitActivationMode.Activated; });
                Cursor.Current = Cursors.Default;
                Main3DP.ReachabilityActive = false;
                //external axes
                ExternalAxisTools.ExternalAxesList.Clear();
                // The live list is cleared and refilled from fresh clones of the backup, so later
                // edits to it cannot reach the saved copies.
                for (int i = 0; i < backup_ExternalAxesList.Count; i++)
                {
                    ExternalAxisTools.ExternalAxesList.Add(Data3DPexternalAxis.Clone(backup_ExternalAxesList[i]));
                }
                ExternalAxisTools.ExternalAxesMoveHome();
                (RS_3DP.Window3DP?.Control as Main3DP)?.PreviewTube(false, false, false);
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, true);

                backup_ExternalAxesList = null;
                checkTargets = null;
                firstTargets = null;
                station = null;
                path3DP = null;
            }
            catch (Exception e)
            {
                Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                Main3DP.ReachabilityActive = false;
                return;
            }
        }

        /// <summary>
        /// Auto-configures the path's targets in order. If the first target has no configuration,
        /// the user picks one in a dialog, and cancelling ends the method without executing.
        /// Success shows a message and commits the resulting joint values to the mechanism.
        /// </summary>
        public static async Task ConfigurePath3DP(object sender, RsPathProcedure path, bool keepJointCfg, bool boundingBox)
        {
            try
            {
                CKT_AutoConfiguration autoConfig;
                try
                {
                    // Creating the configuration object analyses the path; an ApplicationException
                    // from this step carries a message meant for the user.
                    autoConfig = await CKT_AutoConfiguration.CreateAsync(path);
                    if (!autoConfig.FirstTargetConfigured)
                    {
                        RsTarget target = autoConfig.GetFirstTarget();
                        RsMoveInstruction mi = autoConfig.GetFirstInstruction();
                        if (!(await ShowConfigurationsDialog(target,mi)))
                        {
                            return;
                        }
                        // Rebuilt after the dialog so that it sees the configuration the user just
                        // chose.
                        autoConfig = await CKT_AutoConfiguration.CreateAsync(path);
                    }
                }
                catch (ApplicationException apxCfg)
                {
                    Logger.AddMessage(new LogMessage(apxCfg.Message, LogMessageSeverity.Error));
                    return;
                }
                catch
                {
                    // Any other failure is reported as corrupt path data, with the path's display
                    // name appended.
                    Logger.AddMessage(new LogMessage("Failed!\n\nCorrupt path data" + path.DisplayName, LogMessageSeverity.Error));
                    return;
                }
                
                if (ApiServices.Physics != null)
                {
                    // Transform updates are deferred while configuring. The outer finally turns
                    // deferral off on every exit, including the early returns above.
                    ApiServices.Physics.DeferTransformChanges = true;
                }
                // keepJointCfg is passed through. CheckReach always passes true.
                if (await autoConfig.ExecuteAsync(keepJointCfg))
                {
                    if (boundingBox)
                    {
                        MessageBox.Show("Succeeded!\n\nAll points in the bounding box are in reach.", "Reachability", MessageBoxButtons.OK);
                    }
                    else
                    {
                        MessageBox.Show("Succeeded!\n\nAll check points are in reach.", "Reachability", MessageBoxButtons.OK);
                    }
                    try
                    {
                        // The path's parent is expected to be a task, and the task's parent a
                        // controller. A failed cast lands in the catch below and is logged.
                        RsTask task = (RsTask)path.Parent;
                        RsIrc5Controller contr = (RsIrc5Controller)task.Parent;
                        foreach (RsMechanicalUnit mu in contr.FindMechanicalUnitsByMechanism(task.Mechanism))
                        {
                            await ControllerHelper.CommitJointValues(mu.Mechanism);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.AddMessage(new LogMessage(e.Message, LogMessageSeverity.Error));
                        return;
                    }
                }
                else
                {
                    // A false result from ExecuteAsync means some target had no valid
                    // configuration. Nothing is committed in that case.
                    MessageBox.Show("Failed!\n\nAll points are not in reach.", "Reachability", MessageBoxButtons.OK);
                }
            }
            finally
            {
                if (ApiServices.Physics != null)
                {
                    ApiServices.Physics.DeferTransformChanges = false;
                }
            }
        }

        /// <summary>
        /// Returns false only when the dialog was shown and the user cancelled. If SetTarget
        /// returns false, the dialog is skipped and true is returned.
        /// </summary>
        private static async Task<bool> ShowConfigurationsDialog(RsTarget target, RsMoveInstruction mi)
        {
            using (ConfigurationsDlg dlg = new ConfigurationsDlg())
            {
                // The move instruction is preferred over the target when both are available,
                // because the null-coalescing operator falls back to the target only when mi is
                // null.
                if ((await dlg.SetTarget((ProjectObject)mi ?? (ProjectObject)target))
                    && (dlg.ShowDialog(UIEnvironment.MainWindow) == DialogResult.Cancel))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reduces each sampled layer to at most four XY points: the distinct extreme points when
        /// the layer has one or two points, otherwise the corners of its axis-aligned bounding
        /// rectangle. A layer's points are emitted when the first point of the next sampled layer,
        /// or the final list element, arrives.
        /// </summary>
        public static List<Data3DP> ReachabilityBoundingBox(List<Data3DP> list3DPdata, int interval)
        {
            List<Data3DP> bbFilteredByLayersData = new List<Data3DP>();
            Data3DP firstPoint = new Data3DP();
            Data3DP Xmax = new Data3DP();
            Data3DP Xmin = new Data3DP();
            Data3DP Ymax = new Data3DP();
            Data3DP Ymin = new Data3DP();
            Vector3 corner = new Vector3();

            int xCounter = 0;
            int currentLayer = 0;
            int lastLayer = 0;
            // Despite its name, this holds the layer of the final element, so every point of the
            // final layer is always considered.
            int firstLayer = Data3DP.Clone(list3DPdata[list3DPdata.Count - 1]).Layer;
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP point = Data3DP.Clone(list3DPdata[i]);
                currentLayer = point.Layer;
                // A point is processed when it is the first one, lies in the layer being
                // accumulated, lies more than interval layers past it, or lies in the final layer.
                // With interval 5, layers 1 to 5 after layer 0 are skipped and layer 6 starts the
                // next group.
                if (i == 0 || currentLayer == lastLayer || currentLayer > (lastLayer + interval) || currentLayer == firstLayer)
                {
                    if (i == 0)  //first point
                    {
                        lastLayer = currentLayer;  //new layer
                        Vector3 newP = ImportTools.VecPos(point.X, point.Y, point.Z);
                        firstPoint = Data3DP.Clone(point);
                        Xmin = Data3DP.Clone(firstPoint);
                        Xmax = Data3DP.Clone(firstPoint);
                        Ymin = Data3DP.Clone(firstPoint);
                        Ymax = Data3DP.Clone(firstPoint);
                    }
                    else  //not first point, comparing to first point in layer
                    {
                        corner = ImportTools.VecPos(point.X, point.Y, point.Z);
                        // The final element never counts as part of the layer; it goes to the emit
                        // branch, which closes the layer that was being accumulated.
                        if ((currentLayer == lastLayer) && i < (list3DPdata.Count - 1))  //same layer and not last
                        {
                            //find maximum and minimum X and Y
                            Vector3 currVec = ImportTools.VecPos(Xmax.X, Xmax.Y, Xmax.Z);
                            if (corner.x > currVec.x)
                            {
                                Xmax = Data3DP.Clone(point);
                            }
                            currVec = ImportTools.VecPos(Xmin.X, Xmin.Y, Xmin.Z);
                            if (corner.x < currVec.x)
                            {
                                Xmin = Data3DP.Clone(point);
                            }
                            currVec = ImportTools.VecPos(Ymax.X, Ymax.Y, Ymax.Z);
                            if (corner.y > currVec.y)
                            {
                                Ymax = Data3DP.Clone(point);
                            }
                            currVec = ImportTools.VecPos(Ymin.X, Ymin.Y, Ymin.Z);
                            if (corner.y < currVec.y)
                            {
                                Ymin = Data3DP.Clone(point);
                            }
                            // Counts the points after the layer's first one, so a layer holds
                            // xCounter + 1 points.
                            xCounter++;  //counter for number of times in the same layer
                        }
                        else //new layer
                        {
                            // One or two points: the extremes are emitted as they are, and
                            // duplicates by X and Y are skipped, so a single-point layer yields
                            // only Xmin.
                            if (xCounter < 2)  //less than 3 different points
                            {
                                bbFilteredByLayersData.Add(Xmin);
                                if (Ymax.X != Xmin.X || Ymax.Y != Xmin.Y)
                                {
                                    bbFilteredByLayersData.Add(Ymax);
                                }
                                if (Xmax.X != Xmin.X || Xmax.Y != Xmin.Y)
                                {
                                    if (Xmax.X != Ymax.X || Xmax.Y != Ymax.Y)
                                    {
                                        bbFilteredByLayersData.Add(Xmax);
                                    }
                                }
                                if ((Ymin.X != Xmin.X || Ymin.Y != Xmin.Y) && (Ymin.X != Ymax.X || Ymin.Y != Ymax.Y) && (Ymin.X != Xmax.X || Ymin.Y != Xmax.Y))
                                {
                                    bbFilteredByLayersData.Add(Ymin);
                                }
                            }
                            else //3 or more different points
                            {
                                //Xmin set
                                Data3DP Point5 = Data3DP.Clone(Xmin);
                                double newY = Ymin.Y;
                                Point5.Y = newY;
                                bbFilteredByLayersData.Add(Point5);

                                //YMax set
                                double newYmax = Ymax.Y;
                                if (newY != newYmax)
                                {
                                    Data3DP Point6 = Data3DP.Clone(Point5);
                                    Point6.Y = newYmax;
                                    bbFilteredByLayersData.Add(Point6);
                                }

                                //Xmax set
                                Data3DP Point7 = Data3DP.Clone(Xmax);
                                if (Xmin.X != Xmax.X || Xmin.Y != Xmax.Y)
                                {
                                    Point7.Y = newYmax;
                                    bbFilteredByLayersData.Add(Point7);
                                    if (newY != newYmax)
                                    {
                                        Data3DP Point8 = Data3DP.Clone(Point7);
                                        Point8.Y = newY;
                                        bbFilteredByLayersData.Add(Point8);
                                    }
                                }
                            }

                            // The point that triggered the emit seeds all four extremes of the
                            // next layer.
                            xCounter = 0;
                            Xmax = point;
                            Xmin = Xmax;
                            Ymin = Xmax;
                            Ymax = Xmax;
                        }
                        lastLayer = currentLayer;  //new layer
                    }
                }
            }
            return bbFilteredByLayersData;
        }

        /// <summary>
        /// Picks the same sampled layers as the bounding-box mode but keeps real path points. In
        /// each layer it keeps a point whenever the accumulated travel since the last kept point
        /// reaches a spacing derived from the point budget, and it always keeps the first point of
        /// each sampled layer and the final element.
        /// </summary>
        public static List<Data3DP> ReachabilityCheckPoints(List<Data3DP> list3DPdata, int interval, int maxPoints, double maxDistance)
        {
            List<Data3DP> checkPointsData = new List<Data3DP>();
            Vector3 corner = new Vector3();
            Vector3 lastCorner = new Vector3();
            int currentLayer;
            int lastLayer = 0;
            int firstLayer = list3DPdata[0].Layer;
            // The final element's layer marks the last layer, and that layer is always included.
            int totalLayers = list3DPdata[list3DPdata.Count - 1].Layer;
            double distanceSum = 0;
            bool addAllPoints = true;
            double layerLength = 0;
            //need to calculate length of all layers to be included to determine number of points in each layer to then get max distance calculated every time
            if (maxPoints > list3DPdata.Count)  //maxPoints to small to actually filter -> add all points
            {
                maxPoints = list3DPdata.Count;
                addAllPoints = false;
            }
            // First pass: sums the LayerLength of the first point of each sampled layer, and stops
            // at the first point of the final layer.
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                Data3DP point = Data3DP.Clone(list3DPdata[i]);
                currentLayer = point.Layer;
                if (i == 0)  //first point
                {
                    lastLayer = currentLayer;  //new layer
                }
                if (i == 0 || currentLayer > (lastLayer + interval) || currentLayer == totalLayers)
                {
                    layerLength += point.LayerLength;
                    lastLayer = currentLayer;  //new layer
                    if (currentLayer == totalLayers)
                    {
                        break;
                    }
                }
            }
            // Budget share of the first layer. Example: a length of 500 out of a total of 10000
            // with 2000 points gives 100 points, and a spacing of 500 / 1000 / 100 = 0.005. A
            // share that floors to 0 makes the spacing infinite, so only layer-start points are
            // kept.
            int pointsInLayerIncluded = (int)Math.Floor(list3DPdata[0].LayerLength / layerLength * maxPoints);
            double checkpointmaxDistance = list3DPdata[0].LayerLength / 1000 / pointsInLayerIncluded;

            Data3DP pointcopy = Data3DP.Clone(list3DPdata[0]);
            // Second pass: uses the same selection rule as the first pass, with lastLayer reset by
            // the first element.
            for (int i = 0; i < list3DPdata.Count; i++)
            {
                 pointcopy = Data3DP.Clone(list3DPdata[i]);
                currentLayer = pointcopy.Layer;
                if (i == 0 || currentLayer == lastLayer || currentLayer > (lastLayer + interval) || currentLayer == totalLayers)
                //first point or part of checkpoints by interval or the last point 
                {
                    if (i == 0)  //first point
                    {
                        lastLayer = currentLayer;  //new layer
                        lastCorner = ImportTools.VecPos(pointcopy.X, pointcopy.Y, pointcopy.Z);
                        checkPointsData.Add(pointcopy);
                    }
                    else
                    {
                        corner = ImportTools.VecPos(pointcopy.X, pointcopy.Y, pointcopy.Z);
                        if ((currentLayer == lastLayer) && i < (list3DPdata.Count - 1))  //same layer and not last
                        {
                            //find next point with more than set distance  
                            double distance = Math.Abs(corner.Distance(lastCorner));  //change to absolute needed to count correctly when going back and forth
                            distanceSum += distance;

                            // Keeping a point resets the sum, so the spacing is measured from the
                            // last kept point.
                            if (distanceSum >= checkpointmaxDistance || !addAllPoints)
                            {
                                checkPointsData.Add(pointcopy);
                                lastLayer = currentLayer;  //new layer
                                distanceSum = 0;
                            }
                        }
                        else //new layer, last check if previous point were added in last layer or need to add now
                        {
                            // The first point of each sampled layer, and the final element, are
                            // always kept.
                            checkPointsData.Add(pointcopy);
                            lastLayer = currentLayer;  //new layer
                            distanceSum = 0;

                            //recalculate distance for next layer
                            pointsInLayerIncluded = (int)Math.Floor(list3DPdata[0].LayerLength / layerLength * maxPoints);
                            checkpointmaxDistance = list3DPdata[0].LayerLength / 1000 / pointsInLayerIncluded;
                        }
                        // Updated for every processed point, whether kept or not, because the
                        // distance sum is measured segment by segment.
                        lastCorner = corner;
                    }
                }
            }
            return checkPointsData;
        }
    }
}
