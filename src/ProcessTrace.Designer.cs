namespace RS_3DP
{
    partial class ProcessTrace
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.posFlangeOffset = new ABB.Robotics.RobotStudio.Stations.Forms.PositionControl();
            this.numMinDistance = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numRedrawRate = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkActive = new System.Windows.Forms.CheckBox();
            this.chkRemoveGeometry = new System.Windows.Forms.CheckBox();
            this.chkTransient = new System.Windows.Forms.CheckBox();
            this.btnColor = new System.Windows.Forms.Button();
            this.colorDialogTube = new System.Windows.Forms.ColorDialog();
            this.chkGunOn = new System.Windows.Forms.CheckBox();
            this.chkDiaAuto = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.btnColor2 = new System.Windows.Forms.Button();
            this.colorDialogTube2 = new System.Windows.Forms.ColorDialog();
            this.btnClose = new System.Windows.Forms.Button();
            this.numTubeDia = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmbTraceWobj = new System.Windows.Forms.ComboBox();
            this.labelTraceWobj = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCurrentLayer = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // posFlangeOffset
            // 
            this.posFlangeOffset.AccessibleName = "Flange Offset";
            this.posFlangeOffset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.posFlangeOffset.ErrorProviderControl = null;
            this.posFlangeOffset.ExpressionErrorString = "Bad Expression";
            this.posFlangeOffset.LabelQuantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.posFlangeOffset.LabelText = "Flange Offset";
            this.posFlangeOffset.Location = new System.Drawing.Point(6, 105);
            this.posFlangeOffset.MaxValueErrorString = "Value exceeds maximum";
            this.posFlangeOffset.MinValueErrorString = "Value is below minimum";
            this.posFlangeOffset.Name = "posFlangeOffset";
            this.posFlangeOffset.NumTextBoxes = 3;
            this.posFlangeOffset.ReadOnly = false;
            this.posFlangeOffset.RefCoordSys = null;
            this.posFlangeOffset.ShowLabel = true;
            this.posFlangeOffset.Size = new System.Drawing.Size(215, 34);
            this.posFlangeOffset.TabIndex = 3;
            this.posFlangeOffset.Text = "positionControl1";
            this.toolTip1.SetToolTip(this.posFlangeOffset, "Offset from the TCP to the trace.");
            this.posFlangeOffset.VerticalLayout = false;
            // 
            // numMinDistance
            // 
            this.numMinDistance.AccessibleName = "Min Distance";
            this.numMinDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numMinDistance.ErrorProviderControl = null;
            this.numMinDistance.ExpressionErrorString = "Bad Expression";
            this.numMinDistance.LabelText = "Min Distance";
            this.numMinDistance.Location = new System.Drawing.Point(6, 188);
            this.numMinDistance.MaxValue = 100D;
            this.numMinDistance.MaxValueErrorString = "Value exceeds maximum";
            this.numMinDistance.MinValue = 0.001D;
            this.numMinDistance.MinValueErrorString = "Value is below minimum";
            this.numMinDistance.Name = "numMinDistance";
            this.numMinDistance.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numMinDistance.ReadOnly = false;
            this.numMinDistance.ShowLabel = true;
            this.numMinDistance.Size = new System.Drawing.Size(215, 34);
            this.numMinDistance.StepSize = 1;
            this.numMinDistance.TabIndex = 6;
            this.numMinDistance.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numMinDistance, "Min distance between the points used for building up the trace, affects the simula" +
        "tion performance.");
            this.numMinDistance.UserEdited = false;
            this.numMinDistance.Value = 0.001D;
            // 
            // numRedrawRate
            // 
            this.numRedrawRate.AccessibleName = "Redraw Rate (ms)";
            this.numRedrawRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numRedrawRate.ErrorProviderControl = null;
            this.numRedrawRate.ExpressionErrorString = "Bad Expression";
            this.numRedrawRate.LabelText = "Redraw Rate (ms)";
            this.numRedrawRate.Location = new System.Drawing.Point(6, 228);
            this.numRedrawRate.MaxValue = 2000D;
            this.numRedrawRate.MaxValueErrorString = "Value exceeds maximum";
            this.numRedrawRate.MinValue = 100D;
            this.numRedrawRate.MinValueErrorString = "Value is below minimum";
            this.numRedrawRate.Name = "numRedrawRate";
            this.numRedrawRate.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numRedrawRate.ReadOnly = false;
            this.numRedrawRate.ShowLabel = true;
            this.numRedrawRate.Size = new System.Drawing.Size(215, 34);
            this.numRedrawRate.StepSize = 1;
            this.numRedrawRate.TabIndex = 7;
            this.numRedrawRate.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numRedrawRate, "Redrawe time of the trace, affects the simulation performance.");
            this.numRedrawRate.UserEdited = false;
            this.numRedrawRate.Value = 100D;
            // 
            // chkActive
            // 
            this.chkActive.AutoSize = true;
            this.chkActive.Location = new System.Drawing.Point(8, 11);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new System.Drawing.Size(90, 17);
            this.chkActive.TabIndex = 0;
            this.chkActive.Text = "Enable Trace";
            this.toolTip1.SetToolTip(this.chkActive, "Enables the process trace.");
            this.chkActive.UseVisualStyleBackColor = true;
            // 
            // chkRemoveGeometry
            // 
            this.chkRemoveGeometry.AutoSize = true;
            this.chkRemoveGeometry.Location = new System.Drawing.Point(11, 377);
            this.chkRemoveGeometry.Name = "chkRemoveGeometry";
            this.chkRemoveGeometry.Size = new System.Drawing.Size(114, 17);
            this.chkRemoveGeometry.TabIndex = 10;
            this.chkRemoveGeometry.Text = "Remove Geometry";
            this.toolTip1.SetToolTip(this.chkRemoveGeometry, "Removes the geometry from the trace, improves the simulation performance.");
            this.chkRemoveGeometry.UseVisualStyleBackColor = true;
            // 
            // chkTransient
            // 
            this.chkTransient.AutoSize = true;
            this.chkTransient.Location = new System.Drawing.Point(11, 400);
            this.chkTransient.Name = "chkTransient";
            this.chkTransient.Size = new System.Drawing.Size(70, 17);
            this.chkTransient.TabIndex = 11;
            this.chkTransient.Text = "Transient";
            this.toolTip1.SetToolTip(this.chkTransient, "The trace will be deleted at simulation stop, improves the simulation performance" +
        ".");
            this.chkTransient.UseVisualStyleBackColor = true;
            // 
            // btnColor
            // 
            this.btnColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnColor.Location = new System.Drawing.Point(3, 74);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(85, 21);
            this.btnColor.TabIndex = 9;
            this.toolTip1.SetToolTip(this.btnColor, "Tube color for even layers.");
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // chkGunOn
            // 
            this.chkGunOn.AutoSize = true;
            this.chkGunOn.Location = new System.Drawing.Point(8, 34);
            this.chkGunOn.Name = "chkGunOn";
            this.chkGunOn.Size = new System.Drawing.Size(146, 17);
            this.chkGunOn.TabIndex = 1;
            this.chkGunOn.Text = "Trace only at Process On";
            this.toolTip1.SetToolTip(this.chkGunOn, "The trace will only be enabled at process on sections.\r\n");
            this.chkGunOn.UseVisualStyleBackColor = true;
            // 
            // chkDiaAuto
            // 
            this.chkDiaAuto.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkDiaAuto.AutoSize = true;
            this.chkDiaAuto.Location = new System.Drawing.Point(164, 165);
            this.chkDiaAuto.Name = "chkDiaAuto";
            this.chkDiaAuto.Size = new System.Drawing.Size(48, 17);
            this.chkDiaAuto.TabIndex = 5;
            this.chkDiaAuto.Text = "Auto";
            this.toolTip1.SetToolTip(this.chkDiaAuto, "Checked if the diameter specified in the G-code should be used.");
            this.chkDiaAuto.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.lblColor2);
            this.groupBox3.Controls.Add(this.lblColor1);
            this.groupBox3.Controls.Add(this.btnColor2);
            this.groupBox3.Controls.Add(this.btnColor);
            this.groupBox3.Location = new System.Drawing.Point(6, 268);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(92, 103);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Color";
            // 
            // lblColor2
            // 
            this.lblColor2.AutoSize = true;
            this.lblColor2.Location = new System.Drawing.Point(3, 16);
            this.lblColor2.Name = "lblColor2";
            this.lblColor2.Size = new System.Drawing.Size(61, 13);
            this.lblColor2.TabIndex = 5;
            this.lblColor2.Text = "Odd Layers";
            // 
            // lblColor1
            // 
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(3, 58);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.Size = new System.Drawing.Size(66, 13);
            this.lblColor1.TabIndex = 4;
            this.lblColor1.Text = "Even Layers";
            // 
            // btnColor2
            // 
            this.btnColor2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnColor2.Location = new System.Drawing.Point(3, 32);
            this.btnColor2.Name = "btnColor2";
            this.btnColor2.Size = new System.Drawing.Size(85, 21);
            this.btnColor2.TabIndex = 8;
            this.toolTip1.SetToolTip(this.btnColor2, "Tube color for odd layers.");
            this.btnColor2.UseVisualStyleBackColor = true;
            this.btnColor2.Click += new System.EventHandler(this.btnColor2_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(126, 423);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 23);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // numTubeDia
            // 
            this.numTubeDia.AccessibleName = "Tube Diameter";
            this.numTubeDia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numTubeDia.ErrorProviderControl = null;
            this.numTubeDia.ExpressionErrorString = "Bad Expression";
            this.numTubeDia.LabelText = "Tube Diameter";
            this.numTubeDia.Location = new System.Drawing.Point(6, 148);
            this.numTubeDia.MaxValue = 10D;
            this.numTubeDia.MaxValueErrorString = "Value exceeds maximum";
            this.numTubeDia.MinValue = 0.001D;
            this.numTubeDia.MinValueErrorString = "Value is below minimum";
            this.numTubeDia.Name = "numTubeDia";
            this.numTubeDia.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numTubeDia.ReadOnly = false;
            this.numTubeDia.ShowLabel = true;
            this.numTubeDia.Size = new System.Drawing.Size(130, 34);
            this.numTubeDia.StepSize = 1;
            this.numTubeDia.TabIndex = 4;
            this.numTubeDia.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numTubeDia, "Diameter of the tube trace.");
            this.numTubeDia.UserEdited = false;
            this.numTubeDia.Value = 0.003D;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // cmbTraceWobj
            // 
            this.cmbTraceWobj.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTraceWobj.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTraceWobj.FormattingEnabled = true;
            this.cmbTraceWobj.Location = new System.Drawing.Point(6, 78);
            this.cmbTraceWobj.Name = "cmbTraceWobj";
            this.cmbTraceWobj.Size = new System.Drawing.Size(215, 21);
            this.cmbTraceWobj.TabIndex = 2;
            // 
            // labelTraceWobj
            // 
            this.labelTraceWobj.AutoSize = true;
            this.labelTraceWobj.Location = new System.Drawing.Point(6, 59);
            this.labelTraceWobj.Name = "labelTraceWobj";
            this.labelTraceWobj.Size = new System.Drawing.Size(93, 13);
            this.labelTraceWobj.TabIndex = 15;
            this.labelTraceWobj.Text = "Trace Workobject";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(134, 284);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Current Layer";
            // 
            // lblCurrentLayer
            // 
            this.lblCurrentLayer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrentLayer.AutoSize = true;
            this.lblCurrentLayer.Location = new System.Drawing.Point(134, 304);
            this.lblCurrentLayer.Name = "lblCurrentLayer";
            this.lblCurrentLayer.Size = new System.Drawing.Size(19, 13);
            this.lblCurrentLayer.TabIndex = 17;
            this.lblCurrentLayer.Text = "----";
            // 
            // ProcessTrace
            // 
            this.AdjustableHeight = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.lblCurrentLayer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelTraceWobj);
            this.Controls.Add(this.cmbTraceWobj);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.chkGunOn);
            this.Controls.Add(this.chkDiaAuto);
            this.Controls.Add(this.chkActive);
            this.Controls.Add(this.numRedrawRate);
            this.Controls.Add(this.numMinDistance);
            this.Controls.Add(this.posFlangeOffset);
            this.Controls.Add(this.chkRemoveGeometry);
            this.Controls.Add(this.chkTransient);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.numTubeDia);
            this.Name = "ProcessTrace";
            this.Size = new System.Drawing.Size(230, 461);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ABB.Robotics.RobotStudio.Stations.Forms.PositionControl posFlangeOffset;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numMinDistance;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numRedrawRate;
        private System.Windows.Forms.CheckBox chkActive;
        private System.Windows.Forms.CheckBox chkRemoveGeometry;
        private System.Windows.Forms.CheckBox chkTransient;
        private System.Windows.Forms.Button btnColor;
        private System.Windows.Forms.ColorDialog colorDialogTube;
        private System.Windows.Forms.CheckBox chkGunOn;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnColor2;
        private System.Windows.Forms.ColorDialog colorDialogTube2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblColor2;
        private System.Windows.Forms.Label lblColor1;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numTubeDia;
        private System.Windows.Forms.CheckBox chkDiaAuto;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox cmbTraceWobj;
        private System.Windows.Forms.Label labelTraceWobj;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblCurrentLayer;
    }
}
