/*
 * A RobotStudio tool window that reads the print-path file named by the Main3DP folder, name and
 * extension settings into a static point list when it is built, then on Import copies all of it,
 * or a layer or point range, into Main3DP._3DPFileData. The parser is chosen by
 * ImportTools.ActFileType. The last parsed point sets the layer limits and whether "Start in Z
 * zero" is offered. Import clears earlier points and temporary graphics, homes the external axes,
 * shows the 3DP window, reads RAPID flags and saves settings to XML. The constructor must read the
 * file before Import can do anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using System.Linq;
using System.IO;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System.Globalization;

namespace RS_3DP
{
    public partial class LoadFile : ToolControlBase
    {
		/// <summary>
		/// Public static flag; it starts true and is set to true again each time an import runs.
		/// </summary>
		public static bool FileLoaded = true;
		/// <summary>
		/// Full path built in the constructor; ReadGcodeFile uses it, and so does the cls/aptsource
		/// branch of Import, which parses the file again.
		/// </summary>
		string _fullFilePath = "";
		/// <summary>
		/// Line count of the file, used only as the progress bar maximum.
		/// </summary>
		private static int s_fileLines = 0;
        /// <summary>
        /// Parsed points are static, so each new LoadFile replaces them, or clears them when
        /// reading fails. A complete gcode/ada3dp import clones each point, so edits to the
        /// imported data leave this list unchanged.
        /// </summary>
        private static List<Data3DP> s_gcode3DPdata = new List<Data3DP>();

        public LoadFile()
        {
            
            // Must run first, because every control used below is created here.
            InitializeComponent();

            this.Caption = "Import G-code file";

            chkPartialImport.Checked = false;
            // Any change to a range spinner re-enables Import, which a click disables. Setting
            // Maximum and Value later in the constructor can raise these events too.
            numFromPoints.ValueChanged += (s, e) => { btnImportFile.Enabled = true; };
            numFromLayer.ValueChanged += (s, e) => { btnImportFile.Enabled = true; };

            numToLayer.ValueChanged += (s, e) => { btnImportFile.Enabled = true; };
            numToPoints.ValueChanged += (s, e) => { btnImportFile.Enabled = true; };

            // Switching radio buttons raises CheckedChanged on both of them, so PartialImport runs
            // twice; it only sets Enabled flags, so the second run gives the same result.
            rdbPoints.CheckedChanged += (s, e) => { PartialImport(); };
            rdbLayers.CheckedChanged += (s, e) => { PartialImport(); };

            chkZeroZ.CheckedChanged += (s, e) => { btnImportFile.Enabled = true; };

            // This raises CheckedChanged and runs PartialImport before the file is read. With
            // partial import off, it disables the range controls and "Start in Z zero".
            rdbLayers.Checked = true;

            chkInclOrientation.Checked = true;

            try
            {
                _fullFilePath = Path.Combine(Main3DP.InDataFolderName, Main3DP.InDataFileName + Main3DP.FileExtension);
                // Count enumerates the whole file once just to size the progress bar; a missing or
                // unreadable file throws here and lands in the catch.
                s_fileLines = File.ReadLines(_fullFilePath).Count();
                lblFileName.Text = Main3DP.InDataFileName + Main3DP.FileExtension;
				// Partial import is off at this point, so this disables the range spinners and
				// radio buttons and enables Import.
				PartialImport();

                //Read G-code file!!
                s_gcode3DPdata = ReadGcodeFile();
                // the last point sets the layer limits and labels (an empty point when the file gave none)
                Data3DP lastPoint = s_gcode3DPdata.Count > 0 ? s_gcode3DPdata[s_gcode3DPdata.Count - 1] : new Data3DP();
                // Only files whose last point has a positive layer height offer "Start in Z zero";
                // otherwise the box stays greyed out. PartialImport uses the same test before
                // enabling it.
                if (lastPoint.LayerHeight > 0)
                {
                    chkZeroZ.Checked = true;
                }
                else chkZeroZ.Enabled = false;
                // Set Max Values
                numFromPoints.Maximum = s_gcode3DPdata.Count;
                // Maximum is set before Value, because a Value above Maximum throws. For 12,345
                // points, the From and To Point range is 1..12,345 and To Point starts at 12,345.
                numToPoints.Maximum = s_gcode3DPdata.Count;
                // The layer range is taken from the last point, which assumes it carries the
                // highest layer number.
                numFromLayer.Maximum = lastPoint.Layer;
                numToLayer.Maximum = lastPoint.Layer;
                // Set default values
                numToPoints.Value = s_gcode3DPdata.Count;
                numToLayer.Value = lastPoint.Layer;

                //Update UI
                lblLines.Text = s_gcode3DPdata.Count.ToString("N0", CultureInfo.CurrentUICulture);
                // "N0" in the current UI culture shows 12345 as "12,345" in en-US; a last layer of
                // 0 is shown as dashes.
                if (lastPoint.Layer > 0)
                    lblLayers.Text = lastPoint.Layer.ToString("N0", CultureInfo.CurrentUICulture);
                else lblLayers.Text = "-----";
                
            }
			catch(Exception ex)
			{
				// nothing to import: drop the points of the file read before
				s_gcode3DPdata.Clear();
				// With the list cleared, a later Import click does nothing, because it requires at
				// least one point.
				btnImportFile.Enabled = false;
				Logger.AddMessage(new LogMessage("3DP: Error: Could not read file from disk. Original error: " + ex.Message, LogMessageSeverity.Error));
			}
        }

        /// <summary>
        /// Shows a progress window configured through static properties, then runs the parser for
        /// the active file type. An unlisted type returns an empty list. Parser exceptions reach
        /// the constructor's catch.
        /// </summary>
        private List<Data3DP> ReadGcodeFile()
        {
            List<Data3DP> data3DP = new List<Data3DP>();
            Cursor.Current = Cursors.WaitCursor;
            ProgressBar3DP.ProgressBarMax = s_fileLines;
            ProgressBar3DP.ProgressBarStep = 1000;
            ProgressBar3DP.Label = "Reading: " + lblFileName.Text;
            ProgressBar3DP myProgressBar = new ProgressBar3DP();
            myProgressBar.Show();

            try
            {
                switch (ImportTools.ActFileType)
                {
                    case ImportTools.FileType.gcode:
                        data3DP = ImportFormats.GcodeData3DP(_fullFilePath);
                        break;

                    case ImportTools.FileType.cls:
                    case ImportTools.FileType.aptsource:
                        data3DP = ImportFormats.GOTOdata3DP(_fullFilePath);
                        break;

                    case ImportTools.FileType.ada3dp:
                        data3DP = ImportAdaOne.AdaOneData3DP(_fullFilePath);
                        break;
                }
            }
            finally
            {
                // Runs even when the parser throws, so the progress window is closed and the
                // cursor restored in every case.
                myProgressBar.Close();
                Cursor.Current = Cursors.Default;
            }
            return data3DP;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CloseTool();
        }

        /// <summary>
        /// Disables Import first, so that repeated clicks cannot start overlapping runs during the
        /// awaits. Import is enabled again only by changes to the controls. Any exception is caught
        /// below and logged, so none escapes this async void handler.
        /// </summary>
        private async void btnImportFile_Click(object sender, EventArgs e)
        {
            try
            {
                btnImportFile.Enabled = false;

                if (s_gcode3DPdata.Count > 0)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Preview on Window3DP
                    (RS_3DP.Window3DP?.Control as Main3DP)?.PreviewNewImport();
                    // Clear previous Points
                    if (Main3DP.PointCloudTempGraph != null) Main3DP.PointCloudTempGraph.Delete();
                    // Delete Frame graphics
                    ImportTools.ClearTempFrames();
                    ImportTools.ClearTempTube();

					// Clear lists
					if (Main3DP._3DPFileData != null)
						Main3DP._3DPFileData.Clear();
                    if (Main3DP.Filtered3DPData != null)
                        Main3DP.Filtered3DPData.Clear();

                    // The mechanical units are awaited before the axes are sent home; the rest of
                    // the handler resumes after this await.
                    await ExternalAxisTools.GetVCmechUnits();
					ExternalAxisTools.ExternalAxesMoveHome();

					FileLoaded = true;

                    switch (ImportTools.ActFileType)
                    {
                        case ImportTools.FileType.gcode:
                        case ImportTools.FileType.ada3dp:
                            // A complete import copies every point; "Start in Z zero" takes effect
                            // only in the partial branch.
                            if (!chkPartialImport.Checked) //Complete file
                            {
                                for (int i = 0; i < s_gcode3DPdata.Count; i++)
                                {
                                    Data3DP data = Data3DP.Clone(s_gcode3DPdata[i]);

                                    // Without orientation, each clone gets RX, RY and RZ set to 0
                                    // and OrientVector set to false.
                                    if (!chkInclOrientation.Checked)
                                    {
                                        data.RX = 0;
                                        data.RY = 0;
                                        data.RZ = 0;
                                        data.OrientVector = false;
                                    }

                                    Main3DP._3DPFileData.Add(data);
                                }
                            }
                            else
                            {
                                if (rdbLayers.Checked)
                                {
                                    // The two flags select layer mode. The spinner decimals are
                                    // cast to int, giving an inclusive range such as layers 3..7.
                                    Main3DP._3DPFileData = ImportFormats.PartialImportData3DP(s_gcode3DPdata, true, false,
                                       (int)numFromLayer.Value, (int)numToLayer.Value, chkZeroZ.Checked, chkInclOrientation.Checked);
                                }
                                else
                                {
                                    Main3DP._3DPFileData = ImportFormats.PartialImportData3DP(s_gcode3DPdata, false, true,
                                       (int)numFromPoints.Value, (int)numToPoints.Value, chkZeroZ.Checked, chkInclOrientation.Checked);
                                }
                            }
                            break;

                        case ImportTools.FileType.cls:
                        case ImportTools.FileType.aptsource:
                            // cls and aptsource files are parsed again in full; the partial and
                            // orientation options are ignored.
                            Main3DP._3DPFileData = ImportFormats.GOTOdata3DP(_fullFilePath);
                            break;
                    }

                    // Both fields now refer to the same list object, not to a copy.
                    Main3DP.Filtered3DPData = Main3DP._3DPFileData;

                    ExternalAxisTools.NumberOfExtJoints = ExternalAxisTools.NumOfSingleJoints();

                    if (RS_3DP.Window3DP != null)
                    {
                        if (!RS_3DP.Window3DP.Docked)
                        {
                            // An undocked window is docked on the right before being shown.
                            UIEnvironment.Windows.AddDocked(RS_3DP.Window3DP, DockStyle.Right);
                            RS_3DP.Window3DP.Visible = true;
                        }
                        else
                        {
                            RS_3DP.Window3DP.Visible = true;
                        }
                        // Read Rapid M3DP_Settings
                        RS_3DP.option3DPextrudeHeat = await ImportTools.ReadRapidBool("T_ROB1", "T_ROB1_HEAT_CONTROL_3DP", "option3DPextrudeHeat");
                        RS_3DP.optionFanControl = await ImportTools.ReadRapidBool("T_GUI", "T_GUI_3DP", "optionFanControl");
                        RS_3DP.optionPrintBedControl = await ImportTools.ReadRapidBool("T_GUI", "T_GUI_3DP", "optionPrintBedControl");


                        RS_3DP.EnableSettingButtons = true;

                        CalibrationTools.CalibPath = false;
                        CalibrationTools.CalibratePrint = false;

                        (RS_3DP.Window3DP?.Control as Main3DP)?.GUIsettings("init");
                        (RS_3DP.Window3DP?.Control as Main3DP)?.GUIsettings(".gcode");
                        (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();

                        // set false overwriting of settings
                        GlobalData.ExtruderHeatSettings.Overwrite = false;
                        GlobalData.FansSetpoint.Overwrite = false;
                        GlobalData.PrintBedSetpoint.Overwrite = false;
                        GlobalData.YZvector = 0;
                    

                    //Save settings
                    ReadWriteXML.WriteXML();
                    }

                    Cursor.Current = Cursors.Default;

                    Logger.AddMessage(new LogMessage("3DP - G-code file imported.", LogMessageSeverity.Information));
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, with the default severity.
                Logger.AddMessage(new LogMessage(ex.Message));
            }
        }
        private void chkPartialImport_CheckedChanged(object sender, EventArgs e)
        {
            PartialImport();
        }
        /// <summary>
        /// Sets which range controls are enabled. With partial import on and Points chosen, only
        /// the point spinners are enabled; with Layers chosen, only the layer spinners. With
        /// partial import off, all range controls and "Start in Z zero" are disabled. In every case
        /// it enables Import.
        /// </summary>
        private void PartialImport()
        {
            if (chkPartialImport.Checked)
            {
                rdbPoints.Enabled = true;
                rdbLayers.Enabled = true;

                numFromPoints.Enabled = true;
                numToPoints.Enabled = true;

                numFromLayer.Enabled = true;
                numToLayer.Enabled = true;

                // Partial mode enables "Start in Z zero" only when the last point has a positive
                // layer height; in any other case it keeps its current state here.
                if (s_gcode3DPdata.Count > 0 && s_gcode3DPdata[s_gcode3DPdata.Count - 1].LayerHeight > 0)
                {
                    chkZeroZ.Enabled = true;
                }

                if (rdbPoints.Checked)
                {
                    numFromPoints.Enabled = true;
                    numToPoints.Enabled = true;

                    numFromLayer.Enabled = false;
                    numToLayer.Enabled = false;
                }
                else if (rdbLayers.Checked)
                {
                    numFromPoints.Enabled = false;
                    numToPoints.Enabled = false;

                    numFromLayer.Enabled = true;
                    numToLayer.Enabled = true;
                }
            }
            else
            {
                numFromPoints.Enabled = false;
                numToPoints.Enabled = false;

                numFromLayer.Enabled = false;
                numToLayer.Enabled = false;

                rdbPoints.Enabled = false;
                rdbLayers.Enabled = false;

                chkZeroZ.Enabled = false;
            }

            btnImportFile.Enabled = true;
        }


        #region BUILT-IN CODE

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

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// The designer limits (1..10,000,000 for From Point, 1..1000 for the layer spinners) are
        /// replaced by the constructor with the counts from the file.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numFromPoints;
        private System.Windows.Forms.CheckBox chkPartialImport;
        private System.Windows.Forms.NumericUpDown numFromLayer;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnImportFile;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton rdbLayers;
        private System.Windows.Forms.RadioButton rdbPoints;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblLines;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numToLayer;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numToPoints;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblLayers;
        private System.Windows.Forms.CheckBox chkZeroZ;
        private System.Windows.Forms.CheckBox chkInclOrientation;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkZeroZ = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.numToPoints = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.numToLayer = new System.Windows.Forms.NumericUpDown();
            this.rdbLayers = new System.Windows.Forms.RadioButton();
            this.rdbPoints = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.numFromLayer = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numFromPoints = new System.Windows.Forms.NumericUpDown();
            this.chkPartialImport = new System.Windows.Forms.CheckBox();
            this.btnImportFile = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblLines = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkInclOrientation = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblLayers = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numToPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numToLayer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFromLayer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFromPoints)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "File:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Points:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.chkZeroZ);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.numToPoints);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.numToLayer);
            this.groupBox1.Controls.Add(this.rdbLayers);
            this.groupBox1.Controls.Add(this.rdbPoints);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.numFromLayer);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.numFromPoints);
            this.groupBox1.Controls.Add(this.chkPartialImport);
            this.groupBox1.Location = new System.Drawing.Point(12, 84);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(206, 269);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Partial Import";
            // 
            // chkZeroZ
            // 
            this.chkZeroZ.AutoSize = true;
            this.chkZeroZ.Location = new System.Drawing.Point(6, 43);
            this.chkZeroZ.Name = "chkZeroZ";
            this.chkZeroZ.Size = new System.Drawing.Size(92, 17);
            this.chkZeroZ.TabIndex = 7;
            this.chkZeroZ.Text = "Start in Z zero";
            this.chkZeroZ.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(68, 215);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "To Point:";
            // 
            // numToPoints
            // 
            this.numToPoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numToPoints.Location = new System.Drawing.Point(68, 231);
            this.numToPoints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numToPoints.Name = "numToPoints";
            this.numToPoints.Size = new System.Drawing.Size(126, 20);
            this.numToPoints.TabIndex = 6;
            this.numToPoints.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(68, 115);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "To Layer:";
            // 
            // numToLayer
            // 
            this.numToLayer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numToLayer.Location = new System.Drawing.Point(68, 131);
            this.numToLayer.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numToLayer.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numToLayer.Name = "numToLayer";
            this.numToLayer.Size = new System.Drawing.Size(126, 20);
            this.numToLayer.TabIndex = 3;
            this.numToLayer.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // rdbLayers
            // 
            this.rdbLayers.AutoSize = true;
            this.rdbLayers.Location = new System.Drawing.Point(6, 86);
            this.rdbLayers.Name = "rdbLayers";
            this.rdbLayers.Size = new System.Drawing.Size(56, 17);
            this.rdbLayers.TabIndex = 1;
            this.rdbLayers.TabStop = true;
            this.rdbLayers.Text = "Layers";
            this.toolTip1.SetToolTip(this.rdbLayers, "Select by layers.");
            this.rdbLayers.UseVisualStyleBackColor = true;
            // 
            // rdbPoints
            // 
            this.rdbPoints.AutoSize = true;
            this.rdbPoints.Location = new System.Drawing.Point(7, 185);
            this.rdbPoints.Name = "rdbPoints";
            this.rdbPoints.Size = new System.Drawing.Size(54, 17);
            this.rdbPoints.TabIndex = 4;
            this.rdbPoints.TabStop = true;
            this.rdbPoints.Text = "Points";
            this.toolTip1.SetToolTip(this.rdbPoints, "Select by points.");
            this.rdbPoints.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(68, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "From Layer:";
            // 
            // numFromLayer
            // 
            this.numFromLayer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numFromLayer.Location = new System.Drawing.Point(68, 86);
            this.numFromLayer.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numFromLayer.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFromLayer.Name = "numFromLayer";
            this.numFromLayer.Size = new System.Drawing.Size(126, 20);
            this.numFromLayer.TabIndex = 2;
            this.numFromLayer.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(68, 169);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "From Point:";
            // 
            // numFromPoints
            // 
            this.numFromPoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numFromPoints.Location = new System.Drawing.Point(68, 186);
            this.numFromPoints.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this.numFromPoints.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFromPoints.Name = "numFromPoints";
            this.numFromPoints.Size = new System.Drawing.Size(126, 20);
            this.numFromPoints.TabIndex = 5;
            this.numFromPoints.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // chkPartialImport
            // 
            this.chkPartialImport.AutoSize = true;
            this.chkPartialImport.Location = new System.Drawing.Point(6, 20);
            this.chkPartialImport.Name = "chkPartialImport";
            this.chkPartialImport.Size = new System.Drawing.Size(56, 17);
            this.chkPartialImport.TabIndex = 0;
            this.chkPartialImport.Text = "Active";
            this.toolTip1.SetToolTip(this.chkPartialImport, "Activates partial import, useful for quick test on large G-code files.");
            this.chkPartialImport.UseVisualStyleBackColor = true;
            this.chkPartialImport.CheckedChanged += new System.EventHandler(this.chkPartialImport_CheckedChanged);
            // 
            // btnImportFile
            // 
            this.btnImportFile.Location = new System.Drawing.Point(12, 388);
            this.btnImportFile.Name = "btnImportFile";
            this.btnImportFile.Size = new System.Drawing.Size(75, 23);
            this.btnImportFile.TabIndex = 8;
            this.btnImportFile.Text = "Import";
            this.toolTip1.SetToolTip(this.btnImportFile, "Imports the selected G-code file to the active station.");
            this.btnImportFile.UseVisualStyleBackColor = true;
            this.btnImportFile.Click += new System.EventHandler(this.btnImportFile_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(143, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(56, 15);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(22, 13);
            this.lblFileName.TabIndex = 11;
            this.lblFileName.Text = "-----";
            // 
            // lblLines
            // 
            this.lblLines.AutoSize = true;
            this.lblLines.Location = new System.Drawing.Point(56, 36);
            this.lblLines.Name = "lblLines";
            this.lblLines.Size = new System.Drawing.Size(22, 13);
            this.lblLines.TabIndex = 12;
            this.lblLines.Text = "-----";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // chkInclOrientation
            // 
            this.chkInclOrientation.AutoSize = true;
            this.chkInclOrientation.Location = new System.Drawing.Point(18, 362);
            this.chkInclOrientation.Name = "chkInclOrientation";
            this.chkInclOrientation.Size = new System.Drawing.Size(115, 17);
            this.chkInclOrientation.TabIndex = 13;
            this.chkInclOrientation.Text = "Include Orientation";
            this.toolTip1.SetToolTip(this.chkInclOrientation, "Include Orientation data (if available)");
            this.chkInclOrientation.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 57);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Layers:";
            // 
            // lblLayers
            // 
            this.lblLayers.AutoSize = true;
            this.lblLayers.Location = new System.Drawing.Point(56, 57);
            this.lblLayers.Name = "lblLayers";
            this.lblLayers.Size = new System.Drawing.Size(22, 13);
            this.lblLayers.TabIndex = 9;
            this.lblLayers.Text = "-----";
            // 
            // LoadFile
            // 
            this.AdjustableHeight = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.chkInclOrientation);
            this.Controls.Add(this.lblLayers);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblLines);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnImportFile);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "LoadFile";
            this.Size = new System.Drawing.Size(230, 432);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numToPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numToLayer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFromLayer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFromPoints)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
        #endregion

    }
}
