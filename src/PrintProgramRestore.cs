/*
 * Unpacks a .prg3dp zip file made by PrintProgramBackup and copies the program folder inside it to
 * a chosen robot controller. The selected controller name is kept in
 * FileTransferTools.TransferControllerName, which RestoreFolder and the optional module load read.
 * btnSelectBackup_Click must run first, since it sets the three path fields. btnRestore_Click then
 * uses them to extract the zip into a temporary folder, recover the program name from the .3dp
 * marker, copy the folder and remove the temporary copy. The auto-load option is mirrored into
 * FileTransferTools.LoadUnpackedModule and read from ReadWriteXML settings.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RS_3DP {
    public class PrintProgramRestore : ToolControlBase {
        /// <summary>
        /// Full path of the selected .prg3dp file, set by btnSelectBackup_Click.
        /// </summary>
        private string backupFileFullPath;
        /// <summary>
        /// Temporary extraction folder beside the zip and named after it; btnRestore_Click may add
        /// suffixes.
        /// </summary>
        private string backupFolder;
        /// <summary>
        /// Program folder name: the zip's base name at selection, replaced by the marker's name
        /// when one is found.
        /// </summary>
        private string backupFileName;

        private IContainer components;
        private Button btnClose;
        private Button btnRestore;
        private ComboBox cmbControllers;
        private Button btnSelectBackup;
        private Label lblBackup;
        private GroupBox groupBox1;
        private CheckBox chkLoadAuto;
        private ToolTip toolTip1;

        public PrintProgramRestore() {
            InitializeComponent();
            Caption = "Unpack Print Program";

            List < string > controllers = FileTransferTools.GetControllerNames(true);

            // Enabled only after a file is selected while a controller exists.
            btnRestore.Enabled = false;

            for(int i = 0; i < controllers.Count; i++) {
                cmbControllers.Items.Add(controllers[i]);
            }

            if(cmbControllers.Items.Count > 0) {
                cmbControllers.SelectedIndex = 0;
            }
            // Stores the initial controller name before the change handler is attached, so the
            // shared name is set even though that handler misses this selection.
            if(cmbControllers.SelectedIndex >= 0) {
                FileTransferTools.TransferControllerName = cmbControllers.Items[cmbControllers.SelectedIndex].ToString();
            }
            cmbControllers.SelectedIndexChanged += CmbControllers_SelectedIndexChanged;

            // Attached before the saved value is applied so that a stored true reaches
            // FileTransferTools.LoadUnpackedModule.
            chkLoadAuto.CheckedChanged += (s, e) => FileTransferTools.LoadUnpackedModule = chkLoadAuto.Checked;
            try {
                chkLoadAuto.Checked = Convert.ToBoolean(ReadWriteXML.ReadXML("LoadUnpackedModule"));
            } catch {
                // A setting that cannot be read or converted falls back to unchecked.
                chkLoadAuto.Checked = false;
            }

            // Settings are written whenever the tool is deactivated, as well as on Close.
            this.Deactivate += (s, e) => {
                ReadWriteXML.WriteXML();
            };

        }

        private void CmbControllers_SelectedIndexChanged(object sender, EventArgs e) {
            FileTransferTools.TransferControllerName = cmbControllers.Items[cmbControllers.SelectedIndex].ToString();
        }

        private void btnClose_Click(object sender, EventArgs e) {
            ReadWriteXML.WriteXML();

            CloseTool();
        }

        private void btnSelectBackup_Click(object sender, EventArgs e) {
            using(OpenFileDialog dlg = new OpenFileDialog()) {
                dlg.Filter = "3DP Print Program|*.prg3dp";
                dlg.Title = "Select 3DP Print Program file";
                // The dialog result is ignored; a cancel leaves FileName empty, so the check below
                // keeps the previous selection.
                dlg.ShowDialog();

                if(!string.IsNullOrEmpty(dlg.FileName)) {
                    backupFolder = System.IO.Path.GetDirectoryName(dlg.FileName);
                    backupFileName = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                    // E.g. C:\in\prog1.prg3dp gives the extraction folder C:\in\prog1 and program
                    // name prog1.
                    backupFolder = System.IO.Path.Combine(backupFolder, backupFileName);
                    backupFileFullPath = dlg.FileName;
                    lblBackup.Text = dlg.FileName;
                    if(cmbControllers.Items.Count > 0) {
                        btnRestore.Enabled = true;
                    }
                }
            }
        }
        private async void btnRestore_Click(object sender, EventArgs e) {
            try {
                int i = 1;
                // Suffixes accumulate until the name is free, e.g. prog1, prog1_1, prog1_1_2; the
                // field keeps the chosen name for later clicks.
                while(Directory.Exists(backupFolder)) {
                    backupFolder += "_" + i.ToString();
                    i++;
                }

                // The folder name is new, so the archive is extracted into a fresh folder.
                ZipFile.ExtractToDirectory(backupFileFullPath, backupFolder);

                // The first top-level file whose path contains .3dp is taken as the marker written
                // on packing. Dropping its 4-character extension and the folder prefix gives the
                // program name, e.g. C:\in\prog1\prog1.3dp becomes prog1. The marker is deleted so
                // it is not copied to the controller.
                foreach(string fileName in Directory.GetFiles(backupFolder)) {
                    if(fileName.Contains(".3dp")) {
                        backupFileName = fileName.Substring(0, fileName.Length - 4);
                        backupFileName = backupFileName.Substring(backupFolder.Length + 1);
                        File.Delete(fileName);
                        break;
                    }
                }
                // The module load is tried only after a successful copy and when the option is
                // checked; a failed load logs nothing here.
                if(await RestoreFolder()) {
                    if(chkLoadAuto.Checked) {
                        if(await FileTransferTools.Load3DPmodule(FileTransferTools.GetController(FileTransferTools.TransferControllerName), backupFileName)) {
                            Logger.AddMessage(new LogMessage("3DP - Module \"T_ROB1_3DP\" loaded successfully.", LogMessageSeverity.Information));
                        }
                    }
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + backupFileName + "\" restored to controller \"" +
                          cmbControllers.Items[cmbControllers.SelectedIndex].ToString() + "\" successfully.", LogMessageSeverity.Information));
                } else {
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + backupFileName + "\" restore failed." , LogMessageSeverity.Warning));
                }

                // The temporary folder is removed whether or not the copy succeeded; the catch
                // below does the same after an exception.
                Directory.Delete(backupFolder, true);
            } catch(Exception ex) {
                Logger.AddMessage(new LogMessage("3DP - Print Program \"" + backupFileName + "\" restore failed." + ex.Message , LogMessageSeverity.Warning));
                if(Directory.Exists(backupFolder)) {
                    Directory.Delete(backupFolder, true);
                }
            }
        }

        /// <summary>
        /// Copies the extracted folder to the controller named in TransferControllerName under the
        /// program name, and returns false when that controller cannot be found.
        /// </summary>
        private async Task<bool> RestoreFolder() {
            bool ok = false;
            RobControllerConnection ctrl = FileTransferTools.GetController(FileTransferTools.TransferControllerName);
            if(ctrl != null) {
                ok = await FileTransferTools.CopyFolderToController(ctrl, backupFolder, backupFileName, false);
            }
            return ok;
        }

        /// <summary>
        /// Disposes the designer container, which owns the tool tip, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the controller list and auto-load box sit in the Target Controller
        /// group.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            btnClose = new Button();
            btnRestore = new Button();
            cmbControllers = new ComboBox();
            btnSelectBackup = new Button();
            lblBackup = new Label();
            groupBox1 = new GroupBox();
            chkLoadAuto = new CheckBox();
            toolTip1 = new ToolTip(components);
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(140, 180);
            btnClose.Margin = new Padding(2);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 11;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // btnRestore
            // 
            btnRestore.Location = new System.Drawing.Point(15, 180);
            btnRestore.Margin = new Padding(2);
            btnRestore.Name = "btnRestore";
            btnRestore.Size = new System.Drawing.Size(75, 23);
            btnRestore.TabIndex = 10;
            btnRestore.Text = "Unpack";
            btnRestore.UseVisualStyleBackColor = true;
            btnRestore.Click += new EventHandler(btnRestore_Click);
            // 
            // cmbControllers
            // 
            cmbControllers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbControllers.FormattingEnabled = true;
            cmbControllers.Location = new System.Drawing.Point(8, 23);
            cmbControllers.Name = "cmbControllers";
            cmbControllers.Size = new System.Drawing.Size(192, 21);
            cmbControllers.TabIndex = 8;
            // 
            // btnSelectBackup
            // 
            btnSelectBackup.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnSelectBackup.Location = new System.Drawing.Point(15, 21);
            btnSelectBackup.Name = "btnSelectBackup";
            btnSelectBackup.Size = new System.Drawing.Size(200, 21);
            btnSelectBackup.TabIndex = 12;
            btnSelectBackup.Text = "Select Print File to Unpack\r\n\r\n\r\n";
            toolTip1.SetToolTip(btnSelectBackup, "Select \".prg3dp\" file to unpack.");
            btnSelectBackup.UseVisualStyleBackColor = true;
            btnSelectBackup.Click += new EventHandler(btnSelectBackup_Click);
            // 
            // lblBackup
            // 
            lblBackup.AutoSize = true;
            lblBackup.Location = new System.Drawing.Point(15, 53);
            lblBackup.Name = "lblBackup";
            lblBackup.Size = new System.Drawing.Size(16, 13);
            lblBackup.TabIndex = 13;
            lblBackup.Text = "---";
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(chkLoadAuto);
            groupBox1.Controls.Add(cmbControllers);
            groupBox1.Location = new System.Drawing.Point(10, 87);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(210, 80);
            groupBox1.TabIndex = 14;
            groupBox1.TabStop = false;
            groupBox1.Text = "Target Controller";
            // 
            // chkLoadAuto
            // 
            chkLoadAuto.AutoSize = true;
            chkLoadAuto.Location = new System.Drawing.Point(8, 51);
            chkLoadAuto.Name = "chkLoadAuto";
            chkLoadAuto.Size = new System.Drawing.Size(196, 17);
            chkLoadAuto.TabIndex = 9;
            chkLoadAuto.Text = "Load \"T_ROB1_3DP\" automatically\r\n";
            toolTip1.SetToolTip(chkLoadAuto, "Requires Write Access.");
            chkLoadAuto.UseVisualStyleBackColor = true;
            // 
            // PrintProgramRestore
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Controls.Add(lblBackup);
            Controls.Add(btnSelectBackup);
            Controls.Add(btnClose);
            Controls.Add(btnRestore);
            Name = "PrintProgramRestore";
            Size = new System.Drawing.Size(230, 219);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
