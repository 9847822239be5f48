/*
 * A RobotStudio tool panel that edits the print bed heat setpoint in GlobalData.PrintBedSetpoint
 * and a shared list of per-layer, per-zone temperature setpoints in
 * GlobalData.PrintBedZonesSetpointList. The constructor loads the stored values into the controls
 * and wires each input to write straight back to the shared setpoint. The overwrite checkbox
 * enables or disables every input and list button. Adding a setpoint first reads a bed count from
 * RAPID to check the zone. Add, remove and clear redraw three column labels, and the Close button
 * and disposal persist through ReadWriteXML.WriteXML.
 */
using System;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    public class PrintBedHeatControl : ToolControlBase
    {
        /// <summary>
        /// Designer container that InitializeComponent never assigns, so it stays null and Dispose
        /// skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button btnClose;
        private GroupBox groupBox1;
        private NumericTextBox numLayer;
        private NumericTextBox numZone;
        private CheckBox chkOverwrite;
        private Button btnAddSetpoint;
        private NumericTextBox numTemp;
        private Button btnClearList;
        private Button btnRemoveLast;
        private Label lblTemp;
        private Label lblZone;
        private Label lblLayer;
        private Label label3;
        private Label label2;
        private Label label1;
        private NumericTextBox numMaxDev;

        public PrintBedHeatControl()
        {
            InitializeComponent();
            Caption = "Print Bed Layer Setpoints";

            // The checkbox is set before its handler is attached, so loading the stored state does
            // not fire ChkOverwrite_CheckedChanged.
            chkOverwrite.Checked = GlobalData.PrintBedSetpoint.Overwrite;
            chkOverwrite.CheckedChanged += ChkOverwrite_CheckedChanged;

            numLayer.Value = GlobalData.PrintBedSetpoint.Layer;
            // Each box gets its value before its ValueChanged handler is attached, so loading does
            // not write back. Later edits are truncated to int when stored.
            numLayer.ValueChanged += delegate { GlobalData.PrintBedSetpoint.Layer = (int)numLayer.Value; };
            numLayer.Enabled = chkOverwrite.Checked;

            numZone.Value = GlobalData.PrintBedSetpoint.Zone;
            numZone.ValueChanged += delegate { GlobalData.PrintBedSetpoint.Zone = (int)numZone.Value; };
            numZone.Enabled = chkOverwrite.Checked;

            numTemp.Value = GlobalData.PrintBedSetpoint.Value;
            numTemp.ValueChanged += delegate { GlobalData.PrintBedSetpoint.Value = (int)numTemp.Value; };
            numTemp.Enabled = chkOverwrite.Checked;

            numMaxDev.Enabled = chkOverwrite.Checked;

            btnAddSetpoint.Enabled = chkOverwrite.Checked;
            btnRemoveLast.Enabled = chkOverwrite.Checked;
            btnClearList.Enabled = chkOverwrite.Checked;

            numMaxDev.Value = GlobalData.PrintBedSetpoint.MaxDeviation;
            numMaxDev.ValueChanged += delegate { GlobalData.PrintBedSetpoint.MaxDeviation = (int)numMaxDev.Value; };

            // Arguments 1, 2 and 3 select the column text for the layer, zone and temperature
            // labels.
            lblLayer.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 1);
            lblZone.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 2);
            lblTemp.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 3);

            // Persists the settings whenever the panel is disposed, not only through the Close
            // button.
            this.Disposed += delegate { ReadWriteXML.WriteXML(); };
        }

        /// <summary>
        /// Mirrors the checkbox into the shared setpoint and toggles the same seven controls the
        /// constructor sets.
        /// </summary>
        private void ChkOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            GlobalData.PrintBedSetpoint.Overwrite = chkOverwrite.Checked;
            numLayer.Enabled = chkOverwrite.Checked;
            numZone.Enabled = chkOverwrite.Checked;
            numTemp.Enabled = chkOverwrite.Checked;
            numMaxDev.Enabled = chkOverwrite.Checked;

            btnAddSetpoint.Enabled = chkOverwrite.Checked;
            btnRemoveLast.Enabled = chkOverwrite.Checked;
            btnClearList.Enabled = chkOverwrite.Checked;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ReadWriteXML.WriteXML();
            CloseTool();
        }

        private async void btnAddSetpoint_Click(object sender, EventArgs e)
        {
            if (!chkOverwrite.Checked)
            {
                return;
            }

            double nPrintBedsCount = 0;

            // Tries the bed setup modules in the order 4, 8, 12, 16, 20, and the first nonzero
            // count wins. If module 4 gives 0 and module 8 gives 8, zone 8 passes and zone 9 is
            // rejected. If every module gives 0, only zone 21 can pass.
            nPrintBedsCount = await ImportTools.ReadRapidNum("T_ROB1", "T_X_BED_SETUP_4", "nPrintBedsCount");
            if (nPrintBedsCount == 0) nPrintBedsCount = await ImportTools.ReadRapidNum("T_ROB1", "T_X_BED_SETUP_8", "nPrintBedsCount");
            if (nPrintBedsCount == 0) nPrintBedsCount = await ImportTools.ReadRapidNum("T_ROB1", "T_X_BED_SETUP_12", "nPrintBedsCount");
            if (nPrintBedsCount == 0) nPrintBedsCount = await ImportTools.ReadRapidNum("T_ROB1", "T_X_BED_SETUP_16", "nPrintBedsCount");
            if (nPrintBedsCount == 0) nPrintBedsCount = await ImportTools.ReadRapidNum("T_ROB1", "T_X_BED_SETUP_20", "nPrintBedsCount");

            // Zone 21 is accepted whatever the bed count. Layer must be positive because the boxes
            // start at Value 0 below their MinValue of 1.
            if (numLayer.Value > 0 && numZone.Value > 0 && (numZone.Value <= nPrintBedsCount || numZone.Value == 21))
            {
                bool done = false;
                // An exact layer, zone and temperature match returns before sorting or
                // relabelling. A layer and zone match with a new temperature updates only Value,
                // not MaxDeviation, and sets done so nothing is appended.
                for (int i = 0; i < GlobalData.PrintBedZonesSetpointList.Count; i++)
                {
                    if (GlobalData.PrintBedZonesSetpointList[i].Layer == numLayer.Value && GlobalData.PrintBedZonesSetpointList[i].Zone == numZone.Value && GlobalData.PrintBedZonesSetpointList[i].Value == numTemp.Value)
                    {
                        return;
                    }
                    else if (GlobalData.PrintBedZonesSetpointList[i].Layer == numLayer.Value && GlobalData.PrintBedZonesSetpointList[i].Zone == numZone.Value)
                    {
                        GlobalData.PrintBedZonesSetpointList[i].Value = (int)numTemp.Value;
                        done = true;
                    }
                }
                // The list is capped at 15 entries. A new layer and zone pair beyond that is
                // dropped without notice, but the sort and label refresh below still run.
                if (!done && GlobalData.PrintBedZonesSetpointList.Count < 15)
                {
                    Data3DPsetpoint newSetpoint = new Data3DPsetpoint();
                    newSetpoint.Layer = (int)numLayer.Value;
                    newSetpoint.Zone = (int)numZone.Value;
                    newSetpoint.Value = (int)numTemp.Value;
                    newSetpoint.MaxDeviation = (int)numMaxDev.Value;
                    newSetpoint.Overwrite = chkOverwrite.Checked;
                    GlobalData.PrintBedZonesSetpointList.Add(newSetpoint);
                }
                // Because the list is re-sorted after each add, the last entry is the end of the
                // sort order, not necessarily the most recently added.
                ProcessTools.SortSetpointsLayerAscending(GlobalData.PrintBedZonesSetpointList);

                lblLayer.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 1);
                lblZone.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 2);
                lblTemp.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 3);
            }
        }

        private void btnRemoveLast_Click(object sender, EventArgs e)
        {
            // The empty-list guard avoids indexing at -1. Labels are refreshed either way.
            if (GlobalData.PrintBedZonesSetpointList.Count > 0)
            {
                GlobalData.PrintBedZonesSetpointList.Remove(GlobalData.PrintBedZonesSetpointList[GlobalData.PrintBedZonesSetpointList.Count - 1]);
            }

            lblLayer.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 1);
            lblZone.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 2);
            lblTemp.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 3);
        }

        private void btnClearList_Click(object sender, EventArgs e)
        {
            // Clearing is not persisted here. The file is written only on Close or disposal.
            GlobalData.PrintBedZonesSetpointList.Clear();

            lblLayer.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 1);
            lblZone.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 2);
            lblTemp.Text = ProcessTools.UpdateSetpointsListLabel(GlobalData.PrintBedZonesSetpointList, 3);
        }

        /// <summary>
        /// base.Dispose raises the Disposed event, which triggers the XML write attached in the
        /// constructor.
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
        /// Designer layout. The limits set here, zone 1 to 21, layer from 1 and max deviation 0 to
        /// 1000, bound what the user can type.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClearList = new System.Windows.Forms.Button();
            this.btnRemoveLast = new System.Windows.Forms.Button();
            this.btnAddSetpoint = new System.Windows.Forms.Button();
            this.numTemp = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numZone = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numLayer = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkOverwrite = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblLayer = new System.Windows.Forms.Label();
            this.lblZone = new System.Windows.Forms.Label();
            this.lblTemp = new System.Windows.Forms.Label();
            this.numMaxDev = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(139, 574);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnClearList);
            this.groupBox1.Controls.Add(this.btnRemoveLast);
            this.groupBox1.Controls.Add(this.btnAddSetpoint);
            this.groupBox1.Controls.Add(this.numTemp);
            this.groupBox1.Controls.Add(this.numZone);
            this.groupBox1.Controls.Add(this.numLayer);
            this.groupBox1.Location = new System.Drawing.Point(10, 50);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(210, 237);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Add Setpoints (max 15)";
            // 
            // btnClearList
            // 
            this.btnClearList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearList.Location = new System.Drawing.Point(6, 202);
            this.btnClearList.Name = "btnClearList";
            this.btnClearList.Size = new System.Drawing.Size(198, 23);
            this.btnClearList.TabIndex = 5;
            this.btnClearList.Text = "Clear Setpoints list";
            this.btnClearList.UseVisualStyleBackColor = true;
            this.btnClearList.Click += new System.EventHandler(this.btnClearList_Click);
            // 
            // btnRemoveLast
            // 
            this.btnRemoveLast.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveLast.Location = new System.Drawing.Point(6, 173);
            this.btnRemoveLast.Name = "btnRemoveLast";
            this.btnRemoveLast.Size = new System.Drawing.Size(198, 23);
            this.btnRemoveLast.TabIndex = 4;
            this.btnRemoveLast.Text = "Remove last Setpoint";
            this.btnRemoveLast.UseVisualStyleBackColor = true;
            this.btnRemoveLast.Click += new System.EventHandler(this.btnRemoveLast_Click);
            // 
            // btnAddSetpoint
            // 
            this.btnAddSetpoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddSetpoint.Location = new System.Drawing.Point(6, 144);
            this.btnAddSetpoint.Name = "btnAddSetpoint";
            this.btnAddSetpoint.Size = new System.Drawing.Size(198, 23);
            this.btnAddSetpoint.TabIndex = 3;
            this.btnAddSetpoint.Text = "Add Setpoint";
            this.btnAddSetpoint.UseVisualStyleBackColor = true;
            this.btnAddSetpoint.Click += new System.EventHandler(this.btnAddSetpoint_Click);
            // 
            // numTemp
            // 
            this.numTemp.AccessibleName = "Heat Zone Temperature";
            this.numTemp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numTemp.ErrorProviderControl = null;
            this.numTemp.ExpressionErrorString = "Bad Expression";
            this.numTemp.LabelText = "Heat Zone Temperature";
            this.numTemp.Location = new System.Drawing.Point(6, 99);
            this.numTemp.MaxValue = 1000000000;
            this.numTemp.MaxValueErrorString = "Value exceeds maximum";
            this.numTemp.MinValue = 0;
            this.numTemp.MinValueErrorString = "Value is below minimum";
            this.numTemp.Name = "numTemp";
            this.numTemp.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numTemp.ReadOnly = false;
            this.numTemp.ShowLabel = true;
            this.numTemp.Size = new System.Drawing.Size(198, 34);
            this.numTemp.StepSize = 1D;
            this.numTemp.TabIndex = 2;
            this.numTemp.Text = "numericTextBox1";
            this.numTemp.UserEdited = false;
            this.numTemp.Value = 0;
            // 
            // numZone
            // 
            this.numZone.AccessibleName = "Heat Zone (1-21, 21 = all zones)";
            this.numZone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numZone.ErrorProviderControl = null;
            this.numZone.ExpressionErrorString = "Bad Expression";
            this.numZone.LabelText = "Heat Zone (1-21, 21 = all zones)";
            this.numZone.Location = new System.Drawing.Point(6, 59);
            this.numZone.MaxValue = 21D;
            this.numZone.MaxValueErrorString = "Value exceeds maximum";
            this.numZone.MinValue = 1D;
            this.numZone.MinValueErrorString = "Value is below minimum";
            this.numZone.Name = "numZone";
            this.numZone.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numZone.ReadOnly = false;
            this.numZone.ShowLabel = true;
            this.numZone.Size = new System.Drawing.Size(198, 34);
            this.numZone.StepSize = 1D;
            this.numZone.TabIndex = 1;
            this.numZone.Text = "numericTextBox1";
            this.numZone.UserEdited = false;
            this.numZone.Value = 0;
            // 
            // numLayer
            // 
            this.numLayer.AccessibleName = "Layer";
            this.numLayer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLayer.ErrorProviderControl = null;
            this.numLayer.ExpressionErrorString = "Bad Expression";
            this.numLayer.LabelText = "Layer";
            this.numLayer.Location = new System.Drawing.Point(6, 19);
            this.numLayer.MaxValue = 1000000000;
            this.numLayer.MaxValueErrorString = "Value exceeds maximum";
            this.numLayer.MinValue = 1D;
            this.numLayer.MinValueErrorString = "Value is below minimum";
            this.numLayer.Name = "numLayer";
            this.numLayer.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numLayer.ReadOnly = false;
            this.numLayer.ShowLabel = true;
            this.numLayer.Size = new System.Drawing.Size(198, 34);
            this.numLayer.StepSize = 1D;
            this.numLayer.TabIndex = 0;
            this.numLayer.Text = "numericTextBox1";
            this.numLayer.UserEdited = false;
            this.numLayer.Value = 0;
            // 
            // chkOverwrite
            // 
            this.chkOverwrite.AutoSize = true;
            this.chkOverwrite.Location = new System.Drawing.Point(10, 19);
            this.chkOverwrite.Name = "chkOverwrite";
            this.chkOverwrite.Size = new System.Drawing.Size(172, 17);
            this.chkOverwrite.TabIndex = 2;
            this.chkOverwrite.Text = "Overwrite FlexPendant settings";
            this.chkOverwrite.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(17, 340);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Layer";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(85, 340);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Zone";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(137, 340);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Temperature";
            // 
            // lblLayer
            // 
            this.lblLayer.AutoSize = true;
            this.lblLayer.Location = new System.Drawing.Point(27, 357);
            this.lblLayer.Name = "lblLayer";
            this.lblLayer.Size = new System.Drawing.Size(19, 13);
            this.lblLayer.TabIndex = 3;
            this.lblLayer.Text = "----";
            // 
            // lblZone
            // 
            this.lblZone.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblZone.AutoSize = true;
            this.lblZone.Location = new System.Drawing.Point(91, 357);
            this.lblZone.Name = "lblZone";
            this.lblZone.Size = new System.Drawing.Size(19, 13);
            this.lblZone.TabIndex = 4;
            this.lblZone.Text = "----";
            // 
            // lblTemp
            // 
            this.lblTemp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTemp.AutoSize = true;
            this.lblTemp.Location = new System.Drawing.Point(167, 357);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(19, 13);
            this.lblTemp.TabIndex = 5;
            this.lblTemp.Text = "----";
            // 
            // numMaxDev
            // 
            this.numMaxDev.AccessibleName = "Max deviation (+/- deg)";
            this.numMaxDev.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numMaxDev.ErrorProviderControl = null;
            this.numMaxDev.ExpressionErrorString = "Bad Expression";
            this.numMaxDev.LabelText = "Max deviation (+/- deg)";
            this.numMaxDev.Location = new System.Drawing.Point(16, 294);
            this.numMaxDev.MaxValue = 1000D;
            this.numMaxDev.MaxValueErrorString = "Value exceeds maximum";
            this.numMaxDev.MinValue = 0D;
            this.numMaxDev.MinValueErrorString = "Value is below minimum";
            this.numMaxDev.Name = "numMaxDev";
            this.numMaxDev.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.None;
            this.numMaxDev.ReadOnly = false;
            this.numMaxDev.ShowLabel = true;
            this.numMaxDev.Size = new System.Drawing.Size(198, 34);
            this.numMaxDev.StepSize = 1D;
            this.numMaxDev.TabIndex = 6;
            this.numMaxDev.Text = "numericTextBox1";
            this.numMaxDev.UserEdited = false;
            this.numMaxDev.Value = 0D;
            // 
            // PrintBedHeatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.numMaxDev);
            this.Controls.Add(this.lblTemp);
            this.Controls.Add(this.lblZone);
            this.Controls.Add(this.chkOverwrite);
            this.Controls.Add(this.lblLayer);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "PrintBedHeatControl";
            this.Size = new System.Drawing.Size(230, 611);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
