/*
 * Deletes a print program folder from a robot controller. The constructor lists the controllers
 * and loads the first one's program folders, and changing the controller reloads them through
 * AddProgramFolders. The Delete handler removes the selected folder on the controller, logs the
 * result and reloads the list.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.Services.RobApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RS_3DP
{
    public class PrintProgramDelete : ToolControlBase
    {
        private IContainer components;
        private Label label1;
        private ComboBox cmbControllers;
        private Label label2;
        private ComboBox cmbFolders;
        private Button btnDelete;
        private Button btnClose;
        private ToolTip toolTip1;

        public PrintProgramDelete()
        {
            InitializeComponent();

            Caption = "Print Program Delete";

            // Enabled by AddProgramFolders only once the chosen controller has at least one
            // folder.
            btnDelete.Enabled = false;

            List < string > controllers = FileTransferTools.GetControllerNames(true);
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

            // Attached after the initial selection so it does not trigger a duplicate folder
            // query.
            cmbControllers.SelectedIndexChanged += (s, e) => AddProgramFolders();
        }

        /// <summary>
        /// Runs as async void: the caller continues while the query runs, and failures are only
        /// logged. Only directory entries from the controller reply are listed.
        /// </summary>
        private async void AddProgramFolders()
        {
            try
            {
                // Compared with SelectedIndex after the await, so a reply for a controller that is
                // no longer selected is dropped.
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
                if (cmbFolders.Items.Count > 0)
                {
                    cmbFolders.SelectedIndex = 0;
                    btnDelete.Enabled = true;
                }
                else
                {
                    btnDelete.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message));
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseTool();
        }

        private async void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Guards against an empty controller or folder list, where indexing by
                // SelectedIndex would fail.
                if (cmbControllers.Items.Count < 1 || cmbFolders.Items.Count < 1)
                {
                    return;
                }
                RobControllerConnection controller = FileTransferTools.GetController(cmbControllers.Items[cmbControllers.SelectedIndex].ToString());
                string folder = cmbFolders.Items[cmbFolders.SelectedIndex].ToString();

                // The result decides only which message is logged; the folder list is reloaded
                // either way so it matches the controller.
                if (await FileTransferTools.RemoveProgramFolder(controller, folder))
                {
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + folder + "\" deleted.", LogMessageSeverity.Information));
                }
                else
                {
                    Logger.AddMessage(new LogMessage("3DP - Print Program \"" + folder + "\" delete failed." , LogMessageSeverity.Warning));
                }

                AddProgramFolders();
            }
            catch (Exception)    
            {
                // Any exception is logged as a generic warning without its message.
                Logger.AddMessage(new LogMessage("3DP - Print Program delete failed.", LogMessageSeverity.Warning));
            }

        }

        /// <summary>
        /// Releases the designer container holding the tool tip, then the base control.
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
        /// Designer layout; both combo boxes use DropDownList, so only listed entries can be
        /// chosen.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            label1 = new Label();
            cmbControllers = new ComboBox();
            label2 = new Label();
            cmbFolders = new ComboBox();
            btnDelete = new Button();
            btnClose = new Button();
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(22, 34);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(77, 20);
            label1.TabIndex = 0;
            label1.Text = "Controller";
            // 
            // cmbControllers
            // 
            cmbControllers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbControllers.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbControllers.FormattingEnabled = true;
            cmbControllers.Location = new System.Drawing.Point(22, 65);
            cmbControllers.Name = "cmbControllers";
            cmbControllers.Size = new System.Drawing.Size(298, 28);
            cmbControllers.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(22, 132);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(174, 20);
            label2.TabIndex = 2;
            label2.Text = "Print Program to Delete";
            // 
            // cmbFolders
            // 
            cmbFolders.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbFolders.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFolders.FormattingEnabled = true;
            cmbFolders.Location = new System.Drawing.Point(22, 162);
            cmbFolders.Name = "cmbFolders";
            cmbFolders.Size = new System.Drawing.Size(298, 28);
            cmbFolders.TabIndex = 3;
            // 
            // btnDelete
            // 
            btnDelete.Location = new System.Drawing.Point(22, 226);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(112, 35);
            btnDelete.TabIndex = 4;
            btnDelete.Text = "Delete";
            toolTip1.SetToolTip(btnDelete, "Deletes the selected Print Program.\r\nWarning! Can not be undone.");
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += new EventHandler(btnDelete_Click);
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(210, 226);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(112, 35);
            btnClose.TabIndex = 5;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // PrintProgramDelete
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnClose);
            Controls.Add(btnDelete);
            Controls.Add(cmbFolders);
            Controls.Add(label2);
            Controls.Add(cmbControllers);
            Controls.Add(label1);
            Name = "PrintProgramDelete";
            Size = new System.Drawing.Size(345, 289);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
