/*
 * A RobotStudio tool window that edits the print-bed calibration settings kept in static
 * CalibrationTools properties and previews a calibration file's points in the station. The
 * constructor loads each control from CalibrationTools and then hooks a handler that writes
 * changes back. UpdateCalibrationFile reads the nominal and calibrated point lists from the chosen
 * file, shows their maximum deviation and draws both sets as temporary circles. Those graphics are
 * tracked in a static list, so they can be removed before each redraw and when the window
 * deactivates or closes, at which point settings are saved through ReadWriteXML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class PrintBedCalibrate : ToolControlBase
    {
        /// <summary>
        /// Static, so it is shared by every instance. Any ClearCalibPoints call removes the circles
        /// drawn by all of them.
        /// </summary>
        private static List<TemporaryGraphic> s_tgCalibPoints = new List<TemporaryGraphic>();

        private IContainer components = null;
        private CheckBox chkCalibrate;
        private CheckBox chkAlign;
        private Button btnSelectFile;
        private Label lblFile;
        private Label lblMaxDev;
        private GroupBox groupBox1;
        private NumericTextBox numFullComp;
        private NumericTextBox numEndComp;
        private GroupBox groupBox2;
        private Label lblColorNom;
        private Button btnColorNom;
        private Label lblColorCal;
        private Button btnColorCal;
        private NumericTextBox numPointSize;
        private Button btnApply;
        private Button btnClose;
        private ToolTip toolTip1;

        public PrintBedCalibrate()
        {
            InitializeComponent();
            Caption = "Print Bed Calibration";

            // Each value is set before its handler is attached, so loading the stored setting does
            // not write it straight back.
            chkCalibrate.Checked = CalibrationTools.CalibratePrint;
            chkCalibrate.CheckedChanged += delegate { CalibrationTools.CalibratePrint = chkCalibrate.Checked; };
            chkAlign.Checked = CalibrationTools.CalibAlign;
            chkAlign.CheckedChanged += delegate { CalibrationTools.CalibAlign = chkAlign.Checked; };

            numFullComp.Value = CalibrationTools.CalibZheightFullComp;
            numFullComp.ValueChanged += delegate { CalibrationTools.CalibZheightFullComp = numFullComp.Value; };
            numEndComp.Value = CalibrationTools.CalibZheightEndComp;
            numEndComp.ValueChanged += delegate { CalibrationTools.CalibZheightEndComp = numEndComp.Value; };

            btnColorNom.BackColor = CalibrationTools.CalibNominalPointsColor;
            btnColorCal.BackColor = CalibrationTools.CalibratedPointsColor;
            numPointSize.Value = CalibrationTools.CalibPointsSize;
            // The value is set before this handler exists, so the constructor draws only once, in
            // the explicit call below.
            numPointSize.ValueChanged += delegate
            {
                // The cast drops any fraction. The box allows 1 to 100 in steps of 1. The redraw
                // makes existing circles use the new size.
                CalibrationTools.CalibPointsSize = (int)numPointSize.Value;
                UpdateCalibrationFile();
            };

            UpdateCalibrationFile();

            // Losing focus removes the preview and saves settings. Circles return only after
            // another size, colour or file change.
            this.Deactivate += delegate
            {
                ClearCalibPoints();
                ReadWriteXML.WriteXML();
            };
        }

        /// <summary>
        /// Graphics and labels are reset first, so a missing path, name or file leaves an empty
        /// preview. The file is read twice: true selects the nominal points and false the
        /// calibrated ones.
        /// </summary>
        private void UpdateCalibrationFile()
        {
            ClearCalibPoints();
            lblFile.Text = "---";
            lblMaxDev.Text = "Max deviation: ----";

            if (string.IsNullOrEmpty(CalibrationTools.CalibrationFilePath) || string.IsNullOrEmpty(CalibrationTools.CalibrationFile))
            {
                return;
            }
            string calibFile = Path.Combine(CalibrationTools.CalibrationFilePath, CalibrationTools.CalibrationFile);
            if (!File.Exists(calibFile))
            {
                return;
            }
            lblFile.Text = CalibrationTools.CalibrationFile;

            List<Data3DP> nominalPoints = CalibrationTools.listFromFile(calibFile, true);
            List<Data3DP> calibratedPoints = CalibrationTools.listFromFile(calibFile, false);

            // The deviation needs two non-empty lists of equal length; otherwise the label keeps
            // "----". Both sets are still drawn either way.
            if (nominalPoints.Count > 0 && nominalPoints.Count == calibratedPoints.Count)
            {
                lblMaxDev.Text = "Max deviation: " + CalibrationTools.MaxDeviation(nominalPoints, calibratedPoints).ToString("0.00") + " mm";
            }

            DrawCalibPoints(nominalPoints, CalibrationTools.CalibNominalPointsColor);
            DrawCalibPoints(calibratedPoints, CalibrationTools.CalibratedPointsColor);
        }

        /// <summary>
        /// Point coordinates are millimetres relative to the active work object and are divided by
        /// 1000 to get metres. For example, X = 250 moves the circle 0.25 along the frame's X axis,
        /// and a size of 5 becomes 0.005.
        /// </summary>
        private static void DrawCalibPoints(List<Data3DP> points, Color color)
        {
            Matrix4 matWobj = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.GlobalMatrix;
            for (int i = 0; i < points.Count; i++)
            {
                Matrix4 matPoint = matWobj;
                matPoint.TranslateLocal(points[i].X / 1000, points[i].Y / 1000, points[i].Z / 1000);
                s_tgCalibPoints.Add(Station.ActiveStation.TemporaryGraphics.DrawSurfaceCircle(matPoint, CalibrationTools.CalibPointsSize / 1000.0, color));
            }
        }

        private static void ClearCalibPoints()
        {
            foreach (TemporaryGraphic tg in s_tgCalibPoints)
            {
                tg.Delete();
            }
            s_tgCalibPoints.Clear();
        }

        /// <summary>
        /// Directory and file name are stored separately, matching how UpdateCalibrationFile
        /// combines them.
        /// </summary>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "3DP Calibration File|*.3dp|All files|*.*";
                dlg.Title = "Select Print Bed Calibration File";

                if (dlg.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dlg.FileName))
                {
                    CalibrationTools.CalibrationFilePath = Path.GetDirectoryName(dlg.FileName);
                    CalibrationTools.CalibrationFile = Path.GetFileName(dlg.FileName);
                    UpdateCalibrationFile();
                }
            }
        }

        /// <summary>
        /// A redraw is needed so the circles already shown take the new colour.
        /// </summary>
        private void btnColorNom_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = CalibrationTools.CalibNominalPointsColor;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    CalibrationTools.CalibNominalPointsColor = dlg.Color;
                    btnColorNom.BackColor = dlg.Color;
                    UpdateCalibrationFile();
                }
            }
        }

        /// <summary>
        /// Same flow as the nominal colour, for the calibrated set.
        /// </summary>
        private void btnColorCal_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = CalibrationTools.CalibratedPointsColor;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    CalibrationTools.CalibratedPointsColor = dlg.Color;
                    btnColorCal.BackColor = dlg.Color;
                    UpdateCalibrationFile();
                }
            }
        }

        /// <summary>
        /// If the main 3DP window is not open or is not a Main3DP, nothing is recalculated, but the
        /// message is still logged.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
            Logger.AddMessage(new LogMessage("3DP - New Print Bed Calibration settings applied.", LogMessageSeverity.Information));
        }

        /// <summary>
        /// Does the same cleanup and save as Deactivate before the tool closes.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            ClearCalibPoints();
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
        /// <summary>
        /// The compensation boxes accept lengths of zero or more. The point-size box has no unit
        /// quantity and a range of 1 to 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkCalibrate = new System.Windows.Forms.CheckBox();
            this.chkAlign = new System.Windows.Forms.CheckBox();
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblMaxDev = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numFullComp = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numEndComp = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblColorNom = new System.Windows.Forms.Label();
            this.btnColorNom = new System.Windows.Forms.Button();
            this.lblColorCal = new System.Windows.Forms.Label();
            this.btnColorCal = new System.Windows.Forms.Button();
            this.numPointSize = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkCalibrate
            // 
            this.chkCalibrate.AutoSize = true;
            this.chkCalibrate.Location = new System.Drawing.Point(10, 10);
            this.chkCalibrate.Name = "chkCalibrate";
            this.chkCalibrate.Size = new System.Drawing.Size(125, 17);
            this.chkCalibrate.TabIndex = 0;
            this.chkCalibrate.Text = "Calibrate Print Path";
            this.toolTip1.SetToolTip(this.chkCalibrate, "Compensate the print path with the measured print bed deviation.");
            this.chkCalibrate.UseVisualStyleBackColor = true;
            // 
            // chkAlign
            // 
            this.chkAlign.AutoSize = true;
            this.chkAlign.Location = new System.Drawing.Point(10, 33);
            this.chkAlign.Name = "chkAlign";
            this.chkAlign.Size = new System.Drawing.Size(150, 17);
            this.chkAlign.TabIndex = 1;
            this.chkAlign.Text = "Align Targets to Print Bed";
            this.chkAlign.UseVisualStyleBackColor = true;
            // 
            // btnSelectFile
            // 
            this.btnSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectFile.Location = new System.Drawing.Point(10, 60);
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Size = new System.Drawing.Size(210, 23);
            this.btnSelectFile.TabIndex = 2;
            this.btnSelectFile.Text = "Select Calibration File";
            this.btnSelectFile.UseVisualStyleBackColor = true;
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(13, 90);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(16, 13);
            this.lblFile.TabIndex = 3;
            this.lblFile.Text = "---";
            // 
            // lblMaxDev
            // 
            this.lblMaxDev.AutoSize = true;
            this.lblMaxDev.Location = new System.Drawing.Point(13, 110);
            this.lblMaxDev.Name = "lblMaxDev";
            this.lblMaxDev.Size = new System.Drawing.Size(100, 13);
            this.lblMaxDev.TabIndex = 4;
            this.lblMaxDev.Text = "Max deviation: ----";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.numFullComp);
            this.groupBox1.Controls.Add(this.numEndComp);
            this.groupBox1.Location = new System.Drawing.Point(10, 135);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(210, 100);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Compensation";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lblColorNom);
            this.groupBox2.Controls.Add(this.btnColorNom);
            this.groupBox2.Controls.Add(this.lblColorCal);
            this.groupBox2.Controls.Add(this.btnColorCal);
            this.groupBox2.Controls.Add(this.numPointSize);
            this.groupBox2.Location = new System.Drawing.Point(10, 245);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(210, 118);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Points";
            // 
            // lblColorNom
            // 
            this.lblColorNom.AutoSize = true;
            this.lblColorNom.Location = new System.Drawing.Point(6, 19);
            this.lblColorNom.Name = "lblColorNom";
            this.lblColorNom.Size = new System.Drawing.Size(45, 13);
            this.lblColorNom.TabIndex = 0;
            this.lblColorNom.Text = "Nominal";
            // 
            // btnColorNom
            // 
            this.btnColorNom.Location = new System.Drawing.Point(6, 35);
            this.btnColorNom.Name = "btnColorNom";
            this.btnColorNom.Size = new System.Drawing.Size(95, 21);
            this.btnColorNom.TabIndex = 0;
            this.toolTip1.SetToolTip(this.btnColorNom, "Color of the nominal points.");
            this.btnColorNom.UseVisualStyleBackColor = false;
            this.btnColorNom.Click += new System.EventHandler(this.btnColorNom_Click);
            // 
            // lblColorCal
            // 
            this.lblColorCal.AutoSize = true;
            this.lblColorCal.Location = new System.Drawing.Point(109, 19);
            this.lblColorCal.Name = "lblColorCal";
            this.lblColorCal.Size = new System.Drawing.Size(54, 13);
            this.lblColorCal.TabIndex = 0;
            this.lblColorCal.Text = "Calibrated";
            // 
            // btnColorCal
            // 
            this.btnColorCal.Location = new System.Drawing.Point(109, 35);
            this.btnColorCal.Name = "btnColorCal";
            this.btnColorCal.Size = new System.Drawing.Size(95, 21);
            this.btnColorCal.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnColorCal, "Color of the calibrated (measured) points.");
            this.btnColorCal.UseVisualStyleBackColor = false;
            this.btnColorCal.Click += new System.EventHandler(this.btnColorCal_Click);
            // 
            // numFullComp
            // 
            this.numFullComp.AccessibleName = "Full Compensation up to Z";
            this.numFullComp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numFullComp.ErrorProviderControl = null;
            this.numFullComp.ExpressionErrorString = "Bad Expression";
            this.numFullComp.LabelText = "Full Compensation up to Z";
            this.numFullComp.Location = new System.Drawing.Point(6, 19);
            this.numFullComp.MaxValue = 1000000000D;
            this.numFullComp.MaxValueErrorString = "Value exceeds maximum";
            this.numFullComp.MinValue = 0D;
            this.numFullComp.MinValueErrorString = "Value is below minimum";
            this.numFullComp.Name = "numFullComp";
            this.numFullComp.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numFullComp.ReadOnly = false;
            this.numFullComp.ShowLabel = true;
            this.numFullComp.Size = new System.Drawing.Size(198, 34);
            this.numFullComp.StepSize = 0.001D;
            this.numFullComp.TabIndex = 0;
            this.numFullComp.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numFullComp, "Height up to which the print bed deviation is fully compensated.");
            this.numFullComp.UserEdited = false;
            this.numFullComp.Value = 0D;
            // 
            // numEndComp
            // 
            this.numEndComp.AccessibleName = "Compensation ends at Z";
            this.numEndComp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numEndComp.ErrorProviderControl = null;
            this.numEndComp.ExpressionErrorString = "Bad Expression";
            this.numEndComp.LabelText = "Compensation ends at Z";
            this.numEndComp.Location = new System.Drawing.Point(6, 59);
            this.numEndComp.MaxValue = 1000000000D;
            this.numEndComp.MaxValueErrorString = "Value exceeds maximum";
            this.numEndComp.MinValue = 0D;
            this.numEndComp.MinValueErrorString = "Value is below minimum";
            this.numEndComp.Name = "numEndComp";
            this.numEndComp.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numEndComp.ReadOnly = false;
            this.numEndComp.ShowLabel = true;
            this.numEndComp.Size = new System.Drawing.Size(198, 34);
            this.numEndComp.StepSize = 0.001D;
            this.numEndComp.TabIndex = 1;
            this.numEndComp.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numEndComp, "Height where the compensation has been reduced to zero.");
            this.numEndComp.UserEdited = false;
            this.numEndComp.Value = 0D;
            // 
            // numPointSize
            // 
            this.numPointSize.AccessibleName = "Point Size (mm)";
            this.numPointSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numPointSize.ErrorProviderControl = null;
            this.numPointSize.ExpressionErrorString = "Bad Expression";
            this.numPointSize.LabelText = "Point Size (mm)";
            this.numPointSize.Location = new System.Drawing.Point(6, 77);
            this.numPointSize.MaxValue = 100D;
            this.numPointSize.MaxValueErrorString = "Value exceeds maximum";
            this.numPointSize.MinValue = 1D;
            this.numPointSize.MinValueErrorString = "Value is below minimum";
            this.numPointSize.Name = "numPointSize";
            this.numPointSize.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numPointSize.ReadOnly = false;
            this.numPointSize.ShowLabel = true;
            this.numPointSize.Size = new System.Drawing.Size(198, 34);
            this.numPointSize.StepSize = 1D;
            this.numPointSize.TabIndex = 2;
            this.numPointSize.Text = "numericTextBox1";
            this.numPointSize.UserEdited = false;
            this.numPointSize.Value = 0D;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(16, 375);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(139, 375);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // PrintBedCalibrate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkCalibrate);
            this.Controls.Add(this.chkAlign);
            this.Controls.Add(this.btnSelectFile);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.lblMaxDev);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Name = "PrintBedCalibrate";
            this.Size = new System.Drawing.Size(230, 415);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
