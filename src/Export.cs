/*
 * Shows the active 3DP process settings in a dialog and exports the filtered print points, either
 * as a print program in the active virtual controller or as targets in the station. On Export, the
 * click handler first runs checks that may cancel the export or ask the user to confirm. It then
 * gives a separate list built from Main3DP.Filtered3DPData to ExportTools.ExportArray, along with
 * the version number read from the controller. When the file option is chosen, it loads RAPID
 * modules into the active task while holding Motion mastership. The form reads shared static state
 * from Main3DP, ProcessSettings, ExternalAxisTools and ImportTools, and it sets Main3DP.Suffix3DP
 * when it is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;

using RobotStudio.Services.RobApi;
using RobotStudio.Services.Rapid;
using System.Globalization;

namespace RS_3DP
{
    /// <summary>
    /// Export  option window.
    /// </summary>
    public class Export : Form
    {
        /// <summary>
        /// The constructor compares this limit with the filtered point count to decide whether
        /// station export is allowed, and the limit is also passed to ExportArray; for example 1000
        /// points still allow station export but 1001 do not.
        /// </summary>
        private const int    MaxNoInstructions = 1000;       //Maximum number of instructions allowed to be exported

        /// <summary>
        /// Holds the designer-created tooltip so that Dispose can release it together with the
        /// form.
        /// </summary>
        private IContainer components;
        private RadioButton rdbToFile;
        private RadioButton rdbToStation;
        private Button btnExport;
        private Button btnCancel;
        private Label label1;
        private Label lblProcess;
        private Label label2;
        private Label lblSpeedProcess;
        private Label label5;
        private Label lblSpeedVia;
        private Label label6;
        private Label lblZone;
        private Label label7;
        private Label lblMotionMode;
        private Label label3;
        private Label lblActTool;
        private Label label4;
        private Label lblActWobj;
        private Label label8;
        private Label lblZoneVia;
        private Label label9;
        private Label lblOnOffZone;
        private GroupBox groupBox1;
        private CheckBox chkLoadAuto;
        private TextBox txtboxProgramFolder;
        private Label label10;
        private ToolTip toolTip1;
        private Button btnViewExisting;
        private GroupBox groupFolders;
        private Label lblFolders;

        /// <summary>
        /// View of the form.
        /// </summary>
        public Export()
        {
            InitializeComponent();

            // The folder list starts hidden; btnViewExisting_Click shows and hides it and resizes
            // the form to match.
            groupFolders.Visible = false;                                                                                   
            ABB.Robotics.RobotStudio.ToolControlServices.CloseActiveToolControl();                                            
            // File export with automatic module load is the default, so the load checkbox starts
            // enabled.
            rdbToFile.Checked   = true;
            chkLoadAuto.Checked = true;

            // The test is strictly greater than, so exactly MaxNoInstructions points still leave
            // the station option enabled.
            if (Main3DP.Filtered3DPData.Count > MaxNoInstructions)
            {
                rdbToStation.Enabled = false;
            }
            else
            {
                rdbToStation.Enabled = true;
            }

            // The handler is attached after the defaults are set, so only a later change to
            // rdbToStation updates chkLoadAuto.
            rdbToStation.CheckedChanged += new EventHandler(this.RdbToStation_CheckedChanged);

            // This resets the shared suffix every time the dialog is created.
            Main3DP.Suffix3DP = "3DP";

            // RefreshLabels can disable the Export button when the process is reported as not
            // supported.
            RefreshLabels();
        }

        private void RdbToStation_CheckedChanged(object sender, EventArgs e)
        {
            // Loading a module only applies to file export, so the checkbox is greyed out while
            // station export is selected.
            if(rdbToStation.Checked)
            {
                chkLoadAuto.Enabled = false;
            }
            else
            {
                chkLoadAuto.Enabled = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        //Display warnings when the active process is not correct.
        //Warning when distance filter is disabled
        //Warning if active VC ExT axes values are not defined for all External axis connected.

        private async void btnExport_Click(object sender, EventArgs e)
        {
            // The handler runs every check first, then exports once, and then loads modules only
            // for file export; the dialog closes at the end unless ExportArray returns 1.
            Cursor.Current = Cursors.WaitCursor;

            // Any exception, including one raised after an await, is only logged, and the dialog
            // then stays open.
            try
            {
                // Cancellation builds up across the checks: the distance-filter question is still
                // asked after an invalid template, but its answer cannot clear bCancel, and the
                // external-axis question is skipped once bCancel is set.
                bool bCancel = false;

                Data3DPinstructionTemplate ProcessData = new Data3DPinstructionTemplate(Station.ActiveStation.ActiveTask.ActiveProcessDefinition);

                //Check if the active process is valid 
                if (!ProcessData.Valid3DPprocess())
                {
                    MessageBox.Show("Active Instruction Template not valid. \n\nThe export will be canceled.", "Warning", MessageBoxButtons.OK);
                    bCancel = true;                             //Cancel Export
                }

                //Check if distance filter if active and if is not 3DP calibrate process
                if (!Main3DP.PathTuneSettings.DistanceFilter && ProcessData.ProcessName != "Calibrate")
                {
                    // Processes named "Calibrate" skip the distance-filter warning.
                    if (MessageBox.Show("Distance filter not acitve, this can cause execution errors.\n\nContinue anyway?", "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        bCancel = true;                         //Cancel Export
                    }
                }


                //Check if all External axes values are defined
                int     iNoValues = 0;
            
                // When AlignedTargetsData is valid, one ViewItems entry does not hold axis values
                // and is subtracted; for example Valid with ViewItems 3 and 2 joints gives 3 - 1 =
                // 2, so no warning appears.
                if(ExternalAxisTools.AlignedTargetsData.Valid)
                {
                    iNoValues = 1;      //pos 0 no external axis values valid 
                }

                // Without a valid entry the count must match directly; for example ViewItems 2
                // with 3 joints gives a mismatch and asks the user.
                if (Main3DP.ViewItems - iNoValues != ExternalAxisTools.NumberOfExtJoints)
                {
                    if (!bCancel)
                    {
                        if (MessageBox.Show("External axis values not defined for all axes.\n\nContinue anyway?", "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            bCancel = true;                     //Cancel Export
                        }
                    }
                
                }

                //Perform export after all warnings
                if (!bCancel)
                {

                    List<Data3DP> ListExport = new List<Data3DP>();

                    //Clone the filtered points for export
                    for (int i = 0; i < Main3DP.Filtered3DPData.Count; i++)
                    {

                        // Each point goes through Data3DP.Clone into a new list, so ExportArray
                        // never receives the Main3DP.Filtered3DPData list itself.
                        Data3DP Pos3DP = Data3DP.Clone(Main3DP.Filtered3DPData[i]);

                        ListExport.Add(Pos3DP);
                   }

                    //Get 3DP version to do proper export according to module file version limitations and tune features available

                    double Version3DP = await Get3DPversion();

                    // Export targets in all cases because load module (chkLoadAuto.Checked) only possible with "to File" selected    
                    int iRes = 0;
                    // The program name comes straight from the text box, and rdbToFile.Checked
                    // picks between file export and station export.
                    iRes = ExportTools.ExportArray(ListExport, rdbToFile.Checked, MaxNoInstructions, ImportTools.CtrlOrientation, Version3DP, txtboxProgramFolder.Text);

                    // A result of 0 closes the form, but break only leaves the switch, so the load
                    // steps below still run; a result of 1 returns with the dialog open; any other
                    // value goes on to the load steps without closing the form.
                    switch (iRes)
                    {
                        case 0:                                                                 //Targets exported successfully
                            {
                                Close();
                                break;
                            }
                        case 1:                                                                 //Export canceled
                            {
                                return;
                            }
                    }
                    
                    //Load module and setup time 
                    bool bLoadModule      = false;
                    bool bLoadExportList  = false;

                    // The main module is loaded only when the file option and automatic load are
                    // both selected.
                    if (chkLoadAuto.Checked && rdbToFile.Checked)
                    {
                        bLoadModule     = await Load3DPmodule();                                         //Loads the module via new API
                    }

                    // The export list module is loaded for every file export, whatever the
                    // checkbox says.
                    if (rdbToFile.Checked)
                    {
                        bLoadExportList = await Load3DPexportList();
                    }


                    // One warning covers either load failing; the exception text itself was
                    // already logged inside the load methods.
                    if ((!bLoadModule && chkLoadAuto.Checked && rdbToFile.Checked) || (!bLoadExportList && rdbToFile.Checked) )
                    {
                        Logger.AddMessage(new LogMessage("3DP - Load Module Failed.", LogMessageSeverity.Warning));
                    }
                    
                     


                }

                // This is reached after a successful export and also after a cancellation from the
                // warnings, so the dialog closes in both cases.
                Close();

            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
            }
        }
        //Load rapid module to target controller
        protected async Task<bool> Load3DPmodule()                                                                                          
        {
            // Any failure while loading, including a failed connection or mastership call, is
            // logged and reported as false instead of being thrown.
            try
            {

                // A null active task or a parent that is not an IRC5 controller gives false
                // without trying a load.
                RsIrc5Controller controller = Station.ActiveStation.ActiveTask?.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return false;
                }

                // Get a valid OEM connection for the controller.
                var connection = controller.ControllerConnection.RobConnection as RobControllerConnection;

                // Execute mastership action
                await connection.MastershipHelper.ExecuteWithResourceAsync(RobMastershipResource.Motion, async () =>
                {

                    // Loads "_T_ROB_load_me.mod" from Main3DP.OutDataFolderName into the active
                    // task while Motion mastership is held; the path is read here, after
                    // ExportArray has run.
                    await  connection.Rapid.LoadModuleFileEx(Station.ActiveStation.ActiveTask.Name, Main3DP.OutDataFolderName + "//_T_ROB_load_me.mod", true);


                }, true);

                return true;
            }
            catch (Exception exception)
            {
                //Error during load of module
                Logger.AddMessage(new LogMessage(exception.Message));
                return false;
            }
        }

        //Header info and pointer to the export file to update the Export_list
        protected async Task<bool> Load3DPexportList()
        {
            try
            {

                RsIrc5Controller controller = Station.ActiveStation.ActiveTask?.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return false;
                }

                string filePath3DP_RAPID = "";
          
                // The folder "3DP_RAPID" must be found under the output folder, otherwise the
                // method returns false before any connection is used.
                if (!ExportTools.GetfolderPath(Main3DP.OutDataFolderName,"3DP_RAPID",out filePath3DP_RAPID))
                {
                    return false;
                }

                // Get a valid OEM connection for the controller.
                var connection = controller.ControllerConnection.RobConnection as RobControllerConnection;

                // Execute mastership action
                await connection.MastershipHelper.ExecuteWithResourceAsync(RobMastershipResource.Motion, async () =>
                {

                    // This loads T_ROB1_EXPORTS_LIST_3DP.mod from that folder into the active task
                    // under Motion mastership.
                    await connection.Rapid.LoadModuleFileEx(Station.ActiveStation.ActiveTask.Name, filePath3DP_RAPID + "//" + "T_ROB1_EXPORTS_LIST_3DP.mod", true);         //This will update the Export_list on VC


                }, true);

                return true;
            }
            catch (Exception exception)
            {
                //Error during load of module
                Logger.AddMessage(new LogMessage(exception.Message));
                return false;
            }
        }

        protected async Task<double> Get3DPversion()
        {
            // The value 0 is returned whenever the version cannot be found: no controller, no
            // variable value, a parse failure or any exception.
            double Version3DP = 0;

            try
            {

                RsIrc5Controller controller = Station.ActiveStation.ActiveTask?.Parent as RsIrc5Controller;
                if (controller == null)
                {
                    return Version3DP;
                }

                //Get NumberFormatInfo associated with the invariant culture.
                NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

                // The variable path always names task T_ROB1 and module T_ROB_1_COMMON_3DP,
                // whatever task is active.
                string variableURI = string.Format("RAPID/{0}/{1}/{2}", "T_ROB1", "T_ROB_1_COMMON_3DP", "version3DP");
                var rapidVariableValue = await (controller.ControllerConnection.RobConnection as RobControllerConnection).RobData?.TryGetValue(variableURI);

                if (rapidVariableValue != null)
                {
                    // Parsing with the invariant culture reads a value such as "1.5" as 1.5 even
                    // on systems that use a comma as the decimal mark.
                    Version3DP = Double.Parse(rapidVariableValue, nfi);
                }

                return Version3DP;
            }
            catch
            {
                return Version3DP;
            }
        }

        private void RefreshLabels()
        {
            // Once the Export button is disabled here, nothing else in this form enables it again.
            lblProcess.Text     = ImportTools.ProcessData("Process");

            if (lblProcess.Text == "Not supported")
            {
                btnExport.Enabled = false;
            }
            
            // With dynamic speed the label shows "Dynamic" in place of the fixed process speed
            // string.
            if(ProcessSettings.DataProcess.DynamicSpeed)                                        //is speed dynamic?
            {
                lblSpeedProcess.Text    = "Dynamic";        
            }
            else
            {
                lblSpeedProcess.Text = ProcessSettings.DataProcess.ProcessSpeed;
            }

            lblSpeedVia.Text        = ProcessSettings.DataProcess.ViaSpeed;
            lblOnOffZone.Text       = ProcessSettings.DataProcess.ProcessOnOffZone;
            lblZone.Text            = ProcessSettings.DataProcess.ProcessZone;
            lblMotionMode.Text      = ProcessSettings.DataProcess.MotionMode;
            lblZoneVia.Text         = ProcessSettings.DataProcess.ViaZone;
            
            // The null check covers only ActiveStation; the task, tool and work object are then
            // used directly.
            lblActTool.Text         = Station.ActiveStation?.ActiveTask.ActiveTool.DisplayName;
            lblActWobj.Text         = Station.ActiveStation?.ActiveTask.ActiveWorkObject.DisplayName;
        }



        private void btnViewExisting_Click(object sender, EventArgs e)
        {
            // Base sizes are in pixels at 96 DPI and are scaled by the screen's vertical DPI
            // below.
            int[] iWidthHeightSmall   = { 400, 340 };
            int[] iWidthHeightLarge = { 700, 340 };

            //Consider DPI scale change on fonts and
            float dpiDefault = 96;

            Graphics g = this.CreateGraphics();
            // For example, at 144 DPI ScaleSize is 1.5, so the large layout becomes 1050 x 510 and
            // the small one 600 x 510.
            double ScaleSize = g.DpiY / dpiDefault;
            g.Dispose();

            //View existing folder list
            if (!groupFolders.Visible)  //set to true
            {
                RsIrc5Controller controller = Station.ActiveStation.ActiveTask?.Parent as RsIrc5Controller;

                string StrFolders = string.Empty ;
                if (controller != null)
                {
                    string filePath3DP = string.Empty;
                    // Existing print programs are the subfolders of the 3DP_EXPORT folder found
                    // under the controller's HOME directory.
                    if(ExportTools.GetfolderPath(Path.Combine(controller.SystemPath, "HOME", "3DP_EXPORT"), "3DP_EXPORT", out filePath3DP))
                    {
                        string[] DirList = System.IO.Directory.GetDirectories(filePath3DP);
                        for (int i = 0; i < DirList.Length; ++i)
                        {
                            // Removing the parent path and one separator character leaves only the
                            // folder name.
                            string strFolder = DirList[i].Substring(filePath3DP.Length + 1);
                            if (i == 0)
                            {
                                StrFolders = strFolder;
                            }
                            else
                            {
                                // Folder names are joined with newlines, so the label shows one
                                // name per line.
                                StrFolders = StrFolders + "\n" + strFolder;
                            }
                        }
                        // The label changes only when the folder is found; otherwise it keeps its
                        // previous text, which is "----" at first.
                        lblFolders.Text = StrFolders;
                    }
                }

              
                // The group is shown even when no controller or folder was found.
                groupFolders.Visible = true;


                int iWidth  = (int)Math.Round(iWidthHeightLarge[0] * ScaleSize, 0);
                int iHeight = (int)Math.Round(iWidthHeightLarge[1] * ScaleSize, 0);

                Size = new Size(iWidth, iHeight);
                btnViewExisting.Text = "Hide Existing Print Programs";
            }
            else
            {
                // Hiding the list brings the form back to the small scaled size and restores the
                // button text.
                groupFolders.Visible = false;
                int iWidth = (int)Math.Round(iWidthHeightSmall[0] * ScaleSize, 0);
                int iHeight = (int)Math.Round(iWidthHeightSmall[1] * ScaleSize, 0);

                Size = new Size(iWidth, iHeight);
                btnViewExisting.Text = "View Existing Print Programs";
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, which owns the tooltip, only during explicit
            // disposal, before the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor.
        /// The Forms designer might not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rdbToFile = new System.Windows.Forms.RadioButton();
            this.rdbToStation = new System.Windows.Forms.RadioButton();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblProcess = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSpeedProcess = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblSpeedVia = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblZone = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblMotionMode = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblActTool = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblActWobj = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblZoneVia = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblOnOffZone = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkLoadAuto = new System.Windows.Forms.CheckBox();
            this.txtboxProgramFolder = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnViewExisting = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupFolders = new System.Windows.Forms.GroupBox();
            this.lblFolders = new System.Windows.Forms.Label();
            this.groupFolders.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdbToFile
            // 
            this.rdbToFile.AutoSize = true;
            this.rdbToFile.Location = new System.Drawing.Point(19, 199);
            this.rdbToFile.Name = "rdbToFile";
            this.rdbToFile.Size = new System.Drawing.Size(185, 17);
            this.rdbToFile.TabIndex = 1;
            this.rdbToFile.TabStop = true;
            this.rdbToFile.Text = "Create Print Program in active VC.";
            this.rdbToFile.UseVisualStyleBackColor = true;
            // 
            // rdbToStation
            // 
            this.rdbToStation.AutoSize = true;
            this.rdbToStation.Location = new System.Drawing.Point(19, 222);
            this.rdbToStation.Name = "rdbToStation";
            this.rdbToStation.Size = new System.Drawing.Size(197, 17);
            this.rdbToStation.TabIndex = 0;
            this.rdbToStation.TabStop = true;
            this.rdbToStation.Text = "Create Targets in Station (max.1000)";
            this.rdbToStation.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(19, 334);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(81, 23);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export";
            this.toolTip1.SetToolTip(this.btnExport, "Export the print path to the active Virtual Controller");
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(301, 334);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Process:";
            // 
            // lblProcess
            // 
            this.lblProcess.AutoSize = true;
            this.lblProcess.Location = new System.Drawing.Point(166, 19);
            this.lblProcess.Name = "lblProcess";
            this.lblProcess.Size = new System.Drawing.Size(19, 13);
            this.lblProcess.TabIndex = 8;
            this.lblProcess.Text = "----";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Process Speed:";
            // 
            // lblSpeedProcess
            // 
            this.lblSpeedProcess.AutoSize = true;
            this.lblSpeedProcess.Location = new System.Drawing.Point(166, 37);
            this.lblSpeedProcess.Name = "lblSpeedProcess";
            this.lblSpeedProcess.Size = new System.Drawing.Size(19, 13);
            this.lblSpeedProcess.TabIndex = 10;
            this.lblSpeedProcess.Text = "----";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 109);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(94, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Via Points Speed: ";
            // 
            // lblSpeedVia
            // 
            this.lblSpeedVia.AutoSize = true;
            this.lblSpeedVia.Location = new System.Drawing.Point(166, 109);
            this.lblSpeedVia.Name = "lblSpeedVia";
            this.lblSpeedVia.Size = new System.Drawing.Size(19, 13);
            this.lblSpeedVia.TabIndex = 12;
            this.lblSpeedVia.Text = "----";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 73);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(137, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Process Intermediate Zone:";
            // 
            // lblZone
            // 
            this.lblZone.AutoSize = true;
            this.lblZone.Location = new System.Drawing.Point(166, 73);
            this.lblZone.Name = "lblZone";
            this.lblZone.Size = new System.Drawing.Size(19, 13);
            this.lblZone.TabIndex = 14;
            this.lblZone.Text = "----";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 91);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(72, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Motion Mode:";
            // 
            // lblMotionMode
            // 
            this.lblMotionMode.AutoSize = true;
            this.lblMotionMode.Location = new System.Drawing.Point(166, 91);
            this.lblMotionMode.Name = "lblMotionMode";
            this.lblMotionMode.Size = new System.Drawing.Size(19, 13);
            this.lblMotionMode.TabIndex = 16;
            this.lblMotionMode.Text = "----";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 145);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Active Tool:";
            // 
            // lblActTool
            // 
            this.lblActTool.AutoSize = true;
            this.lblActTool.Location = new System.Drawing.Point(166, 145);
            this.lblActTool.Name = "lblActTool";
            this.lblActTool.Size = new System.Drawing.Size(19, 13);
            this.lblActTool.TabIndex = 18;
            this.lblActTool.Text = "----";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(16, 163);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Active Workobject:";
            // 
            // lblActWobj
            // 
            this.lblActWobj.AutoSize = true;
            this.lblActWobj.Location = new System.Drawing.Point(166, 163);
            this.lblActWobj.Name = "lblActWobj";
            this.lblActWobj.Size = new System.Drawing.Size(19, 13);
            this.lblActWobj.TabIndex = 20;
            this.lblActWobj.Text = "----";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 127);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(85, 13);
            this.label8.TabIndex = 21;
            this.label8.Text = "Via Points Zone:";
            // 
            // lblZoneVia
            // 
            this.lblZoneVia.AutoSize = true;
            this.lblZoneVia.Location = new System.Drawing.Point(166, 127);
            this.lblZoneVia.Name = "lblZoneVia";
            this.lblZoneVia.Size = new System.Drawing.Size(19, 13);
            this.lblZoneVia.TabIndex = 22;
            this.lblZoneVia.Text = "----";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 55);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(112, 13);
            this.label9.TabIndex = 23;
            this.label9.Text = "Process On/Off Zone:";
            // 
            // lblOnOffZone
            // 
            this.lblOnOffZone.AutoSize = true;
            this.lblOnOffZone.Location = new System.Drawing.Point(166, 55);
            this.lblOnOffZone.Name = "lblOnOffZone";
            this.lblOnOffZone.Size = new System.Drawing.Size(19, 13);
            this.lblOnOffZone.TabIndex = 24;
            this.lblOnOffZone.Text = "----";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(11, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(372, 178);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            // 
            // chkLoadAuto
            // 
            this.chkLoadAuto.AutoSize = true;
            this.chkLoadAuto.Location = new System.Drawing.Point(19, 245);
            this.chkLoadAuto.Name = "chkLoadAuto";
            this.chkLoadAuto.Size = new System.Drawing.Size(265, 17);
            this.chkLoadAuto.TabIndex = 26;
            this.chkLoadAuto.Text = "Load module \"T_ROB1_3DP\" automatically to VC.\r\n";
            this.chkLoadAuto.UseVisualStyleBackColor = true;
            // 
            // txtboxProgramFolder
            // 
            this.txtboxProgramFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtboxProgramFolder.Location = new System.Drawing.Point(19, 293);
            this.txtboxProgramFolder.Margin = new System.Windows.Forms.Padding(2);
            this.txtboxProgramFolder.Name = "txtboxProgramFolder";
            this.txtboxProgramFolder.Size = new System.Drawing.Size(183, 23);
            this.txtboxProgramFolder.TabIndex = 27;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(19, 276);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(102, 13);
            this.label10.TabIndex = 28;
            this.label10.Text = "Print Program name:";
            // 
            // btnViewExisting
            // 
            this.btnViewExisting.Location = new System.Drawing.Point(221, 293);
            this.btnViewExisting.Name = "btnViewExisting";
            this.btnViewExisting.Size = new System.Drawing.Size(161, 23);
            this.btnViewExisting.TabIndex = 29;
            this.btnViewExisting.Text = "View Existing Print Programs";
            this.toolTip1.SetToolTip(this.btnViewExisting, "View existing Print Programs in the active Virtual Controller");
            this.btnViewExisting.UseVisualStyleBackColor = true;
            this.btnViewExisting.Click += new System.EventHandler(this.btnViewExisting_Click);
            // 
            // groupFolders
            // 
            this.groupFolders.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.groupFolders.AutoSize = true;
            this.groupFolders.Controls.Add(this.lblFolders);
            this.groupFolders.Location = new System.Drawing.Point(393, 9);
            this.groupFolders.Name = "groupFolders";
            this.groupFolders.Size = new System.Drawing.Size(277, 348);
            this.groupFolders.TabIndex = 30;
            this.groupFolders.TabStop = false;
            this.groupFolders.Text = "Existing Print Programs:";
            // 
            // lblFolders
            // 
            this.lblFolders.AutoSize = true;
            this.lblFolders.Location = new System.Drawing.Point(19, 27);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.Size = new System.Drawing.Size(19, 13);
            this.lblFolders.TabIndex = 0;
            this.lblFolders.Text = "----";
            // 
            // Export
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(684, 373);
            this.Controls.Add(this.groupFolders);
            this.Controls.Add(this.btnViewExisting);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtboxProgramFolder);
            this.Controls.Add(this.chkLoadAuto);
            this.Controls.Add(this.lblOnOffZone);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.rdbToFile);
            this.Controls.Add(this.rdbToStation);
            this.Controls.Add(this.lblZoneVia);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lblActWobj);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblActTool);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblMotionMode);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblZone);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblSpeedVia);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblSpeedProcess);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblProcess);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Export";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.Text = "Export";
            this.groupFolders.ResumeLayout(false);
            this.groupFolders.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
