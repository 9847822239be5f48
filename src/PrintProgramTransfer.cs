/*
 * Tool panel that copies a print-program folder from the active virtual controller's
 * HOME/3DP_EXPORT folder to a controller picked from a list, and can then load the T_ROB1_3DP
 * module on it. The constructor fills the controller list, works out the export folder from the
 * controller that owns the active task, and starts an asynchronous listing of that folder's
 * subfolders. The Transfer button stays disabled until the listing finds a folder and a controller
 * exists. The chosen controller name and the auto-load flag live in FileTransferTools static
 * properties, and the flag is read from the XML settings and written back on Deactivate or Close.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace RS_3DP
{
    public class PrintProgramTransfer : ToolControlBase
    {
        /// <summary>
        /// Stays empty when no IRC5 controller owns the active task; AddProgramFolders is then
        /// never called, so Transfer stays disabled and this empty path is never combined.
        /// </summary>
        private string exportFolder = string.Empty;

        private IContainer components;
        private Label label1;
        private ComboBox cmbFolders;
        private GroupBox groupBox1;
        private ComboBox cmbControllers;
        private CheckBox chkLoadAuto;
        private Button btnTransfer;
        private Button btnClose;
        private ToolTip toolTip1;

        public PrintProgramTransfer()
        {
            InitializeComponent();
            Caption = "Transfer Print Program";

            List<string> controllers = FileTransferTools.GetControllerNames(false);
            for (int i = 0; i < controllers.Count; i++)
            {
                cmbControllers.Items.Add(controllers[i]);
            }
            if (cmbControllers.Items.Count > 0)
            {
                cmbControllers.SelectedIndex = 0;
                // Set here because the SelectedIndexChanged handler is only attached below, so it
                // does not fire for this first selection.
                FileTransferTools.TransferControllerName = cmbControllers.Items[cmbControllers.SelectedIndex].ToString();
            }
            cmbControllers.SelectedIndexChanged += (s, e) => FileTransferTools.TransferControllerName = cmbControllers.Items[cmbControllers.SelectedIndex].ToString();

            // Enabled only by AddProgramFolders once the folder listing completes.
            btnTransfer.Enabled = false;
            // Null when there is no active task, or when the task's parent is not an
            // RsIrc5Controller.
            RsIrc5Controller controller = Station.ActiveStation.ActiveTask?.Parent as RsIrc5Controller;
            if (controller != null)
            {
                exportFolder = Path.Combine(controller.SystemPath, "HOME", "3DP_EXPORT");
                // Not awaited: the constructor returns before the folder list is filled, and the
                // list and the button are updated when the listing completes.
                AddProgramFolders(controller.ControllerConnection.RobConnection as RobControllerConnection);
            }

            try
            {
                // A stored value that cannot be converted throws and falls back to false below.
                FileTransferTools.LoadTransferedModule = Convert.ToBoolean(ReadWriteXML.ReadXML("LoadTransferedModule"));
            }
            catch
            {
                FileTransferTools.LoadTransferedModule = false;
            }
            chkLoadAuto.Checked = FileTransferTools.LoadTransferedModule;
            chkLoadAuto.CheckedChanged += (s, e) => FileTransferTools.LoadTransferedModule = chkLoadAuto.Checked;

            // Saving on Deactivate as well as on Close keeps the auto-load choice however the
            // panel is closed.
            this.Deactivate += (s, e) => ReadWriteXML.WriteXML();
        }

        // the print programs in the virtual controller's 3DP_EXPORT
        private async void AddProgramFolders(RobControllerConnection connection)
        {
            RobFileInfo[] progFolder = await FileTransferTools.GetProgramFolders(connection);
            for (int i = 0; i < progFolder.Length; i++)
            {
                // Null entries and plain files are skipped; only directories become print
                // programs.
                if (progFolder[i]?.IsDirectory == true)
                {
                    cmbFolders.Items.Add(progFolder[i].Name);
                }
            }
            if (cmbFolders.Items.Count > 0)
            {
                cmbFolders.SelectedIndex = 0;
            }
            // For example, 3 folders but no controllers leaves Transfer disabled.
            btnTransfer.Enabled = cmbFolders.Items.Count > 0 && cmbControllers.Items.Count > 0;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        private async void btnTransfer_Click(object sender, EventArgs e)
        {
            // The button is enabled only after SelectedIndex was set to 0, so an item is selected
            // here.
            string programFolder = cmbFolders.Items[cmbFolders.SelectedIndex].ToString();
            try
            {
                // A null result skips the copy and logs the failure warning in the else branch.
                RobControllerConnection ctrl = FileTransferTools.GetController(FileTransferTools.TransferControllerName);
                if (ctrl != null && await FileTransferTools.CopyFolderToController(ctrl, Path.Combine(exportFolder, programFolder), programFolder, true))
                {
                    if (chkLoadAuto.Checked)
                    {
                        // A failed load only omits the load message; the transfer success message
                        // is still logged.
                        if (await FileTransferTools.Load3DPmodule(ctrl, programFolder))
                        {
                            Logger.AddMessage(new LogMessage("3DP - Module \"T_ROB1_3DP\" loaded successfully.", LogMessageSeverity.Information));
                        }
                    }
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" transferred to controller \"" +
                          FileTransferTools.TransferControllerName + "\" successfully.", LogMessageSeverity.Information));
                }
                else
                {
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" transfer failed.", LogMessageSeverity.Warning));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, copy or load are logged as warnings rather than
                // leaving this async void handler.
                Logger.AddMessage(new LogMessage("3DP - Print Program \"" + programFolder + "\" transfer failed. " + ex.Message, LogMessageSeverity.Warning));
            }
        }

        /// <summary>
        /// Disposing components also disposes toolTip1, which was created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            label1 = new Label();
            cmbFolders = new ComboBox();
            groupBox1 = new GroupBox();
            cmbControllers = new ComboBox();
            chkLoadAuto = new CheckBox();
            btnTransfer = new Button();
            btnClose = new Button();
            toolTip1 = new ToolTip(components);
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 22);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(170, 13);
            label1.TabIndex = 0;
            label1.Text = "Print Program in Virtual Controller";
            // 
            // cmbFolders
            // 
            cmbFolders.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbFolders.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFolders.FormattingEnabled = true;
            cmbFolders.Location = new System.Drawing.Point(15, 42);
            cmbFolders.Name = "cmbFolders";
            cmbFolders.Size = new System.Drawing.Size(200, 21);
            cmbFolders.TabIndex = 1;
            toolTip1.SetToolTip(cmbFolders, "Select Print Program to transfer.");
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(chkLoadAuto);
            groupBox1.Controls.Add(cmbControllers);
            groupBox1.Location = new System.Drawing.Point(10, 80);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(210, 80);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Target Controller";
            // 
            // cmbControllers
            // 
            cmbControllers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbControllers.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbControllers.FormattingEnabled = true;
            cmbControllers.Location = new System.Drawing.Point(8, 23);
            cmbControllers.Name = "cmbControllers";
            cmbControllers.Size = new System.Drawing.Size(192, 21);
            cmbControllers.TabIndex = 3;
            // 
            // chkLoadAuto
            // 
            chkLoadAuto.AutoSize = true;
            chkLoadAuto.Location = new System.Drawing.Point(8, 51);
            chkLoadAuto.Name = "chkLoadAuto";
            chkLoadAuto.Size = new System.Drawing.Size(196, 17);
            chkLoadAuto.TabIndex = 4;
            chkLoadAuto.Text = "Load \"T_ROB1_3DP\" automatically";
            toolTip1.SetToolTip(chkLoadAuto, "Requires Write Access.");
            chkLoadAuto.UseVisualStyleBackColor = true;
            // 
            // btnTransfer
            // 
            btnTransfer.Location = new System.Drawing.Point(15, 175);
            btnTransfer.Margin = new Padding(2);
            btnTransfer.Name = "btnTransfer";
            btnTransfer.Size = new System.Drawing.Size(75, 23);
            btnTransfer.TabIndex = 5;
            btnTransfer.Text = "Transfer";
            toolTip1.SetToolTip(btnTransfer, "Transfers the selected Print Program to the target controller.");
            btnTransfer.UseVisualStyleBackColor = true;
            btnTransfer.Click += new EventHandler(btnTransfer_Click);
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(140, 175);
            btnClose.Margin = new Padding(2);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 6;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // PrintProgramTransfer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(cmbFolders);
            Controls.Add(groupBox1);
            Controls.Add(btnTransfer);
            Controls.Add(btnClose);
            Name = "PrintProgramTransfer";
            Size = new System.Drawing.Size(230, 215);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
