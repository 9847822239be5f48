/*
 * Tool panel that edits the tool rotation about X, Y and Z and chooses how targets are oriented:
 * fixed, aligned to the path with a reorient distance, or aligned to the robot base frame with an
 * optional dynamic offset angle. The constructor loads the fields from Main3DP and from the stored
 * alignment data, and UpdateUI enables only the fields that the chosen mode and the dynamic check
 * use. Nothing is stored until Apply, which writes the values back, passes the rotation to
 * ImportTools and reorients the targets through PathAlignTargets. Deactivate and Close both clear
 * the temporary frame graphics and save the XML settings.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class TargetsOrientation : ToolControlBase
    {
        private GroupBox groupRotation;
        private NumericTextBox numRX;
        private NumericTextBox numRY;
        private NumericTextBox numRZ;
        private RadioButton rdbFixed;
        private RadioButton rdbPathAligned;
        private RadioButton rdbBaseFrame;
        private NumericTextBox numReorientDist;
        private GroupBox groupBaseFrame;
        private CheckBox chkDynamic;
        private NumericTextBox numMaxOffsetAngle;
        private NumericTextBox numMinOffsetAngle;
        private NumericTextBox numStartReduce;
        private NumericTextBox numStopReduce;
        private Button btnApply;
        private Button btnClose;

        public TargetsOrientation()
        {
            InitializeComponent();
            Caption = "Targets Orientation";

            numRX.Value = Main3DP.RotationRX;
            numRY.Value = Main3DP.RotationRY;
            numRZ.Value = Main3DP.RotationRZ;

            // Path alignment wins when both data sets are Valid: both valid gives path-aligned,
            // neither gives fixed.
            rdbPathAligned.Checked = ExternalAxisTools.AlignedTargetsData.Valid;
            rdbBaseFrame.Checked = !ExternalAxisTools.AlignedTargetsData.Valid && TargetsOrientationsTools.BaseFrameAlignedTargets.Valid;
            rdbFixed.Checked = !rdbPathAligned.Checked && !rdbBaseFrame.Checked;
            numReorientDist.Value = ExternalAxisTools.AlignedTargetsData.ReorientDistance;

            chkDynamic.Checked = TargetsOrientationsTools.BaseFrameAlignedTargets.DynamicOffset;
            numMaxOffsetAngle.Value = TargetsOrientationsTools.BaseFrameAlignedTargets.MaxOffsetAngle;
            numMinOffsetAngle.Value = TargetsOrientationsTools.BaseFrameAlignedTargets.MinOffsetAngle;
            numStartReduce.Value = TargetsOrientationsTools.BaseFrameAlignedTargets.StartReduce;
            numStopReduce.Value = TargetsOrientationsTools.BaseFrameAlignedTargets.StopReduce;

            // Run once by hand, because the Checked values above were set before these handlers
            // were attached.
            UpdateUI();
            // A radio switch raises CheckedChanged on both the old and the new button, so UpdateUI
            // runs twice; it only sets Enabled flags, so that is harmless.
            rdbFixed.CheckedChanged += delegate { UpdateUI(); };
            rdbPathAligned.CheckedChanged += delegate { UpdateUI(); };
            rdbBaseFrame.CheckedChanged += delegate { UpdateUI(); };
            chkDynamic.CheckedChanged += delegate { UpdateUI(); };

            this.Deactivate += delegate
            {
                // Passing false only deletes the temporary tool graphics and draws none.
                TargetsOrientationsTools.SetTempFrame(false);
                ReadWriteXML.WriteXML();
            };
        }

        private void UpdateUI()
        {
            numReorientDist.Enabled = rdbPathAligned.Checked;
            groupBaseFrame.Enabled = rdbBaseFrame.Checked;
            // These depend on chkDynamic alone, but as children of groupBaseFrame they are also
            // greyed out whenever base-frame mode is off.
            numMaxOffsetAngle.Enabled = chkDynamic.Checked;
            numMinOffsetAngle.Enabled = chkDynamic.Checked;
            numStartReduce.Enabled = chkDynamic.Checked;
            numStopReduce.Enabled = chkDynamic.Checked;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            TargetsOrientationsTools.SetTempFrame(false);
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Every field is stored whatever mode is chosen, so the settings of an inactive mode
            // are kept for later.
            Main3DP.RotationRX = numRX.Value;
            Main3DP.RotationRY = numRY.Value;
            Main3DP.RotationRZ = numRZ.Value;
            ImportTools.CtrlOrientation = new Vector3(Main3DP.RotationRX, Main3DP.RotationRY, Main3DP.RotationRZ);

            TargetsOrientationsTools.BaseFrameAlignedTargets.DynamicOffset = chkDynamic.Checked;
            TargetsOrientationsTools.BaseFrameAlignedTargets.MaxOffsetAngle = numMaxOffsetAngle.Value;
            TargetsOrientationsTools.BaseFrameAlignedTargets.MinOffsetAngle = numMinOffsetAngle.Value;
            TargetsOrientationsTools.BaseFrameAlignedTargets.StartReduce = numStartReduce.Value;
            TargetsOrientationsTools.BaseFrameAlignedTargets.StopReduce = numStopReduce.Value;

            // Both flags false means fixed targets; the reorient distance is passed in every mode.
            TargetsOrientationsTools.PathAlignTargets(numReorientDist.Value, rdbPathAligned.Checked, rdbBaseFrame.Checked);

            Logger.AddMessage(new LogMessage("3DP - New Targets Orientation settings applied.", LogMessageSeverity.Information));
        }

        /// <summary>
        /// Creates a labelled numeric field at height y inside parent; callers space the fields 40
        /// pixels apart.
        /// </summary>
        private NumericTextBox AddNum(Control parent, string label, BuiltinQuantity quantity, int y)
        {
            NumericTextBox num = new NumericTextBox();
            num.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            num.LabelText = label;
            num.ShowLabel = true;
            num.Quantity = quantity;
            // Wide default bounds; numReorientDist raises its minimum to 0 afterwards.
            num.MinValue = -1000000000D;
            num.MaxValue = 1000000000D;
            num.StepSize = 1D;
            num.Location = new System.Drawing.Point(6, y);
            num.Size = new System.Drawing.Size(198, 34);
            parent.Controls.Add(num);
            return num;
        }

        /// <summary>
        /// All three radios go directly on the panel, so they share one container and WinForms
        /// makes them mutually exclusive.
        /// </summary>
        private RadioButton AddRadio(string text, int y)
        {
            RadioButton rdb = new RadioButton();
            rdb.AutoSize = true;
            rdb.Location = new System.Drawing.Point(16, y);
            rdb.Text = text;
            Controls.Add(rdb);
            return rdb;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            groupRotation = new GroupBox();
            groupRotation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupRotation.Location = new System.Drawing.Point(10, 10);
            groupRotation.Size = new System.Drawing.Size(210, 140);
            groupRotation.Text = "Tool Orientation";
            Controls.Add(groupRotation);
            numRX = AddNum(groupRotation, "Rotation about X", BuiltinQuantity.Angle, 19);
            numRY = AddNum(groupRotation, "Rotation about Y", BuiltinQuantity.Angle, 59);
            numRZ = AddNum(groupRotation, "Rotation about Z", BuiltinQuantity.Angle, 99);

            rdbFixed = AddRadio("Fixed targets", 160);
            rdbPathAligned = AddRadio("Targets aligned to path", 183);
            rdbBaseFrame = AddRadio("Targets aligned to robot base frame", 206);

            numReorientDist = AddNum(this, "Reorient distance", BuiltinQuantity.Length, 230);
            numReorientDist.Location = new System.Drawing.Point(16, 230);
            numReorientDist.MinValue = 0D;

            groupBaseFrame = new GroupBox();
            groupBaseFrame.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBaseFrame.Location = new System.Drawing.Point(10, 272);
            groupBaseFrame.Size = new System.Drawing.Size(210, 210);
            groupBaseFrame.Text = "Base Frame Alignment";
            Controls.Add(groupBaseFrame);

            chkDynamic = new CheckBox();
            chkDynamic.AutoSize = true;
            chkDynamic.Location = new System.Drawing.Point(6, 19);
            chkDynamic.Text = "Dynamic offset angle";
            groupBaseFrame.Controls.Add(chkDynamic);
            numMaxOffsetAngle = AddNum(groupBaseFrame, "Max offset angle", BuiltinQuantity.Angle, 43);
            numMinOffsetAngle = AddNum(groupBaseFrame, "Min offset angle", BuiltinQuantity.Angle, 83);
            numStartReduce = AddNum(groupBaseFrame, "Start reduce distance", BuiltinQuantity.Length, 123);
            numStopReduce = AddNum(groupBaseFrame, "Stop reduce distance", BuiltinQuantity.Length, 163);

            btnApply = new Button();
            btnApply.Location = new System.Drawing.Point(13, 495);
            btnApply.Size = new System.Drawing.Size(75, 23);
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += new EventHandler(btnApply_Click);
            Controls.Add(btnApply);

            btnClose = new Button();
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(145, 495);
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            Controls.Add(btnClose);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            Name = "TargetsOrientation";
            Size = new System.Drawing.Size(230, 535);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
