namespace RS_3DP
{
	partial class ProcessSettings
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessSettings));
			this.cmbMotionMode = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.cmbSpeedVia = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbProcess = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbSpeedProcess = new System.Windows.Forms.ComboBox();
			this.cmbZoneProcess = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbZoneVia = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbProcessZoneOnOff = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.chkDynamicProcessSpeed = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.numLayerMinTime = new System.Windows.Forms.NumericUpDown();
			this.numLayerMaxSpeed = new System.Windows.Forms.NumericUpDown();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.numLayerMinSpeed = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.numFirstLayerSpeed = new System.Windows.Forms.NumericUpDown();
            this.chkFixedProcessSpeed = new System.Windows.Forms.CheckBox();
            this.rdbMinTime = new System.Windows.Forms.RadioButton();
            this.rdbGcode = new System.Windows.Forms.RadioButton();
            this.toolTipProcessSettings = new System.Windows.Forms.ToolTip(this.components);
            this.chkIgnoreDispOff = new System.Windows.Forms.CheckBox();
            this.cmbSpeedWipe = new System.Windows.Forms.ComboBox();
            this.numWipeDelay = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMinTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMaxSpeed)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMinSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFirstLayerSpeed)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbMotionMode
            // 
            this.cmbMotionMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMotionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMotionMode.FormattingEnabled = true;
            this.cmbMotionMode.Location = new System.Drawing.Point(25, 91);
            this.cmbMotionMode.Name = "cmbMotionMode";
            this.cmbMotionMode.Size = new System.Drawing.Size(204, 21);
            this.cmbMotionMode.TabIndex = 2;
            this.toolTipProcessSettings.SetToolTip(this.cmbMotionMode, resources.GetString("cmbMotionMode.ToolTip"));
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Process Motion Mode";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(162, 756);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 22;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cmbSpeedVia
            // 
            this.cmbSpeedVia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSpeedVia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpeedVia.FormattingEnabled = true;
            this.cmbSpeedVia.Location = new System.Drawing.Point(18, 34);
            this.cmbSpeedVia.Name = "cmbSpeedVia";
            this.cmbSpeedVia.Size = new System.Drawing.Size(210, 21);
            this.cmbSpeedVia.TabIndex = 17;
            this.toolTipProcessSettings.SetToolTip(this.cmbSpeedVia, "Speed data for instructions where the process is off.");
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Speed";
            // 
            // cmbProcess
            // 
            this.cmbProcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbProcess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcess.FormattingEnabled = true;
            this.cmbProcess.Location = new System.Drawing.Point(25, 22);
            this.cmbProcess.Name = "cmbProcess";
            this.cmbProcess.Size = new System.Drawing.Size(204, 21);
            this.cmbProcess.TabIndex = 0;
            this.toolTipProcessSettings.SetToolTip(this.cmbProcess, "Select process instruction.");
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Process";
            // 
            // cmbSpeedProcess
            // 
            this.cmbSpeedProcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSpeedProcess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpeedProcess.FormattingEnabled = true;
            this.cmbSpeedProcess.Location = new System.Drawing.Point(7, 41);
            this.cmbSpeedProcess.Name = "cmbSpeedProcess";
            this.cmbSpeedProcess.Size = new System.Drawing.Size(204, 21);
            this.cmbSpeedProcess.TabIndex = 6;
            this.toolTipProcessSettings.SetToolTip(this.cmbSpeedProcess, "Fixed speed data for instructions where the process is on.");
            // 
            // cmbZoneProcess
            // 
            this.cmbZoneProcess.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbZoneProcess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZoneProcess.FormattingEnabled = true;
            this.cmbZoneProcess.Location = new System.Drawing.Point(18, 376);
            this.cmbZoneProcess.Name = "cmbZoneProcess";
            this.cmbZoneProcess.Size = new System.Drawing.Size(210, 21);
            this.cmbZoneProcess.TabIndex = 15;
            this.toolTipProcessSettings.SetToolTip(this.cmbZoneProcess, "Zone data for intermediate process instructions.");
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 317);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Zone Process On/Off ";
            // 
            // cmbZoneVia
            // 
            this.cmbZoneVia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbZoneVia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbZoneVia.FormattingEnabled = true;
            this.cmbZoneVia.Location = new System.Drawing.Point(18, 73);
            this.cmbZoneVia.Name = "cmbZoneVia";
            this.cmbZoneVia.Size = new System.Drawing.Size(210, 21);
            this.cmbZoneVia.TabIndex = 18;
            this.toolTipProcessSettings.SetToolTip(this.cmbZoneVia, "Zone data for instructions where the process is off.");
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 57);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Zone";
            // 
            // cmbProcessZoneOnOff
            // 
            this.cmbProcessZoneOnOff.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbProcessZoneOnOff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcessZoneOnOff.FormattingEnabled = true;
            this.cmbProcessZoneOnOff.Location = new System.Drawing.Point(18, 332);
            this.cmbProcessZoneOnOff.Name = "cmbProcessZoneOnOff";
            this.cmbProcessZoneOnOff.Size = new System.Drawing.Size(210, 21);
            this.cmbProcessZoneOnOff.TabIndex = 14;
            this.toolTipProcessSettings.SetToolTip(this.cmbProcessZoneOnOff, "Zone data for process on and off instructions.");
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 360);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(137, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "Zone Process Intermediate ";
            // 
            // chkDynamicProcessSpeed
            // 
            this.chkDynamicProcessSpeed.AutoSize = true;
            this.chkDynamicProcessSpeed.Location = new System.Drawing.Point(7, 67);
            this.chkDynamicProcessSpeed.Name = "chkDynamicProcessSpeed";
            this.chkDynamicProcessSpeed.Size = new System.Drawing.Size(67, 17);
            this.chkDynamicProcessSpeed.TabIndex = 7;
            this.chkDynamicProcessSpeed.Text = "Dynamic";
            this.toolTipProcessSettings.SetToolTip(this.chkDynamicProcessSpeed, "Checked for dynamic TCP speed data.");
            this.chkDynamicProcessSpeed.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label8.Location = new System.Drawing.Point(7, 168);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(134, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Minimum Time/Layer (sec.)";
            // 
            // numLayerMinTime
            // 
            this.numLayerMinTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLayerMinTime.Location = new System.Drawing.Point(7, 185);
            this.numLayerMinTime.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numLayerMinTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLayerMinTime.Name = "numLayerMinTime";
            this.numLayerMinTime.Size = new System.Drawing.Size(204, 20);
            this.numLayerMinTime.TabIndex = 11;
            this.toolTipProcessSettings.SetToolTip(this.numLayerMinTime, "Minimum time to print a layer. Overrides \"Maximum TCP speed\".");
            this.numLayerMinTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numLayerMaxSpeed
            // 
            this.numLayerMaxSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLayerMaxSpeed.Location = new System.Drawing.Point(7, 146);
            this.numLayerMaxSpeed.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numLayerMaxSpeed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLayerMaxSpeed.Name = "numLayerMaxSpeed";
            this.numLayerMaxSpeed.Size = new System.Drawing.Size(204, 20);
            this.numLayerMaxSpeed.TabIndex = 10;
            this.toolTipProcessSettings.SetToolTip(this.numLayerMaxSpeed, "Maximum allowed TCP printing speed, may be reduced to achieve \"Min. Process Time " +
        "/ Layer\".");
            this.numLayerMaxSpeed.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblSpeed
            // 
            this.lblSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new System.Drawing.Point(7, 129);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(142, 13);
            this.lblSpeed.TabIndex = 23;
            this.lblSpeed.Text = "Maximum TCP speed (mm/s)";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.cmbProcessZoneOnOff);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cmbZoneProcess);
            this.groupBox1.Location = new System.Drawing.Point(5, 120);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(243, 406);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Process point settings";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.numLayerMinSpeed);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.numFirstLayerSpeed);
            this.groupBox3.Controls.Add(this.chkFixedProcessSpeed);
            this.groupBox3.Controls.Add(this.rdbMinTime);
            this.groupBox3.Controls.Add(this.rdbGcode);
            this.groupBox3.Controls.Add(this.lblSpeed);
            this.groupBox3.Controls.Add(this.numLayerMaxSpeed);
            this.groupBox3.Controls.Add(this.numLayerMinTime);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.chkDynamicProcessSpeed);
            this.groupBox3.Controls.Add(this.cmbSpeedProcess);
            this.groupBox3.Location = new System.Drawing.Point(14, 21);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(217, 290);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Speed";
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 209);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(139, 13);
            this.label11.TabIndex = 30;
            this.label11.Text = "Minimum TCP speed (mm/s)";
            // 
            // numLayerMinSpeed
            // 
            this.numLayerMinSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLayerMinSpeed.Location = new System.Drawing.Point(7, 224);
            this.numLayerMinSpeed.Margin = new System.Windows.Forms.Padding(2);
            this.numLayerMinSpeed.Name = "numLayerMinSpeed";
            this.numLayerMinSpeed.Size = new System.Drawing.Size(204, 20);
            this.numLayerMinSpeed.TabIndex = 12;
            this.toolTipProcessSettings.SetToolTip(this.numLayerMinSpeed, "Minimum allowed TCP printing speed. Overrides \"Minimum Time/Layer\".");
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 246);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 13);
            this.label4.TabIndex = 28;
            this.label4.Text = "First Layer Speed (%)";
            // 
            // numFirstLayerSpeed
            // 
            this.numFirstLayerSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numFirstLayerSpeed.Location = new System.Drawing.Point(7, 263);
            this.numFirstLayerSpeed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFirstLayerSpeed.Name = "numFirstLayerSpeed";
            this.numFirstLayerSpeed.Size = new System.Drawing.Size(204, 20);
            this.numFirstLayerSpeed.TabIndex = 13;
            this.toolTipProcessSettings.SetToolTip(this.numFirstLayerSpeed, "For reducing the TCP speed of the first layer.");
            this.numFirstLayerSpeed.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // chkFixedProcessSpeed
            // 
            this.chkFixedProcessSpeed.AutoSize = true;
            this.chkFixedProcessSpeed.Location = new System.Drawing.Point(7, 18);
            this.chkFixedProcessSpeed.Name = "chkFixedProcessSpeed";
            this.chkFixedProcessSpeed.Size = new System.Drawing.Size(68, 17);
            this.chkFixedProcessSpeed.TabIndex = 5;
            this.chkFixedProcessSpeed.Text = "Constant";
            this.toolTipProcessSettings.SetToolTip(this.chkFixedProcessSpeed, "Checked for constant TCP speed data.");
            this.chkFixedProcessSpeed.UseVisualStyleBackColor = true;
            // 
            // rdbMinTime
            // 
            this.rdbMinTime.AutoSize = true;
            this.rdbMinTime.Location = new System.Drawing.Point(10, 109);
            this.rdbMinTime.Name = "rdbMinTime";
            this.rdbMinTime.Size = new System.Drawing.Size(123, 17);
            this.rdbMinTime.TabIndex = 9;
            this.rdbMinTime.TabStop = true;
            this.rdbMinTime.Text = "Minimum Time/Layer";
            this.toolTipProcessSettings.SetToolTip(this.rdbMinTime, "Dynamic speed calculated from \"Maximum TCP speed\" and \"Min. Process Time/Layer\".");
            this.rdbMinTime.UseVisualStyleBackColor = true;
            // 
            // rdbGcode
            // 
            this.rdbGcode.AutoSize = true;
            this.rdbGcode.Location = new System.Drawing.Point(10, 90);
            this.rdbGcode.Name = "rdbGcode";
            this.rdbGcode.Size = new System.Drawing.Size(86, 17);
            this.rdbGcode.TabIndex = 8;
            this.rdbGcode.TabStop = true;
            this.rdbGcode.Text = "From G-code";
            this.toolTipProcessSettings.SetToolTip(this.rdbGcode, "Dynamic speed calculated from the G-code.");
            this.rdbGcode.UseVisualStyleBackColor = true;
            // 
            // toolTipProcessSettings
            // 
            this.toolTipProcessSettings.AutoPopDelay = 10000;
            this.toolTipProcessSettings.InitialDelay = 500;
            this.toolTipProcessSettings.ReshowDelay = 100;
            // 
            // chkIgnoreDispOff
            // 
            this.chkIgnoreDispOff.AutoSize = true;
            this.chkIgnoreDispOff.Location = new System.Drawing.Point(26, 49);
            this.chkIgnoreDispOff.Name = "chkIgnoreDispOff";
            this.chkIgnoreDispOff.Size = new System.Drawing.Size(193, 17);
            this.chkIgnoreDispOff.TabIndex = 1;
            this.chkIgnoreDispOff.Text = "Only dispense off at end of program";
            this.toolTipProcessSettings.SetToolTip(this.chkIgnoreDispOff, "Only for dispense process, ignores the \\Off argument on intermediate instructions" +
        ".");
            this.chkIgnoreDispOff.UseVisualStyleBackColor = true;
            // 
            // cmbSpeedWipe
            // 
            this.cmbSpeedWipe.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSpeedWipe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpeedWipe.FormattingEnabled = true;
            this.cmbSpeedWipe.Location = new System.Drawing.Point(18, 34);
            this.cmbSpeedWipe.Margin = new System.Windows.Forms.Padding(2);
            this.cmbSpeedWipe.Name = "cmbSpeedWipe";
            this.cmbSpeedWipe.Size = new System.Drawing.Size(210, 21);
            this.cmbSpeedWipe.TabIndex = 20;
            this.toolTipProcessSettings.SetToolTip(this.cmbSpeedWipe, "Speed data for wipe movement.");
            // 
            // numWipeDelay
            // 
            this.numWipeDelay.AccessibleName = "Delay";
            this.numWipeDelay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numWipeDelay.ErrorProviderControl = null;
            this.numWipeDelay.ExpressionErrorString = "Bad Expression";
            this.numWipeDelay.LabelText = "Delay";
            this.numWipeDelay.Location = new System.Drawing.Point(19, 60);
            this.numWipeDelay.Margin = new System.Windows.Forms.Padding(2);
            this.numWipeDelay.MaxValue = 100D;
            this.numWipeDelay.MaxValueErrorString = "Value exceeds maximum";
            this.numWipeDelay.MinValue = 0D;
            this.numWipeDelay.MinValueErrorString = "Value is below minimum";
            this.numWipeDelay.Name = "numWipeDelay";
            this.numWipeDelay.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Time;
            this.numWipeDelay.ReadOnly = false;
            this.numWipeDelay.ShowLabel = true;
            this.numWipeDelay.Size = new System.Drawing.Size(209, 34);
            this.numWipeDelay.StepSize = 1D;
            this.numWipeDelay.TabIndex = 21;
            this.toolTipProcessSettings.SetToolTip(this.numWipeDelay, "Wait time after process off before wipe movement.");
            this.numWipeDelay.UserEdited = false;
            this.numWipeDelay.Value = 0D;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cmbZoneVia);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.cmbSpeedVia);
            this.groupBox2.Location = new System.Drawing.Point(7, 531);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(243, 105);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Via point settings";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.cmbSpeedWipe);
            this.groupBox4.Controls.Add(this.numWipeDelay);
            this.groupBox4.Location = new System.Drawing.Point(7, 642);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(243, 102);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Wipe point settings";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(14, 18);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(38, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Speed";
            // 
            // ProcessSettings
            // 
            this.AdjustableHeight = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkIgnoreDispOff);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbProcess);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbMotionMode);
            this.Controls.Add(this.groupBox2);
            this.Name = "ProcessSettings";
            this.Size = new System.Drawing.Size(252, 794);
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMinTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMaxSpeed)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLayerMinSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFirstLayerSpeed)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		private System.Windows.Forms.ComboBox cmbMotionMode;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ComboBox cmbSpeedVia;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbProcess;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbSpeedProcess;
		private System.Windows.Forms.ComboBox cmbZoneProcess;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox cmbZoneVia;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cmbProcessZoneOnOff;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox chkDynamicProcessSpeed;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown numLayerMinTime;
		private System.Windows.Forms.NumericUpDown numLayerMaxSpeed;
		private System.Windows.Forms.Label lblSpeed;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rdbMinTime;
		private System.Windows.Forms.RadioButton rdbGcode;
		private System.Windows.Forms.CheckBox chkFixedProcessSpeed;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown numFirstLayerSpeed;
		private System.Windows.Forms.ToolTip toolTipProcessSettings;
		private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkIgnoreDispOff;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown numLayerMinSpeed;
		private System.Windows.Forms.GroupBox groupBox4;
		private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numWipeDelay;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox cmbSpeedWipe;
	}
}
