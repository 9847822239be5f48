/*
 * Draws a tube trace that follows the tool point while a simulation runs, and lets the user set
 * how the trace is built. The settings live in public static fields: the constructor reads and
 * clamps them, the control handlers write back to them, and Deactivate calls WriteXML. When a
 * simulation starts, InitTrace resets the shared state and attaches Simulator_Tick. On each tick,
 * Simulator_Tick adds up elapsed time and polls RAPID variables and tool data through async
 * helpers, each guarded against running twice at once. It then turns the TCP into a point in the
 * trace parent's frame and stores points that are at least MinDistance apart. UpdateTubeMesh turns
 * the stored points into a tube part once per refresh period, on a sharp change of direction, or
 * when the trace is switched off; stopping the simulation detaches the tick.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ElementCommands;
using RobotStudio.API.Internal;
using RobotStudio.Services.Controller;
using RobotStudio.Services.Kinematics;
using RobotStudio.Services.Modeling.BuiltIn;
using RobotStudio.Services.Rapid;
using RobotStudio.Services.RapidLanguage;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static RS_3DP.ReadWriteXML;


namespace RS_3DP
{
    public partial class ProcessTrace : ToolControlBase
    {
        /// <summary>
        /// Shared settings. The constructor copies these into the controls, and the handlers below
        /// copy control edits back into them.
        /// </summary>
        public static bool TubeOnlyAtGunOn;
        public static bool RemoveGeometry;
        public static bool TransientTrace;
        /// <summary>
        /// Trace diameter. The constructor clamps it to 0.001–0.2, and auto mode derives it as the
        /// RAPID extrusion width divided by 1000.
        /// </summary>
        public static double TubeDia;
        public static double MinDistance;
        /// <summary>
        /// Threshold on s_time for flushing points and polling the tool and layer. Simulator_Tick
        /// raises any value below 100 to 100.
        /// </summary>
        public static double RefreshRate;
        public static bool AutoDia;
        public static System.Drawing.Color ColorTube;
        public static System.Drawing.Color ColorTube2;

        /// <summary>
        /// Points collected since the last flush. After a normal flush it keeps the last point, so
        /// the next tube segment starts where the previous one ended.
        /// </summary>
        private List<Vector3> _pointsList = new List<Vector3>();

        /// <summary>
        /// True while the trace is enabled for the running simulation. InitTrace only resets state
        /// while this is false.
        /// </summary>
        private static bool s_tubeActive;
        /// <summary>
        /// Simulation time gathered since the last flush, built from the differences in
        /// Simulator.CurrentTime between ticks (s_previousTime holds the last reading).
        /// </summary>
        private static double s_time;
        private static double s_previousTime;
        /// <summary>
        /// Forces the first point to be stored even when it lies within MinDistance of the origin
        /// placeholder.
        /// </summary>
        private static bool s_firstTimeStep;
        /// <summary>
        /// Requests one last flush of the pending points. It is set when the process turns off or
        /// the trace is unchecked, and cleared after that flush, which does not re-seed the point
        /// list.
        /// </summary>
        private static bool s_traceOff;
        /// <summary>
        /// Taken from the first field of the tooldata value; it selects how the TCP matrix is built
        /// in Simulator_Tick.
        /// </summary>
        private static bool s_robHold;
        private static bool s_gunOn;
        /// <summary>
        /// Holds back process-on detection until nExecutedTargets changes from its value at start
        /// or bOn reads false, so a TRUE left over from before the run does not start a trace.
        /// </summary>
        private static bool s_simStarting;
        /// <summary>
        /// Layer read from RAPID. Its parity picks the tube color.
        /// </summary>
        private static int s_currentLayer;
        private static double s_extrusionWidth;
        private static double s_extrusionHeight;
        /// <summary>
        /// Last point that was stored, used for the MinDistance check and to re-seed the list after
        /// a flush.
        /// </summary>
        private Vector3 _previousPointVector;
        /// <summary>
        /// Group that holds the tube parts. It is created on the first drawing tick, and null means
        /// it still has to be created.
        /// </summary>
        private static GraphicComponentGroup s_grcgTrace;
        /// <summary>
        /// Link the trace group is attached to. Points are expressed in its frame so the trace
        /// moves with it.
        /// </summary>
        private GraphicComponent _grcTubeParent;
        private RsWorkObject _rswTrace;
        /// <summary>
        /// These flags let each async void poller return at once if an earlier call is still
        /// awaiting, so ticks do not pile up controller requests.
        /// </summary>
        private volatile bool _isUpdateBoolRunning;
        private volatile bool _isUpdateToolRunning;
        private volatile bool _isGetLayerValueRunning;
        /// <summary>
        /// Tool frame matrix converted from the tooldata value by UpdateTool.
        /// </summary>
        private static Matrix4 s_matTCP;
        /// <summary>
        /// nExecutedTargets text captured by the first GetBoolValue call after InitTrace.
        /// </summary>
        private string _firstExecutedTargets = "";



        /// <summary>
        /// Loads the settings into the controls and subscribes to simulator state changes. Control
        /// events are attached last, so setting the initial values does not write back into the
        /// statics.
        /// </summary>
        public ProcessTrace()
        {
            InitializeComponent();
            Caption = "Process Trace";
            if (RS_3DP.EnableSettingButtons)
            {
                Main3DP.ProcessTraceSettings();
            }


            chkActive.Checked = true;
            // Cleared so that InitTrace below can pass its guard, provided RS_3DP.TraceActive is
            // set.
            s_tubeActive = false;

            chkGunOn.Checked = TubeOnlyAtGunOn;
            chkDiaAuto.Checked = AutoDia;

            // Example: a stored diameter of 0.5 becomes 0.2, and 0 becomes 0.001.
            if (TubeDia < 0.001)
                TubeDia = 0.001;
            if (TubeDia > 0.2)
                TubeDia = 0.2;
            numTubeDia.Value = TubeDia;
            numTubeDia.Enabled = true;
            chkRemoveGeometry.Checked = RemoveGeometry;
            chkTransient.Checked = TransientTrace;

            if (MinDistance < 0.001)
                MinDistance = 0.001;
            if (MinDistance > 0.1)
                MinDistance = 0.1;
            numMinDistance.Value = MinDistance;

            // Not clamped here; Simulator_Tick lifts values below 100.
            numRedrawRate.Value = RefreshRate;
            // Async and not awaited. When auto is checked, the diameter may be replaced after the
            // constructor has returned.
            CheckAutoDia();

            InitTrace();


            //Populate workobject combobox
            _rswTrace = UpdateWobjComboBox(cmbTraceWobj);


            Simulator.StateChanged += Simulator_StateChanged;

            colorDialogTube.Color = ColorTube;
            btnColor.BackColor = colorDialogTube.Color;
            colorDialogTube2.Color = ColorTube2;
            btnColor2.BackColor = ColorTube2;



            chkActive.CheckedChanged += ChkActive_CheckedChanged;
            chkGunOn.CheckedChanged += ChkGunOn_CheckedChanged;
            chkRemoveGeometry.CheckedChanged += ChkRemoveGeometry_CheckedChanged;
            chkTransient.CheckedChanged += ChkTransient_CheckedChanged;
            numTubeDia.ValueChanged += NumTubeDia_ValueChanged;
            numMinDistance.ValueChanged += NumMinDistance_ValueChanged;
            numRedrawRate.ValueChanged += NumRedrawRate_ValueChanged;
            chkDiaAuto.CheckedChanged += ChkDiaAuto_CheckedChanged;
            cmbTraceWobj.SelectedIndexChanged += CmbTraceWobj_SelectedIndexChanged;


            Deactivate += FrmTubeTrace_Deactivate;
        }

        /// <summary>
        /// Makes the chosen work object the active one. Simulator_Tick reads the active work object
        /// for the trace orientation and for picking the parent link.
        /// </summary>
        private void CmbTraceWobj_SelectedIndexChanged(object sender, EventArgs e)
        {
            _rswTrace = cmbTraceWobj.SelectedItem as RsWorkObject;
            Station.ActiveStation.ActiveTask.ActiveWorkObject = _rswTrace;
        }

        private void ChkDiaAuto_CheckedChanged(object sender, EventArgs e)
        {
            CheckAutoDia();

        }
        /// <summary>
        /// The checkbox is disabled while the controller read is awaited, so it cannot be toggled
        /// again mid-call; finally enables it again even when an exception is swallowed. Example: a
        /// width of 0.4 is raised to 0.5, giving a diameter of 0.0005; a width of 2 gives 0.002.
        /// </summary>
        private async void CheckAutoDia()
        {
            try
            {
                chkDiaAuto.Enabled = false;
                if (chkDiaAuto.Checked)
                {
                    AutoDia = true;
                    numTubeDia.Enabled = false;
                    await GetExtruderWidthValue();
                    // A failed or missing controller read leaves the width at 0, which this raises
                    // to 0.5.
                    if (s_extrusionWidth < 0.5)
                        s_extrusionWidth = 0.5;

                    TubeDia = s_extrusionWidth / 1000;
                    numTubeDia.Value = TubeDia;
                    numTubeDia.Enabled = false;
                }
                else
                {
                    AutoDia = false;
                    numTubeDia.Enabled = true;
                }
            }
            catch { }
            finally
            {
                chkDiaAuto.Enabled = true;
            }
        }

        /// <summary>
        /// Simulator_Tick reads RefreshRate, MinDistance and TubeDia on every step, so edits here
        /// take effect during a running simulation.
        /// </summary>
        private void NumRedrawRate_ValueChanged(object sender, EventArgs e)
        {
            RefreshRate = numRedrawRate.Value;
        }

        private void NumMinDistance_ValueChanged(object sender, EventArgs e)
        {
            MinDistance = numMinDistance.Value;
        }

        private void ChkTransient_CheckedChanged(object sender, EventArgs e)
        {
            TransientTrace = chkTransient.Checked;
        }

        private void ChkRemoveGeometry_CheckedChanged(object sender, EventArgs e)
        {
            RemoveGeometry = chkRemoveGeometry.Checked;
        }

        private void NumTubeDia_ValueChanged(object sender, EventArgs e)
        {
            TubeDia = numTubeDia.Value;
        }

        /// <summary>
        /// Read by Simulator_Tick on each step: when false the trace draws all the time; when true
        /// it follows the RAPID bOn variable.
        /// </summary>
        private void ChkGunOn_CheckedChanged(object sender, EventArgs e)
        {
            if (chkGunOn.Checked)
            {
                TubeOnlyAtGunOn = true;
            }
            else
            {
                TubeOnlyAtGunOn = false;
            }
        }

        /// <summary>
        /// Starting resets the points and runs InitTrace. Stopped detaches the tick and drops the
        /// group and parent references, so the next run builds a new group; the existing group is
        /// not removed here. Running reads the extrusion width again.
        /// </summary>
        private void Simulator_StateChanged(object sender, EventArgs e)
        {
            if (Simulator.State == SimulationState.Starting)
            {
                _pointsList.Clear();
                InitTrace();
            }
            else if (Simulator.State == SimulationState.Stopped)
            {
                Simulator.Tick -= Simulator_Tick;
                s_gunOn = false;
                _pointsList.Clear();
                s_grcgTrace = null;
                _grcTubeParent = null;
                // Lets the next Starting state pass the guard in InitTrace.
                s_tubeActive = false;
                s_time = 0;
            }
            else if (Simulator.State == SimulationState.Running)
                CheckAutoDia();
        }

        /// <summary>
        /// Clearing RS_3DP.TraceActive means InitTrace no longer resets or attaches the tick at
        /// later simulation starts.
        /// </summary>
        private void FrmTubeTrace_Deactivate(object sender, EventArgs e)
        {
            RS_3DP.TraceActive = false;
            ColorTube = colorDialogTube.Color;
            ColorTube2 = colorDialogTube2.Color;

            WriteXML();
        }

        /// <summary>
        /// Polls bOn and nExecutedTargets in T_ROB1. A rising bOn clears the point list so the tube
        /// does not bridge the gap since the last off point. A falling bOn sets s_traceOff so
        /// pending points get drawn. With no controller, or on any exception, the process is
        /// treated as off.
        /// </summary>
        private async void GetBoolValue(bool First)
        {
            if (_isUpdateBoolRunning) return;
            _isUpdateBoolRunning = true;
            try
            {
                if (!(Station.ActiveStation.ActiveTask?.Parent is RsIrc5Controller controller))
                {
                    s_gunOn = false;
                    return;
                }

                string strBool = $"RAPID/{"T_ROB1"}/{"T_ROB_1_COMMON_3DP"}/{"bOn"}";
                string strBoolExecutedTargets = $"RAPID/{"T_ROB1"}/{"T_ROB_1_COMMON_3DP"}/{"nExecutedTargets"}";


                RobControllerConnection connection = controller.ControllerConnection.RobConnection as RobControllerConnection;
                string strBoolData = await connection.RobData?.GetValue(strBool);
                string strExecValue = await connection.RobData?.GetValue(strBoolExecutedTargets);

                // If either value is missing, the process state stays as it was.
                if (strBoolData == null || strExecValue == null)
                    return;

                // With First set, the current counter becomes the baseline. Any later difference
                // means targets have run since start.
                if (First)
                    _firstExecutedTargets = strExecValue;
                if (_firstExecutedTargets != strExecValue)
                    s_simStarting = false;


                if (strBoolData == "TRUE")
                {
                    if (!s_gunOn && !s_simStarting)
                    {
                        _pointsList.Clear();
                        s_gunOn = true;
                    }
                }
                else
                {
                    s_simStarting = false;
                    if (s_gunOn)
                    {
                        s_gunOn = false;
                        s_traceOff = true;
                    }
                }
            }
            catch
            {
                s_gunOn = false;
            }
            finally
            {
                _isUpdateBoolRunning = false;
            }
        }

        /// <summary>
        /// Reads nTraceLayer as an invariant-culture integer. The label shows it only while
        /// running, and any failure sets the layer to 0, which selects the even-layer color.
        /// </summary>
        private async void GetLayerValue()
        {
            if (_isGetLayerValueRunning) return;
            _isGetLayerValueRunning = true;
            try
            {
                if (!(Station.ActiveStation.ActiveTask?.Parent is RsIrc5Controller controller))
                {
                    s_currentLayer = 0;
                    return;
                }

                string strInt = $"RAPID/{"T_ROB1"}/{"T_ROB_1_COMMON_3DP"}/{"nTraceLayer"}";
                RobControllerConnection connection = controller.ControllerConnection.RobConnection as RobControllerConnection;
                string strIntData = await connection.RobData?.GetValue(strInt);

                if (strIntData == null)
                    return;

                s_currentLayer = int.Parse(strIntData, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);


                if (Simulator.State == SimulationState.Running)
                    lblCurrentLayer.Text = s_currentLayer.ToString();
                else
                    lblCurrentLayer.Text = "----";
            }
            catch
            {
                s_currentLayer = 0;
            }
            finally
            {
                _isGetLayerValueRunning = false;
            }
        }

        /// <summary>
        /// Returns a Task, unlike the other pollers, so CheckAutoDia can await it. A missing or
        /// non-positive width or height becomes 1, no controller gives a width of 0, and an
        /// exception sets both to 0.
        /// </summary>
        private async System.Threading.Tasks.Task GetExtruderWidthValue()
        {
            try
            {
                if (!(Station.ActiveStation.ActiveTask?.Parent is RsIrc5Controller controller))
                {
                    s_extrusionWidth = 0;
                    return;
                }


                string strInt = $"RAPID/{"T_ROB1"}/{"T_ROB_1_COMMON_3DP"}/{"nExtrusionWidth"}";
                RobControllerConnection connection = controller.ControllerConnection.RobConnection as RobControllerConnection;
                string strIntData = await connection.RobData?.GetValue(strInt);

                if (strIntData == null)
                {
                    s_extrusionWidth = 1;
                    return;
                }

                s_extrusionWidth = double.Parse(strIntData, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                if (s_extrusionWidth <= 0)
                    s_extrusionWidth = 1;


                //height
                string strInt2 = $"RAPID/{"T_ROB1"}/{"T_ROB_1_COMMON_3DP"}/{"nLayerHeight"}";

                string strIntData2 = await connection.RobData?.GetValue(strInt2);

                if (strIntData2 == null)
                {
                    s_extrusionHeight = 1;
                    return;
                }

                s_extrusionHeight = double.Parse(strIntData2, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                if (s_extrusionHeight <= 0)
                    s_extrusionHeight = 1;
            }
            catch
            {
                s_extrusionWidth = 0;
                s_extrusionHeight = 0;
            }
        }


        /// <summary>
        /// Get the RAPID Value of a tooldata
        /// </summary>
        private static async System.Threading.Tasks.Task<string> GetToolData(RobotStudio.Services.RobApi.RobControllerConnection conn, string task, string mechUnit, string tool = null)
        {
            // With no tool name, asks the motion service for the active tool of the given
            // mechanical unit, then reads that tool's value from the task. Returns null on any
            // failure.
            try
            {
                if (tool == null)
                    tool = await conn.Motion.GetTool(mechUnit);
                string script = $"/RAPID/{task}/{tool}";
                return await conn.RobData.TryGetValue(script);
            }
            catch { return null; }
        }

        /// <summary>
        /// Uses the first mechanical unit of the active task's mechanism, then sets s_robHold and
        /// s_matTCP from its current tooldata. Errors are logged, and both values stay as they
        /// were.
        /// </summary>
        private async void UpdateTool()
        {
            if (_isUpdateToolRunning) return;
            _isUpdateToolRunning = true;
            try
            {
                if (!(Station.ActiveStation.ActiveTask?.Parent is RsIrc5Controller controller))
                {
                    return;
                }

                RobotStudio.Services.RobApi.RobControllerConnection conn = controller.ControllerConnection.RobConnection as RobotStudio.Services.RobApi.RobControllerConnection;
                RsMechanicalUnit[] mecUnits = controller.FindMechanicalUnitsByMechanism(Station.ActiveStation.ActiveTask.Mechanism);

                string toolDeclaration = await GetToolData(conn, Station.ActiveStation.ActiveTask.Name, mecUnits[0].Name);
                if (toolDeclaration == null)
                    return;


                // Example: a value starting "[TRUE,[[0,0,100]," splits into a first entry of
                // "TRUE,", because the leading empty entry is dropped, so s_robHold becomes true.
                if (toolDeclaration.Split(new char[] { '[' }, StringSplitOptions.RemoveEmptyEntries)[0] == "TRUE,")
                    s_robHold = true;
                else
                    s_robHold = false;

                s_matTCP = RapidExpressionHelper.ToolDataDeclToMatrix(toolDeclaration);
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
            }
            finally
            {
                _isUpdateToolRunning = false;
            }
        }

        /// <summary>
        /// Only acts when the trace is inactive and RS_3DP.TraceActive is set. It resets the timing
        /// and points, arms s_simStarting, and starts the three polls, with GetBoolValue told to
        /// capture the baseline counter.
        /// </summary>
        private void InitTrace()
        {
            if (!s_tubeActive && RS_3DP.TraceActive)
            {
                s_time = 0;
                s_previousTime = 0;
                _pointsList.Clear();
                s_firstTimeStep = true;
                s_traceOff = false;

                s_gunOn = false;
                s_simStarting = true;

                s_grcgTrace = null;
                _grcTubeParent = null;

                UpdateTool();
                GetBoolValue(true);
                GetLayerValue();


                // attached once: InitTrace runs again at the simulation start when the trace was made inactive
                Simulator.Tick -= Simulator_Tick;
                Simulator.Tick += Simulator_Tick;

                // An unchecked trace still gets the tick, but draws only for a pending s_traceOff.
                if (chkActive.Checked)
                    s_tubeActive = true;
            }
        }

        /// <summary>
        /// Each simulation step: updates the timers and process state, builds the trace group if
        /// needed, stores the current tool point and flushes points to a tube part when due.
        /// Exceptions are logged so the tick keeps running.
        /// </summary>
        private void Simulator_Tick(object sender, EventArgs e)
        {
            try
            {
                s_time += Simulator.CurrentTime - s_previousTime;
                s_previousTime = Simulator.CurrentTime;

                if (RefreshRate < 100)
                    RefreshRate = 100;

                if (!TubeOnlyAtGunOn)
                    s_gunOn = true;
                else
                    GetBoolValue(false);


                // s_time is reset only by a flush, so once over the threshold these polls repeat
                // on every tick until the next flush; their guards drop overlapping calls.
                if (s_time > RefreshRate)
                {
                    if (s_gunOn)
                        UpdateTool();

                    GetLayerValue();
                }



                // Draws while the process is on and the trace active, or once more to flush after
                // an off request.
                if ((s_gunOn && s_tubeActive) || s_traceOff)
                {
                    if (s_grcgTrace == null)
                    {
                        UpdateTool();
                        CheckAutoDia();

                        // The group is registered with TransientChange using the Transient
                        // setting, and its parent is chosen below.
                        using (TransientChange transientChange = new TransientChange(TransientTrace))
                        {
                            s_grcgTrace = new GraphicComponentGroup { Name = "Tube_3DP" };
                            Station.ActiveStation.GraphicComponents.Add(s_grcgTrace);
                            transientChange.AddObject((GraphicComponent)s_grcgTrace, null);


                            RsWorkObject wobj = Station.ActiveStation.ActiveTask.ActiveWorkObject;
                            foreach (RsMechanicalUnit unit in (Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller)?.MechanicalUnits)
                            {

                                // Attach to the last active joint's link of the unit that moves
                                // the work object's user frame. A robot-held work object instead
                                // uses a Device unit's flange link; a later match in the loop
                                // overrides an earlier one.
                                if (wobj.UserFrameMechanicalUnit == unit.Name)
                                {
                                    int[] activeJoints = unit.GetActiveJoints();
                                    unit.Mechanism.GetParentLink(activeJoints[activeJoints.Length - 1], out _grcTubeParent);
                                }

                                if (wobj.RobotHold && unit.MechanicalUnitType == MechanicalUnitType.Device)
                                {
                                    Flange flange = unit.Mechanism.GetFlange(0);
                                    _grcTubeParent = flange.Link;
                                }
                            }
                            if (_grcTubeParent != null)
                            {
                                IAttachableChild attachableChild = (IAttachableChild)s_grcgTrace;
                                ((IAttachableParent)_grcTubeParent).Attach(attachableChild, true, new Matrix4(new Vector3(0, 0, 0)));
                            }

                            _previousPointVector = new Vector3(0, 0, 0);
                        }
                    }
                    if (s_grcgTrace == null) return;

                    Vector3 vectorLastWrittenPoint = new Vector3();

                    Vector3 vectorFlangeOffset = posFlangeOffset.Value;
                    Matrix4 matFlangeWRWorld = new Matrix4();
                    // With the robot holding the tool, the TCP is the flange pose times the tool
                    // matrix. Otherwise the tool matrix is taken relative to the task frame.
                    if (s_robHold)
                    {
                        matFlangeWRWorld = Station.ActiveStation.ActiveTask.Mechanism.GetFlange(0).GlobalMatrix;
                        matFlangeWRWorld = matFlangeWRWorld * s_matTCP;
                    }
                    else
                    {
                        matFlangeWRWorld = Station.ActiveStation.ActiveTask.Frame * s_matTCP;
                    }

                    // Re-expresses the TCP in the parent link's frame, matching the attached
                    // group.
                    if (_grcTubeParent != null)
                        matFlangeWRWorld = _grcTubeParent.Transform.GlobalMatrix.Inverse() * matFlangeWRWorld;

                    // The user offset is applied along the TCP axes.
                    matFlangeWRWorld.TranslateLocal(vectorFlangeOffset);


                    // Takes the work object frame's orientation with the TCP position, then drops
                    // the point by half the diameter along that z axis. Example: a diameter of
                    // 0.003 moves the tube centre 0.0015 down, so its underside sits on the tool
                    // point.
                    Matrix4 matObjWRWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;


                    matObjWRWobj.t = matFlangeWRWorld.t;
                    matObjWRWobj.TranslateLocal(0, 0, -(TubeDia / 2));

                    matFlangeWRWorld = matObjWRWobj;

                    vectorLastWrittenPoint = matFlangeWRWorld.Translation;

                    bool bPointAdded = false;
                    // Example: with MinDistance 0.001, a point 0.0004 from the last stored point
                    // is skipped unless it is the first of the run.
                    if (Math.Abs(vectorLastWrittenPoint.Distance(_previousPointVector)) >= MinDistance || s_firstTimeStep)
                    {
                        _pointsList.Add(vectorLastWrittenPoint);
                        _previousPointVector = vectorLastWrittenPoint;
                        s_firstTimeStep = false;
                        bPointAdded = true;
                    }


                    // Compares the previous segment with this step's move. A dot product of their
                    // unit vectors below -0.1 (a turn of more than about 96 degrees) forces a
                    // flush, so the tube does not fold back on itself. At least two earlier points
                    // are needed.
                    bool bAngleStop = false;
                    // this step's move starts at the last point before it: the one before last once this step's point is added
                    int lastPoint = _pointsList.Count - (bPointAdded ? 2 : 1);
                    if (lastPoint > 0)
                    {
                        Vector3 v1 = _pointsList[lastPoint] - _pointsList[lastPoint - 1];
                        Vector3 v2 = vectorLastWrittenPoint - _pointsList[lastPoint];
                        v1.Normalize();
                        v2.Normalize();
                        if (v1.Dot(v2) < -0.1)
                            bAngleStop = true;
                    }

                    // After the flush, the last stored point seeds the next segment, except after
                    // an off request, where the tube should stop.
                    if ((s_time > RefreshRate && _pointsList.Count > 1) | bAngleStop | s_traceOff)
                    {
                        s_time = 0;

                        UpdateTubeMesh(s_grcgTrace, _pointsList, chkTransient.Checked, true, TubeDia, 0, 0, chkRemoveGeometry.Checked);

                        _pointsList.Clear();
                        if (!s_traceOff)
                            _pointsList.Add(_previousPointVector);
                        s_traceOff = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
            }
        }

        /// <summary>
        /// Unchecking also requests a flush, so the points gathered so far are still drawn.
        /// </summary>
        private void ChkActive_CheckedChanged(object sender, EventArgs e)
        {
            if (chkActive.Checked)
                s_tubeActive = true;
            else
            {
                s_tubeActive = false;
                s_traceOff = true;
            }
        }



        /// <summary>
        /// Builds one tube part from at least two points: 8 sides, radius half the diameter, stored
        /// at medium detail. Even layers use ColorTube and odd layers ColorTube2; for example,
        /// layer 3 gives ColorTube2. Errors are logged, and no part is added.
        /// </summary>
        private void UpdateTubeMesh(GraphicComponentGroup grg, List<Vector3> listActPoints, bool Transient, bool bRoundShape, double dblDiameter, double dblWidth, double dblHeight, bool bRemoveGeometry)
        {
            try
            {

                if (listActPoints.Count < 2)
                    return;
                Vector3[] pointArray = listActPoints.ToArray();
                using (TransientChange transientChange = new TransientChange(Transient))
                {
                    Part part = new Part();
                    System.Drawing.Color col;
                    if (s_currentLayer % 2 == 0)
                        col = ColorTube;
                    else
                        col = ColorTube2;
                    part.Mesh[DetailLevels.Medium] = ImportTools.CreateTubeMeshPart(pointArray, 8, dblDiameter / 2, col);
                    part.Mesh.Rebuild();

                    // Drops the part's geometry after its mesh is built.
                    if (bRemoveGeometry)
                        part.DeleteGeometry();

                    grg.GraphicComponents.Add(part);
                    transientChange.AddObject((GraphicComponent)part, null);
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
            }
        }

        /// <summary>
        /// The dialog result is not checked. On cancel the dialog keeps its previous color, so the
        /// same color is assigned again.
        /// </summary>
        private void btnColor_Click(object sender, EventArgs e)
        {
            colorDialogTube.ShowDialog();
            btnColor.BackColor = colorDialogTube.Color;
            ColorTube = colorDialogTube.Color;
        }

        private void btnColor2_Click(object sender, EventArgs e)
        {
            colorDialogTube2.ShowDialog();
            btnColor2.BackColor = colorDialogTube2.Color;
            ColorTube2 = colorDialogTube2.Color;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseTool();
        }

        /// <summary>
        /// Adds each work object in the task's declarations and selects the active one. The
        /// constructor calls this before attaching SelectedIndexChanged, so the selection does not
        /// fire the handler. Returns null if no declaration is the active work object.
        /// </summary>
        private RsWorkObject UpdateWobjComboBox(ComboBox cmb)
        {
            RsWorkObject activeWobj = null;

            // Add all wobjs to the combobox
            foreach (object o in Station.ActiveStation.ActiveTask.DataDeclarations)
            {
                if (o is RsWorkObject)
                    cmb.Items.Add(o);
                if(Station.ActiveStation.ActiveTask.ActiveWorkObject == o)
                {
                    // Count - 1 is the entry just added, since only a work object can equal the
                    // active work object.
                    cmb.SelectedIndex = cmb.Items.Count - 1;
                    activeWobj = o as RsWorkObject;
                }
            }
            return activeWobj;
        }
    }
}
