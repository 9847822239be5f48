using System;
using System.ComponentModel;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    /// <summary>
    /// Tool window for the print bed calibration grid. Each box edits a static setting in
    /// CalibrationTools directly, so the values persist after the window closes.
    /// </summary>
    public class PrintBedCalibPoints : ToolControlBase
    {
        private IContainer components = null;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private NumericTextBox numXstart;
        private NumericTextBox numXlength;
        private NumericTextBox numXcount;
        private NumericTextBox numYstart;
        private NumericTextBox numYlength;
        private NumericTextBox numYcount;
        private Button btnCreate;
        private Button btnClose;
        private ToolTip toolTip1;

        public PrintBedCalibPoints()
        {
            InitializeComponent();
            Caption = "Print Bed Calibration Points";

            // Each value is loaded before its handler is attached, so loading it does not write
            // back to the setting.
            numXstart.Value = CalibrationTools.CalibXstartPos;
            numXstart.ValueChanged += delegate { CalibrationTools.CalibXstartPos = numXstart.Value; };
            numXlength.Value = CalibrationTools.CalibXlength;
            numXlength.ValueChanged += delegate { CalibrationTools.CalibXlength = numXlength.Value; };
            numXcount.Value = CalibrationTools.CalibXcount;
            // Count boxes are limited to whole numbers from 1 to 1000, so the int cast drops no
            // fraction.
            numXcount.ValueChanged += delegate { CalibrationTools.CalibXcount = (int)numXcount.Value; };

            numYstart.Value = CalibrationTools.CalibYstartPos;
            numYstart.ValueChanged += delegate { CalibrationTools.CalibYstartPos = numYstart.Value; };
            numYlength.Value = CalibrationTools.CalibYlength;
            numYlength.ValueChanged += delegate { CalibrationTools.CalibYlength = numYlength.Value; };
            numYcount.Value = CalibrationTools.CalibYcount;
            numYcount.ValueChanged += delegate { CalibrationTools.CalibYcount = (int)numYcount.Value; };

            // Settings are saved whenever the window loses focus, not only on Close.
            this.Deactivate += delegate { ReadWriteXML.WriteXML(); };
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // The generated grid replaces any loaded print data.
            Main3DP._3DPFileData = CalibrationTools.CalibPointsList(CalibrationTools.CalibXcount, CalibrationTools.CalibXlength,
                                                                    CalibrationTools.CalibYcount, CalibrationTools.CalibYlength,
                                                                    CalibrationTools.CalibXstartPos, CalibrationTools.CalibYstartPos);
            // The filtered data starts from the full grid, so the filter runs on calibration
            // points only.
            Main3DP.Filtered3DPData = Main3DP._3DPFileData;
            CalibrationTools.CalibPath = true;

            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(false, true);
            Logger.AddMessage(new LogMessage("3DP - Print bed calibration path with " + Main3DP._3DPFileData.Count.ToString() + " points created.", LogMessageSeverity.Information));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.numXstart = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numXlength = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numXcount = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numYstart = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numYlength = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numYcount = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.numXstart);
            this.groupBox1.Controls.Add(this.numXlength);
            this.groupBox1.Controls.Add(this.numXcount);
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(210, 142);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "X Direction";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.numYstart);
            this.groupBox2.Controls.Add(this.numYlength);
            this.groupBox2.Controls.Add(this.numYcount);
            this.groupBox2.Location = new System.Drawing.Point(10, 160);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(210, 142);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Y Direction";
            // 
            // numXstart
            // 
            this.numXstart.AccessibleName = "Start Position X";
            this.numXstart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numXstart.ErrorProviderControl = null;
            this.numXstart.ExpressionErrorString = "Bad Expression";
            this.numXstart.LabelText = "Start Position X";
            this.numXstart.Location = new System.Drawing.Point(6, 19);
            this.numXstart.MaxValue = 1000000000D;
            this.numXstart.MaxValueErrorString = "Value exceeds maximum";
            this.numXstart.MinValue = -1000000000D;
            this.numXstart.MinValueErrorString = "Value is below minimum";
            this.numXstart.Name = "numXstart";
            this.numXstart.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numXstart.ReadOnly = false;
            this.numXstart.ShowLabel = true;
            this.numXstart.Size = new System.Drawing.Size(198, 34);
            this.numXstart.StepSize = 0.001D;
            this.numXstart.TabIndex = 0;
            this.numXstart.Text = "numericTextBox1";
            this.numXstart.UserEdited = false;
            this.numXstart.Value = 0D;
            // 
            // numXlength
            // 
            this.numXlength.AccessibleName = "Length X";
            this.numXlength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numXlength.ErrorProviderControl = null;
            this.numXlength.ExpressionErrorString = "Bad Expression";
            this.numXlength.LabelText = "Length X";
            this.numXlength.Location = new System.Drawing.Point(6, 59);
            this.numXlength.MaxValue = 1000000000D;
            this.numXlength.MaxValueErrorString = "Value exceeds maximum";
            this.numXlength.MinValue = 0D;
            this.numXlength.MinValueErrorString = "Value is below minimum";
            this.numXlength.Name = "numXlength";
            this.numXlength.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numXlength.ReadOnly = false;
            this.numXlength.ShowLabel = true;
            this.numXlength.Size = new System.Drawing.Size(198, 34);
            this.numXlength.StepSize = 0.001D;
            this.numXlength.TabIndex = 1;
            this.numXlength.Text = "numericTextBox1";
            this.numXlength.UserEdited = false;
            this.numXlength.Value = 0D;
            // 
            // numXcount
            // 
            this.numXcount.AccessibleName = "Number of Points X";
            this.numXcount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numXcount.ErrorProviderControl = null;
            this.numXcount.ExpressionErrorString = "Bad Expression";
            this.numXcount.LabelText = "Number of Points X";
            this.numXcount.Location = new System.Drawing.Point(6, 99);
            this.numXcount.MaxValue = 1000D;
            this.numXcount.MaxValueErrorString = "Value exceeds maximum";
            this.numXcount.MinValue = 1D;
            this.numXcount.MinValueErrorString = "Value is below minimum";
            this.numXcount.Name = "numXcount";
            this.numXcount.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numXcount.ReadOnly = false;
            this.numXcount.ShowLabel = true;
            this.numXcount.Size = new System.Drawing.Size(198, 34);
            this.numXcount.StepSize = 1D;
            this.numXcount.TabIndex = 2;
            this.numXcount.Text = "numericTextBox1";
            this.numXcount.UserEdited = false;
            this.numXcount.Value = 0D;
            // 
            // numYstart
            // 
            this.numYstart.AccessibleName = "Start Position Y";
            this.numYstart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numYstart.ErrorProviderControl = null;
            this.numYstart.ExpressionErrorString = "Bad Expression";
            this.numYstart.LabelText = "Start Position Y";
            this.numYstart.Location = new System.Drawing.Point(6, 19);
            this.numYstart.MaxValue = 1000000000D;
            this.numYstart.MaxValueErrorString = "Value exceeds maximum";
            this.numYstart.MinValue = -1000000000D;
            this.numYstart.MinValueErrorString = "Value is below minimum";
            this.numYstart.Name = "numYstart";
            this.numYstart.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numYstart.ReadOnly = false;
            this.numYstart.ShowLabel = true;
            this.numYstart.Size = new System.Drawing.Size(198, 34);
            this.numYstart.StepSize = 0.001D;
            this.numYstart.TabIndex = 0;
            this.numYstart.Text = "numericTextBox1";
            this.numYstart.UserEdited = false;
            this.numYstart.Value = 0D;
            // 
            // numYlength
            // 
            this.numYlength.AccessibleName = "Length Y";
            this.numYlength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numYlength.ErrorProviderControl = null;
            this.numYlength.ExpressionErrorString = "Bad Expression";
            this.numYlength.LabelText = "Length Y";
            this.numYlength.Location = new System.Drawing.Point(6, 59);
            this.numYlength.MaxValue = 1000000000D;
            this.numYlength.MaxValueErrorString = "Value exceeds maximum";
            this.numYlength.MinValue = 0D;
            this.numYlength.MinValueErrorString = "Value is below minimum";
            this.numYlength.Name = "numYlength";
            this.numYlength.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numYlength.ReadOnly = false;
            this.numYlength.ShowLabel = true;
            this.numYlength.Size = new System.Drawing.Size(198, 34);
            this.numYlength.StepSize = 0.001D;
            this.numYlength.TabIndex = 1;
            this.numYlength.Text = "numericTextBox1";
            this.numYlength.UserEdited = false;
            this.numYlength.Value = 0D;
            // 
            // numYcount
            // 
            this.numYcount.AccessibleName = "Number of Points Y";
            this.numYcount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numYcount.ErrorProviderControl = null;
            this.numYcount.ExpressionErrorString = "Bad Expression";
            this.numYcount.LabelText = "Number of Points Y";
            this.numYcount.Location = new System.Drawing.Point(6, 99);
            this.numYcount.MaxValue = 1000D;
            this.numYcount.MaxValueErrorString = "Value exceeds maximum";
            this.numYcount.MinValue = 1D;
            this.numYcount.MinValueErrorString = "Value is below minimum";
            this.numYcount.Name = "numYcount";
            this.numYcount.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Number;
            this.numYcount.ReadOnly = false;
            this.numYcount.ShowLabel = true;
            this.numYcount.Size = new System.Drawing.Size(198, 34);
            this.numYcount.StepSize = 1D;
            this.numYcount.TabIndex = 2;
            this.numYcount.Text = "numericTextBox1";
            this.numYcount.UserEdited = false;
            this.numYcount.Value = 0D;
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(16, 315);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnCreate.TabIndex = 2;
            this.btnCreate.Text = "Create";
            this.toolTip1.SetToolTip(this.btnCreate, "Create the calibration points as the print path in the active work object.");
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(139, 315);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // PrintBedCalibPoints
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnClose);
            this.Name = "PrintBedCalibPoints";
            this.Size = new System.Drawing.Size(230, 355);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
