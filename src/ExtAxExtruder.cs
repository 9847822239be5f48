/*
 * A RobotStudio tool panel that chooses which external joint drives the extruder and edits that
 * extruder's rotation settings, all held in the shared ExternalAxisTools.ExtruderData object. Each
 * numeric box writes into that object as soon as its value changes, and the constructor loads the
 * stored values back into the boxes. Apply checks the ratios and binds the selected joint as the
 * extruder. It also takes that joint out of the other axis roles and refreshes the main 3DP
 * window. ReadWriteXML.WriteXML is called whenever the panel is deactivated.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace RS_3DP
{
    public class ExtAxExtruder : ToolControlBase
    {
        /// <summary>
        /// Container that owns toolTip1, so Dispose releases the tooltip through it.
        /// </summary>
        private IContainer components;

        private Label label1;

        private NumericTextBox numRotationRatio;

        private NumericTextBox numRotOff;

        private Button btnApply;

        private Button btnClose;

        /// <summary>
        /// Items are added in the same order as ExternalAxisTools.ExternalJointsList, so
        /// SelectedIndex indexes that list directly in btnApply_Click.
        /// </summary>
        private ComboBox cmbExtAxJoints;

        private NumericTextBox numRotOn;

        private NumericTextBox numDistRotOff;

        private GroupBox groupBox1;

        private GroupBox groupBox2;

        private GroupBox groupBox3;

        private RadioButton rdbDynamic;

        private RadioButton rdbFixed;

        private ToolTip toolTip1;

        private Button btnCalculateFactor;

        private NumericTextBox numDynamicFactor;

        private NumericTextBox numDynamicFactorBWD;

        private NumericTextBox numRotationRatioBWD;

        private GroupBox groupBox4;

        private GroupBox groupBox5;

        public ExtAxExtruder()
        {
            InitializeComponent();
            // Edits reach ExtruderData at once, without Apply; Apply only validates them and
            // assigns the joint.
            numRotationRatio.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.ExtruderRotation = numRotationRatio.Value;
            };
            numRotationRatioBWD.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.ExtruderRotationBWD = numRotationRatioBWD.Value;
            };
            numRotOff.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.ExtruderRewind = numRotOff.Value;
            };
            numRotOn.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.ExtruderForward = numRotOn.Value;
            };
            numDistRotOff.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.PreDistRewind = numDistRotOff.Value;
            };
            numDynamicFactor.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.FlowFactor = numDynamicFactor.Value;
            };
            numDynamicFactorBWD.ValueChanged += delegate
            {
                ExternalAxisTools.ExtruderData.FlowFactorBWD = numDynamicFactorBWD.Value;
            };
            // Fixed is the default here. The stored DynamicFlow may switch the choice to Dynamic
            // below, and this runs before RdbDynamic_CheckedChanged is attached, so loading a
            // saved dynamic setting never shows the displacement warning.
            rdbFixed.Checked = true;
            base.Caption = "Extruder Axis";
            // The joint list is rebuilt each time the panel opens, replacing the previous contents
            // of ExternalJointsList.
            ExternalAxisTools.ExternalJointsList = ExternalAxisTools.ExternalJoints(true, false);
            ExternalAxisTools.ExternalAxesMoveHome();
            // With no joints the combo and Apply stay disabled, so btnApply_Click never indexes an
            // empty list.
            if (ExternalAxisTools.ExternalJointsList.Count < 1)
            {
                cmbExtAxJoints.Enabled = false;
                btnApply.Enabled = false;
            }
            else
            {
                cmbExtAxJoints.Enabled = true;
                btnApply.Enabled = true;
                ExternalAxisTools.ExternalJointsList.ForEach(delegate (Data3DPexternalJoint x)
                {
                    cmbExtAxJoints.Items.Add(x.ToString());
                });
                cmbExtAxJoints.SelectedIndex = 0;
            }
            numRotationRatio.Value = ExternalAxisTools.ExtruderData.ExtruderRotation;
            numRotationRatioBWD.Value = ExternalAxisTools.ExtruderData.ExtruderRotationBWD;
            numDistRotOff.Value = ExternalAxisTools.ExtruderData.PreDistRewind;
            numRotOff.Value = ExternalAxisTools.ExtruderData.ExtruderRewind;
            numRotOn.Value = ExternalAxisTools.ExtruderData.ExtruderForward;
            rdbDynamic.Checked = ExternalAxisTools.ExtruderData.DynamicFlow;
            numDynamicFactor.Enabled = ExternalAxisTools.ExtruderData.DynamicFlow;
            numDynamicFactor.Value = ExternalAxisTools.ExtruderData.FlowFactor;
            numDynamicFactorBWD.Enabled = ExternalAxisTools.ExtruderData.DynamicFlow;
            numDynamicFactorBWD.Value = ExternalAxisTools.ExtruderData.FlowFactorBWD;
            btnCalculateFactor.Enabled = ExternalAxisTools.ExtruderData.DynamicFlow;
            // Attached only after the stored state has been loaded into the controls.
            rdbDynamic.CheckedChanged += RdbDynamic_CheckedChanged;
            // Settings are written out whenever the panel loses activation, not only on Apply.
            base.Deactivate += delegate
            {
                ReadWriteXML.WriteXML();
            };
        }

        /// <summary>
        /// Dynamic is refused while path-tune displacement is on. Unchecking rdbDynamic re-enters
        /// this handler, which sees it unchecked and only disables the three dynamic controls. The
        /// outer call then finishes and applies the same disabled state again.
        /// </summary>
        private void RdbDynamic_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbDynamic.Checked && Main3DP.PathTuneSettings.DisplacementOnOff)
            {
                MessageBox.Show("Dynamic Rotation Ratio not possible when process points are displaced.\n\nDeactivate 'Path Tune - Process On/Off displacement' and try again.", "Warning", MessageBoxButtons.OK);
                rdbDynamic.Checked = false;
                rdbFixed.Checked = true;
            }
            numDynamicFactor.Enabled = rdbDynamic.Checked;
            numDynamicFactorBWD.Enabled = rdbDynamic.Checked;
            btnCalculateFactor.Enabled = rdbDynamic.Checked;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseTool();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Without filtered 3DP data, Apply returns silently and changes nothing.
            if (Main3DP.Filtered3DPData.Count < 1)
            {
                return;
            }
            if (rdbFixed.Checked)
            {
                // The FWD ratio must always be nonzero, but a zero BWD ratio is only rejected when
                // a rewind distance is set. Example: ratio 5, BWD 0, distance 0 passes; the same
                // with distance 2 is rejected. The dynamic branch applies the same rule to the
                // flow factors.
                if (ExternalAxisTools.ExtruderData.ExtruderRotation == 0.0 || (ExternalAxisTools.ExtruderData.ExtruderRotationBWD == 0.0 && ExternalAxisTools.ExtruderData.PreDistRewind > 0.0))
                {
                    MessageBox.Show("Rotation Ratio can not be zero.", "Warning", MessageBoxButtons.OK);
                    return;
                }
            }
            else if (ExternalAxisTools.ExtruderData.FlowFactor == 0.0 || (ExternalAxisTools.ExtruderData.FlowFactorBWD == 0.0 && ExternalAxisTools.ExtruderData.PreDistRewind > 0.0))
            {
                MessageBox.Show("Rotation Factor can not be zero.", "Warning", MessageBoxButtons.OK);
                return;
            }
            RsMechanicalUnit mechUnit = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].MechUnit;
            int jointNr = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].JointNumber;
            // A non-rotational joint, or a zero ratio in Fixed mode, clears the extruder
            // assignment instead of applying it; the main list is still refreshed, and nothing is
            // logged.
            if (ExternalAxisTools.GetJointType(mechUnit, jointNr) != JointType.Rotational || (numRotationRatio.Value == 0.0 && !rdbDynamic.Checked))
            {
                ExternalAxisTools.ExtruderData.Clear();
                (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
                return;
            }
            // Entries for the same mechanism and joint are removed from the general external axes
            // list, so the joint does not also drive another axis. MechUnit is compared by
            // reference.
            for (int i = 0; i < ExternalAxisTools.ExternalAxesList.Count; i++)
            {
                Data3DPexternalAxis item = ExternalAxisTools.ExternalAxesList[i];
                if ((object)item.MechUnit == mechUnit && item.JointNumber == jointNr)
                {
                    ExternalAxisTools.ExternalAxesList.Remove(item);
                }
            }
            ExternalAxisTools.ExtruderData.MechUnit = mechUnit;
            ExternalAxisTools.ExtruderData.JointType = ExternalAxisTools.GetJointType(mechUnit, jointNr);
            ExternalAxisTools.ExtruderData.JointNumber = jointNr;
            ExternalAxisTools.ExtruderData.Valid = true;
            // Valid marks the assignment as usable, and DynamicFlow is taken from the radio button
            // only at Apply time.
            ExternalAxisTools.ExtruderData.Zeroing = true;
            ExternalAxisTools.ExtruderData.DynamicFlow = rdbDynamic.Checked;
            // If the aligned-nozzle role uses this same joint, that role is cleared, so one joint
            // serves only one role.
            if ((object)ExternalAxisTools.ExtruderData.MechUnit == ExternalAxisTools.AlignedNozzleData.MechUnit && ExternalAxisTools.ExtruderData.JointNumber == ExternalAxisTools.AlignedNozzleData.JointNumber)
            {
                ExternalAxisTools.AlignedNozzleData.Clear();
            }
            (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
            Logger.AddMessage(new LogMessage("3DP - New Extruder Axis settings applied.", LogMessageSeverity.Information));
        }

        private void btnCalculateFactor_Click(object sender, EventArgs e)
        {
            // The computed factors replace ExtruderData through the out parameter, and the boxes
            // are then updated from the new object.
            ExternalAxisTools.DynamicFlowValue(Main3DP._3DPFileData, ExternalAxisTools.ExtruderData, out ExternalAxisTools.ExtruderData);
            numDynamicFactor.Value = ExternalAxisTools.ExtruderData.FlowFactor;
            numDynamicFactorBWD.Value = ExternalAxisTools.ExtruderData.FlowFactorBWD;
        }

        /// <summary>
        /// Disposes the designer container (and the tooltip in it) before the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Every numeric box has a minimum of 0, so negative ratios, factors or
        /// distances cannot be entered. groupBox4 and groupBox5 hold no controls; they only frame
        /// the Fixed and Dynamic areas drawn over them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.numRotationRatio = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numRotOff = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmbExtAxJoints = new System.Windows.Forms.ComboBox();
            this.numRotOn = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numDistRotOff = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.numDynamicFactorBWD = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numRotationRatioBWD = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numDynamicFactor = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnCalculateFactor = new System.Windows.Forms.Button();
            this.rdbDynamic = new System.Windows.Forms.RadioButton();
            this.rdbFixed = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "External Axis";
            //
            // numRotationRatio
            //
            this.numRotationRatio.AccessibleName = "Rotation FWD (rev/meter)";
            this.numRotationRatio.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numRotationRatio.ErrorProviderControl = null;
            this.numRotationRatio.ExpressionErrorString = "Bad Expression";
            this.numRotationRatio.LabelText = "Rotation FWD (rev/meter)";
            this.numRotationRatio.Location = new System.Drawing.Point(16, 48);
            this.numRotationRatio.MaxValue = 1000000000D;
            this.numRotationRatio.MaxValueErrorString = "Value exceeds maximum";
            this.numRotationRatio.MinValue = 0D;
            this.numRotationRatio.MinValueErrorString = "Value is below minimum";
            this.numRotationRatio.Name = "numRotationRatio";
            this.numRotationRatio.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numRotationRatio.ReadOnly = false;
            this.numRotationRatio.ShowLabel = true;
            this.numRotationRatio.Size = new System.Drawing.Size(182, 34);
            this.numRotationRatio.StepSize = 1D;
            this.numRotationRatio.TabIndex = 2;
            this.numRotationRatio.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numRotationRatio, "Extruder screw revolutions per meter.");
            this.numRotationRatio.UserEdited = false;
            this.numRotationRatio.Value = 0D;
            //
            // numRotOff
            //
            this.numRotOff.AccessibleName = "BWD rotation at Stand Still (deg)";
            this.numRotOff.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numRotOff.ErrorProviderControl = null;
            this.numRotOff.ExpressionErrorString = "Bad Expression";
            this.numRotOff.LabelText = "BWD rotation at Stand Still (deg)";
            this.numRotOff.Location = new System.Drawing.Point(16, 59);
            this.numRotOff.MaxValue = 1000000000D;
            this.numRotOff.MaxValueErrorString = "Value exceeds maximum";
            this.numRotOff.MinValue = 0D;
            this.numRotOff.MinValueErrorString = "Value is below minimum";
            this.numRotOff.Name = "numRotOff";
            this.numRotOff.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numRotOff.ReadOnly = false;
            this.numRotOff.ShowLabel = true;
            this.numRotOff.Size = new System.Drawing.Size(182, 34);
            this.numRotOff.StepSize = 1D;
            this.numRotOff.TabIndex = 8;
            this.numRotOff.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numRotOff, "Backward rotation after process off when the robot stands still.");
            this.numRotOff.UserEdited = false;
            this.numRotOff.Value = 0D;
            //
            // btnApply
            //
            this.btnApply.Location = new System.Drawing.Point(13, 547);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 9;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            //
            // btnClose
            //
            this.btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(138, 547);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            //
            // cmbExtAxJoints
            //
            this.cmbExtAxJoints.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.cmbExtAxJoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExtAxJoints.FormattingEnabled = true;
            this.cmbExtAxJoints.Location = new System.Drawing.Point(13, 32);
            this.cmbExtAxJoints.Name = "cmbExtAxJoints";
            this.cmbExtAxJoints.Size = new System.Drawing.Size(200, 21);
            this.cmbExtAxJoints.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cmbExtAxJoints, "Select the external axis that controls the extruder.\r\n");
            //
            // numRotOn
            //
            this.numRotOn.AccessibleName = "FWD rotation at Stand Still (deg)";
            this.numRotOn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numRotOn.ErrorProviderControl = null;
            this.numRotOn.ExpressionErrorString = "Bad Expression";
            this.numRotOn.LabelText = "FWD rotation at Stand Still (deg)";
            this.numRotOn.Location = new System.Drawing.Point(16, 19);
            this.numRotOn.MaxValue = 1000000000D;
            this.numRotOn.MaxValueErrorString = "Value exceeds maximum";
            this.numRotOn.MinValue = 0D;
            this.numRotOn.MinValueErrorString = "Value is below minimum";
            this.numRotOn.Name = "numRotOn";
            this.numRotOn.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numRotOn.ReadOnly = false;
            this.numRotOn.ShowLabel = true;
            this.numRotOn.Size = new System.Drawing.Size(182, 34);
            this.numRotOn.StepSize = 1D;
            this.numRotOn.TabIndex = 6;
            this.numRotOn.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numRotOn, "Forward rotation at process on before robot movement starts.\r\n\r\n");
            this.numRotOn.UserEdited = false;
            this.numRotOn.Value = 0D;
            //
            // numDistRotOff
            //
            this.numDistRotOff.AccessibleName = "Moving dist. with BWD rotation";
            this.numDistRotOff.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numDistRotOff.ErrorProviderControl = null;
            this.numDistRotOff.ExpressionErrorString = "Bad Expression";
            this.numDistRotOff.LabelText = "Moving dist. with BWD rotation";
            this.numDistRotOff.Location = new System.Drawing.Point(16, 19);
            this.numDistRotOff.MaxValue = 1000D;
            this.numDistRotOff.MaxValueErrorString = "Value exceeds maximum";
            this.numDistRotOff.MinValue = 0D;
            this.numDistRotOff.MinValueErrorString = "Value is below minimum";
            this.numDistRotOff.Name = "numDistRotOff";
            this.numDistRotOff.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numDistRotOff.ReadOnly = false;
            this.numDistRotOff.ShowLabel = true;
            this.numDistRotOff.Size = new System.Drawing.Size(182, 34);
            this.numDistRotOff.StepSize = 1D;
            this.numDistRotOff.TabIndex = 7;
            this.numDistRotOff.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numDistRotOff, "Distance with backward rotation before process off.");
            this.numDistRotOff.UserEdited = false;
            this.numDistRotOff.Value = 0D;
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.numRotOn);
            this.groupBox1.Location = new System.Drawing.Point(7, 355);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(213, 66);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Process On";
            //
            // groupBox2
            //
            this.groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.numRotOff);
            this.groupBox2.Controls.Add(this.numDistRotOff);
            this.groupBox2.Location = new System.Drawing.Point(7, 427);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(213, 103);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Process Off";
            //
            // groupBox3
            //
            this.groupBox3.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.numDynamicFactorBWD);
            this.groupBox3.Controls.Add(this.numRotationRatioBWD);
            this.groupBox3.Controls.Add(this.numDynamicFactor);
            this.groupBox3.Controls.Add(this.btnCalculateFactor);
            this.groupBox3.Controls.Add(this.rdbDynamic);
            this.groupBox3.Controls.Add(this.rdbFixed);
            this.groupBox3.Controls.Add(this.numRotationRatio);
            this.groupBox3.Controls.Add(this.groupBox4);
            this.groupBox3.Controls.Add(this.groupBox5);
            this.groupBox3.Location = new System.Drawing.Point(7, 59);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(213, 289);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Rotation Ratio";
            //
            // numDynamicFactorBWD
            //
            this.numDynamicFactorBWD.AccessibleName = "Rot Factor BWD (deg/mm E-value)";
            this.numDynamicFactorBWD.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numDynamicFactorBWD.ErrorProviderControl = null;
            this.numDynamicFactorBWD.ExpressionErrorString = "Bad Expression";
            this.numDynamicFactorBWD.LabelText = "Rot Factor BWD (deg/mm E-value)";
            this.numDynamicFactorBWD.Location = new System.Drawing.Point(16, 199);
            this.numDynamicFactorBWD.MaxValue = 1000000000D;
            this.numDynamicFactorBWD.MaxValueErrorString = "Value exceeds maximum";
            this.numDynamicFactorBWD.MinValue = 0D;
            this.numDynamicFactorBWD.MinValueErrorString = "Value is below minimum";
            this.numDynamicFactorBWD.Name = "numDynamicFactorBWD";
            this.numDynamicFactorBWD.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numDynamicFactorBWD.ReadOnly = false;
            this.numDynamicFactorBWD.ShowLabel = true;
            this.numDynamicFactorBWD.Size = new System.Drawing.Size(182, 34);
            this.numDynamicFactorBWD.StepSize = 1D;
            this.numDynamicFactorBWD.TabIndex = 6;
            this.numDynamicFactorBWD.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numDynamicFactorBWD, "Dynamic rotation factor used to calculate extruder screw rotation (Number of degr" +
                    "ees rotation per mm E-value).");
            this.numDynamicFactorBWD.UserEdited = false;
            this.numDynamicFactorBWD.Value = 0D;
            //
            // numRotationRatioBWD
            //
            this.numRotationRatioBWD.AccessibleName = "Rotation BWD (rev/meter)";
            this.numRotationRatioBWD.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numRotationRatioBWD.ErrorProviderControl = null;
            this.numRotationRatioBWD.ExpressionErrorString = "Bad Expression";
            this.numRotationRatioBWD.LabelText = "Rotation BWD (rev/meter)";
            this.numRotationRatioBWD.Location = new System.Drawing.Point(16, 85);
            this.numRotationRatioBWD.MaxValue = 1000000000D;
            this.numRotationRatioBWD.MaxValueErrorString = "Value exceeds maximum";
            this.numRotationRatioBWD.MinValue = 0D;
            this.numRotationRatioBWD.MinValueErrorString = "Value is below minimum";
            this.numRotationRatioBWD.Name = "numRotationRatioBWD";
            this.numRotationRatioBWD.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numRotationRatioBWD.ReadOnly = false;
            this.numRotationRatioBWD.ShowLabel = true;
            this.numRotationRatioBWD.Size = new System.Drawing.Size(182, 34);
            this.numRotationRatioBWD.StepSize = 1D;
            this.numRotationRatioBWD.TabIndex = 3;
            this.numRotationRatioBWD.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numRotationRatioBWD, "Extruder screw revolutions per meter.");
            this.numRotationRatioBWD.UserEdited = false;
            this.numRotationRatioBWD.Value = 0D;
            //
            // numDynamicFactor
            //
            this.numDynamicFactor.AccessibleName = "Rot Factor FWD (deg/mm E-value)";
            this.numDynamicFactor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.numDynamicFactor.ErrorProviderControl = null;
            this.numDynamicFactor.ExpressionErrorString = "Bad Expression";
            this.numDynamicFactor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numDynamicFactor.LabelText = "Rot Factor FWD (deg/mm E-value)";
            this.numDynamicFactor.Location = new System.Drawing.Point(16, 162);
            this.numDynamicFactor.MaxValue = 1000000000D;
            this.numDynamicFactor.MaxValueErrorString = "Value exceeds maximum";
            this.numDynamicFactor.MinValue = 0D;
            this.numDynamicFactor.MinValueErrorString = "Value is below minimum";
            this.numDynamicFactor.Name = "numDynamicFactor";
            this.numDynamicFactor.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numDynamicFactor.ReadOnly = false;
            this.numDynamicFactor.ShowLabel = true;
            this.numDynamicFactor.Size = new System.Drawing.Size(182, 34);
            this.numDynamicFactor.StepSize = 1D;
            this.numDynamicFactor.TabIndex = 4;
            this.numDynamicFactor.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numDynamicFactor, "Dynamic rotation factor used to calculate extruder screw rotation (Number of degr" +
                    "ees rotation per mm E-value).");
            this.numDynamicFactor.UserEdited = false;
            this.numDynamicFactor.Value = 0D;
            //
            // btnCalculateFactor
            //
            this.btnCalculateFactor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.btnCalculateFactor.Location = new System.Drawing.Point(16, 243);
            this.btnCalculateFactor.Name = "btnCalculateFactor";
            this.btnCalculateFactor.Size = new System.Drawing.Size(182, 23);
            this.btnCalculateFactor.TabIndex = 5;
            this.btnCalculateFactor.Text = "Calculate Dynamic Rotation Factor";
            this.toolTip1.SetToolTip(this.btnCalculateFactor, "Calculates dynamic rotation factor from selected fixed rotation and first E-value" +
                    " in the G-code.");
            this.btnCalculateFactor.UseVisualStyleBackColor = true;
            this.btnCalculateFactor.Click += new System.EventHandler(this.btnCalculateFactor_Click);
            //
            // rdbDynamic
            //
            this.rdbDynamic.AutoSize = true;
            this.rdbDynamic.Location = new System.Drawing.Point(16, 140);
            this.rdbDynamic.Name = "rdbDynamic";
            this.rdbDynamic.Size = new System.Drawing.Size(66, 17);
            this.rdbDynamic.TabIndex = 3;
            this.rdbDynamic.TabStop = true;
            this.rdbDynamic.Text = "Dynamic";
            this.toolTip1.SetToolTip(this.rdbDynamic, "Dynamic rotation ratio calculated from G-code E-value (relative E-values not supp" +
                    "orted).");
            this.rdbDynamic.UseVisualStyleBackColor = true;
            //
            // rdbFixed
            //
            this.rdbFixed.AutoSize = true;
            this.rdbFixed.Location = new System.Drawing.Point(16, 26);
            this.rdbFixed.Name = "rdbFixed";
            this.rdbFixed.Size = new System.Drawing.Size(50, 17);
            this.rdbFixed.TabIndex = 1;
            this.rdbFixed.TabStop = true;
            this.rdbFixed.Text = "Fixed";
            this.toolTip1.SetToolTip(this.rdbFixed, "Fixed rotation ratio.");
            this.rdbFixed.UseVisualStyleBackColor = true;
            //
            // groupBox4
            //
            this.groupBox4.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.groupBox4.Location = new System.Drawing.Point(7, 12);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox4.Size = new System.Drawing.Size(200, 113);
            this.groupBox4.TabIndex = 7;
            this.groupBox4.TabStop = false;
            //
            // groupBox5
            //
            this.groupBox5.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            			| AnchorStyles.Right)));
            this.groupBox5.Location = new System.Drawing.Point(7, 129);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox5.Size = new System.Drawing.Size(200, 149);
            this.groupBox5.TabIndex = 8;
            this.groupBox5.TabStop = false;
            //
            // toolTip1
            //
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            //
            // ExtAxExtruder
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScroll = true;
            this.AdjustableHeight = true;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cmbExtAxJoints);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Name = "ExtAxExtruder";
            this.Size = new System.Drawing.Size(226, 587);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
