/*
 * Provides a panel that edits GlobalData.ExtruderHeatSettings: an overwrite flag, four heat-zone
 * setpoints, a maximum deviation and a stand-still timeout. No Apply step exists: each control
 * writes its value into the global settings as soon as it changes, cast to int. The number fields
 * are enabled only while the overwrite box is checked. ReadWriteXML.WriteXML runs on deactivate
 * and on Close.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class ExtruderHeatSettings : ToolControlBase
    {
        private CheckBox chkOverwrite;
        private NumericTextBox numZone1;
        private NumericTextBox numZone2;
        private NumericTextBox numZone3;
        private NumericTextBox numZone4;
        private NumericTextBox numMaxDev;
        private NumericTextBox numTimeOut;
        private Button btnClose;

        public ExtruderHeatSettings()
        {
            InitializeComponent();
            Caption = "Extruder Heat Settings";

            // The stored values are loaded before any handler is attached below. Filling the
            // fields therefore does not write them back into GlobalData.
            chkOverwrite.Checked = GlobalData.ExtruderHeatSettings.Overwrite;
            numZone1.Value = GlobalData.ExtruderHeatSettings.SetpointHeatZone1;
            numZone2.Value = GlobalData.ExtruderHeatSettings.SetpointHeatZone2;
            numZone3.Value = GlobalData.ExtruderHeatSettings.SetpointHeatZone3;
            numZone4.Value = GlobalData.ExtruderHeatSettings.SetpointHeatZone4;
            numMaxDev.Value = GlobalData.ExtruderHeatSettings.MaxDeviation;
            numTimeOut.Value = GlobalData.ExtruderHeatSettings.StandStillTimeOut;
            EnableInputs();

            // The overwrite flag is stored at once and also decides whether the fields can be
            // edited.
            chkOverwrite.CheckedChanged += delegate { GlobalData.ExtruderHeatSettings.Overwrite = chkOverwrite.Checked; EnableInputs(); };
            // The cast truncates toward zero, so a typed 215.7 is stored as 215.
            numZone1.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.SetpointHeatZone1 = (int)numZone1.Value; };
            numZone2.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.SetpointHeatZone2 = (int)numZone2.Value; };
            numZone3.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.SetpointHeatZone3 = (int)numZone3.Value; };
            numZone4.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.SetpointHeatZone4 = (int)numZone4.Value; };
            numMaxDev.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.MaxDeviation = (int)numMaxDev.Value; };
            numTimeOut.ValueChanged += delegate { GlobalData.ExtruderHeatSettings.StandStillTimeOut = (int)numTimeOut.Value; };

            this.Deactivate += delegate { ReadWriteXML.WriteXML(); };
        }

        /// <summary>
        /// Disabling only locks the fields; their values and the stored settings stay as they were.
        /// </summary>
        private void EnableInputs()
        {
            numZone1.Enabled = chkOverwrite.Checked;
            numZone2.Enabled = chkOverwrite.Checked;
            numZone3.Enabled = chkOverwrite.Checked;
            numZone4.Enabled = chkOverwrite.Checked;
            numMaxDev.Enabled = chkOverwrite.Checked;
            numTimeOut.Enabled = chkOverwrite.Checked;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        /// <summary>
        /// Builds a labelled number field without a unit, ranging from 0 to 1000 in steps of 1, and
        /// adds it to this panel at the given height.
        /// </summary>
        private NumericTextBox AddNum(string label, int y)
        {
            NumericTextBox num = new NumericTextBox();
            num.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            num.LabelText = label;
            num.ShowLabel = true;
            num.Quantity = BuiltinQuantity.None;
            num.MinValue = 0D;
            num.MaxValue = 1000D;
            num.StepSize = 1D;
            num.Location = new System.Drawing.Point(16, y);
            num.Size = new System.Drawing.Size(198, 34);
            Controls.Add(num);
            return num;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            chkOverwrite = new CheckBox();
            chkOverwrite.AutoSize = true;
            chkOverwrite.Location = new System.Drawing.Point(16, 15);
            chkOverwrite.Text = "Overwrite FlexPendant settings";
            Controls.Add(chkOverwrite);

            numZone1 = AddNum("Heat Zone 1 Setpoint (deg)", 45);
            numZone2 = AddNum("Heat Zone 2 Setpoint (deg)", 85);
            numZone3 = AddNum("Heat Zone 3 Setpoint (deg)", 125);
            numZone4 = AddNum("Heat Zone 4 Setpoint (deg)", 165);
            numMaxDev = AddNum("Max deviation (+/- deg)", 205);
            numTimeOut = AddNum("Stand Still Time Out", 245);

            btnClose = new Button();
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(139, 295);
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            Controls.Add(btnClose);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ExtruderHeatSettings";
            Size = new System.Drawing.Size(230, 335);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
