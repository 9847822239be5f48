/*
 * Packs a print program folder from a robot controller into a single .prg3dp zip file on the PC.
 * The constructor fills the controller list, and AddProgramFolders lists that controller's
 * folders. The Pack handler copies the chosen folder into a temporary PC folder and adds a .3dp
 * marker file that holds the folder name. It then zips that folder to the chosen file and removes
 * the temporary copy. Afterwards it can delete the folder on the controller and reload the list.
 * PrintProgramRestore reads the marker to recover the program name.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace RS_3DP
{
    public class PrintProgramBackup : ToolControlBase
    {
        private IContainer components;
        private ComboBox cmbControllers;
        private Label label1;
        private ComboBox cmbFolders;
        private Label label2;
        private Button btnClose;
        private Button btnBackup;
        private ToolTip toolTip1;

        public PrintProgramBackup()
        {
            InitializeComponent();
            Caption = "Pack Print Program";

            // Stays disabled until AddProgramFolders finds at least one folder for the selected
            // controller.
            btnBackup.Enabled = false;

            List<string> controllers = FileTransferTools.GetControllerNames(true);
            cmbControllers.Items.Clear();
            for (int i = 0; i < controllers.Count; i++)
            {
                cmbControllers.Items.Add(controllers[i]);
            }
            if (cmbControllers.Items.Count > 0)
            {
                cmbControllers.SelectedIndex = 0;
                AddProgramFolders();
            }

            // Subscribed only after the first selection, so setting SelectedIndex to 0 above does
            // not start a second folder query.
            cmbControllers.SelectedIndexChanged += (s, e) => AddProgramFolders();
        }

        /// <summary>
        /// Queries the selected controller's program folders and refills cmbFolders with the
        /// directory entries only. It is async void, so callers do not wait for it, and any failure
        /// is only logged with its message.
        /// </summary>
        private async void AddProgramFolders()
        {
            try
            {
                // The index is captured before the await so the result can be checked against the
                // selection once the query returns.
                int intController = cmbControllers.SelectedIndex;
                RobFileInfo[] progFolder = await FileTransferTools.GetProgramFolders(
                                 FileTransferTools.GetController(cmbControllers.Items[intController].ToString()));
                if (intController != cmbControllers.SelectedIndex)
                {
                    return;     // another controller was selected meanwhile: its own query fills the list
                }

                cmbFolders.Items.Clear();
                cmbFolders.Text = "";
                for (int i = 0; i < progFolder.Length; i++)
                {
                    if (progFolder[i].IsDirectory)
                    {
                        cmbFolders.Items.Add(progFolder[i].Name);
                    }
                }
                // Pack is enabled only when the list has a folder, with the first one preselected.
                if (cmbFolders.Items.Count > 0)
                {
                    cmbFolders.SelectedIndex = 0;
                    btnBackup.Enabled = true;
                }
                else
                {
                    btnBackup.Enabled = false;
                }
            }
            catch (Exception x)
            {
                Logger.AddMessage(new LogMessage(x.Message));
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseTool();
        }
        private async void btnBackup_Click(object sender, EventArgs e)
        {
            try
            {
                RobControllerConnection ctrl = FileTransferTools.GetController(cmbControllers.Items[cmbControllers.SelectedIndex].ToString());
                string programFolder = cmbFolders.Items[cmbFolders.SelectedIndex].ToString();

                using (SaveFileDialog backup3dp = new SaveFileDialog())
                {
                    backup3dp.Filter = "3DP Print Program|*.prg3dp";
                    backup3dp.Title = "Save 3DP Print Program to file";

                    backup3dp.FileName = programFolder;

                    DialogResult dlgResult = backup3dp.ShowDialog();

                    if (!string.IsNullOrEmpty(backup3dp.FileName) && dlgResult == DialogResult.OK)
                    {
                        // The temporary pack folder sits beside the target file and takes its base
                        // name, e.g. C:\out\prog1.prg3dp gives C:\out\prog1.
                        string packFolder = Path.GetDirectoryName(backup3dp.FileName);
                        packFolder = Path.Combine(packFolder, Path.GetFileNameWithoutExtension(backup3dp.FileName));

                        int i = 1;
                        // Suffixes accumulate until a free name is found: if prog1 and prog1_1
                        // both exist, the loop yields prog1_1_2.
                        while (Directory.Exists(packFolder))
                        {
                            packFolder += "_" + i.ToString();
                            i++;
                        }

                        if (await FileTransferTools.CopyFolderToPC(ctrl, programFolder, packFolder))
                        {
                            // The marker file is named after the program folder and holds its
                            // name; restoring takes the program name from this file name.
                            using (StreamWriter fileStrm = new StreamWriter(packFolder + "//" + programFolder + ".3dp", false))
                            {
                                fileStrm.WriteLine(programFolder);
                            }

                            // ZipFile.CreateFromDirectory throws if the destination file exists,
                            // so an overwrite confirmed in the save dialog is done by deleting the
                            // old file first.
                            if (File.Exists(backup3dp.FileName))
                            {
                                File.Delete(backup3dp.FileName);
                            }

                            ZipFile.CreateFromDirectory(packFolder, backup3dp.FileName);

                            // The temporary copy is removed once the zip holds it.
                            Directory.Delete(packFolder, true);

                            DialogResult dlgRes = MessageBox.Show("Delete the packed Print Program in the controller?", "", MessageBoxButtons.YesNo);

                            // Starts true so the delete warning is logged only when a controller
                            // delete was requested and failed.
                            bool delOK = true;
                            if (dlgRes == DialogResult.Yes)
                            {
                                delOK = await FileTransferTools.RemoveProgramFolder(ctrl, programFolder);
                                // Reloads the folder list so the deleted program disappears from
                                // it.
                                AddProgramFolders();
                            }

                            Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" packed to \"" + backup3dp.FileName + "\"  successfully.", LogMessageSeverity.Information));
                            if (!delOK)
                            {
                                Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" delete failed.", LogMessageSeverity.Warning));
                            }

                        }
                        else
                        {
                            Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" pack failed.", LogMessageSeverity.Information));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the controller, file system or zip steps ends here with a
                // generic warning.
                Logger.AddMessage(new LogMessage("3DP - Print Program pack failed.", LogMessageSeverity.Warning));
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the tool tip, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates and places the controls and wires the Close and Pack click
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            cmbControllers = new ComboBox();
            label1 = new Label();
            cmbFolders = new ComboBox();
            label2 = new Label();
            btnClose = new Button();
            btnBackup = new Button();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // cmbControllers
            // 
            cmbControllers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbControllers.FormattingEnabled = true;
            cmbControllers.Location = new System.Drawing.Point(15, 42);
            cmbControllers.Name = "cmbControllers";
            cmbControllers.Size = new System.Drawing.Size(200, 21);
            cmbControllers.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(88, 13);
            label1.TabIndex = 1;
            label1.Text = "Source Controller";
            // 
            // cmbFolders
            // 
            cmbFolders.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbFolders.FormattingEnabled = true;
            cmbFolders.Location = new System.Drawing.Point(15, 105);
            cmbFolders.Name = "cmbFolders";
            cmbFolders.Size = new System.Drawing.Size(200, 21);
            cmbFolders.TabIndex = 2;
            toolTip1.SetToolTip(cmbFolders, "Select Print Program to pack to \".prg3dp\" file.");
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 86);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(110, 13);
            label2.TabIndex = 3;
            label2.Text = "Print Program to Pack";
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(140, 147);
            btnClose.Margin = new Padding(2);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 7;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // btnBackup
            // 
            btnBackup.Location = new System.Drawing.Point(15, 147);
            btnBackup.Margin = new Padding(2);
            btnBackup.Name = "btnBackup";
            btnBackup.Size = new System.Drawing.Size(75, 23);
            btnBackup.TabIndex = 6;
            btnBackup.Text = "Pack";
            toolTip1.SetToolTip(btnBackup, "Packs the selected Print Program to selected \".prg3dp\" file.");
            btnBackup.UseVisualStyleBackColor = true;
            btnBackup.Click += new EventHandler(btnBackup_Click);
            // 
            // PrintProgramBackup
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnClose);
            Controls.Add(btnBackup);
            Controls.Add(label2);
            Controls.Add(cmbFolders);
            Controls.Add(label1);
            Controls.Add(cmbControllers);
            Name = "PrintProgramBackup";
            Size = new System.Drawing.Size(230, 189);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
