/*
 * A RobotStudio tool panel that edits the path-tuning options held in the static
 * Main3DP.PathTuneSettings. The constructor copies each setting into its control and then attaches
 * change handlers. Each handler writes the new control value back into the settings and asks the
 * Main3DP control shown in Window3DP to rerun FilterCalculations(true, false). The
 * null-conditional chain skips that call when the window is absent or hosts another control.
 * Handlers for a filter's numeric parameter recompute only while that filter is checked. The
 * settings are written to XML by ReadWriteXML.WriteXML whenever the panel raises Deactivate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RS_3DP
{
    /// <summary>
    /// Tool window shown in RobotStudio. The settings object lives on Main3DP, so several PathTune
    /// instances would share and overwrite the same values.
    /// </summary>
    public class PathTune : ABB.Robotics.RobotStudio.Stations.Forms.ToolControlBase
    {
        /// <summary>
        /// Container that owns toolTip1. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupDistance;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numDistance;
        private System.Windows.Forms.CheckBox chkDistFilter;
        private System.Windows.Forms.GroupBox Misc;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numRadiusLinearFilter;
        private System.Windows.Forms.CheckBox chkLinearFilter;
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Gives the controls long hover texts, with a 10 second auto-pop delay set in the
        /// designer.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numProcessOffOnDistance;
        private System.Windows.Forms.CheckBox chkIgnoreProcessOffOn;
        private System.Windows.Forms.GroupBox groupBox2;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numOverlap;
        private System.Windows.Forms.CheckBox chkOverlap;
        private System.Windows.Forms.RadioButton rdbLastOverlap;
        private System.Windows.Forms.RadioButton rdbAllOverlap;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rdbBwdOverlap;
        private System.Windows.Forms.RadioButton rdbFwdOverlap;
        private System.Windows.Forms.GroupBox groupPointSelection;
        private System.Windows.Forms.GroupBox groupBox4;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numProcessOnPreDist;
        private System.Windows.Forms.CheckBox chkProcessDispl;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numProcessOffPreDist;
        private ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox numWipeZoffset;
        private CheckBox chkMoveToProgPoint;
        private NumericTextBox numMaxDistance;
        private NumericTextBox numApproach;
        private NumericTextBox numDepart;

        /// <summary>
        /// InitializeComponent must run first, because every control referenced below is created
        /// there. The designer's default values, such as 10 for the linear-filter radius, are then
        /// replaced by the stored settings.
        /// </summary>
        public PathTune()
        {
            InitializeComponent();

            Caption = "Tune";

            //Filter
            chkDistFilter.Checked = Main3DP.PathTuneSettings.DistanceFilter;
            numDistance.Value = Main3DP.PathTuneSettings.DistanceFilterMinDist;
            // A stored max distance of zero or below is replaced by 5 and saved back into the
            // settings, so the min/max pair starts with a positive upper bound.
            if (Main3DP.PathTuneSettings.DistanceFilterMaxDist <= 0)
                Main3DP.PathTuneSettings.DistanceFilterMaxDist = 5;
            numMaxDistance.Value = Main3DP.PathTuneSettings.DistanceFilterMaxDist;

            chkIgnoreProcessOffOn.Checked = Main3DP.PathTuneSettings.ProcessOffOnFilter;
            numProcessOffOnDistance.Value = Main3DP.PathTuneSettings.ProcessOffOnMinDist;

            chkLinearFilter.Checked = Main3DP.PathTuneSettings.LinearFilter;
            numRadiusLinearFilter.Value = Main3DP.PathTuneSettings.LinearFilterRadius;

            // Handlers for the filter section are attached only after its values are loaded. The
            // loading assignments above therefore neither write back nor trigger a recalculation.
            this.chkDistFilter.CheckedChanged += ChkDistFilter_CheckedChanged;
            this.numDistance.ValueChanged += NumDistance_ValueChanged;
            this.numMaxDistance.ValueChanged += NumMaxDistance_ValueChanged;
            this.chkLinearFilter.CheckedChanged += ChkLinearFilter_CheckedChanged;
            this.numProcessOffOnDistance.ValueChanged += NumProcessOffOnDistance_ValueChanged;
            this.chkIgnoreProcessOffOn.CheckedChanged += ChkIgnoreProcessOffOn_CheckedChanged;
            this.numRadiusLinearFilter.ValueChanged += NumRadius_ValueChanged;

            //Wipe
            chkOverlap.Checked = Main3DP.PathTuneSettings.Wipe;
            numOverlap.Value = Main3DP.PathTuneSettings.WipeDist;

            this.chkOverlap.CheckedChanged += ChkOverlap_CheckedChanged;
            this.numOverlap.ValueChanged += NumOverlap_ValueChanged;
            this.rdbAllOverlap.CheckedChanged += RdbAllOverlap_CheckedChanged;
            this.rdbFwdOverlap.CheckedChanged += RdbFwdOverlap_CheckedChanged;

            // The wipe radio handlers are already attached at this point. These assignments pass
            // through RdbFwdOverlap_CheckedChanged and RdbAllOverlap_CheckedChanged when they
            // change a radio's state, and they recompute if wipe is on. Backward and Last are
            // stored only as the negations of WipeFwd and WipeAll.
            rdbFwdOverlap.Checked = Main3DP.PathTuneSettings.WipeFwd;
            rdbBwdOverlap.Checked = !Main3DP.PathTuneSettings.WipeFwd;
            rdbAllOverlap.Checked = Main3DP.PathTuneSettings.WipeAll;
            rdbLastOverlap.Checked = !Main3DP.PathTuneSettings.WipeAll;
            numWipeZoffset.Value = Main3DP.PathTuneSettings.WipeZoffset;

            //Process On Off Displacment
            chkProcessDispl.Checked = Main3DP.PathTuneSettings.DisplacementOnOff;
            numProcessOnPreDist.Value = Main3DP.PathTuneSettings.DisplacementOnDist;
            numProcessOffPreDist.Value = Main3DP.PathTuneSettings.DisplacementOffDist;
            chkMoveToProgPoint.Checked = Main3DP.PathTuneSettings.MoveToProgOffPoint;
            // Moving to the programmed off point is editable only while displacement is active.
            // ChkProcessDispl_CheckedChanged keeps this in step afterwards.
            chkMoveToProgPoint.Enabled = chkProcessDispl.Checked;

            this.chkProcessDispl.CheckedChanged += ChkProcessDispl_CheckedChanged;
            this.numProcessOnPreDist.ValueChanged += NumProcessOnPreDist_ValueChanged;
            this.numProcessOffPreDist.ValueChanged += NumProcessOffPreDist_ValueChanged;
            this.chkMoveToProgPoint.CheckedChanged += ChkMoveToProgPoint_CheckedChanged;
            this.numWipeZoffset.ValueChanged += NumWipeZoffset_ValueChanged;

            // The four wipe radios are enabled only while wipe is checked.
            // ChkOverlap_CheckedChanged repeats this on each toggle.
            rdbFwdOverlap.Enabled = chkOverlap.Checked;
            rdbBwdOverlap.Enabled = chkOverlap.Checked;
            rdbAllOverlap.Enabled = chkOverlap.Checked;
            rdbLastOverlap.Enabled = chkOverlap.Checked;

            numApproach.Value = Main3DP.PathTuneSettings.ApproachOffset;
            // Approach and depart offsets are only stored and trigger no recalculation.
            numApproach.ValueChanged += (s, e) => Main3DP.PathTuneSettings.ApproachOffset = numApproach.Value;
            numDepart.Value = Main3DP.PathTuneSettings.DepartOffset;
            numDepart.ValueChanged += (s, e) => Main3DP.PathTuneSettings.DepartOffset = numDepart.Value;

            // Write to file on close
            Deactivate += (s, e) => ReadWriteXML.WriteXML();

            // With dynamic flow, the displacement controls are disabled, but the stored
            // DisplacementOnOff and distances keep whatever values they had. chkMoveToProgPoint is
            // not disabled here.
            if (ExternalAxisTools.ExtruderData.DynamicFlow)
            {
                chkProcessDispl.Enabled = false;
                numProcessOnPreDist.Enabled = false;
                numProcessOffPreDist.Enabled = false;
            }
        }

        /// <summary>
        /// Stores the flag and recomputes regardless of whether displacement is active.
        /// </summary>
        private void ChkMoveToProgPoint_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.MoveToProgOffPoint = chkMoveToProgPoint.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Stores the +Z wipe offset and recomputes even when wipe is unchecked.
        /// </summary>
        private void NumWipeZoffset_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.WipeZoffset = numWipeZoffset.Value;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        private void NumProcessOffPreDist_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DisplacementOffDist = numProcessOffPreDist.Value;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        private void NumProcessOnPreDist_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DisplacementOnDist = numProcessOnPreDist.Value;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Besides storing the flag, this enables or disables the programmed-off-point checkbox to
        /// match before recomputing.
        /// </summary>
        private void ChkProcessDispl_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DisplacementOnOff = chkProcessDispl.Checked;
            chkMoveToProgPoint.Enabled = chkProcessDispl.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// The distance is always stored, so it applies once wipe is re-enabled. The recalculation
        /// runs only while wipe is checked.
        /// </summary>
        private void NumOverlap_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.WipeDist = numOverlap.Value;
            if (chkOverlap.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// CheckedChanged fires on both the radio being checked and the radio being unchecked.
        /// Choosing Backward unchecks Forward, which runs this handler and stores WipeFwd = false,
        /// so Backward needs no handler of its own.
        /// </summary>
        private void RdbFwdOverlap_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.WipeFwd = rdbFwdOverlap.Checked;
            if (chkOverlap.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Works like the Forward handler. Choosing "Only Last Process Off" unchecks this radio and
        /// stores WipeAll = false.
        /// </summary>
        private void RdbAllOverlap_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.WipeAll = rdbAllOverlap.Checked;
            if (chkOverlap.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Toggling wipe also rewrites WipeDist from its box, syncs the radios' Enabled state, and
        /// refreshes the process list after recalculating, not just the path.
        /// </summary>
        private void ChkOverlap_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.Wipe = chkOverlap.Checked;
            Main3DP.PathTuneSettings.WipeDist = numOverlap.Value;
            rdbFwdOverlap.Enabled = chkOverlap.Checked;
            rdbBwdOverlap.Enabled = chkOverlap.Checked;
            rdbAllOverlap.Enabled = chkOverlap.Checked;
            rdbLastOverlap.Enabled = chkOverlap.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
            (RS_3DP.Window3DP?.Control as Main3DP)?.RefreshProcessList();
        }

        private void ChkIgnoreProcessOffOn_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.ProcessOffOnFilter = chkIgnoreProcessOffOn.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// The distance is stored in every case, but it only affects the result while the
        /// ignore-off/on filter is checked, so only then does it recompute.
        /// </summary>
        private void NumProcessOffOnDistance_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.ProcessOffOnMinDist = numProcessOffOnDistance.Value;
            if (chkIgnoreProcessOffOn.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// The radius matters only to the aligned-via-points filter, so a change recomputes only
        /// while that filter is active.
        /// </summary>
        private void NumRadius_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.LinearFilterRadius = numRadiusLinearFilter.Value;
            if (chkLinearFilter.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        private void ChkLinearFilter_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.LinearFilter = chkLinearFilter.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Keeps min &lt;= max by pulling max up to the new min. Example: min 3, max 5, user enters
        /// min 8 → max becomes 8 in both the settings and numMaxDistance.
        /// </summary>
        private void NumDistance_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DistanceFilterMinDist = numDistance.Value;
            if (Main3DP.PathTuneSettings.DistanceFilterMaxDist < Main3DP.PathTuneSettings.DistanceFilterMinDist)
            {
                Main3DP.PathTuneSettings.DistanceFilterMaxDist = Main3DP.PathTuneSettings.DistanceFilterMinDist;
                numMaxDistance.Value = Main3DP.PathTuneSettings.DistanceFilterMinDist;
            }
            // Only the distance filter reads the min distance, so the recalculation is skipped
            // while it is off.
            if (chkDistFilter.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Mirror of the min handler: lowering max below min pulls min down. Example: min 3, max 5,
        /// user enters max 2 → min becomes 2.
        /// </summary>
        private void NumMaxDistance_ValueChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DistanceFilterMaxDist = numMaxDistance.Value;
            if (Main3DP.PathTuneSettings.DistanceFilterMinDist > Main3DP.PathTuneSettings.DistanceFilterMaxDist)
            {
                Main3DP.PathTuneSettings.DistanceFilterMinDist = Main3DP.PathTuneSettings.DistanceFilterMaxDist;
                numDistance.Value = Main3DP.PathTuneSettings.DistanceFilterMinDist;
            }
            // the max distance bounds the points that the aligned via points filter removes
            if (chkDistFilter.Checked || chkLinearFilter.Checked)
                (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }

        /// <summary>
        /// Toggling either filter always recomputes, so turning a filter off also updates the path.
        /// </summary>
        private void ChkDistFilter_CheckedChanged(object sender, EventArgs e)
        {
            Main3DP.PathTuneSettings.DistanceFilter = chkDistFilter.Checked;
            (RS_3DP.Window3DP?.Control as Main3DP)?.FilterCalculations(true, false);
        }
        /// <summary>
        /// Closes the panel through ToolControlBase.CloseTool.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            CloseTool();
        }
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal is the designer container released, and with it toolTip1.
            // The child controls are disposed by the base call.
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
            this.groupDistance = new System.Windows.Forms.GroupBox();
            this.numMaxDistance = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numDistance = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkDistFilter = new System.Windows.Forms.CheckBox();
            this.Misc = new System.Windows.Forms.GroupBox();
            this.numRadiusLinearFilter = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkLinearFilter = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkIgnoreProcessOffOn = new System.Windows.Forms.CheckBox();
            this.numProcessOffOnDistance = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numOverlap = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkOverlap = new System.Windows.Forms.CheckBox();
            this.numProcessOnPreDist = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numProcessOffPreDist = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.chkProcessDispl = new System.Windows.Forms.CheckBox();
            this.rdbBwdOverlap = new System.Windows.Forms.RadioButton();
            this.rdbFwdOverlap = new System.Windows.Forms.RadioButton();
            this.rdbAllOverlap = new System.Windows.Forms.RadioButton();
            this.rdbLastOverlap = new System.Windows.Forms.RadioButton();
            this.numWipeZoffset = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numApproach = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.numDepart = new ABB.Robotics.RobotStudio.Stations.Forms.NumericTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupPointSelection = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkMoveToProgPoint = new System.Windows.Forms.CheckBox();
            this.groupDistance.SuspendLayout();
            this.Misc.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupPointSelection.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupDistance
            // 
            this.groupDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupDistance.Controls.Add(this.numMaxDistance);
            this.groupDistance.Controls.Add(this.numDistance);
            this.groupDistance.Controls.Add(this.chkDistFilter);
            this.groupDistance.Location = new System.Drawing.Point(13, 62);
            this.groupDistance.Name = "groupDistance";
            this.groupDistance.Size = new System.Drawing.Size(203, 103);
            this.groupDistance.TabIndex = 2;
            this.groupDistance.TabStop = false;
            this.groupDistance.Text = "Distance Filter";
            // 
            // numMaxDistance
            // 
            this.numMaxDistance.AccessibleName = "Max distance";
            this.numMaxDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numMaxDistance.ErrorProviderControl = null;
            this.numMaxDistance.ExpressionErrorString = "Bad Expression";
            this.numMaxDistance.LabelText = "Max distance";
            this.numMaxDistance.Location = new System.Drawing.Point(71, 54);
            this.numMaxDistance.MaxValue = 1000000000;
            this.numMaxDistance.MaxValueErrorString = "Value exceeds maximum";
            this.numMaxDistance.MinValue = -1000000000;
            this.numMaxDistance.MinValueErrorString = "Value is below minimum";
            this.numMaxDistance.Name = "numMaxDistance";
            this.numMaxDistance.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numMaxDistance.ReadOnly = false;
            this.numMaxDistance.ShowLabel = true;
            this.numMaxDistance.Size = new System.Drawing.Size(120, 34);
            this.numMaxDistance.StepSize = 1;
            this.numMaxDistance.TabIndex = 5;
            this.numMaxDistance.Text = "numericTextBox1";
            this.numMaxDistance.UserEdited = false;
            this.numMaxDistance.Value = 0;
            // 
            // numDistance
            // 
            this.numDistance.AccessibleName = "Min distance ";
            this.numDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numDistance.ErrorProviderControl = null;
            this.numDistance.ExpressionErrorString = "Bad Expression";
            this.numDistance.LabelText = "Min distance ";
            this.numDistance.Location = new System.Drawing.Point(71, 16);
            this.numDistance.MaxValue = 1000000000;
            this.numDistance.MaxValueErrorString = "Value exceeds maximum";
            this.numDistance.MinValue = 0;
            this.numDistance.MinValueErrorString = "Value is below minimum";
            this.numDistance.Name = "numDistance";
            this.numDistance.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numDistance.ReadOnly = false;
            this.numDistance.ShowLabel = true;
            this.numDistance.Size = new System.Drawing.Size(120, 34);
            this.numDistance.StepSize = 1;
            this.numDistance.TabIndex = 4;
            this.numDistance.Text = "Min distance";
            this.toolTip1.SetToolTip(this.numDistance, "Min distance between two points.");
            this.numDistance.UserEdited = false;
            this.numDistance.Value = 0;
            // 
            // chkDistFilter
            // 
            this.chkDistFilter.AutoSize = true;
            this.chkDistFilter.Location = new System.Drawing.Point(13, 29);
            this.chkDistFilter.Name = "chkDistFilter";
            this.chkDistFilter.Size = new System.Drawing.Size(56, 17);
            this.chkDistFilter.TabIndex = 3;
            this.chkDistFilter.Text = "Active";
            this.toolTip1.SetToolTip(this.chkDistFilter, "Removes points closer than the \"Min distance\" to the previous point.\r\nWith th" +
        "e exception of process on and off points, that\'s never removed.");
            this.chkDistFilter.UseVisualStyleBackColor = true;
            // 
            // Misc
            // 
            this.Misc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.Misc.Controls.Add(this.numRadiusLinearFilter);
            this.Misc.Controls.Add(this.chkLinearFilter);
            this.Misc.Location = new System.Drawing.Point(13, 171);
            this.Misc.Name = "Misc";
            this.Misc.Size = new System.Drawing.Size(203, 78);
            this.Misc.TabIndex = 6;
            this.Misc.TabStop = false;
            this.Misc.Text = "Remove Aligned Via Points";
            // 
            // numRadiusLinearFilter
            // 
            this.numRadiusLinearFilter.AccessibleName = "Max Rad. ";
            this.numRadiusLinearFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numRadiusLinearFilter.ErrorProviderControl = null;
            this.numRadiusLinearFilter.ExpressionErrorString = "Bad Expression";
            this.numRadiusLinearFilter.LabelText = "Max Rad. ";
            this.numRadiusLinearFilter.Location = new System.Drawing.Point(71, 25);
            this.numRadiusLinearFilter.MaxValue = 1000000000;
            this.numRadiusLinearFilter.MaxValueErrorString = "Value exceeds maximum";
            this.numRadiusLinearFilter.MinValue = 1;
            this.numRadiusLinearFilter.MinValueErrorString = "Value is below minimum";
            this.numRadiusLinearFilter.Name = "numRadiusLinearFilter";
            this.numRadiusLinearFilter.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numRadiusLinearFilter.ReadOnly = false;
            this.numRadiusLinearFilter.ShowLabel = true;
            this.numRadiusLinearFilter.Size = new System.Drawing.Size(120, 34);
            this.numRadiusLinearFilter.StepSize = 1;
            this.numRadiusLinearFilter.TabIndex = 8;
            this.numRadiusLinearFilter.Text = "Max Rad. ";
            this.numRadiusLinearFilter.UserEdited = false;
            this.numRadiusLinearFilter.Value = 10;
            // 
            // chkLinearFilter
            // 
            this.chkLinearFilter.AutoSize = true;
            this.chkLinearFilter.Location = new System.Drawing.Point(13, 38);
            this.chkLinearFilter.Name = "chkLinearFilter";
            this.chkLinearFilter.Size = new System.Drawing.Size(56, 17);
            this.chkLinearFilter.TabIndex = 7;
            this.chkLinearFilter.Text = "Active";
            this.toolTip1.SetToolTip(this.chkLinearFilter, "Removes via points on a straight line.\r\n Radius >= \"Max. Rad.\" considered to be" +
        " a straight line.");
            this.chkLinearFilter.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(141, 705);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 25;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // chkIgnoreProcessOffOn
            // 
            this.chkIgnoreProcessOffOn.AutoSize = true;
            this.chkIgnoreProcessOffOn.Location = new System.Drawing.Point(13, 38);
            this.chkIgnoreProcessOffOn.Name = "chkIgnoreProcessOffOn";
            this.chkIgnoreProcessOffOn.Size = new System.Drawing.Size(56, 17);
            this.chkIgnoreProcessOffOn.TabIndex = 10;
            this.chkIgnoreProcessOffOn.Text = "Active";
            this.toolTip1.SetToolTip(this.chkIgnoreProcessOffOn, "Process will not be turned off if the distance between Process Off and next Proc" +
        "ess On point in the G-code is less than \"Min distance\".\r\n");
            this.chkIgnoreProcessOffOn.UseVisualStyleBackColor = true;
            // 
            // numProcessOffOnDistance
            // 
            this.numProcessOffOnDistance.AccessibleName = "Min distance";
            this.numProcessOffOnDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numProcessOffOnDistance.ErrorProviderControl = null;
            this.numProcessOffOnDistance.ExpressionErrorString = "Bad Expression";
            this.numProcessOffOnDistance.LabelText = "Min distance";
            this.numProcessOffOnDistance.Location = new System.Drawing.Point(71, 25);
            this.numProcessOffOnDistance.MaxValue = 1000000000;
            this.numProcessOffOnDistance.MaxValueErrorString = "Value exceeds maximum";
            this.numProcessOffOnDistance.MinValue = -1000000000;
            this.numProcessOffOnDistance.MinValueErrorString = "Value is below minimum";
            this.numProcessOffOnDistance.Name = "numProcessOffOnDistance";
            this.numProcessOffOnDistance.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numProcessOffOnDistance.ReadOnly = false;
            this.numProcessOffOnDistance.ShowLabel = true;
            this.numProcessOffOnDistance.Size = new System.Drawing.Size(120, 34);
            this.numProcessOffOnDistance.StepSize = 1;
            this.numProcessOffOnDistance.TabIndex = 11;
            this.numProcessOffOnDistance.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numProcessOffOnDistance, "Min distance between Process Off and next Process On point.");
            this.numProcessOffOnDistance.UserEdited = false;
            this.numProcessOffOnDistance.Value = 0;
            // 
            // numOverlap
            // 
            this.numOverlap.AccessibleName = "Distance";
            this.numOverlap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numOverlap.ErrorProviderControl = null;
            this.numOverlap.ExpressionErrorString = "Bad Expression";
            this.numOverlap.LabelText = "Distance";
            this.numOverlap.Location = new System.Drawing.Point(71, 25);
            this.numOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.numOverlap.MaxValue = 1000;
            this.numOverlap.MaxValueErrorString = "Value exceeds maximum";
            this.numOverlap.MinValue = 0;
            this.numOverlap.MinValueErrorString = "Value is below minimum";
            this.numOverlap.Name = "numOverlap";
            this.numOverlap.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numOverlap.ReadOnly = false;
            this.numOverlap.ShowLabel = true;
            this.numOverlap.Size = new System.Drawing.Size(120, 34);
            this.numOverlap.StepSize = 1;
            this.numOverlap.TabIndex = 19;
            this.numOverlap.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numOverlap, "Wipe distance.");
            this.numOverlap.UserEdited = false;
            this.numOverlap.Value = 0;
            // 
            // chkOverlap
            // 
            this.chkOverlap.AutoSize = true;
            this.chkOverlap.Location = new System.Drawing.Point(13, 40);
            this.chkOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.chkOverlap.Name = "chkOverlap";
            this.chkOverlap.Size = new System.Drawing.Size(56, 17);
            this.chkOverlap.TabIndex = 18;
            this.chkOverlap.Text = "Active";
            this.toolTip1.SetToolTip(this.chkOverlap, "To wipe the nozzle after Process Off. \r\nThe TCP will follow the trajectory with" +
        " the process turned off.");
            this.chkOverlap.UseVisualStyleBackColor = true;
            // 
            // numProcessOnPreDist
            // 
            this.numProcessOnPreDist.AccessibleName = "Process On";
            this.numProcessOnPreDist.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numProcessOnPreDist.ErrorProviderControl = null;
            this.numProcessOnPreDist.ExpressionErrorString = "Bad Expression";
            this.numProcessOnPreDist.LabelText = "Process On";
            this.numProcessOnPreDist.Location = new System.Drawing.Point(71, 25);
            this.numProcessOnPreDist.Margin = new System.Windows.Forms.Padding(2);
            this.numProcessOnPreDist.MaxValue = 1000;
            this.numProcessOnPreDist.MaxValueErrorString = "Value exceeds maximum";
            this.numProcessOnPreDist.MinValue = 0;
            this.numProcessOnPreDist.MinValueErrorString = "Value is below minimum";
            this.numProcessOnPreDist.Name = "numProcessOnPreDist";
            this.numProcessOnPreDist.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numProcessOnPreDist.ReadOnly = false;
            this.numProcessOnPreDist.ShowLabel = true;
            this.numProcessOnPreDist.Size = new System.Drawing.Size(120, 34);
            this.numProcessOnPreDist.StepSize = 1;
            this.numProcessOnPreDist.TabIndex = 14;
            this.toolTip1.SetToolTip(this.numProcessOnPreDist, "Displacement of Process On points.\r\nOffset in path minus direction.");
            this.numProcessOnPreDist.UserEdited = false;
            this.numProcessOnPreDist.Value = 0;
            // 
            // numProcessOffPreDist
            // 
            this.numProcessOffPreDist.AccessibleName = "Process Off";
            this.numProcessOffPreDist.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numProcessOffPreDist.ErrorProviderControl = null;
            this.numProcessOffPreDist.ExpressionErrorString = "Bad Expression";
            this.numProcessOffPreDist.LabelText = "Process Off";
            this.numProcessOffPreDist.Location = new System.Drawing.Point(71, 70);
            this.numProcessOffPreDist.Margin = new System.Windows.Forms.Padding(2);
            this.numProcessOffPreDist.MaxValue = 1000;
            this.numProcessOffPreDist.MaxValueErrorString = "Value exceeds maximum";
            this.numProcessOffPreDist.MinValue = 0;
            this.numProcessOffPreDist.MinValueErrorString = "Value is below minimum";
            this.numProcessOffPreDist.Name = "numProcessOffPreDist";
            this.numProcessOffPreDist.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numProcessOffPreDist.ReadOnly = false;
            this.numProcessOffPreDist.ShowLabel = true;
            this.numProcessOffPreDist.Size = new System.Drawing.Size(120, 34);
            this.numProcessOffPreDist.StepSize = 1;
            this.numProcessOffPreDist.TabIndex = 15;
            this.numProcessOffPreDist.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numProcessOffPreDist, "Displacement of Process Off points.\r\nOffset in path minus direction.");
            this.numProcessOffPreDist.UserEdited = false;
            this.numProcessOffPreDist.Value = 0;
            // 
            // chkProcessDispl
            // 
            this.chkProcessDispl.AutoSize = true;
            this.chkProcessDispl.Location = new System.Drawing.Point(13, 39);
            this.chkProcessDispl.Margin = new System.Windows.Forms.Padding(2);
            this.chkProcessDispl.Name = "chkProcessDispl";
            this.chkProcessDispl.Size = new System.Drawing.Size(56, 17);
            this.chkProcessDispl.TabIndex = 13;
            this.chkProcessDispl.Text = "Active";
            this.toolTip1.SetToolTip(this.chkProcessDispl, "Displacement of Process On/Off points.\r\nOffset in path minus direction.");
            this.chkProcessDispl.UseVisualStyleBackColor = true;
            // 
            // rdbBwdOverlap
            // 
            this.rdbBwdOverlap.AutoSize = true;
            this.rdbBwdOverlap.Location = new System.Drawing.Point(9, 29);
            this.rdbBwdOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.rdbBwdOverlap.Name = "rdbBwdOverlap";
            this.rdbBwdOverlap.Size = new System.Drawing.Size(73, 17);
            this.rdbBwdOverlap.TabIndex = 22;
            this.rdbBwdOverlap.TabStop = true;
            this.rdbBwdOverlap.Text = "Backward";
            this.toolTip1.SetToolTip(this.rdbBwdOverlap, "Backward wipe.");
            this.rdbBwdOverlap.UseVisualStyleBackColor = true;
            // 
            // rdbFwdOverlap
            // 
            this.rdbFwdOverlap.AutoSize = true;
            this.rdbFwdOverlap.Location = new System.Drawing.Point(9, 10);
            this.rdbFwdOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.rdbFwdOverlap.Name = "rdbFwdOverlap";
            this.rdbFwdOverlap.Size = new System.Drawing.Size(63, 17);
            this.rdbFwdOverlap.TabIndex = 21;
            this.rdbFwdOverlap.TabStop = true;
            this.rdbFwdOverlap.Text = "Forward";
            this.toolTip1.SetToolTip(this.rdbFwdOverlap, "Forward wipe.");
            this.rdbFwdOverlap.UseVisualStyleBackColor = true;
            // 
            // rdbAllOverlap
            // 
            this.rdbAllOverlap.AutoSize = true;
            this.rdbAllOverlap.Location = new System.Drawing.Point(9, 10);
            this.rdbAllOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.rdbAllOverlap.Name = "rdbAllOverlap";
            this.rdbAllOverlap.Size = new System.Drawing.Size(94, 17);
            this.rdbAllOverlap.TabIndex = 23;
            this.rdbAllOverlap.TabStop = true;
            this.rdbAllOverlap.Text = "All Process Off";
            this.toolTip1.SetToolTip(this.rdbAllOverlap, "Wipe at all process off points.");
            this.rdbAllOverlap.UseVisualStyleBackColor = true;
            // 
            // rdbLastOverlap
            // 
            this.rdbLastOverlap.AutoSize = true;
            this.rdbLastOverlap.Location = new System.Drawing.Point(9, 29);
            this.rdbLastOverlap.Margin = new System.Windows.Forms.Padding(2);
            this.rdbLastOverlap.Name = "rdbLastOverlap";
            this.rdbLastOverlap.Size = new System.Drawing.Size(127, 17);
            this.rdbLastOverlap.TabIndex = 14;
            this.rdbLastOverlap.TabStop = true;
            this.rdbLastOverlap.Text = "Only Last Process Off";
            this.toolTip1.SetToolTip(this.rdbLastOverlap, "Wipe only at the last process off point.");
            this.rdbLastOverlap.UseVisualStyleBackColor = true;
            // 
            // numWipeZoffset
            // 
            this.numWipeZoffset.AccessibleName = "Z offset";
            this.numWipeZoffset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.numWipeZoffset.ErrorProviderControl = null;
            this.numWipeZoffset.ExpressionErrorString = "Bad Expression";
            this.numWipeZoffset.LabelText = "Z offset";
            this.numWipeZoffset.Location = new System.Drawing.Point(71, 59);
            this.numWipeZoffset.MaxValue = 1000;
            this.numWipeZoffset.MaxValueErrorString = "Value exceeds maximum";
            this.numWipeZoffset.MinValue = 0;
            this.numWipeZoffset.MinValueErrorString = "Value is below minimum";
            this.numWipeZoffset.Name = "numWipeZoffset";
            this.numWipeZoffset.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numWipeZoffset.ReadOnly = false;
            this.numWipeZoffset.ShowLabel = true;
            this.numWipeZoffset.Size = new System.Drawing.Size(120, 34);
            this.numWipeZoffset.StepSize = 1;
            this.numWipeZoffset.TabIndex = 20;
            this.numWipeZoffset.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numWipeZoffset, "+Z wipe offset.");
            this.numWipeZoffset.UserEdited = false;
            this.numWipeZoffset.Value = 0;
            // 
            // numApproach
            // 
            this.numApproach.AccessibleName = "Approach";
            this.numApproach.ErrorProviderControl = null;
            this.numApproach.ExpressionErrorString = "Bad Expression";
            this.numApproach.LabelText = "Approach";
            this.numApproach.Location = new System.Drawing.Point(13, 22);
            this.numApproach.MaxValue = 1000;
            this.numApproach.MaxValueErrorString = "Value exceeds maximum";
            this.numApproach.MinValue = 0;
            this.numApproach.MinValueErrorString = "Value is below minimum";
            this.numApproach.Name = "numApproach";
            this.numApproach.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numApproach.ReadOnly = false;
            this.numApproach.ShowLabel = true;
            this.numApproach.Size = new System.Drawing.Size(94, 34);
            this.numApproach.StepSize = 1;
            this.numApproach.TabIndex = 0;
            this.numApproach.Text = "numericTextBox1";
            this.toolTip1.SetToolTip(this.numApproach, "Offset for approach point, above (+Z) the first print point.");
            this.numApproach.UserEdited = false;
            this.numApproach.Value = 0;
            // 
            // numDepart
            // 
            this.numDepart.AccessibleName = "Depart";
            this.numDepart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numDepart.CausesValidation = false;
            this.numDepart.ErrorProviderControl = null;
            this.numDepart.ExpressionErrorString = "Bad Expression";
            this.numDepart.LabelText = "Depart";
            this.numDepart.Location = new System.Drawing.Point(122, 22);
            this.numDepart.MaxValue = 1000;
            this.numDepart.MaxValueErrorString = "Value exceeds maximum";
            this.numDepart.MinValue = 0;
            this.numDepart.MinValueErrorString = "Value is below minimum";
            this.numDepart.Name = "numDepart";
            this.numDepart.Quantity = ABB.Robotics.RobotStudio.BuiltinQuantity.Length;
            this.numDepart.ReadOnly = false;
            this.numDepart.ShowLabel = true;
            this.numDepart.Size = new System.Drawing.Size(94, 34);
            this.numDepart.StepSize = 1;
            this.numDepart.TabIndex = 1;
            this.numDepart.Text = "numericTextBox2";
            this.toolTip1.SetToolTip(this.numDepart, "Offset for depart point, above (+Z) the last print point.");
            this.numDepart.UserEdited = false;
            this.numDepart.Value = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox1.Controls.Add(this.numProcessOffOnDistance);
            this.groupBox1.Controls.Add(this.chkIgnoreProcessOffOn);
            this.groupBox1.Location = new System.Drawing.Point(13, 256);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(203, 78);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ignore Process Off/On arguments";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox2.Controls.Add(this.numWipeZoffset);
            this.groupBox2.Controls.Add(this.numOverlap);
            this.groupBox2.Controls.Add(this.chkOverlap);
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.groupPointSelection);
            this.groupBox2.Location = new System.Drawing.Point(13, 482);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(203, 213);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Wipe Nozzle";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox3.Controls.Add(this.rdbBwdOverlap);
            this.groupBox3.Controls.Add(this.rdbFwdOverlap);
            this.groupBox3.Location = new System.Drawing.Point(12, 99);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.Size = new System.Drawing.Size(179, 49);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            // 
            // groupPointSelection
            // 
            this.groupPointSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupPointSelection.Controls.Add(this.rdbAllOverlap);
            this.groupPointSelection.Controls.Add(this.rdbLastOverlap);
            this.groupPointSelection.Location = new System.Drawing.Point(12, 152);
            this.groupPointSelection.Margin = new System.Windows.Forms.Padding(2);
            this.groupPointSelection.Name = "groupPointSelection";
            this.groupPointSelection.Padding = new System.Windows.Forms.Padding(2);
            this.groupPointSelection.Size = new System.Drawing.Size(179, 49);
            this.groupPointSelection.TabIndex = 19;
            this.groupPointSelection.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox4.Controls.Add(this.chkMoveToProgPoint);
            this.groupBox4.Controls.Add(this.chkProcessDispl);
            this.groupBox4.Controls.Add(this.numProcessOffPreDist);
            this.groupBox4.Controls.Add(this.numProcessOnPreDist);
            this.groupBox4.Location = new System.Drawing.Point(13, 339);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(203, 139);
            this.groupBox4.TabIndex = 12;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Displacement Process On/Off";
            // 
            // chkMoveToProgPoint
            // 
            this.chkMoveToProgPoint.AutoSize = true;
            this.chkMoveToProgPoint.Location = new System.Drawing.Point(13, 109);
            this.chkMoveToProgPoint.Margin = new System.Windows.Forms.Padding(2);
            this.chkMoveToProgPoint.Name = "chkMoveToProgPoint";
            this.chkMoveToProgPoint.Size = new System.Drawing.Size(171, 17);
            this.chkMoveToProgPoint.TabIndex = 16;
            this.chkMoveToProgPoint.Text = "Move to Programmed Off Point";
            this.chkMoveToProgPoint.UseVisualStyleBackColor = true;
            // 
            // PathTune
            // 
            this.AdjustableHeight = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.numDepart);
            this.Controls.Add(this.numApproach);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.Misc);
            this.Controls.Add(this.groupDistance);
            this.Name = "PathTune";
            this.Size = new System.Drawing.Size(230, 744);
            this.groupDistance.ResumeLayout(false);
            this.groupDistance.PerformLayout();
            this.Misc.ResumeLayout(false);
            this.Misc.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupPointSelection.ResumeLayout(false);
            this.groupPointSelection.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
