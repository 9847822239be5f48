/*
 * Provides a RobotStudio tool panel that assigns one external joint to turn the nozzle and stores
 * the result in the shared ExternalAxisTools.AlignedNozzleData. The joint either follows the path
 * direction with an angle offset and a reorient distance, or holds a fixed angle. The constructor
 * rebuilds ExternalAxisTools.ExternalJointsList, fills the combo box in the same order, preselects
 * the joint already stored and loads the stored values into the controls. Apply checks the input
 * and takes the joint away from the per-axis list and the extruder. It then writes the settings
 * and refreshes the axis list in the main 3DP window. ReadWriteXML.WriteXML is called when the
 * panel deactivates or is closed.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class ExtAxAlignedNozzle : ToolControlBase
    {
        private Label label1;
        private ComboBox cmbExtAxJoints;
        private CheckBox chkActive;
        private RadioButton rdbAligned;
        private RadioButton rdbFixed;
        private NumericTextBox numAngle;
        private NumericTextBox numReorientDist;
        private Button btnApply;
        private Button btnClose;

        public ExtAxAlignedNozzle()
        {
            InitializeComponent();
            Caption = "Aligned Nozzle Axis";

            // This shared static list is also reassigned by ExtAxFromGcode with other arguments.
            // btnApply_Click looks up joints by the combo's SelectedIndex, so the combo items must
            // be added in the same order as this list.
            ExternalAxisTools.ExternalJointsList = ExternalAxisTools.ExternalJoints(true, false);
            for (int i = 0; i < ExternalAxisTools.ExternalJointsList.Count; i++)
            {
                cmbExtAxJoints.Items.Add(ExternalAxisTools.ExternalJointsList[i].ToString());
                // The object cast compares mechanism references, not any overloaded equality, so
                // only the very same mechanism instance preselects its row.
                if ((object)ExternalAxisTools.ExternalJointsList[i].MechUnit == ExternalAxisTools.AlignedNozzleData.MechUnit && ExternalAxisTools.ExternalJointsList[i].JointNumber == ExternalAxisTools.AlignedNozzleData.JointNumber)
                {
                    cmbExtAxJoints.SelectedIndex = i;
                }
            }
            // Falls back to the first joint when the stored joint is not in the list, for example
            // when no nozzle axis has been applied yet.
            if (cmbExtAxJoints.Items.Count > 0 && cmbExtAxJoints.SelectedIndex < 0)
            {
                cmbExtAxJoints.SelectedIndex = 0;
            }
            // With no joints the combo and Apply are disabled, but the check box, radio buttons
            // and number fields stay editable.
            cmbExtAxJoints.Enabled = cmbExtAxJoints.Items.Count > 0;
            btnApply.Enabled = cmbExtAxJoints.Items.Count > 0;

            chkActive.Checked = ExternalAxisTools.AlignedNozzleData.Valid;
            rdbAligned.Checked = ExternalAxisTools.AlignedNozzleData.Aligned;
            rdbFixed.Checked = !ExternalAxisTools.AlignedNozzleData.Aligned;
            numAngle.Value = ExternalAxisTools.AlignedNozzleData.Angle;
            numReorientDist.Value = ExternalAxisTools.AlignedNozzleData.ReorientDistance;
            // Runs once for the loaded state. Only rdbAligned needs a handler, because radio
            // buttons in one container toggle together: clicking rdbFixed unchecks rdbAligned and
            // raises its CheckedChanged.
            UpdateUI();
            rdbAligned.CheckedChanged += delegate { UpdateUI(); };

            this.Deactivate += delegate { ReadWriteXML.WriteXML(); };
        }

        private void UpdateUI()
        {
            // The reorient distance only matters in aligned mode. The same angle field is
            // relabelled as an offset to the path or as an absolute angle.
            numReorientDist.Enabled = rdbAligned.Checked;
            numAngle.LabelText = rdbAligned.Checked ? "Angle offset to path" : "Fixed angle";
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Nothing is applied until filtered 3DP data exists and a joint is selected.
            if (Main3DP.Filtered3DPData.Count < 1 || cmbExtAxJoints.SelectedIndex < 0)
            {
                return;
            }
            RsMechanicalUnit mechUnit = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].MechUnit;
            int jointNr = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex].JointNumber;
            // Unchecking "Use Nozzle Axis", or choosing a joint that is not rotational, clears the
            // stored nozzle data instead of saving it; the list is refreshed and no log message is
            // written.
            if (!chkActive.Checked || ExternalAxisTools.GetJointType(mechUnit, jointNr) != JointType.Rotational)
            {
                ExternalAxisTools.AlignedNozzleData.Clear();
                (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
                return;
            }
            // Walks backwards so that RemoveAt does not shift entries still to be visited. Every
            // entry for this joint is removed, so the joint is not also driven as an ordinary
            // external axis.
            for (int i = ExternalAxisTools.ExternalAxesList.Count - 1; i >= 0; i--)
            {
                Data3DPexternalAxis item = ExternalAxisTools.ExternalAxesList[i];
                if ((object)item.MechUnit == mechUnit && item.JointNumber == jointNr)
                {
                    ExternalAxisTools.ExternalAxesList.RemoveAt(i);
                }
            }
            // The same joint cannot stay the extruder axis either.
            if ((object)ExternalAxisTools.ExtruderData.MechUnit == mechUnit && ExternalAxisTools.ExtruderData.JointNumber == jointNr)
            {
                ExternalAxisTools.ExtruderData.Clear();
            }
            ExternalAxisTools.AlignedNozzleData.MechUnit = mechUnit;
            ExternalAxisTools.AlignedNozzleData.JointNumber = jointNr;
            // Always Rotational here, because any other joint type returned at the check above.
            ExternalAxisTools.AlignedNozzleData.JointType = JointType.Rotational;
            ExternalAxisTools.AlignedNozzleData.Angle = numAngle.Value;
            ExternalAxisTools.AlignedNozzleData.Aligned = rdbAligned.Checked;
            ExternalAxisTools.AlignedNozzleData.ReorientDistance = numReorientDist.Value;
            // Valid is set only after every field has been written.
            ExternalAxisTools.AlignedNozzleData.Valid = true;
            (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
            Logger.AddMessage(new LogMessage("3DP - New Aligned Nozzle Axis settings applied.", LogMessageSeverity.Information));
        }

        /// <summary>
        /// Builds a labelled number field with a range of plus or minus 1e9 and step 1, and adds it
        /// straight to this panel. The caller or UpdateUI sets its label; quantity sets the unit
        /// shown.
        /// </summary>
        private NumericTextBox AddNum(BuiltinQuantity quantity, int y)
        {
            NumericTextBox num = new NumericTextBox();
            num.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            num.ShowLabel = true;
            num.Quantity = quantity;
            num.MinValue = -1000000000D;
            num.MaxValue = 1000000000D;
            num.StepSize = 1D;
            num.Location = new System.Drawing.Point(16, y);
            num.Size = new System.Drawing.Size(198, 34);
            Controls.Add(num);
            return num;
        }

        /// <summary>
        /// Creates and places every control and wires the Apply and Close handlers. The constructor
        /// runs it first, because it reads and writes these controls.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            label1 = new Label();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 14);
            label1.Text = "Nozzle Axis";
            Controls.Add(label1);

            cmbExtAxJoints = new ComboBox();
            cmbExtAxJoints.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbExtAxJoints.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExtAxJoints.Location = new System.Drawing.Point(16, 32);
            cmbExtAxJoints.Size = new System.Drawing.Size(198, 21);
            Controls.Add(cmbExtAxJoints);

            chkActive = new CheckBox();
            chkActive.AutoSize = true;
            chkActive.Location = new System.Drawing.Point(16, 62);
            chkActive.Text = "Use Nozzle Axis";
            Controls.Add(chkActive);

            rdbAligned = new RadioButton();
            rdbAligned.AutoSize = true;
            rdbAligned.Location = new System.Drawing.Point(16, 88);
            rdbAligned.Text = "Aligned to path";
            Controls.Add(rdbAligned);

            rdbFixed = new RadioButton();
            rdbFixed.AutoSize = true;
            rdbFixed.Location = new System.Drawing.Point(16, 111);
            rdbFixed.Text = "Fixed angle";
            Controls.Add(rdbFixed);

            numAngle = AddNum(BuiltinQuantity.Angle, 137);
            numReorientDist = AddNum(BuiltinQuantity.Length, 177);
            numReorientDist.MinValue = 0D;
            numReorientDist.LabelText = "Reorient distance";

            btnApply = new Button();
            btnApply.Location = new System.Drawing.Point(13, 225);
            btnApply.Size = new System.Drawing.Size(75, 23);
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += new EventHandler(btnApply_Click);
            Controls.Add(btnApply);

            btnClose = new Button();
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(139, 225);
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            Controls.Add(btnClose);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ExtAxAlignedNozzle";
            Size = new System.Drawing.Size(230, 265);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
