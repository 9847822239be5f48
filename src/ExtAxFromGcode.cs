/*
 * Provides a tool panel that ties a chosen external joint to one of the six G-code external-axis
 * values (index 0 to 5). On import these values are filled into ExtAxesGcode from the letters A,
 * B, C, U, V and W. The link is stored as a Data3DPexternalAxis with CalculationType 4 in
 * ExternalAxisTools.ExternalAxesList. The constructor rebuilds the joint list with
 * ExternalJoints(false, true), calls ExternalAxesMoveHome, fills the combo and shows the index
 * already stored for the selected joint. Apply replaces or adds that joint's entry, refreshes the
 * main window's axis list and reruns its FilterCalculations. The settings are written to XML on
 * deactivate and on close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class ExtAxFromGcode : ToolControlBase
    {
        private IContainer components = null;
        private Label label1;
        private ComboBox cmbExtAxJoints;
        private NumericTextBox numGcodeExtAx;
        private Button btnApply;
        private Button btnClose;
        private ToolTip toolTip1;

        public ExtAxFromGcode()
        {
            InitializeComponent();
            Caption = "External Axes from G-code";

            ExternalAxisTools.ExternalJointsList = ExternalAxisTools.ExternalJoints(false, true);
            ExternalAxisTools.ExternalAxesMoveHome();

            // With no joints the combo stays empty, and UpdateGcodeExtAx is never called, since it
            // would index the list with SelectedIndex -1.
            if (ExternalAxisTools.ExternalJointsList.Count < 1)
            {
                cmbExtAxJoints.Enabled = false;
                numGcodeExtAx.Enabled = false;
                btnApply.Enabled = false;
            }
            else
            {
                ExternalAxisTools.ExternalJointsList.ForEach(x => cmbExtAxJoints.Items.Add(x.ToString()));
                cmbExtAxJoints.SelectedIndex = 0;
                UpdateGcodeExtAx();
            }

            // Subscribed after the first selection, so the initial display comes only from the
            // explicit call above.
            cmbExtAxJoints.SelectedIndexChanged += (s, e) => UpdateGcodeExtAx();

            this.Deactivate += (s, e) => ReadWriteXML.WriteXML();
        }

        /// <summary>
        /// Shows the stored index for the selected joint, or 0 when it has none. Entries with
        /// another calculation type do not count, and if several entries match, the last one in the
        /// list wins.
        /// </summary>
        private void UpdateGcodeExtAx()
        {
            Data3DPexternalJoint joint = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex];
            // Reset first, so that switching to a joint without an entry does not keep showing the
            // previous joint's index.
            numGcodeExtAx.Value = 0;
            foreach (Data3DPexternalAxis data in ExternalAxisTools.ExternalAxesList)
            {
                if (data.MechUnit == joint.MechUnit && data.JointNumber == joint.JointNumber && data.CalculationType == 4)
                {
                    numGcodeExtAx.Value = data.GcodeExtAx;
                }
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (Main3DP.Filtered3DPData.Count < 1 || cmbExtAxJoints.SelectedIndex < 0)
            {
                return;
            }

            Data3DPexternalJoint joint = ExternalAxisTools.ExternalJointsList[cmbExtAxJoints.SelectedIndex];

            Data3DPexternalAxis data = new Data3DPexternalAxis();
            data.MechUnit = joint.MechUnit;
            data.JointNumber = joint.JointNumber;
            data.JointType = ExternalAxisTools.GetJointType(joint.MechUnit, joint.JointNumber);
            data.CalculationType = 4;
            // The cast truncates, but the field only allows 0 to 5 in steps of 1.
            data.GcodeExtAx = (int)numGcodeExtAx.Value;

            // The match ignores calculation type, so an existing entry for this joint of any kind
            // is overwritten rather than joined by a second one.
            int index = ExternalAxisTools.ExternalAxesList.FindIndex(a => a.MechUnit == data.MechUnit && a.JointNumber == data.JointNumber);
            if (index >= 0)
            {
                ExternalAxisTools.ExternalAxesList[index] = data;
            }
            else
            {
                ExternalAxisTools.ExternalAxesList.Add(data);
            }

            (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshExtAxList(ExternalAxisTools.ExternalAxesList, ExternalAxisTools.ExtruderData, ExternalAxisTools.AlignedNozzleData, ExternalAxisTools.AlignedTargetsData);
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
            Logger.AddMessage(new LogMessage("3DP - New External Axes from G-code settings applied.", LogMessageSeverity.Information));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        /// <summary>
        /// Disposes the components container, which owns toolTip1.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbExtAxJoints = new System.Windows.Forms.ComboBox();
            this.numGcodeExtAx = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "External Axis";
            // 
            // cmbExtAxJoints
            // 
            this.cmbExtAxJoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbExtAxJoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExtAxJoints.FormattingEnabled = true;
            this.cmbExtAxJoints.Location = new System.Drawing.Point(16, 30);
            this.cmbExtAxJoints.Name = "cmbExtAxJoints";
            this.cmbExtAxJoints.Size = new System.Drawing.Size(198, 21);
            this.cmbExtAxJoints.TabIndex = 1;
            // 
            // numGcodeExtAx
            // 
            this.numGcodeExtAx.AccessibleName = "G-code External Axis (0-5)";
            this.numGcodeExtAx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numGcodeExtAx.ErrorProviderControl = null;
            this.numGcodeExtAx.ExpressionErrorString = "Bad Expression";
            this.numGcodeExtAx.LabelText = "G-code External Axis (0-5)";
            this.numGcodeExtAx.Location = new System.Drawing.Point(16, 62);
            this.numGcodeExtAx.MaxValue = 5D;
            this.numGcodeExtAx.MaxValueErrorString = "Value exceeds maximum";
            this.numGcodeExtAx.MinValue = 0D;
            this.numGcodeExtAx.MinValueErrorString = "Value is below minimum";
            this.numGcodeExtAx.Name = "numGcodeExtAx";
            this.numGcodeExtAx.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numGcodeExtAx.ReadOnly = false;
            this.numGcodeExtAx.ShowLabel = true;
            this.numGcodeExtAx.Size = new System.Drawing.Size(198, 34);
            this.numGcodeExtAx.StepSize = 1D;
            this.numGcodeExtAx.TabIndex = 2;
            this.numGcodeExtAx.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numGcodeExtAx, "Index of the G-code external axis value that drives the selected joint.");
            this.numGcodeExtAx.UserEdited = false;
            this.numGcodeExtAx.Value = 0D;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(16, 110);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(139, 110);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // ExtAxFromGcode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbExtAxJoints);
            this.Controls.Add(this.numGcodeExtAx);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Name = "ExtAxFromGcode";
            this.Size = new System.Drawing.Size(230, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
