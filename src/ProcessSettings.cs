/*
 * Edits the shared, static DataProcess settings in a RobotStudio tool window. The constructor
 * fills in defaults and calls UpdateLists, which loads the combo boxes from ImportTools speed and
 * zone data and from the active task's process definitions. Only after that does it attach the
 * change handlers, which copy each edit back into DataProcess, usually refresh the Main3DP process
 * list, and, for process, speed and zone, rewrite the Speed and Zone arguments of the active
 * process template. Project changes in the station run UpdateLists again. Two flags stop a process
 * selection and the project-change event it triggers from feeding back into each other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System.Diagnostics;
using ABB.Robotics.Math;
using System.Linq;

namespace RS_3DP
{
	public partial class ProcessSettings : ToolControlBase
	{
		/// <summary>
		/// Set when the user picks a process, so that the next ProjectObjectChanged notification is
		/// skipped once and then cleared.
		/// </summary>
		private bool _cmbProcess;
		/// <summary>
		/// Set by Project_ProjectObjectChanged just before it runs UpdateLists, so that the next
		/// CmbProcess_SelectedIndexChanged caused by that refresh returns at once and does not
		/// reassign the active process definition.
		/// </summary>
		private bool _objectChanged;

		public ProcessSettings()
		{
			InitializeComponent();
			Caption = "Process Settings";
			// "NA" marks a setting that has never been set; these defaults are filled in before
			// UpdateLists reads them. A stored motion mode that is not in ProcessModes is replaced
			// with ProcessModes[0] there.
			if (DataProcess.MotionMode == "NA")
				DataProcess.MotionMode = " OPTIMAL_CYCLE_TIME_MODE";
			if (DataProcess.ProcessSpeed == "NA")
				DataProcess.ProcessSpeed = "v100";
			if (DataProcess.ViaSpeed == "NA")
				DataProcess.ViaSpeed = "v1000";
			if (DataProcess.WipeSpeed == "NA")
				DataProcess.WipeSpeed = "v10";
			if (DataProcess.ProcessOnOffZone == "NA")
				DataProcess.ProcessOnOffZone = "fine";
			if (DataProcess.ProcessZone == "NA")
				DataProcess.ProcessZone = "z1";
			if (DataProcess.ViaZone == "NA")
				DataProcess.ViaZone = "z10";
			// The numeric inputs for max speed and min layer time have a Minimum of 1, and
			// NumericUpDown.Value throws below Minimum. Raising stored values to 1 keeps
			// UpdateLists from failing when it loads them.
			if (DataProcess.MaxTCPspeed < 1)
				DataProcess.MaxTCPspeed = 1;
			if (DataProcess.MinTCPspeed < 1)
				DataProcess.MinTCPspeed = 1;
			if (DataProcess.MinLayerTime < 1)
				DataProcess.MinLayerTime = 1;
			// The lists are filled before any handler is attached, so the selections made here do
			// not write back into DataProcess or rewrite the process template.
			UpdateLists();
			cmbMotionMode.SelectedIndexChanged += new System.EventHandler(this.CmbMotionMode_SelectedIndexChanged);
			cmbSpeedVia.SelectedIndexChanged += new System.EventHandler(this.CmbSpeedVia_SelectedIndexChanged);
			cmbSpeedProcess.SelectedIndexChanged += new System.EventHandler(this.CmbSpeedProcess_SelectedIndexChanged);
			cmbSpeedWipe.SelectedIndexChanged += new System.EventHandler(this.CmbSpeedWipe_SelectedIndexChanged);
			cmbProcess.SelectedIndexChanged += new System.EventHandler(this.CmbProcess_SelectedIndexChanged);
			cmbProcessZoneOnOff.SelectedIndexChanged += new System.EventHandler(this.CmbProcessZoneOnOff_SelectedIndexChanged);
			cmbZoneProcess.SelectedIndexChanged += new System.EventHandler(this.CmbZoneProcess_SelectedIndexChanged);
			cmbZoneVia.SelectedIndexChanged += new System.EventHandler(this.CmbZoneVia_SelectedIndexChanged);
			chkIgnoreDispOff.CheckedChanged += new System.EventHandler(this.ChkIgnoreDispOff_CheckedChanged);
			chkDynamicProcessSpeed.CheckedChanged += new System.EventHandler(this.ChkDynamicProcessSpeed_CheckedChanged);
			// The two checkboxes mirror each other. Checking Constant sets Dynamic to false, and
			// Dynamic's handler then sets Constant to true, which it already is. CheckedChanged
			// does not fire again, so the loop stops after one round.
			chkFixedProcessSpeed.CheckedChanged += (s, e) => { chkDynamicProcessSpeed.Checked = !chkFixedProcessSpeed.Checked; };
			numLayerMinTime.ValueChanged += new System.EventHandler(this.NumLayerMinTime_ValueChanged);
			numLayerMaxSpeed.ValueChanged += new System.EventHandler(this.NumLayerMaxSpeed_ValueChanged);
			numLayerMinSpeed.ValueChanged += new System.EventHandler(this.NumLayerMinSpeed_ValueChanged);
			numFirstLayerSpeed.ValueChanged += new System.EventHandler(this.NumFirstLayerSpeed_ValueChanged);
			numWipeDelay.ValueChanged += new System.EventHandler(this.NumWipeDelay_ValueChanged);
			rdbGcode.CheckedChanged += new System.EventHandler(this.RdbGcode_CheckedChanged);
			Project.ProjectObjectChanged += new ProjectObjectChangedEventHandler(Project_ProjectObjectChanged);
			// Project.ProjectObjectChanged is static, so the handler is removed on dispose;
			// otherwise a disposed control would keep receiving station changes.
			Disposed += (s, e) => { Project.ProjectObjectChanged -= Project_ProjectObjectChanged; };
			// The settings are written to XML whenever the tool loses focus, not on each edit.
			Deactivate += (s, e) => { ReadWriteXML.WriteXML();};
		}
		private void NumWipeDelay_ValueChanged(object sender, EventArgs e)
		{ 
			DataProcess.WipeDelay = numWipeDelay.Value;
		}
		private void CmbSpeedWipe_SelectedIndexChanged(object sender, EventArgs e)
		{ 
			DataProcess.WipeSpeed = cmbSpeedWipe.SelectedItem as string; 
		}
		private void NumFirstLayerSpeed_ValueChanged(object sender, EventArgs e)
		{ 
			DataProcess.FirstLayerSpeed = (int)numFirstLayerSpeed.Value;
		}
		/// <summary>
		/// Only rdbGcode has a handler. The two radio buttons share groupBox3, so choosing Minimum
		/// Time/Layer unchecks rdbGcode, and this handler covers both choices.
		/// </summary>
		private void RdbGcode_CheckedChanged(object sender, EventArgs e)
		{
			DataProcess.DynamicSpeed = chkDynamicProcessSpeed.Checked;
			DataProcess.SpeedFromGcode = rdbGcode.Checked;
			numLayerMinTime.Enabled = chkDynamicProcessSpeed.Checked;
			numLayerMaxSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			numLayerMinSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			numFirstLayerSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			cmbSpeedProcess.Enabled = !chkDynamicProcessSpeed.Checked;
			// The layer inputs are first enabled to match Dynamic, then all four are turned off
			// again for G-code speed. For example, Dynamic with G-code leaves the four inputs and
			// cmbSpeedProcess all disabled, while Dynamic with Minimum Time/Layer enables the four
			// inputs.
			if (DataProcess.DynamicSpeed)
			{
				if (DataProcess.SpeedFromGcode)
				{
					numLayerMinTime.Enabled = false;
					numFirstLayerSpeed.Enabled = false;
					numLayerMaxSpeed.Enabled = false;
					numLayerMinSpeed.Enabled = false;
				}
				else
				{
					lblSpeed.Text = "Maximum TCP speed (mm/s)";
				}
			}
		}

		private void NumLayerMaxSpeed_ValueChanged(object sender, EventArgs e)
		{ 
			DataProcess.MaxTCPspeed = (double)numLayerMaxSpeed.Value;
		}
		private void NumLayerMinSpeed_ValueChanged(object sender, EventArgs e)
		{ 
			DataProcess.MinTCPspeed = (double)numLayerMinSpeed.Value;
		}
		private void NumLayerMinTime_ValueChanged(object sender, EventArgs e)
		{ 
			DataProcess.MinLayerTime = (double)numLayerMinTime.Value;
		}
		/// <summary>
		/// Switches the process speed between a fixed speeddata (cmbSpeedProcess) and the dynamic
		/// layer settings. It enables the radio buttons only in dynamic mode, applies the same
		/// G-code rule as RdbGcode_CheckedChanged, and refreshes the process list.
		/// </summary>
		private void ChkDynamicProcessSpeed_CheckedChanged(object sender, EventArgs e)
		{
			chkFixedProcessSpeed.Checked = !chkDynamicProcessSpeed.Checked;
			DataProcess.DynamicSpeed = chkDynamicProcessSpeed.Checked;
			numLayerMinTime.Enabled = chkDynamicProcessSpeed.Checked;
			numLayerMaxSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			numLayerMinSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			numFirstLayerSpeed.Enabled = chkDynamicProcessSpeed.Checked;
			cmbSpeedProcess.Enabled = !chkDynamicProcessSpeed.Checked;
			rdbGcode.Enabled = DataProcess.DynamicSpeed;
			rdbMinTime.Enabled = DataProcess.DynamicSpeed;
			if (DataProcess.DynamicSpeed)
			{
				if (DataProcess.SpeedFromGcode)
				{
					numLayerMinTime.Enabled = false;
					numFirstLayerSpeed.Enabled = false;
					numLayerMaxSpeed.Enabled = false;
					numLayerMinSpeed.Enabled = false;
				}
				else
				{
					lblSpeed.Text = "Maximum TCP speed (mm/s)";
				}
			}
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void CmbProcessZoneOnOff_SelectedIndexChanged(object sender, EventArgs e)
		{ 
			DataProcess.ProcessOnOffZone = cmbProcessZoneOnOff.SelectedItem as string;
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void ChkIgnoreDispOff_CheckedChanged(object sender, EventArgs e)
		{
			DataProcess.IgnoreDispOff = chkIgnoreDispOff.Checked;
		}
		private void CmbZoneVia_SelectedIndexChanged(object sender, EventArgs e)
		{ 
			DataProcess.ViaZone = cmbZoneVia.SelectedItem as string;
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void CmbZoneProcess_SelectedIndexChanged(object sender, EventArgs e)
		{ 
			DataProcess.ProcessZone = cmbZoneProcess.SelectedItem as string;
			// The template is rewritten only when a process, a speed and a zone are all selected,
			// because ToString on a null SelectedItem would throw.
			if ((cmbProcess.SelectedItem) != null && (cmbSpeedProcess.SelectedItem) != null && (cmbZoneProcess.SelectedItem) != null)
			{
				UpdateProcessTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate, cmbSpeedProcess.SelectedItem.ToString(), cmbZoneProcess.SelectedItem.ToString());
			}
		}
		private void CmbSpeedProcess_SelectedIndexChanged(object sender, EventArgs e)
		{ 
			DataProcess.ProcessSpeed = cmbSpeedProcess.SelectedItem as string;
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
			if ((cmbProcess.SelectedItem) != null && (cmbSpeedProcess.SelectedItem) != null && (cmbZoneProcess.SelectedItem) != null)
			{
				UpdateProcessTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate, cmbSpeedProcess.SelectedItem.ToString(), cmbZoneProcess.SelectedItem.ToString());
			}
		}
		/// <summary>
		/// Re-reads the active process definition after a station change and reloads every list
		/// from it.
		/// </summary>
		private void Project_ProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
		{
			// Events are ignored while no task is active or a simulation is running.
			if (Station.ActiveStation?.ActiveTask == null) return;
			if (Simulator.State == SimulationState.Running) return;
			if (_cmbProcess)
			{
				_cmbProcess = false;
				return;
			}
			// Only continues when the changed object is an RsTask or the change is an attribute
			// value; every other change type on other objects is dropped.
			if (!(e.ChangedObject is RsTask) && e.ChangeType != ProjectObjectChangeType.AttributeValue) return;
			_objectChanged = true;
			Data3DPinstructionTemplate newActiveTemplate =
				new Data3DPinstructionTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition);
			// Speed and zone are copied from the template only when it is a valid 3DP process.
			// UpdateLists still runs either way.
			if (newActiveTemplate.Valid3DPprocess())
			{
				DataProcess.ProcessType = newActiveTemplate.ProcessName;
				if (DataProcess.ProcessType == "Dispense" || DataProcess.ProcessType == "Print")
					chkIgnoreDispOff.Enabled = true;
				else
					chkIgnoreDispOff.Enabled = false;
				DataProcess.ProcessSpeed = newActiveTemplate.Speed;
				DataProcess.ProcessZone = newActiveTemplate.Zone;
			}
            UpdateLists();
		}
		/// <summary>
		/// Writes Speed and Zone into every instruction template of rspt except the plain move that
		/// matches the active motion type. With a Linear motion type, for example, MoveL is left
		/// unchanged while MoveJ and the process instructions get the new values.
		/// </summary>
		public static void UpdateProcessTemplate(RsProcessTemplate rspt, string Speed, string Zone)
		{
			MotionType active_motion_type = rspt.ActiveMotionType;
			foreach (object child in rspt.Children)
			{
				RsInstructionTemplate instructionTemplate = null;
				if (child is RsInstructionTemplate)
				{
					instructionTemplate = child as RsInstructionTemplate;
					if (!(active_motion_type == MotionType.Joint && instructionTemplate.Name == "MoveJ"))
					{
						if (!(active_motion_type == MotionType.Linear && instructionTemplate.Name == "MoveL"))
						{
							if (!(active_motion_type == MotionType.Circular && instructionTemplate.Name == "MoveC"))
							{
								// The loop starts at 1, so the first argument is never checked,
								// even if its name is Speed or Zone.
								for (int i = 1; i < instructionTemplate.InstructionArguments.Count; i++)
								{
									RsInstructionArgument instructionArgument = instructionTemplate.InstructionArguments[i];
									if (instructionArgument.Name == "Speed")
									{
										instructionArgument.Value = Speed;
									}
									if (instructionArgument.Name == "Zone")
									{
										instructionArgument.Value = Zone;
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Makes the chosen process definition active in the station and sets up the zone controls
		/// for that process type.
		/// </summary>
		private void CmbProcess_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_objectChanged)
			{
				_objectChanged = false;
				return;
			}
			// Assigning ActiveProcessDefinition below changes the project; this flag makes
			// Project_ProjectObjectChanged skip the notification that follows.
			_cmbProcess = true;
			Data3DPinstructionTemplate newActiveTemplate = (Data3DPinstructionTemplate)cmbProcess.SelectedItem;
			Station.ActiveStation.ActiveTask.ActiveProcessDefinition = newActiveTemplate.PrintProcessTemplate;
			DataProcess.ProcessType = newActiveTemplate.ProcessName;
			if (DataProcess.ProcessType == "Dispense" || DataProcess.ProcessType == "Print")
				chkIgnoreDispOff.Enabled = true;
			else
				chkIgnoreDispOff.Enabled = false;
			// For process types in ProcessesFineOnOffZone, the on/off zone is locked to the first
			// zone entry and the combo is disabled, so the user cannot change it.
			if (ProcessesFineOnOffZone.Contains(DataProcess.ProcessType))
			{
				cmbProcessZoneOnOff.SelectedIndex = 0;
				cmbProcessZoneOnOff.Enabled = false;
				DataProcess.ProcessOnOffZone = cmbProcessZoneOnOff.SelectedItem as string;
			}
			else
			{
				cmbProcessZoneOnOff.Enabled = true;
			}
			if ((cmbProcess.SelectedItem) != null && (cmbSpeedProcess.SelectedItem) != null && (cmbZoneProcess.SelectedItem) != null)
			{
				UpdateProcessTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition.ActiveProcessTemplate, cmbSpeedProcess.SelectedItem.ToString(), cmbZoneProcess.SelectedItem.ToString());
			}
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void CmbSpeedVia_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataProcess.ViaSpeed = cmbSpeedVia.SelectedItem as string;
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void CmbMotionMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataProcess.MotionMode = cmbMotionMode.SelectedItem as string;
			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
		}
		private void btnClose_Click(object sender, EventArgs e)
		{
			CloseTool();
		}
		/// <summary>
		/// Motion modes offered in cmbMotionMode; index 0 is the fallback when the stored mode is
		/// not in this list.
		/// </summary>
		private static readonly string[] ProcessModes = { "OPTIMAL_CYCLE_TIME_MODE", "LOW_SPEED_ACCURACY_MODE", "LOW_SPEED_STIFF_MODE", "ACCURACY_MODE", "MPM_USER_MODE_1", "MPM_USER_MODE_2", "MPM_USER_MODE_3", "MPM_USER_MODE_4" };
		/// <summary>
		/// One static instance shared by every ProcessSettings control and every other reader of
		/// ProcessSettings.DataProcess, so edits here are global.
		/// </summary>
		public static Data3DPprocess DataProcess { get; } = new Data3DPprocess();
		public static readonly string[] SupportedProcesses =
		{
						"ArcStart",		"ArcEnd",		"ArcL",			"ArcLStart",	"ArcLEnd",
						"ArcL1",		"ArcL1Start",	"ArcL1End",		"ArcL2",		"ArcL2Start",	"ArcL2End",
						"DispL",		"ExtrudeL",		"MoveL",		"PrintL",		"CalibL"
		};
		/// <summary>
		/// Process types compared with DataProcess.ProcessType to lock the on/off zone combo.
		/// </summary>
		private static readonly string[] ProcessesFineOnOffZone =
		{
			"Arc", "Calibrate"
		};

        /// <summary>
        /// Rebuilds every combo box and input from ImportTools data, the active task and
        /// DataProcess. When it runs after the constructor, each selection it makes fires that
        /// combo's handler, which writes the same value back and can rewrite the process template.
        /// </summary>
        public void UpdateLists()
		{
			try
            {
				//populate fields
				cmbMotionMode.Items.Clear();
				cmbMotionMode.Items.AddRange(ProcessModes);
				if (cmbMotionMode.Items.Contains(DataProcess.MotionMode))
					cmbMotionMode.SelectedItem = DataProcess.MotionMode;
				else
					cmbMotionMode.SelectedItem = ProcessModes[0];
				DataProcess.MotionMode = cmbMotionMode.SelectedItem as string;
				List<string> speeddata = new List<string>();
				// The same speeddata names fill the via, process and wipe combos, so one index
				// refers to the same entry in each.
				speeddata = ImportTools.GetSpeedData();
				cmbSpeedVia.Items.Clear();
				cmbSpeedProcess.Items.Clear();
				cmbSpeedWipe.Items.Clear();
				for (int i = 0; i < speeddata.Count; i++)
				{
					cmbSpeedVia.Items.Add(speeddata[i]);
					cmbSpeedProcess.Items.Add(speeddata[i]);
					cmbSpeedWipe.Items.Add(speeddata[i]);
				}
				if (cmbSpeedVia.Items.Contains(DataProcess.ViaSpeed))
				{
					cmbSpeedVia.SelectedItem = DataProcess.ViaSpeed;
				}
				else
				{
					// Fixed fallback indices, 8 here and 1 below, assume the lists are that long.
					// A shorter list throws, and the catch logs it and skips the rest.
					cmbSpeedVia.SelectedIndex = 8;
					DataProcess.ViaSpeed = cmbSpeedVia.SelectedItem as string;
				}
				if (cmbSpeedWipe.Items.Contains(DataProcess.WipeSpeed))
				{
					cmbSpeedWipe.SelectedItem = DataProcess.WipeSpeed;
				}
				else
				{
					cmbSpeedWipe.SelectedIndex = 1;
					DataProcess.WipeSpeed = cmbSpeedWipe.SelectedItem as string;
				}
				List<string> zonedata = new List<string>();
				zonedata = ImportTools.GetZoneData();
				cmbProcessZoneOnOff.Items.Clear();
				cmbZoneProcess.Items.Clear();
				cmbZoneVia.Items.Clear();
				for (int i = 0; i < zonedata.Count; i++)
				{
					cmbProcessZoneOnOff.Items.Add(zonedata[i]);
					cmbZoneProcess.Items.Add(zonedata[i]);
					cmbZoneVia.Items.Add(zonedata[i]);
				}
				if (cmbZoneVia.Items.Contains(DataProcess.ViaZone))
				{
					cmbZoneVia.SelectedItem = DataProcess.ViaZone;
				}
				else
				{
					cmbZoneVia.SelectedIndex = 1;
					DataProcess.ViaZone = cmbZoneVia.SelectedItem as string;
				}
				cmbProcess.Items.Clear();
				// Only process definitions that wrap into a valid 3DP process are offered in
				// cmbProcess.
				if (Station.ActiveStation?.ActiveTask?.ProcessDefinitions != null)
				{
					foreach (object def in Station.ActiveStation.ActiveTask.ProcessDefinitions)
					{
						Data3DPinstructionTemplate t = new Data3DPinstructionTemplate((RsProcessDefinition)def);
						if (t.Valid3DPprocess())
						{
							cmbProcess.Items.Add(t);
						}
					}
				}
				bool processFound = false;
				for (int i = 0; i < cmbProcess.Items.Count; i++)
				{
					Data3DPinstructionTemplate pit = (Data3DPinstructionTemplate)cmbProcess.Items[i];
					RsProcessTemplate rspt = Station.ActiveStation?.ActiveTask?.ActiveProcessDefinition?.ActiveProcessTemplate;
					if (rspt != null)
						foreach (object child in rspt.Children)
						{
							// A process counts as active when one child of the active process
							// template is its PrintInstructionTemplate. Its speed and zone are
							// then chosen by exact string match, and a value that is not found
							// leaves that combo unselected.
							if (child is RsInstructionTemplate && (child as RsInstructionTemplate) == pit.PrintInstructionTemplate)
							{
								cmbProcess.SelectedIndex = i;
								DataProcess.ProcessType = pit.ProcessName;
								if (DataProcess.ProcessType == "Dispense" || DataProcess.ProcessType == "Print")
									chkIgnoreDispOff.Enabled = true;
								else
									chkIgnoreDispOff.Enabled = false;
								for (int k = 0; k < cmbSpeedProcess.Items.Count; k++)
								{
									if (cmbSpeedProcess.Items[k].ToString() == pit.Speed)
									{
										cmbSpeedProcess.SelectedIndex = k;
										DataProcess.ProcessSpeed = pit.Speed;
										break;
									}
								}
								for (int k = 0; k < cmbZoneProcess.Items.Count; k++)
								{
									if (cmbZoneProcess.Items[k].ToString() == pit.Zone)
									{
										cmbZoneProcess.SelectedIndex = k;
										DataProcess.ProcessZone = pit.Zone;
										break;
									}
								}
								processFound = true;
							}
						}
				}
				chkIgnoreDispOff.Checked = DataProcess.IgnoreDispOff;
				// When none of the offered processes is active, the first one is selected and made
				// the station's active process definition.
				if (!processFound && cmbProcess.Items.Count > 0)
				{
					cmbProcess.SelectedIndex = 0;
					Data3DPinstructionTemplate newActiveTemplate = (Data3DPinstructionTemplate)cmbProcess.SelectedItem;
					Station.ActiveStation.ActiveTask.ActiveProcessDefinition = newActiveTemplate.PrintProcessTemplate;
				}
				// Same lock as in CmbProcess_SelectedIndexChanged. Otherwise the stored on/off
				// zone is kept if it is in the list, or zone index 1 is used.
				if (ProcessesFineOnOffZone.Contains(DataProcess.ProcessType))
				{
					cmbProcessZoneOnOff.SelectedIndex = 0;
					cmbProcessZoneOnOff.Enabled = false;
					DataProcess.ProcessOnOffZone = cmbProcessZoneOnOff.SelectedItem as string;
				}
				else
				{
					cmbProcessZoneOnOff.Enabled = true;
					if (cmbProcessZoneOnOff.Items.Contains(DataProcess.ProcessOnOffZone))
					{
						cmbProcessZoneOnOff.SelectedItem = DataProcess.ProcessOnOffZone;
					}
					else
					{
						cmbProcessZoneOnOff.SelectedIndex = 1;
						DataProcess.ProcessOnOffZone = cmbProcessZoneOnOff.SelectedItem as string;
					}
				}
				// Setting Dynamic fires its handler once handlers are attached. That handler reads
				// DataProcess.SpeedFromGcode, which is already the stored value, so the order of
				// these lines does not change the outcome.
				chkDynamicProcessSpeed.Checked = DataProcess.DynamicSpeed;
				chkFixedProcessSpeed.Checked = !DataProcess.DynamicSpeed;
				rdbGcode.Checked = DataProcess.SpeedFromGcode;
				rdbMinTime.Checked = !DataProcess.SpeedFromGcode;
				rdbGcode.Enabled = DataProcess.DynamicSpeed;
				rdbMinTime.Enabled = DataProcess.DynamicSpeed;
				// These casts must fall inside each control's range: min layer time 1 to 1e9, max
				// speed 1 to 10000, and min speed and first layer speed no higher than 100. Values
				// outside the range throw and are logged.
				numLayerMinTime.Value = (decimal)DataProcess.MinLayerTime;
				numLayerMaxSpeed.Value = (decimal)DataProcess.MaxTCPspeed;
				numLayerMinSpeed.Value = (decimal)DataProcess.MinTCPspeed;
				numFirstLayerSpeed.Value = DataProcess.FirstLayerSpeed;
				cmbSpeedProcess.Enabled = !chkDynamicProcessSpeed.Checked;
				numLayerMinTime.Enabled = chkDynamicProcessSpeed.Checked;
				numLayerMaxSpeed.Enabled = chkDynamicProcessSpeed.Checked;
				numLayerMinSpeed.Enabled = chkDynamicProcessSpeed.Checked;
				numFirstLayerSpeed.Enabled = chkDynamicProcessSpeed.Checked;
				if (DataProcess.DynamicSpeed)
				{
					if (DataProcess.SpeedFromGcode)
					{
						numLayerMinTime.Enabled = false;
						numFirstLayerSpeed.Enabled = false;
						numLayerMaxSpeed.Enabled = false;
						numLayerMinSpeed.Enabled = false;
					}
					else
					{
						lblSpeed.Text = "Maximum TCP speed (mm/s)";
					}
				}
				numWipeDelay.Value = DataProcess.WipeDelay;
				(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
			}
			catch (Exception ex)
            {
				// Any failure is only logged as an error; controls filled before the failure keep
				// their new items and the rest keep their old state.
				Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
            }
		}
    }
}
