/*
 * Provides a RobotStudio tool panel where the user picks one external joint and chooses how its
 * value is set during 3D-print target calculation: a fixed value, a constant offset, or a dynamic
 * offset. The constructor fills the joint combo from ExternalAxisTools.ExternalJointsList, loads
 * any stored settings for that joint into the shared ExternalAxisTools.ExternalAxisData and
 * ExternalAxisRotData, and calls UpdateUI to show the controls that fit the joint type. Control
 * handlers write straight into that shared data and redraw preview graphics, which are kept in the
 * static s_tgExtAxesList. Apply turns the current controls into a Data3DPexternalAxis record, adds
 * it to or replaces it in ExternalAxesList, and asks the Main3DP window to refresh and
 * recalculate. Deactivation deletes the preview graphics and writes the settings out through
 * ReadWriteXML.
 */
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using static RS_3DP.ExternalAxisTools;
using static RS_3DP.TextResources;

namespace RS_3DP
{
	public class ExtAxCoordinated : ToolControlBase
	{
		/// <summary>
		/// Joint type of the joint selected in the combo, cached by UpdateUI;
		/// RdbOffset_2_CheckedChanged reads it to choose between calculation type 2 and 3.
		/// </summary>
		private JointType _actJointType = JointType.Undefined;

		/// <summary>
		/// Calculation type shared by every instance: 0 for rdbFixed, 1 for rdbOffset, 2 for
		/// rdbOffset_2 on a linear joint, and 3 for rdbOffset_2 otherwise (btnApply_Click and
		/// RdbOffset_2_CheckedChanged). DrawTGlinOffsets reads it to pick the drawing it makes.
		/// </summary>
		private static int s_CalculationType;

		/// <summary>
		/// Preview graphics currently drawn in the station. Each draw method deletes and clears
		/// these before it adds its own, so only one preview is shown at a time.
		/// </summary>
		private static List<TemporaryGraphic> s_tgExtAxesList = new List<TemporaryGraphic>();

		private IContainer components;
		private Label label1;
		private RadioButton rdbFixed;
		private RadioButton rdbOffset;
		private NumericTextBox numMinMovement;
		private NumericTextBox numExtAxOffset;
		private Button btnClose;
		private Button btnApply;
		private RadioButton rdbOffset_2;
		private NumericTextBox numExAxOffsetMin;
		private NumericTextBox numStartInterpolate;
		private NumericTextBox numEndInterpolate;
		private NumericTextBox numExtAxOffsetRot;
		private NumericTextBox numMinRotation;
		private ComboBox cmbExtAxJoints;
		private Button btnCurrentPos;
		private ToolTip toolTip1;
		private CheckBox chkSoftMin;

		public ExtAxCoordinated()
		{
			InitializeComponent();
			base.Caption = "Coordinated Axes";
			// Fixed is the default; UpdateCalculationType switches the radio button later if a
			// stored entry for the selected joint says otherwise.
			rdbFixed.Checked = true;

			// The list is rebuilt each time the panel is created, and combo index i maps to list
			// entry i, which UpdateCalculationType, UpdateUI and
			// CmbExtAxJoints_SelectedIndexChanged rely on when they index it with SelectedIndex.
			ExternalAxisTools.ExternalJointsList = ExternalAxisTools.ExternalJoints(false, false);
			ExternalAxesMoveHome();

			// With no external joints the combo stays empty, so UpdateCalculationType and UpdateUI
			// return at once and only Close is usable.
			if (ExternalAxisTools.ExternalJointsList.Count < 1)
			{
				cmbExtAxJoints.Enabled = false;
				btnCurrentPos.Enabled = false;
				btnApply.Enabled = false;

			}
			else
			{
				cmbExtAxJoints.Enabled = true;
				btnApply.Enabled = true;
				ExternalAxisTools.ExternalJointsList.ForEach(x => cmbExtAxJoints.Items.Add(x.ToString()));
				// This selection fires no handler yet, because SelectedIndexChanged is attached
				// below.
				cmbExtAxJoints.SelectedIndex = 0;
			}

			// Every draw method returns early while the panel is not Visible, so this call only
			// clears the graphics list when the panel is not yet shown.
			DrawTemporaryGraphic();
            #region Events
            // Handlers are attached only after the combo is filled and a default is selected, so
            // that setup does not trigger a reload or a redraw.
            cmbExtAxJoints.SelectedIndexChanged += new System.EventHandler(this.CmbExtAxJoints_SelectedIndexChanged);
			numExtAxOffset.ValueChanged += new System.EventHandler(this.NumExtAxOffset_ValueChanged);
			numExtAxOffsetRot.ValueChanged += new System.EventHandler(this.NumExtAxOffsetRot_ValueChanged);
			numExAxOffsetMin.ValueChanged += new System.EventHandler(this.NumExAxOffsetMin_ValueChanged);
			numStartInterpolate.ValueChanged += new System.EventHandler(this.NumStartInterpolate_ValueChanged);
			numEndInterpolate.ValueChanged += new System.EventHandler(this.NumEndInterpolate_ValueChanged);
			numMinMovement.ValueChanged += new System.EventHandler(this.NumMinMovement_ValueChanged);
			numMinRotation.ValueChanged += new System.EventHandler(this.NumMinRotation_ValueChanged);
			chkSoftMin.CheckedChanged += new System.EventHandler(this.ChkSoftMin_CheckedChanged);

			rdbFixed.CheckedChanged += new System.EventHandler(this.RdbFixed_CheckedChanged);
            this.Deactivate += new System.EventHandler(this.ExtAxCoordinated_Deactivate);
            #endregion

            // Loads the stored entry for the selected joint into ExternalAxisData before the boxes
            // below read from it. rdbFixed's handler is already attached, so changing the radio
            // buttons here can run RdbFixed_CheckedChanged.
            UpdateCalculationType();
			
			// Each assignment fires its ValueChanged handler, which writes the same value back to
			// the shared data and, for most boxes, redraws.
			numExtAxOffset.Value = ExternalAxisTools.ExternalAxisData.StartOffset;
			numExtAxOffsetRot.Value = ExternalAxisTools.ExternalAxisRotData.StartOffset;
			numExAxOffsetMin.Value = ExternalAxisTools.ExternalAxisData.MinOffset;
			numStartInterpolate.Value = ExternalAxisTools.ExternalAxisData.StartInterpolate;
			numEndInterpolate.Value = ExternalAxisTools.ExternalAxisData.EndInterpolate;
			numMinMovement.Value = ExternalAxisTools.ExternalAxisData.MinMovement;
			numMinRotation.Value = ExternalAxisTools.ExternalAxisRotData.MinMovement;
			chkSoftMin.Checked = ExternalAxisTools.ExternalAxisData.SmoothInterpolation;

			// Runs after the values are set, so the visibility, enabled state and labels match the
			// selected joint's type.
			UpdateUI();

            // These two handlers are attached last, so the radio changes made during construction
            // do not run them.
            this.rdbOffset.CheckedChanged += new System.EventHandler(this.RdbOffset_CheckedChanged);
            this.rdbOffset_2.CheckedChanged += new System.EventHandler(this.RdbOffset_2_CheckedChanged);
		}

		/// <summary>
		/// Looks for the entry in ExternalAxesList whose MechUnit and JointNumber match the
		/// selected joint. When one is found, its calculation type is shown on the radio buttons
		/// and its fields are copied into ExternalAxisData. When none matches, ExternalAxisData and
		/// the controls keep their earlier values.
		/// </summary>
		private void UpdateCalculationType()
		{
			if (cmbExtAxJoints.Items.Count < 1)
				return;

			foreach (Data3DPexternalAxis data in ExternalAxisTools.ExternalAxesList)
			{
				if (data.MechUnit == ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].MechUnit && data.JointNumber == ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].JointNumber)
				{
					// Types 2 and 3 both select rdbOffset_2; only s_CalculationType keeps the
					// distinction between linear and non-linear.
					if (data.CalculationType == 0)
					{
						rdbFixed.Checked = true;
						s_CalculationType = 0;
					}
					else if (data.CalculationType == 1)
					{
						rdbOffset.Checked = true;
						s_CalculationType = 1;
					}
					else if (data.CalculationType == 2)
					{
						rdbOffset_2.Checked = true;
						s_CalculationType = 2;
					}
					else if (data.CalculationType == 3)
					{
						rdbOffset_2.Checked = true;
						s_CalculationType = 3;
					}
					else
					{
						// An out-of-range stored type is reset to 0 in the list entry itself, not
						// only in the UI.
						data.CalculationType = 0;
						rdbFixed.Checked = true;
						s_CalculationType = 0;
					}

					ExternalAxisTools.ExternalAxisData.MechUnit = data.MechUnit;
					ExternalAxisTools.ExternalAxisData.JointNumber = data.JointNumber;
					ExternalAxisTools.ExternalAxisData.JointType = data.JointType;
					ExternalAxisTools.ExternalAxisData.CalculationType = data.CalculationType;
					ExternalAxisTools.ExternalAxisData.StartOffset = data.StartOffset;
					ExternalAxisTools.ExternalAxisData.MinOffset = data.MinOffset;
					ExternalAxisTools.ExternalAxisData.StartInterpolate = data.StartInterpolate;
					ExternalAxisTools.ExternalAxisData.EndInterpolate = data.EndInterpolate;
					ExternalAxisTools.ExternalAxisData.MinMovement = data.MinMovement;
					ExternalAxisTools.ExternalAxisData.SmoothInterpolation = data.SmoothInterpolation;

					chkSoftMin.Checked = data.SmoothInterpolation;

					// Rotational settings are mirrored into ExternalAxisRotData, which feeds the
					// angle boxes numExtAxOffsetRot and numMinRotation. Joint 3 with an Undefined
					// type is treated the same way.
					if (data.JointType == JointType.Rotational || (data.JointNumber == 3 && data.JointType == JointType.Undefined))
					{
						ExternalAxisTools.ExternalAxisRotData.StartOffset = data.StartOffset;
						ExternalAxisTools.ExternalAxisRotData.MinMovement = data.MinMovement;
					}
				}
			}
		}

		/// <summary>
		/// Copies the selected joint's present value into the offset box that matches its type.
		/// Setting Value fires that box's ValueChanged handler, which stores the value in the
		/// shared data and redraws.
		/// </summary>
		private void btnCurrentPos_Click(object sender, EventArgs e)
		{
			JointType jointType = ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);

			if (jointType == JointType.Undefined)
				return;
			
			// This record only carries MechUnit and JointNumber for the lookup; it is not added to
			// any list.
			Data3DPexternalAxis data = new Data3DPexternalAxis();

			data.MechUnit = ExternalAxisTools.ExternalAxisData.MechUnit;
			data.JointNumber = ExternalAxisTools.ExternalAxisData.JointNumber;
			// JointNumber is used directly as the index into the returned joint value array.
			double[] values = data.MechUnit.Mechanism.GetJointValues();

			if (jointType == JointType.Rotational)
			{
				numExtAxOffsetRot.Value = values[data.JointNumber];
			}

			else
			{
				numExtAxOffset.Value = values[data.JointNumber];
			}
		}

		/// <summary>
		/// The order matters: stored data is loaded first, UpdateUI then rebinds MechUnit and
		/// JointNumber and reads that data, and the drawing uses the updated selection.
		/// </summary>
		private void CmbExtAxJoints_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateCalculationType();
			UpdateUI();
			DrawTemporaryGraphic();
		}

		private void NumMinRotation_ValueChanged(object sender, EventArgs e)
		{
			// Rotational minimum movement goes to ExternalAxisRotData, which is separate from the
			// linear MinMovement in ExternalAxisData.
			ExternalAxisTools.ExternalAxisRotData.MinMovement = numMinRotation.Value;
		}

		private void NumExtAxOffsetRot_ValueChanged(object sender, EventArgs e)
		{
			// The draw methods read the text box directly, not the stored value, so drawing before
			// storing still shows the new angle.
			DrawTemporaryGraphic();
			ExternalAxisTools.ExternalAxisRotData.StartOffset = numExtAxOffsetRot.Value;
		}

		private void NumMinMovement_ValueChanged(object sender, EventArgs e)
		{
			ExternalAxisTools.ExternalAxisData.MinMovement = numMinMovement.Value;
		}

		private void ChkSoftMin_CheckedChanged(object sender, EventArgs e)
		{
			// chkSoftMin is hidden in the designer, and btnApply_Click always stores
			// SmoothInterpolation as true whatever this box holds.
			ExternalAxisTools.ExternalAxisData.SmoothInterpolation = chkSoftMin.Checked;
		}

		private void NumEndInterpolate_ValueChanged(object sender, EventArgs e)
		{
			DrawTemporaryGraphic();
			ExternalAxisTools.ExternalAxisData.EndInterpolate = numEndInterpolate.Value;
		}

		private void NumStartInterpolate_ValueChanged(object sender, EventArgs e)
		{
			DrawTemporaryGraphic();
			ExternalAxisTools.ExternalAxisData.StartInterpolate = numStartInterpolate.Value;
		}

		private void NumExAxOffsetMin_ValueChanged(object sender, EventArgs e)
		{
			DrawTemporaryGraphic();
			ExternalAxisTools.ExternalAxisData.MinOffset = numExAxOffsetMin.Value;
		}

        /// <summary>
        /// CheckedChanged fires both when rdbOffset_2 becomes checked and when it is unchecked, so
        /// the handler reads all the radio buttons. Unlike the other two radio handlers, it uses
        /// _actJointType to choose 3 for a non-linear joint, the same mapping btnApply_Click uses.
        /// It does not redraw.
        /// </summary>
        private void RdbOffset_2_CheckedChanged(object sender, EventArgs e)
		{

			if (rdbFixed.Checked)
			{
				numMinMovement.Enabled = false;
				numMinRotation.Enabled = false;
				s_CalculationType = 0;
			}
			else if (rdbOffset.Checked)
			{
				s_CalculationType = 1;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;
			}
			else if (_actJointType == JointType.Linear)
			{
				s_CalculationType = 2;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;

			}
			else
			{
				s_CalculationType = 3;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;

			}

			UpdateUI();
		}

		/// <summary>
		/// Fires on both the check and the uncheck of rdbOffset. The last branch sets 2 without
		/// looking at the joint type.
		/// </summary>
		private void RdbOffset_CheckedChanged(object sender, EventArgs e)
		{
			if (rdbFixed.Checked)
			{
				numMinMovement.Enabled = false;
				numMinRotation.Enabled = false;
				s_CalculationType = 0;
			}
			else if (rdbOffset.Checked)
			{
				s_CalculationType = 1;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;
			}
			else
			{
				s_CalculationType = 2;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;
			}
            UpdateUI();
        }

        private void ExtAxCoordinated_Deactivate(object sender, EventArgs e)
		{
			// Removes the preview from the station whenever the panel loses activation, then
			// writes the settings to XML. The list entries are cleared by the next draw.
			foreach (TemporaryGraphic tgExtAx in s_tgExtAxesList)
				tgExtAx.Delete();

			ReadWriteXML.WriteXML();
		}

		/// <summary>
		/// Unlike the other radio handlers, this one redraws, because fixed and offset modes use
		/// different preview methods (DrawTGfixed versus DrawTGlinOffsets).
		/// </summary>
		private void RdbFixed_CheckedChanged(object sender, EventArgs e)
		{
			if (rdbFixed.Checked)
			{
				numMinMovement.Enabled = false;
				numMinRotation.Enabled = false;
				s_CalculationType = 0;
			}
			else if (rdbOffset.Checked)
			{
				s_CalculationType = 1;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;
			}
			else
			{
				s_CalculationType = 2;
				numMinMovement.Enabled = true;
				numMinRotation.Enabled = true;
			}

			DrawTemporaryGraphic();
			UpdateUI();
		}

		private void NumExtAxOffset_ValueChanged(object sender, EventArgs e)
		{
			DrawTemporaryGraphic();
			ExternalAxisTools.ExternalAxisData.StartOffset = numExtAxOffset.Value;
		}

		/// <summary>
		/// Returns true when any robot-type unit of the controller that owns the active task has
		/// its base frame moved by mech, meaning the axis carries that robot. Returns false when
		/// the active task's parent is not an RsIrc5Controller. The draw methods use it to choose
		/// between DrawTGfixed or DrawTGlinOffsets and DrawTGlinOffsetMovedWobj.
		/// </summary>
		public static bool BaseFrameMovedbyMech(RsMechanicalUnit mech)
		{
			bool retVal = false;
			RsIrc5Controller Robot_CTR = Station.ActiveStation.ActiveTask.Parent as RsIrc5Controller;

			if (Robot_CTR != null)
			{
				foreach (RsMechanicalUnit mecUnit in Robot_CTR?.MechanicalUnits)
				{
					if (mecUnit.MechanicalUnitType == MechanicalUnitType.Robot)
					{
						RsMechanicalUnit baseFrameMovedBy = mecUnit.GetBaseFrameMovedBy();
						if (mech == baseFrameMovedBy)
						{
							retVal = true;
							break;
						}
					}
				}
			}

			return retVal;
		}
		/// <summary>
		/// Rebinds ExternalAxisData to the selected joint, caches its joint type, and then sets up
		/// the controls for one of three cases. A linear joint gets length boxes and axis-based
		/// labels. A rotational joint gets angle boxes. An Independent unit whose joint number is
		/// above its active joint count is forced to the dynamic option.
		/// </summary>
		private void UpdateUI()
		{
			if (cmbExtAxJoints.Items.Count < 1)
				return;

			ExternalAxisTools.ExternalAxisData.MechUnit = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].MechUnit;

			if (ExternalAxisTools.ExternalAxisData.MechUnit != null)
			{
				ExternalAxisTools.ExternalAxisData.JointNumber = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].JointNumber;
				_actJointType = ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);
			}

			// This is null when MechUnit is null; the condition below tests MechUnit for null
			// first, so Length is not read in that case.
			int[] jointparameter = ExternalAxisTools.ExternalAxisData.MechUnit?.Mechanism.GetActiveJoints();

			// For an Undefined joint type within the active joints, the combo is disabled and the
			// method stops before changing anything else.
			if (ExternalAxisTools.ExternalAxisData.MechUnit == null || (_actJointType == JointType.Undefined && ExternalAxisTools.ExternalAxisData.JointNumber < jointparameter.Length))
			{
				cmbExtAxJoints.Enabled = false;
				numExtAxOffsetRot.Visible = false;
				return;
			}

			cmbExtAxJoints.Enabled = true;
			// Disabled by default; it is re-enabled only for a fixed linear joint and for a
			// rotational joint below.
			btnCurrentPos.Enabled = false;
			string offset = "";
			string rule = MinOffsetLinear;
			string ruleStart = StartReduceOffset;
			string ruleStop = StopReduceOffset;

			if (_actJointType == JointType.Linear)
			{

				// The dynamic option is offered on a linear joint only when the unit is an IRBP
				// type and also carries a robot.
				if (BaseFrameMovedbyMech(ExternalAxisTools.ExternalAxisData.MechUnit) && ExternalAxisTools.ExternalAxisData.MechUnit.MechanicalUnitType == MechanicalUnitType.IRBP)
				{
					rdbOffset_2.Enabled = true;
				}
				else
				{
					rdbOffset_2.Enabled = false;
				}
				numExtAxOffsetRot.Visible = false;
				numExtAxOffset.Visible = true;
				numExtAxOffset.Value = ExternalAxisTools.ExternalAxisData.StartOffset;
				numMinRotation.Visible = false;
				numMinMovement.Visible = true;
				numMinMovement.Value = ExternalAxisTools.ExternalAxisData.MinMovement;
				numExtAxOffset.Quantity = BuiltinQuantity.Length;

				ExternalAxisTools.CFaxisDirection AxisDir;
				AxisDir = ExternalAxisTools.CFaxisDirection.X;
				AxisDir = ExternalAxisTools.GetAxisDirection(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);

				if (rdbFixed.Checked == true)
				{
					offset = FixedValue;
					numExAxOffsetMin.Enabled = false;
					numStartInterpolate.Enabled = false;
					numEndInterpolate.Enabled = false;
					numMinMovement.Enabled = false;
					btnCurrentPos.Enabled = true;

				}
				else if (rdbOffset.Checked == true)
				{
					offset = OffsetLinear;
					numExAxOffsetMin.Enabled = false;
					numStartInterpolate.Enabled = false;
					numEndInterpolate.Enabled = false;
					numMinMovement.Enabled = true;
					btnCurrentPos.Enabled = false;
				}
				else
				{
					offset = MaxOffsetLinear;
					numExAxOffsetMin.Enabled = true;
					numStartInterpolate.Enabled = true;
					numEndInterpolate.Enabled = true;
					numMinMovement.Enabled = true;
					btnCurrentPos.Enabled = false;
				}

				// The offset and minimum labels name the axis of travel, and the start and stop
				// labels name a perpendicular axis: Y for travel along X, and X for travel along Y
				// or Z. Negative directions share the labels of their positive axes.
				switch (AxisDir)
				{
					case ExternalAxisTools.CFaxisDirection.mX:
					case ExternalAxisTools.CFaxisDirection.X:
						numExtAxOffset.LabelText = offset + Xaxis;
						numExAxOffsetMin.LabelText = rule + Xaxis;
						numStartInterpolate.LabelText = Yvalue + ruleStart;
						numEndInterpolate.LabelText = Yvalue + ruleStop;
						break;
					case ExternalAxisTools.CFaxisDirection.mY:
					case ExternalAxisTools.CFaxisDirection.Y:
						numExtAxOffset.LabelText = offset + Yaxis;
						numExAxOffsetMin.LabelText = rule + Yaxis;
						numStartInterpolate.LabelText = Xvalue + ruleStart;
						numEndInterpolate.LabelText = Xvalue + ruleStop;
						break;
					case ExternalAxisTools.CFaxisDirection.mZ:
					case ExternalAxisTools.CFaxisDirection.Z:
						numExtAxOffset.LabelText = offset + Zaxis;
						numExAxOffsetMin.LabelText = rule + Zaxis;
						numStartInterpolate.LabelText = Xvalue + ruleStart;
						numEndInterpolate.LabelText = Xvalue + ruleStop;
						break;
				}
			}
			else if (_actJointType == JointType.Rotational)
			{
				btnCurrentPos.Enabled = true;
				numExtAxOffset.Visible = false;
				numExtAxOffsetRot.Visible = true;
				numMinMovement.Visible = false;
				numMinRotation.Visible = true;
				numMinRotation.Enabled = false;
				numExtAxOffsetRot.Value = ExternalAxisTools.ExternalAxisRotData.StartOffset;
				numMinRotation.Value = ExternalAxisTools.ExternalAxisRotData.MinMovement;
				rdbFixed.Enabled = true;
				rdbOffset_2.Enabled = false;

				offset = FixedValue;

				// The constant-offset option is enabled only for the last active joint. For
				// example, with NumActiveJoints equal to 2, only JointNumber 1 enables rdbOffset,
				// so JointNumber is treated as zero-based.
				if ((ExternalAxisTools.ExternalAxisData.JointNumber + 1) == ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.NumActiveJoints)
				{
					rdbOffset.Enabled = true;

					if (rdbOffset.Checked == true)
					{
						offset = AngleRot;
						numMinRotation.Enabled = true;
					}
					else if (rdbOffset_2.Checked == true)
					{ 
						offset = AngleTCPRot; 
					}
				}
				else
				{
					rdbOffset.Enabled = false;
					numMinRotation.Enabled = false;

					if (rdbOffset_2.Checked == true) { offset = AngleTCPRot; }
				}

				numExAxOffsetMin.Enabled = false;
				numStartInterpolate.Enabled = false;
				numEndInterpolate.Enabled = false;
				numMinMovement.Enabled = false;

				// This check overrides the rdbOffset_2.Enabled value set above. The dynamic option
				// is enabled only when the first filtered point has OrientVector set, and it is
				// then relabelled with AngleTCPRot.
				if (Main3DP.Filtered3DPData.Count > 0 && Main3DP.Filtered3DPData[0].OrientVector)
				{
					rdbOffset_2.Enabled = true;
					rdbOffset_2.Text = AngleTCPRot;
				}
				else
				{
					rdbOffset_2.Enabled = false;
				}

				numExtAxOffsetRot.LabelText = offset;
			}
			else if (ExternalAxisTools.ExternalAxisData.JointNumber > ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.NumActiveJoints && ExternalAxisTools.ExternalAxisData.MechUnit.MechanicalUnitType == MechanicalUnitType.Independent)
			{
				numMinRotation.Enabled = true;
				rdbOffset.Enabled = false;
				rdbFixed.Enabled = false;
				rdbOffset.Checked = false;
				rdbOffset_2.Enabled = true;
				rdbOffset_2.Checked = true;
				numMinRotation.Enabled = false;

				numExtAxOffsetRot.Value = ExternalAxisTools.ExternalAxisData.StartOffset;
				numMinRotation.Value = ExternalAxisTools.ExternalAxisData.MinMovement;
			}
		}

		/// <summary>
		/// Previews the working angle on a TransportTrolley mechanism as a translucent rectangle
		/// with a green arrow. It draws only when the panel is visible, the mechanism is a
		/// TransportTrolley, and the joint is rotational or numbered 3 or higher.
		/// </summary>
		private void DrawTGtoolAngle()
		{
			try
			{
				if (!Visible)
				{
					return;
				}

				if ((GetJointType(ExternalAxisData.MechUnit, ExternalAxisData.JointNumber) != JointType.Rotational
					&& ExternalAxisData.JointNumber < 3) || ExternalAxisData.MechUnit.Mechanism.MechanismType != MechanismType.TransportTrolley)
				{
					return;
				}

				foreach (TemporaryGraphic tgToolAngle in s_tgExtAxesList)
				{
					tgToolAngle.Delete();
				}

				s_tgExtAxesList.Clear();

				int joints = ExternalAxisData.JointNumber;

				// Joint 3 takes its calibration frame from joint 0.
				if (joints == 3)
				{
					joints = 0;
				}

				Matrix4 CalibrationTransform = ExternalAxisData.MechUnit.Mechanism.GetCalibrationPosition(joints);
				// The axis frame in world coordinates is the mechanism's global matrix times the
				// joint's calibration position.
				Matrix4 GlobalAxisMat = ExternalAxisData.MechUnit.Mechanism.Transform.GlobalMatrix * CalibrationTransform;

				Vector3 X = GlobalAxisMat.UpperLeft.z;
				// The frame is turned about its z axis by the angle box value, then tipped 90
				// degrees about its new x axis before the 0.5 by 0.15 rectangle is drawn.
				GlobalAxisMat.Rotate(GlobalAxisMat.Translation, X, numExtAxOffsetRot.Value);

				X = GlobalAxisMat.UpperLeft.x;
				GlobalAxisMat.Rotate(GlobalAxisMat.Translation, X, Globals.DegToRad(90));

				Station stn = Project.ActiveProject as Station;

                TemporaryGraphic boardGraphic = stn.TemporaryGraphics.DrawSurfaceRectangle(GlobalAxisMat, 0.5, 0.15, Color.FromArgb(80, Color.Orange));
                s_tgExtAxesList.Add(boardGraphic);

                // The frame moves to the rectangle's far edge (0.15 along y), and the arrow runs
                // 0.5 along x from there, so it lies along that edge.
                GlobalAxisMat.TranslateLocal(0, 0.15, 0);
				Vector3 axisXlocal = GlobalAxisMat.Translation;
				GlobalAxisMat.TranslateLocal(0.5, 0, 0);
				Vector3 axisXlocalEnd = GlobalAxisMat.Translation;

				TemporaryGraphic tgObsGraph = stn.TemporaryGraphics.DrawArrow(axisXlocal, axisXlocalEnd, 0.02, 2.0, Color.Green);
				s_tgExtAxesList.Add(tgObsGraph);
			}

			catch (Exception ex)
			{
				Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
			}
		}

		/// <summary>
		/// Clears the previous preview and then gives each draw method a turn. Each returns early
		/// unless its own case applies. The three linear methods exclude one another through
		/// rdbFixed and BaseFrameMovedbyMech, and each one clears the list again before it draws.
		/// </summary>
		private void DrawTemporaryGraphic()
		{
			foreach (TemporaryGraphic tg in s_tgExtAxesList)
				tg.Delete();

			s_tgExtAxesList.Clear();

			DrawTGfixed();
			DrawTGtoolAngle();
			DrawTGlinOffsets();
			DrawTGlinOffsetMovedWobj();
		}

		/// <summary>
		/// Previews the robot position for a linear axis that carries a robot in fixed mode. It
		/// draws an orange disc labelled "Fixed Position" where the flange would sit with the axis
		/// at the offset box value, clamped to the joint limits.
		/// </summary>
		private void DrawTGfixed()
		{
			if (!Visible)
				return;

			if (ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber) != JointType.Linear)
				return;

			if (rdbFixed.Checked != true)
				return;

			if (!(BaseFrameMovedbyMech(ExternalAxisTools.ExternalAxisData.MechUnit)))
				return;

			foreach (TemporaryGraphic tg in s_tgExtAxesList)
				tg.Delete();

			s_tgExtAxesList.Clear();

			Matrix4 wobjHome = ExternalAxisTools.ExternalAxisData.MechUnit.BaseFrame.GlobalMatrix;
			ExternalAxisTools.CFaxisDirection AxisDir = ExternalAxisTools.CFaxisDirection.X;
			AxisDir = ExternalAxisTools.GetAxisDirection(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);

			Vector3 X = new Vector3();

			// The base frame is turned so that its local x axis points along the travel direction:
			// +90 degrees about z for Y, and -90 degrees about y for Z. X needs no change.
			switch (AxisDir)
			{
				case ExternalAxisTools.CFaxisDirection.mX:
				case ExternalAxisTools.CFaxisDirection.X:
					break;
				case ExternalAxisTools.CFaxisDirection.mY:
				case ExternalAxisTools.CFaxisDirection.Y:
					X = wobjHome.UpperLeft.z;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(90));
					break;
				case ExternalAxisTools.CFaxisDirection.mZ:
				case ExternalAxisTools.CFaxisDirection.Z:
					X = wobjHome.UpperLeft.y;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

					break;
			}

			// The flange is expressed in the turned base frame. Its local y and z are kept so that
			// the disc lines up with the flange, and only x comes from the offset.
			Matrix4 wobjRef = wobjHome.Inverse() * ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;

			wobjHome.TranslateLocal(0, wobjRef.Translation.y, wobjRef.Translation.z);

			double newExtAxOffset = numExtAxOffset.Value;
			double[] lower;
			double[] upper;

			ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetJointLimits(out lower, out upper);
			// Clamping example: with limits 0 and 5 and an entered value of 7, the preview uses 5;
			// with -1, it uses 0.
			if (newExtAxOffset < lower[ExternalAxisTools.ExternalAxisData.JointNumber])
			{
				newExtAxOffset = lower[ExternalAxisTools.ExternalAxisData.JointNumber];
			}
			else if (newExtAxOffset > upper[ExternalAxisTools.ExternalAxisData.JointNumber])
			{
				newExtAxOffset = upper[ExternalAxisTools.ExternalAxisData.JointNumber];
			}

			// For negative travel directions the sign is flipped, so an mX joint with offset 2
			// moves -2 along local x.
			switch (AxisDir)
			{
				case ExternalAxisTools.CFaxisDirection.mX:
				case ExternalAxisTools.CFaxisDirection.mY:
				case ExternalAxisTools.CFaxisDirection.mZ:
					newExtAxOffset = -newExtAxOffset;
					break;
			}

			wobjHome.TranslateLocal(newExtAxOffset, 0, 0);

			X = wobjHome.UpperLeft.y;
			wobjHome.Rotate(wobjHome.Translation, X, ABB.Robotics.Math.Globals.DegToRad(-90));

			TemporaryGraphic tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
			s_tgExtAxesList.Add(tgHomePos);

			tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawText(wobjHome.Translation, "Fixed Position");
			s_tgExtAxesList.Add(tgHomePos);
		}

		/// <summary>
		/// Previews a linear axis that does not carry a robot. The base frame is turned so its x
		/// axis lies along the travel direction, and the method then draws an arrow from the offset
		/// point back to the base origin, a label, and a disc at the offset point. The offset box
		/// value is used as entered for every direction.
		/// </summary>
		private void DrawTGlinOffsetMovedWobj()
		{

			try
			{
				if (!Visible)
					return;

				if (ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber) != JointType.Linear)
					return;

				if (BaseFrameMovedbyMech(ExternalAxisTools.ExternalAxisData.MechUnit))
					return;


				foreach (TemporaryGraphic tg in s_tgExtAxesList)
					tg.Delete();

				s_tgExtAxesList.Clear();

				ExternalAxisTools.CFaxisDirection AxisDir = ExternalAxisTools.CFaxisDirection.X;
				AxisDir = ExternalAxisTools.GetAxisDirection(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);
				Matrix4 wobjHome = ExternalAxisTools.ExternalAxisData.MechUnit.BaseFrame.GlobalMatrix;

				Vector3 X = new Vector3();

				switch (AxisDir)
				{
					case ExternalAxisTools.CFaxisDirection.mX:
					case ExternalAxisTools.CFaxisDirection.X:
						break;
					case ExternalAxisTools.CFaxisDirection.mY:
					case ExternalAxisTools.CFaxisDirection.Y:
						X = wobjHome.UpperLeft.z;
						wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(90));
						break;
					case ExternalAxisTools.CFaxisDirection.mZ:
					case ExternalAxisTools.CFaxisDirection.Z:
						X = wobjHome.UpperLeft.y;
						wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

						break;
				}
				// tcpPos holds the base origin before the offset is applied; the arrow points from
				// the offset point back to it.
				Vector3 tcpPos = wobjHome.Translation;

				wobjHome.TranslateLocal(numExtAxOffset.Value, 0, 0);
				Vector3 Base = wobjHome.Translation;

				// Offset modes get an arrow and an offset label, while fixed mode only gets a
				// "Fixed Position" label at the same point.
				if (rdbFixed.Checked != true)
				{
					TemporaryGraphic tgNewPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(Base, tcpPos, 0.04, 4, Color.OrangeRed);
					s_tgExtAxesList.Add(tgNewPos);

					tgNewPos = Station.ActiveStation.TemporaryGraphics.DrawText(wobjHome.Translation, "Offset TCP position");
					s_tgExtAxesList.Add(tgNewPos);
				}
				else
				{
					TemporaryGraphic tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawText(wobjHome.Translation, "Fixed Position");
					s_tgExtAxesList.Add(tgHomePos);
				}

				X = wobjHome.UpperLeft.y;
				wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));
				X = wobjHome.UpperLeft.z;

				TemporaryGraphic tgWorkingPos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
				s_tgExtAxesList.Add(tgWorkingPos);
			}

			catch (Exception ex)
			{
				Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
			}
		}

		/// <summary>
		/// Previews the offset modes for a linear axis that carries a robot. A frame with the base
		/// frame's orientation is placed at the flange and turned so its x axis points along
		/// travel. For type 2 it shows the maximum and minimum offset points and the start and stop
		/// points of the reduction; for any other type, a single offset point.
		/// </summary>
		private void DrawTGlinOffsets()
		{
			if (!Visible)
				return;

			if (ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber) != JointType.Linear)
				return;

			if (rdbFixed.Checked == true)
				return;

			if (!(BaseFrameMovedbyMech(ExternalAxisTools.ExternalAxisData.MechUnit)))
				return;

			foreach (TemporaryGraphic tg in s_tgExtAxesList)
				tg.Delete();

			s_tgExtAxesList.Clear();

			Matrix4 wobjHome = ExternalAxisTools.ExternalAxisData.MechUnit.BaseFrame.GlobalMatrix;
			Matrix4 flangeInWorld = ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;

			wobjHome.Translation = flangeInWorld.Translation;

			ExternalAxisTools.CFaxisDirection AxisDir = ExternalAxisTools.CFaxisDirection.X;
			AxisDir = ExternalAxisTools.GetAxisDirection(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);

			Vector3 X = new Vector3();

			switch (AxisDir)
			{
				case ExternalAxisTools.CFaxisDirection.mX:
				case ExternalAxisTools.CFaxisDirection.X:
					break;
				case ExternalAxisTools.CFaxisDirection.mY:
				case ExternalAxisTools.CFaxisDirection.Y:
					X = wobjHome.UpperLeft.z;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(90));
					break;
				case ExternalAxisTools.CFaxisDirection.mZ:
				case ExternalAxisTools.CFaxisDirection.Z:
					X = wobjHome.UpperLeft.y;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

					break;
			}

			flangeInWorld = ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;
			wobjHome.Translation = flangeInWorld.Translation;

			Vector3 tcpPos = wobjHome.Translation;

			// Base lies the offset distance behind the flange along local x. For example, with the
			// flange at x = 2 on a frame aligned with world X and an offset of 0.5, Base is at x =
			// 1.5.
			wobjHome.TranslateLocal(-numExtAxOffset.Value, 0, 0);

			Vector3 Base = wobjHome.Translation;

			// Type 0 never reaches this point because rdbFixed returns earlier, so types 1 and 3
			// take this branch and type 2 takes the min/max drawing.
			if (s_CalculationType != 2)
			{
				TemporaryGraphic tgMaxPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(Base, tcpPos, 0.04, 4, Color.OrangeRed);
				s_tgExtAxesList.Add(tgMaxPos);

				tgMaxPos = Station.ActiveStation.TemporaryGraphics.DrawText(wobjHome.Translation, "Offset TCP position");
				s_tgExtAxesList.Add(tgMaxPos);

				X = wobjHome.UpperLeft.y;
				wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

				TemporaryGraphic tgMaxPosCircle = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
				s_tgExtAxesList.Add(tgMaxPosCircle);
			}
			else
			{
				flangeInWorld = ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;
				wobjHome.Translation = flangeInWorld.Translation;

				// When the minimum equals the maximum, the minimum point stays at the flange.
				// Otherwise it lies that far behind the flange: with max 0.8 and min 0.3, the
				// points are 0.8 and 0.3 behind it.
				if (numExAxOffsetMin.Value != numExtAxOffset.Value)
				{
					wobjHome.TranslateLocal(-numExAxOffsetMin.Value, 0, 0);
				}

				tcpPos = wobjHome.Translation;

				X = wobjHome.UpperLeft.y;
				wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

				TemporaryGraphic tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
				s_tgExtAxesList.Add(tgHomePos);

				TemporaryGraphic tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(Base, tcpPos, 0.04, 4, Color.OrangeRed);
				s_tgExtAxesList.Add(tgMinPos);

				// Two opposite arrows between the same points form a double-headed arrow between
				// the minimum and maximum positions.
				tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(tcpPos, Base, 0.04, 4, Color.OrangeRed);
				s_tgExtAxesList.Add(tgMinPos);

				tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawText(Base, "Max Offset TCP position");
				s_tgExtAxesList.Add(tgMinPos);

				tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawText(tcpPos, "Min Offset TCP position");
				s_tgExtAxesList.Add(tgMinPos);

				wobjHome.Translation = Base;
				tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
				s_tgExtAxesList.Add(tgHomePos);

				// Undoes the -90 degree tilt about the saved y axis, so that the TranslateLocal
				// calls below move along the untilted axes.
				wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(90));

				// Drawn only when the end value is non-zero and differs from the start value. Both
				// points sit the maximum offset behind the flange and are shifted sideways along
				// local y: with offset 0.5, start 0.2 and end 1.0, they lie 0.5 back with 0.2 and
				// 1.0 of sideways shift.
				if ((numEndInterpolate.Value > 0 || numEndInterpolate.Value < 0) && numEndInterpolate.Value != numStartInterpolate.Value)
				{
					flangeInWorld = ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;
					wobjHome.Translation = flangeInWorld.Translation;

					wobjHome.TranslateLocal(-numExtAxOffset.Value, numEndInterpolate.Value, 0);
					tcpPos = wobjHome.Translation;

					// These discs are tilted about the local x axis rather than y, and each tilt
					// is reversed before the frame is moved again.
					X = wobjHome.UpperLeft.x;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

					tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
					s_tgExtAxesList.Add(tgMinPos);

					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(90));

					flangeInWorld = ExternalAxisTools.ExternalAxisData.MechUnit.Mechanism.GetFlanges()[0].GlobalMatrix;
					wobjHome.Translation = flangeInWorld.Translation;

					wobjHome.TranslateLocal(-numExtAxOffset.Value, numStartInterpolate.Value, 0);
					Base = wobjHome.Translation;
					wobjHome.Rotate(wobjHome.Translation, X, Globals.DegToRad(-90));

					tgHomePos = Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(wobjHome, 0.5, System.Drawing.Color.FromArgb(80, System.Drawing.Color.Orange));
					s_tgExtAxesList.Add(tgHomePos);

					tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(tcpPos, Base, 0.04, 4, Color.OrangeRed);
					s_tgExtAxesList.Add(tgMinPos);

					tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawArrow(Base, tcpPos, 0.04, 4, Color.OrangeRed);
					s_tgExtAxesList.Add(tgMinPos);

					tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawText(tcpPos, "Stop reduce Offset");
					s_tgExtAxesList.Add(tgMinPos);

					tgMinPos = Station.ActiveStation.TemporaryGraphics.DrawText(Base, "Start reduce Offset");
					s_tgExtAxesList.Add(tgMinPos);
				}
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Clears the preview and closes the tool; the XML write happens in the Deactivate
			// handler, not here.
			foreach (TemporaryGraphic tg in s_tgExtAxesList)
				tg.Delete();

			s_tgExtAxesList.Clear();
			CloseTool();
		}

		/// <summary>
		/// Static so that other code can remove this panel's preview without an instance; the list
		/// is shared by all instances.
		/// </summary>
		public static void ClearTempGraphList()
		{
			if (s_tgExtAxesList == null)
				return;

			foreach (TemporaryGraphic tg in s_tgExtAxesList)
				tg.Delete();

			s_tgExtAxesList.Clear();
		}

		/// <summary>
		/// Builds a Data3DPexternalAxis from the current controls, replaces the list entry with the
		/// same MechUnit and JointNumber or appends a new one, and then has the Main3DP window
		/// refresh its axis list and rerun FilterCalculations. It does nothing when there is no
		/// filtered print data or no selected unit.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			if (Main3DP.Filtered3DPData.Count < 1 || ExternalAxisTools.ExternalAxisData.MechUnit == null)
				return;

			JointType jointType = ExternalAxisTools.GetJointType(ExternalAxisTools.ExternalAxisData.MechUnit, ExternalAxisTools.ExternalAxisData.JointNumber);

			Data3DPexternalAxis data = new Data3DPexternalAxis();

			data.MechUnit = ExternalAxisTools.ExternalAxisData.MechUnit;
			data.JointNumber = ExternalAxisTools.ExternalAxisData.JointNumber;
			data.JointType = jointType;

			// For an Undefined joint type, the angle boxes are used only when the mechanism name
			// starts with "IRBP_A"; otherwise StartOffset and MinMovement keep the record's
			// defaults.
			if (jointType == JointType.Linear)
			{
				data.StartOffset = numExtAxOffset.Value;
				data.MinMovement = numMinMovement.Value;
			}

			else if (jointType == JointType.Rotational)
			{
				data.StartOffset = numExtAxOffsetRot.Value;
				data.MinMovement = numMinRotation.Value;
			}
			else if (data.MechUnit.Mechanism.Name.StartsWith("IRBP_A", StringComparison.Ordinal))
			{
				data.StartOffset = numExtAxOffsetRot.Value;
				data.MinMovement = numMinRotation.Value;
			}

			// The calculation type is taken again from the radio buttons rather than trusting
			// s_CalculationType: 2 is used for a linear joint and 3 for any other with the dynamic
			// option.
			if (rdbFixed.Checked == true)
			{
				s_CalculationType = 0;
			}
			else if (rdbOffset.Checked == true)
			{
				s_CalculationType = 1;
			}
			else if (jointType == JointType.Linear)
			{
				s_CalculationType = 2;
			}
			else
			{
				s_CalculationType = 3;
			}

			data.CalculationType = s_CalculationType;
			data.MinOffset = numExAxOffsetMin.Value;
			data.StartInterpolate = numStartInterpolate.Value;
			data.EndInterpolate = numEndInterpolate.Value;
			// Always stored as true, whatever the hidden chkSoftMin holds.
			data.SmoothInterpolation = true;


			if (ExternalAxisTools.ExternalAxesList.Count < 1)
			{
				ExternalAxisTools.ExternalAxesList.Add(data);
			}
			else
			{
				bool ExtAxisExists = false;

				// A matching entry is replaced at its position, so the list order stays the same.
				for (int i = 0; i < ExternalAxisTools.ExternalAxesList.Count; i++)
				{
					Data3DPexternalAxis existingAxis = ExternalAxisTools.ExternalAxesList[i];

					if (existingAxis.MechUnit == ExternalAxisTools.ExternalAxisData.MechUnit && existingAxis.JointNumber == ExternalAxisTools.ExternalAxisData.JointNumber)
					{
						ExternalAxisTools.ExternalAxesList[i] = data;

						// On an IRBP_A unit, joint 3 and joints 0 to 2 exclude each other. Saving
						// joint 3 removes every lower joint entry of that unit, and j-- revisits
						// the index that Remove shifted down.
						if (existingAxis.JointNumber == 3 && existingAxis.MechUnit.Mechanism.Name.StartsWith("IRBP_A", StringComparison.Ordinal))
						{
							for (int j = 0; j < ExternalAxisTools.ExternalAxesList.Count; j++)
							{
								Data3DPexternalAxis otherAxis = ExternalAxisTools.ExternalAxesList[j];

								if (otherAxis.MechUnit == data.MechUnit && otherAxis.JointNumber < 3)
								{
									ExternalAxisTools.ExternalAxesList.Remove(otherAxis);
									j--;
								}
							}
						}

						else
						{
							// Saving any other joint of an IRBP_A unit removes that unit's joint 3
							// entry, if there is one.
							for (int j = 0; j < ExternalAxisTools.ExternalAxesList.Count; j++)
							{
								Data3DPexternalAxis otherAxis = ExternalAxisTools.ExternalAxesList[j];

								if (otherAxis.MechUnit == data.MechUnit && existingAxis.MechUnit.Mechanism.Name.StartsWith("IRBP_A", StringComparison.Ordinal) && otherAxis.JointNumber == 3)
								{
									ExternalAxisTools.ExternalAxesList.Remove(otherAxis);
									break;
								}
							}
						}

						ExtAxisExists = true;
					}
				}

				if (!ExtAxisExists)
					ExternalAxisTools.ExternalAxesList.Add(data);

				// The same exclusion runs again so that it also applies to a newly appended entry.
				// Example: with entries for unit U joints 0 and 1, applying joint 3 adds it and
				// removes both, leaving only joint 3 for U.
				if (data.JointNumber == 3 && data.MechUnit.Mechanism.Name.StartsWith("IRBP_A", StringComparison.Ordinal))
				{
					for (int j = 0; j < ExternalAxisTools.ExternalAxesList.Count; j++)
					{
						Data3DPexternalAxis otherAxis = ExternalAxisTools.ExternalAxesList[j];

						if (otherAxis.MechUnit == data.MechUnit && otherAxis.JointNumber < 3)
						{
							ExternalAxisTools.ExternalAxesList.Remove(otherAxis);
							j--;
						}
					}
				}

				else
				{
					for (int j = 0; j < ExternalAxisTools.ExternalAxesList.Count; j++)
					{
						Data3DPexternalAxis otherAxis = ExternalAxisTools.ExternalAxesList[j];
						if (otherAxis.MechUnit == data.MechUnit && otherAxis.MechUnit.Mechanism.Name.StartsWith("IRBP_A", StringComparison.Ordinal) && otherAxis.JointNumber == 3)
						{
							ExternalAxisTools.ExternalAxesList.Remove(otherAxis);
							break;
						}
					}
				}
			}

			(RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
			(RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
			Logger.AddMessage(new LogMessage("3DP - New Coordinated Axes settings applied.", LogMessageSeverity.Information));
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns toolTip1, which was created with it as its container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.rdbFixed = new System.Windows.Forms.RadioButton();
            this.rdbOffset = new System.Windows.Forms.RadioButton();
            this.numMinMovement = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numExtAxOffset = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.rdbOffset_2 = new System.Windows.Forms.RadioButton();
            this.numExAxOffsetMin = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numStartInterpolate = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numEndInterpolate = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numExtAxOffsetRot = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numMinRotation = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.cmbExtAxJoints = new System.Windows.Forms.ComboBox();
            this.btnCurrentPos = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkSoftMin = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "External Axis";
            // 
            // rdbFixed
            // 
            this.rdbFixed.AutoSize = true;
            this.rdbFixed.Location = new System.Drawing.Point(16, 58);
            this.rdbFixed.Name = "rdbFixed";
            this.rdbFixed.Size = new System.Drawing.Size(79, 17);
            this.rdbFixed.TabIndex = 1;
            this.rdbFixed.TabStop = true;
            this.rdbFixed.Text = "Fixed value";
            this.toolTip1.SetToolTip(this.rdbFixed, "Sets the same external axis value for all points.");
            this.rdbFixed.UseVisualStyleBackColor = true;
            // 
            // rdbOffset
            // 
            this.rdbOffset.AutoSize = true;
            this.rdbOffset.Location = new System.Drawing.Point(16, 87);
            this.rdbOffset.Name = "rdbOffset";
            this.rdbOffset.Size = new System.Drawing.Size(151, 17);
            this.rdbOffset.TabIndex = 3;
            this.rdbOffset.TabStop = true;
            this.rdbOffset.Text = "Interpolate Constant Offset";
            this.toolTip1.SetToolTip(this.rdbOffset, "For interpolation with a constant offset.");
            this.rdbOffset.UseVisualStyleBackColor = true;
            // 
            // numMinMovement
            // 
            this.numMinMovement.AccessibleName = "Min Movement";
            this.numMinMovement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numMinMovement.ErrorProviderControl = null;
            this.numMinMovement.ExpressionErrorString = "Bad Expression";
            this.numMinMovement.LabelText = "Min Movement";
            this.numMinMovement.Location = new System.Drawing.Point(16, 312);
            this.numMinMovement.MaxValue = 1000000000D;
            this.numMinMovement.MaxValueErrorString = "Value exceeds maximum";
            this.numMinMovement.MinValue = -1000000000D;
            this.numMinMovement.MinValueErrorString = "Value is below minimum";
            this.numMinMovement.Name = "numMinMovement";
            this.numMinMovement.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numMinMovement.ReadOnly = false;
            this.numMinMovement.ShowLabel = true;
            this.numMinMovement.Size = new System.Drawing.Size(200, 34);
            this.numMinMovement.StepSize = 1D;
            this.numMinMovement.TabIndex = 9;
            this.toolTip1.SetToolTip(this.numMinMovement, "Minimum allowed movement for the axis (to get smooth movements).");
            this.numMinMovement.UserEdited = false;
            this.numMinMovement.Value = 0D;
            // 
            // numExtAxOffset
            // 
            this.numExtAxOffset.AccessibleName = "Offset";
            this.numExtAxOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numExtAxOffset.ErrorProviderControl = null;
            this.numExtAxOffset.ExpressionErrorString = "Bad Expression";
            this.numExtAxOffset.LabelText = "Offset";
            this.numExtAxOffset.Location = new System.Drawing.Point(16, 152);
            this.numExtAxOffset.MaxValue = 1000000000D;
            this.numExtAxOffset.MaxValueErrorString = "Value exceeds maximum";
            this.numExtAxOffset.MinValue = -1000000000D;
            this.numExtAxOffset.MinValueErrorString = "Value is below minimum";
            this.numExtAxOffset.Name = "numExtAxOffset";
            this.numExtAxOffset.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numExtAxOffset.ReadOnly = false;
            this.numExtAxOffset.ShowLabel = true;
            this.numExtAxOffset.Size = new System.Drawing.Size(200, 34);
            this.numExtAxOffset.StepSize = 1D;
            this.numExtAxOffset.TabIndex = 5;
            this.toolTip1.SetToolTip(this.numExtAxOffset, "The offset between the robot carrier and the TCP (if not fixed value is selected)" +
        ".");
            this.numExtAxOffset.UserEdited = false;
            this.numExtAxOffset.Value = 0D;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(141, 369);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(16, 369);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 11;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // rdbOffset_2
            // 
            this.rdbOffset_2.AutoSize = true;
            this.rdbOffset_2.Location = new System.Drawing.Point(16, 116);
            this.rdbOffset_2.Name = "rdbOffset_2";
            this.rdbOffset_2.Size = new System.Drawing.Size(150, 17);
            this.rdbOffset_2.TabIndex = 4;
            this.rdbOffset_2.TabStop = true;
            this.rdbOffset_2.Text = "Interpolate Dynamic Offset";
            this.toolTip1.SetToolTip(this.rdbOffset_2, "For interpolation with a dynamic offset (only for linear axes).");
            this.rdbOffset_2.UseVisualStyleBackColor = true;
            // 
            // numExAxOffsetMin
            // 
            this.numExAxOffsetMin.AccessibleName = "Min Offset";
            this.numExAxOffsetMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numExAxOffsetMin.ErrorProviderControl = null;
            this.numExAxOffsetMin.ExpressionErrorString = "Bad Expression";
            this.numExAxOffsetMin.LabelText = "Min Offset";
            this.numExAxOffsetMin.Location = new System.Drawing.Point(16, 192);
            this.numExAxOffsetMin.MaxValue = 1000000000D;
            this.numExAxOffsetMin.MaxValueErrorString = "Value exceeds maximum";
            this.numExAxOffsetMin.MinValue = -1000000000D;
            this.numExAxOffsetMin.MinValueErrorString = "Value is below minimum";
            this.numExAxOffsetMin.Name = "numExAxOffsetMin";
            this.numExAxOffsetMin.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numExAxOffsetMin.ReadOnly = false;
            this.numExAxOffsetMin.ShowLabel = true;
            this.numExAxOffsetMin.Size = new System.Drawing.Size(200, 34);
            this.numExAxOffsetMin.StepSize = 1D;
            this.numExAxOffsetMin.TabIndex = 6;
            this.numExAxOffsetMin.Text = "Min Offset";
            this.toolTip1.SetToolTip(this.numExAxOffsetMin, "The minimum offset between the robot carrier and the TCP.");
            this.numExAxOffsetMin.UserEdited = false;
            this.numExAxOffsetMin.Value = 0D;
            // 
            // numStartInterpolate
            // 
            this.numStartInterpolate.AccessibleName = "Start Reduce Offset";
            this.numStartInterpolate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numStartInterpolate.ErrorProviderControl = null;
            this.numStartInterpolate.ExpressionErrorString = "Bad Expression";
            this.numStartInterpolate.LabelText = "Start Reduce Offset";
            this.numStartInterpolate.Location = new System.Drawing.Point(16, 272);
            this.numStartInterpolate.MaxValue = 1000000000D;
            this.numStartInterpolate.MaxValueErrorString = "Value exceeds maximum";
            this.numStartInterpolate.MinValue = -1000000000D;
            this.numStartInterpolate.MinValueErrorString = "Value is below minimum";
            this.numStartInterpolate.Name = "numStartInterpolate";
            this.numStartInterpolate.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numStartInterpolate.ReadOnly = false;
            this.numStartInterpolate.ShowLabel = true;
            this.numStartInterpolate.Size = new System.Drawing.Size(200, 34);
            this.numStartInterpolate.StepSize = 1D;
            this.numStartInterpolate.TabIndex = 8;
            this.numStartInterpolate.Text = "numericTextBox2";
            this.toolTip1.SetToolTip(this.numStartInterpolate, "The parallel offset between the linear axis and the TCP where the offset will star" +
        "t to be reduced.");
            this.numStartInterpolate.UserEdited = false;
            this.numStartInterpolate.Value = 0D;
            // 
            // numEndInterpolate
            // 
            this.numEndInterpolate.AccessibleName = "End Reduce Offset";
            this.numEndInterpolate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numEndInterpolate.ErrorProviderControl = null;
            this.numEndInterpolate.ExpressionErrorString = "Bad Expression";
            this.numEndInterpolate.LabelText = "End Reduce Offset";
            this.numEndInterpolate.Location = new System.Drawing.Point(16, 232);
            this.numEndInterpolate.MaxValue = 1000000000D;
            this.numEndInterpolate.MaxValueErrorString = "Value exceeds maximum";
            this.numEndInterpolate.MinValue = -1000000000D;
            this.numEndInterpolate.MinValueErrorString = "Value is below minimum";
            this.numEndInterpolate.Name = "numEndInterpolate";
            this.numEndInterpolate.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numEndInterpolate.ReadOnly = false;
            this.numEndInterpolate.ShowLabel = true;
            this.numEndInterpolate.Size = new System.Drawing.Size(201, 34);
            this.numEndInterpolate.StepSize = 1D;
            this.numEndInterpolate.TabIndex = 7;
            this.numEndInterpolate.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numEndInterpolate, "The parallel offset between the linear axis and the TCP where the minimum offset " +
        "will be reached.");
            this.numEndInterpolate.UserEdited = false;
            this.numEndInterpolate.Value = 0D;
            // 
            // numExtAxOffsetRot
            // 
            this.numExtAxOffsetRot.AccessibleName = "Angle relative Base Frame ";
            this.numExtAxOffsetRot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numExtAxOffsetRot.ErrorProviderControl = null;
            this.numExtAxOffsetRot.ExpressionErrorString = "Bad Expression";
            this.numExtAxOffsetRot.LabelText = "Angle relative Base Frame ";
            this.numExtAxOffsetRot.Location = new System.Drawing.Point(16, 152);
            this.numExtAxOffsetRot.MaxValue = 1000000000D;
            this.numExtAxOffsetRot.MaxValueErrorString = "Value exceeds maximum";
            this.numExtAxOffsetRot.MinValue = -1000000000D;
            this.numExtAxOffsetRot.MinValueErrorString = "Value is below minimum";
            this.numExtAxOffsetRot.Name = "numExtAxOffsetRot";
            this.numExtAxOffsetRot.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Angle;
            this.numExtAxOffsetRot.ReadOnly = false;
            this.numExtAxOffsetRot.ShowLabel = true;
            this.numExtAxOffsetRot.Size = new System.Drawing.Size(200, 34);
            this.numExtAxOffsetRot.StepSize = 1D;
            this.numExtAxOffsetRot.TabIndex = 5;
            this.toolTip1.SetToolTip(this.numExtAxOffsetRot, "Defines the robots working position relative the external axis base frame (if not" +
        " fixed value is selected).");
            this.numExtAxOffsetRot.UserEdited = false;
            this.numExtAxOffsetRot.Value = 0D;
            // 
            // numMinRotation
            // 
            this.numMinRotation.AccessibleName = "Min Movement";
            this.numMinRotation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numMinRotation.ErrorProviderControl = null;
            this.numMinRotation.ExpressionErrorString = "Bad Expression";
            this.numMinRotation.LabelText = "Min Movement";
            this.numMinRotation.Location = new System.Drawing.Point(16, 312);
            this.numMinRotation.MaxValue = 1000000000D;
            this.numMinRotation.MaxValueErrorString = "Value exceeds maximum";
            this.numMinRotation.MinValue = -1000000000D;
            this.numMinRotation.MinValueErrorString = "Value is below minimum";
            this.numMinRotation.Name = "numMinRotation";
            this.numMinRotation.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Angle;
            this.numMinRotation.ReadOnly = false;
            this.numMinRotation.ShowLabel = true;
            this.numMinRotation.Size = new System.Drawing.Size(200, 34);
            this.numMinRotation.StepSize = 1D;
            this.numMinRotation.TabIndex = 9;
            this.toolTip1.SetToolTip(this.numMinRotation, "Minimum allowed movement for the axis (to get smooth movements).");
            this.numMinRotation.UserEdited = false;
            this.numMinRotation.Value = 0D;
            // 
            // cmbExtAxJoints
            // 
            this.cmbExtAxJoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbExtAxJoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExtAxJoints.FormattingEnabled = true;
            this.cmbExtAxJoints.Location = new System.Drawing.Point(16, 25);
            this.cmbExtAxJoints.Name = "cmbExtAxJoints";
            this.cmbExtAxJoints.Size = new System.Drawing.Size(200, 21);
            this.cmbExtAxJoints.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cmbExtAxJoints, "Select the axis to be interpolated.");
            // 
            // btnCurrentPos
            // 
            this.btnCurrentPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCurrentPos.Location = new System.Drawing.Point(114, 55);
            this.btnCurrentPos.Name = "btnCurrentPos";
            this.btnCurrentPos.Size = new System.Drawing.Size(102, 23);
            this.btnCurrentPos.TabIndex = 2;
            this.btnCurrentPos.Text = "Read Current Pos.";
            this.toolTip1.SetToolTip(this.btnCurrentPos, "Reads the current position of a linear external axis.");
            this.btnCurrentPos.UseVisualStyleBackColor = true;
            this.btnCurrentPos.Click += new System.EventHandler(this.btnCurrentPos_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // chkSoftMin
            // 
            this.chkSoftMin.AutoSize = true;
            this.chkSoftMin.Location = new System.Drawing.Point(16, 355);
            this.chkSoftMin.Name = "chkSoftMin";
            this.chkSoftMin.Size = new System.Drawing.Size(123, 17);
            this.chkSoftMin.TabIndex = 10;
            this.chkSoftMin.Text = "Smooth Interpolation";
            this.toolTip1.SetToolTip(this.chkSoftMin, "Calculates interpolation for smooth movements.");
            this.chkSoftMin.UseVisualStyleBackColor = true;
            this.chkSoftMin.Visible = false;
            // 
            // ExtAxCoordinated
            // 
            this.AdjustableHeight = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.numMinMovement);
            this.Controls.Add(this.btnCurrentPos);
            this.Controls.Add(this.cmbExtAxJoints);
            this.Controls.Add(this.numEndInterpolate);
            this.Controls.Add(this.numStartInterpolate);
            this.Controls.Add(this.numExAxOffsetMin);
            this.Controls.Add(this.rdbOffset_2);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.rdbOffset);
            this.Controls.Add(this.rdbFixed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numMinRotation);
            this.Controls.Add(this.numExtAxOffsetRot);
            this.Controls.Add(this.numExtAxOffset);
            this.Controls.Add(this.chkSoftMin);
            this.Location = new System.Drawing.Point(0, 1);
            this.Name = "ExtAxCoordinated";
            this.Size = new System.Drawing.Size(230, 409);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
