/*
 * Provides a panel that edits GlobalData.FansSetpointList, a list of up to 15 per-layer fan speed
 * setpoints. Each setpoint holds a layer, a fan from 1 to 12 and a speed from 0 to 255. It also
 * edits the flag GlobalData.FansSetpoint.Overwrite. Adding updates a matching layer and fan pair
 * or appends a new one, then sorts the list and rebuilds three column labels through
 * ProcessTools.UpdateSetpointsListLabel. The input group is enabled only while overwrite is
 * checked. The settings are written to XML when the control is disposed and on Close.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class FanSpeedControl : ToolControlBase
    {
        private CheckBox chkOverwrite;
        private GroupBox groupBox1;
        private NumericTextBox numLayer;
        private NumericTextBox numFan;
        private NumericTextBox numSpeed;
        private Button btnAddSetpoint;
        private Button btnRemoveLast;
        private Button btnClearList;
        private Label lblLayer;
        private Label lblFan;
        private Label lblSpeed;
        private Button btnClose;

        public FanSpeedControl()
        {
            InitializeComponent();
            Caption = "Fans Layer Setpoints";

            chkOverwrite.Checked = GlobalData.FansSetpoint.Overwrite;
            chkOverwrite.CheckedChanged += ChkOverwrite_CheckedChanged;

            // Starts at layer 1 and fan 1, the lowest values Add accepts.
            numLayer.Value = 1;
            numFan.Value = 1;

            // Every input and list button sits in groupBox1, so this one switch locks them all.
            groupBox1.Enabled = chkOverwrite.Checked;

            UpdateLabels();

            this.Disposed += delegate { ReadWriteXML.WriteXML(); };
        }

        private void ChkOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            GlobalData.FansSetpoint.Overwrite = chkOverwrite.Checked;
            groupBox1.Enabled = chkOverwrite.Checked;
        }

        /// <summary>
        /// Column numbers 1, 2 and 3 select the layer, fan and speed texts of the whole list.
        /// </summary>
        private void UpdateLabels()
        {
            lblLayer.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.FansSetpointList, 1);
            lblFan.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.FansSetpointList, 2);
            lblSpeed.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.FansSetpointList, 3);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        private void btnAddSetpoint_Click(object sender, EventArgs e)
        {
            // Rejects adds while overwrite is off, and any layer or fan below 1.
            if (!chkOverwrite.Checked || numLayer.Value < 1 || numFan.Value < 1)
            {
                return;
            }

            bool done = false;
            // Every entry with the same layer and fan gets the new speed. Its own Overwrite field
            // is left unchanged.
            for (int i = 0; i < GlobalData.FansSetpointList.Count; i++)
            {
                if (GlobalData.FansSetpointList[i].Layer == (int)numLayer.Value && GlobalData.FansSetpointList[i].Zone == (int)numFan.Value)
                {
                    GlobalData.FansSetpointList[i].Value = (int)numSpeed.Value;
                    done = true;
                }
            }
            // A new pair is appended only while the list holds fewer than 15 entries. At 15 it is
            // dropped without a message, although updates to existing pairs still go through.
            if (!done && GlobalData.FansSetpointList.Count < 15)
            {
                Data3DPsetpoint newSetpoint = new Data3DPsetpoint();
                newSetpoint.Layer = (int)numLayer.Value;
                newSetpoint.Zone = (int)numFan.Value;
                newSetpoint.Value = (int)numSpeed.Value;
                newSetpoint.Overwrite = chkOverwrite.Checked;
                GlobalData.FansSetpointList.Add(newSetpoint);
            }
            // Sorting after each add means "Remove last" takes the entry that is last in the
            // sorted order, which need not be the one added most recently.
            ProcessTools.SortSetpointsLayerAscending(GlobalData.FansSetpointList);
            UpdateLabels();
        }

        private void btnRemoveLast_Click(object sender, EventArgs e)
        {
            if (GlobalData.FansSetpointList.Count > 0)
            {
                GlobalData.FansSetpointList.RemoveAt(GlobalData.FansSetpointList.Count - 1);
            }
            UpdateLabels();
        }

        private void btnClearList_Click(object sender, EventArgs e)
        {
            GlobalData.FansSetpointList.Clear();
            UpdateLabels();
        }

        /// <summary>
        /// Number fields go into groupBox1, so they follow its enabled state. The minimum and
        /// maximum are set per field.
        /// </summary>
        private NumericTextBox AddNum(string label, int y, double min, double max)
        {
            NumericTextBox num = new NumericTextBox();
            num.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            num.LabelText = label;
            num.ShowLabel = true;
            num.Quantity = BuiltinQuantity.None;
            num.MinValue = min;
            num.MaxValue = max;
            num.StepSize = 1D;
            num.Location = new System.Drawing.Point(6, y);
            num.Size = new System.Drawing.Size(198, 34);
            groupBox1.Controls.Add(num);
            return num;
        }

        /// <summary>
        /// Buttons are full width in groupBox1, with the click handler passed in.
        /// </summary>
        private Button AddButton(string text, int y, EventHandler click)
        {
            Button btn = new Button();
            btn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btn.Location = new System.Drawing.Point(6, y);
            btn.Size = new System.Drawing.Size(198, 23);
            btn.Text = text;
            btn.UseVisualStyleBackColor = true;
            btn.Click += click;
            groupBox1.Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// Labels go on the panel itself, below the group, so they stay readable while the group is
        /// disabled. Bold is used for the column headers.
        /// </summary>
        private Label AddLabel(string text, int x, int y, bool bold)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(x, y);
            lbl.Text = text;
            if (bold)
            {
                lbl.Font = new System.Drawing.Font(lbl.Font, System.Drawing.FontStyle.Bold);
            }
            Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// groupBox1 must exist before AddNum and AddButton are called, because both add their
        /// controls to it.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            chkOverwrite = new CheckBox();
            chkOverwrite.AutoSize = true;
            chkOverwrite.Location = new System.Drawing.Point(10, 19);
            chkOverwrite.Text = "Overwrite FlexPendant settings";
            Controls.Add(chkOverwrite);

            groupBox1 = new GroupBox();
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Location = new System.Drawing.Point(10, 50);
            groupBox1.Size = new System.Drawing.Size(210, 237);
            groupBox1.Text = "Add Setpoints (max 15)";
            Controls.Add(groupBox1);

            numLayer = AddNum("Layer", 19, 1D, 1000000000D);
            numFan = AddNum("Fan (1-12)", 59, 1D, 12D);
            numSpeed = AddNum("Fan Speed", 99, 0D, 255D);
            btnAddSetpoint = AddButton("Add Setpoint", 144, btnAddSetpoint_Click);
            btnRemoveLast = AddButton("Remove last Setpoint", 173, btnRemoveLast_Click);
            btnClearList = AddButton("Clear Setpoints list", 202, btnClearList_Click);

            AddLabel("Layer", 17, 300, true);
            AddLabel("Fan", 95, 300, true);
            AddLabel("Speed", 160, 300, true);
            lblLayer = AddLabel("----", 27, 317, false);
            lblFan = AddLabel("----", 97, 317, false);
            lblSpeed = AddLabel("----", 167, 317, false);

            btnClose = new Button();
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(139, 574);
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            Controls.Add(btnClose);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FanSpeedControl";
            Size = new System.Drawing.Size(230, 611);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
