/*
 * Opens and closes a "3DP Slice" ribbon tab. AddRibbonTabSlice first removes the temporary point
 * cloud graphic, frames and tube, and empties the imported and filtered data lists shared on
 * Main3DP. If the 3DP window exists, it also hides that window and removes it from the window list
 * when it is docked. It then creates the tab, shows it on several status bar panes and on the
 * object and element browsers, makes it active and adds a Close button. The Close handler removes
 * the tab and returns to the main 3DP tab held in RS_3DP.Rt3DP.
 */
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.Math;

namespace RS_3DP
{
    public class RS_3DPslicer
    {
        #region Slicer ribbon
        /// <summary>
        /// Kept static so the Close handler removes the same tab instance this method created; each
        /// call to AddRibbonTabSlice creates a new instance.
        /// </summary>
        public static RibbonTab Rt3DPslice;
        public static void AddRibbonTabSlice()
        {
            // Turns off the setting buttons while the slicer tab is open; this method never turns
            // them back on.
            RS_3DP.EnableSettingButtons = false;
            // Delete Temporary Graphic when the Slicer Tab is opened...
            if (Main3DP.PointCloudTempGraph != null)
            { Main3DP.PointCloudTempGraph.Delete(); }
            ImportTools.ClearTempFrames();
            ImportTools.ClearTempTube();
            //Clear data
            if (Main3DP._3DPFileData != null) { Main3DP._3DPFileData.Clear(); }
            if (Main3DP.Filtered3DPData != null) { Main3DP.Filtered3DPData.Clear(); }
            (RS_3DP.Window3DP?.Control as Main3DP)?.UpdateInfoText(Main3DP.Filtered3DPData);
            ABB.Robotics.RobotStudio.ToolControlServices.CloseActiveToolControl();
            // If the window was already created, remove it from the window list:
            if (RS_3DP.Window3DP != null)
            {
                Main3DP._3DPFileData.Clear();
                Main3DP.Filtered3DPData.Clear();

                // Close the window:
                RS_3DP.Window3DP.Visible = false;
                if (RS_3DP.Window3DP.Docked)
                    UIEnvironment.Windows.Remove(RS_3DP.Window3DP);
            }
            //add the RibbonTab
            Rt3DPslice = new RibbonTab("rt3DPslice", "3DP Slice");
            // FirstOrDefault yields null when no pane hosts the instruction breadcrumb bar, and
            // the following ?. then skips it.
            StatusBarPane costatusBarInstruction = ABB.Robotics.RobotStudio.Environment.UIEnvironment.StatusBar.Panes.FirstOrDefault(p => p.Control is ABBInternal.ElementCommands.
            InstructionBreadCrumbBar);
            costatusBarInstruction?.SetTabVisibility(Rt3DPslice, true);
            // Unlike the breadcrumb pane, panes 2 and 3 are taken by position, so ?. only covers a
            // null entry at that index.
            StatusBarPane coIconBar = ABB.Robotics.RobotStudio.Environment.UIEnvironment.StatusBar.Panes[2];
            coIconBar?.SetTabVisibility(Rt3DPslice, true);
            StatusBarPane iduxPositionBar = ABB.Robotics.RobotStudio.Environment.UIEnvironment.StatusBar.Panes[3];
            iduxPositionBar?.SetTabVisibility(Rt3DPslice, true);
            ABB.Robotics.RobotStudio.Environment.UIEnvironment.RibbonTabs.Add(Rt3DPslice);
            ABB.Robotics.RobotStudio.Environment.UIEnvironment.ActiveRibbonTab = Rt3DPslice;
            ABB.Robotics.RobotStudio.Environment.UIEnvironment.Windows["ObjectBrowser"].SetTabVisibility(Rt3DPslice, true);
            ABB.Robotics.RobotStudio.Environment.UIEnvironment.Windows["ElementBrowser"].SetTabVisibility(Rt3DPslice, true);

            RibbonGroup rgExitSlice = new RibbonGroup("rgExitSLice", "");
            UIEnvironment.RibbonTabs[Rt3DPslice.Id].Groups.Add(rgExitSlice);

            CommandBarButton CloseSlicerTab = new CommandBarButton("CloseSlicer", @"Close");
            CloseSlicerTab.HelpText = "Close the Slicer Tab";
            CloseSlicerTab.Image = Properties.Resources.Close;
            rgExitSlice.Controls.Add(CloseSlicerTab);
            // The Close button is enabled only while the active project is a Station.
            CloseSlicerTab.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            CloseSlicerTab.ExecuteCommand += new ExecuteCommandEventHandler(BtnCloseSlicerTab_ExecuteCommand);
        }
        /// <summary>
        /// Contains guards the removal, so a second click after the tab is gone still just
        /// reactivates the main tab, found by its Id.
        /// </summary>
        private static void BtnCloseSlicerTab_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Remove the slicer tab
            if (UIEnvironment.RibbonTabs.Contains(Rt3DPslice))
            {
                UIEnvironment.RibbonTabs.Remove(Rt3DPslice);
            }
            // Return to the main 3DP tab
            UIEnvironment.ActiveRibbonTab = UIEnvironment.RibbonTabs[RS_3DP.Rt3DP.Id];
        }
        #endregion
    }
}
