/*
 * Builds and tears down the 3D printing add-in's user interface inside RobotStudio. AddinMain puts
 * an activation button into a shared "PowerPacs" group on the Add-Ins tab. That button is enabled
 * only for an open station with a valid licence, and it runs Execute3DP. Start3DP then builds the
 * "3DP" ribbon tab and the docked window, hooks the simulator, and loads templates and saved
 * settings. Most ribbon buttons open a tool panel hosted by the element browser, and the static
 * flags decide which of them are enabled. Close3DP undoes all of this, and it is called from the
 * Close button, from station close and when no project is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.Environment;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using Sp.Agent;
using RS_3DP.Properties;

namespace RS_3DP
{
    /// <summary>
    /// Every member is static, so all ribbon objects and flags live for the whole RobotStudio
    /// session and are shared by every station opened in it.
    /// </summary>
    public static class RS_3DP
    {

        // Ribbon groups
        private static RibbonGroup s_rg3DP = null;

        // buttons for ribbon group
        private static CommandBarButton s_btn3DP = null;

        /// <summary>
        /// Created in Start3DP and docked on the right; Close3DP hides it and undocks it, but keeps
        /// the reference.
        /// </summary>
        public static ToolWindow Window3DP;

        /// <summary>
        /// The add-in's own ribbon tab, built by AddRibbonTab; Close3DP removes it and sets it back
        /// to null.
        /// </summary>
        public static RibbonTab Rt3DP = null;

        /// <summary>
        /// Kept as a field so Simulator_StateChanged can reset its image and help text when a
        /// simulation completes.
        /// </summary>
        public static CommandBarButton SimFullSpeedBtn = null;

        //Global flags
        public static bool EnableSettingButtons = false;

        /// <summary>
        /// Set when the Process Trace tool is opened; this class never clears it.
        /// </summary>
        public static bool TraceActive = false;

        /// <summary>
        /// Each of these three option flags additionally gates one Process gallery button: extruder
        /// heat, fan setpoints and print bed setpoints respectively; this class only reads them.
        /// </summary>
        public static bool option3DPextrudeHeat = false;
        public static bool optionFanControl = false;
        public static bool optionPrintBedControl = false;

        /// <summary>
        /// Entry point of the add-in: it builds the Add-Ins group only if it is not yet known and
        /// starts with the settings buttons disabled.
        /// </summary>
        public static void AddinMain()
        {
            if (s_rg3DP is null)
            {
                AddRibbonGroup();
            }

            EnableSettingButtons = false;
        }

        /// <summary>
        /// Hooked to a station's Closed event in Project_ActiveProjectChanged, so closing the
        /// station runs the same teardown as the Close 3DP button.
        /// </summary>
        private static void actStn_Closed(object sender, EventArgs e)
        {
            Close3DP();
        }

        // Create the Ribbon tab
        public static void AddRibbonGroup()
        {
            // Reuses an existing "PowerPacs" group if another add-in already created one; with
            // several matches the last one wins.
            foreach (RibbonGroup rg in UIEnvironment.RibbonTabs["AddIns"].Groups)
            {
                if (rg.Id == "PowerPacs")
                {
                    s_rg3DP = rg;
                }
            }
            // Only when no group with that id exists is a new one created and added to the Add-Ins
            // tab.
            if (s_rg3DP is null)
            {
                s_rg3DP = new RibbonGroup("PowerPacs", "PowerPacs");
                UIEnvironment.RibbonTabs["AddIns"].Groups.Add(s_rg3DP);
            }

            // Add Activate button: 

            s_btn3DP = new CommandBarButton("3DP", "3D Printing");
            {
                var withBlock = s_btn3DP;
                withBlock.HelpText = "Activate or deactivate the 3DP Add-In.";
                withBlock.Image = Properties.Resources.Start;
                s_rg3DP.Controls.Add(withBlock);
                // UpdateCommandUI decides the enabled state, TrackCommandBarControl supplies the
                // reason text shown when disabled, and ExecuteCommand performs the action.
                withBlock.UpdateCommandUI += new UpdateCommandUIEventHandler(_btn3DP_UpdateCommandUI);
                withBlock.TrackCommandBarControl += new TrackCommandBarControlEventHandler(_btn3DP_TrackCommandBarControl);
                withBlock.ExecuteCommand += new ExecuteCommandEventHandler(btn3DP_ExecuteCommand);
            }

            // Lets the add-in react to projects being opened or closed: it hooks the new station's
            // Closed event or tears the add-in down when no project remains.
            Project.ActiveProjectChanged += new EventHandler(Project_ActiveProjectChanged);
        }

        // this event handler is called whenever the button needs to be updated
        // here we can decide if it should be enabled or not
        private static void _btn3DP_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            // The handler can be raised for other ids, so only the activation button's state is
            // set here.
            if (e.Id == "3DP")
            {
                // Both conditions must hold: a station is the active project and the named licence
                // is valid; for example, an open station without the licence leaves the button
                // disabled.
                e.Enabled = Project.ActiveProject is Station && LicenseValidator.IsValidLicenseAvailable("3D_Printing_PowerPac");
            }
        }

        // this event handler is called whenever the button is selected
        // it is not called when the button is just visible
        private static void _btn3DP_TrackCommandBarControl(object sender, TrackCommandBarControlEventArgs e)
        {
            // The two checks run in sequence and the station check comes last, so when both fail
            // the shown reason is "Requires a station" rather than the licence message.
            if (LicenseValidator.IsValidLicenseAvailable("3D_Printing_PowerPac") == false)
            {
                e.DisabledReason = "No valid license for 3D Printing PowerPac";
            }
            if (Station.ActiveStation is null)
            {
                e.DisabledReason = "Requires a station";
            }
        }


        private static void btn3DP_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Ignores commands for other ids, even though they reach this shared handler.
            if (e.Id == "3DP")
            {
                Execute3DP();
            }
        }

        /// <summary>
        /// NoInlining keeps Execute3DP as its own method in the call stack instead of letting the
        /// JIT fold it into its caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Execute3DP()
        {
            // An empty argument array is handed to the external execution service together with
            // two fixed identifier strings; the work happens inside that service.
            object[] parameters = new object[0];
            Sp.Agent.Core.Execution.PermutedExecutionServices2.ExecuteMethod(null, "2213693bc13f421d8a8e8fb1ecb7b4c8",
                "8010B8974D86B7D810D920ECF8CA42CE",
                parameters);
        }

        // What the licence-protected Execute3DP starts: the 3DP tab, the 3DP window, the simulator hooks, the process templates and the saved settings
        private static void Start3DP()
        {
            // The tab is built before the window and the hooks, so its buttons exist as soon as
            // the add-in is active.
            AddRibbonTab();
            Window3DP = new ToolWindow("Window3DP", new Main3DP(), "3D Printing");
            UIEnvironment.Windows.AddDocked(Window3DP, DockStyle.Right);
            // Stores the simulator's current full-speed setting so Close3DP can restore it.
            ImportTools.FullSimSpeed_RS = Simulator.FullSpeed;
            // Close3DP removes this subscription, and Simulator_StateChanged resets the speed
            // button whenever a simulation completes.
            Simulator.StateChanged += new EventHandler(Simulator_StateChanged);
            // This call returns before the templates have finished loading, so the settings load
            // on the next line does not wait for them.
            ProcessTemplatesLoad();
            ReadWriteXML.Load3DPsettingsFromXML(true);
        }

        /// <summary>
        /// Declared async void so Start3DP can start the load without awaiting it; no caller can
        /// observe when the load finishes.
        /// </summary>
        private static async void ProcessTemplatesLoad()
        {
            await ProcessTemplates.LoadProcessTemplates();
        }

        private static void Project_ActiveProjectChanged(object sender, EventArgs e)
        {

            // A non-null project is prepared for use, and a null project (for example after
            // closing the last one) triggers teardown.
            if (Project.ActiveProject != null)
            {
                // Only stations get the Closed hook; other project types leave the add-in as it
                // is.
                if (Project.ActiveProject is Station)
                {
                    (Project.ActiveProject as Station).Closed += new EventHandler(actStn_Closed);
                }
                // Rebuilds the Add-Ins group if it was never created, for example when AddinMain
                // ran before the Add-Ins tab could be filled.
                if (s_rg3DP is null)
                {
                    AddRibbonGroup();
                }
                
            }
            else
            {
                // With no active project left, the add-in unloads its data and removes its tab.
                Close3DP();
            }
        }

        private static void AddRibbonTab()
        {
            // Creates a new tab each time; Close3DP sets Rt3DP to null so the next activation
            // builds it again.
            Rt3DP = new RibbonTab("rt3DP", "3DP");

            // Looks for the status bar pane holding the RAPID instruction breadcrumb bar and makes
            // it visible while the 3DP tab is active; if no pane matches, the null-conditional
            // call does nothing.
            var statusPanel = UIEnvironment.StatusBar
                .Panes
                .FirstOrDefault(p => p.Control is ABBInternal.ElementCommands.InstructionBreadCrumbBar);
            statusPanel?.SetTabVisibility(Rt3DP, true);
            // Status bar panes at fixed positions 2 and 3 are also shown while this tab is active.
            UIEnvironment.StatusBar.Panes[2]?.SetTabVisibility(Rt3DP, true);
            UIEnvironment.StatusBar.Panes[3]?.SetTabVisibility(Rt3DP, true);
            UIEnvironment.RibbonTabs.Add(Rt3DP);
            // Switches the ribbon to the new tab straight away.
            UIEnvironment.ActiveRibbonTab = Rt3DP;

            // Keeps the object and element browsers visible while the 3DP tab is active, since
            // most tools below are hosted in the element browser.
            UIEnvironment.Windows["ObjectBrowser"].SetTabVisibility(Rt3DP, true);
            UIEnvironment.Windows["ElementBrowser"].SetTabVisibility(Rt3DP, true);
            
            // "G-code" ribbon ---------------------------------------------
            RibbonGroup rgGCode = new RibbonGroup("gcode", "G-code");
            // Groups are reached through the tab collection by Rt3DP.Id rather than through Rt3DP
            // directly; both refer to the tab added above.
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgGCode);
            // Add button for loading G-code file
            CommandBarButton btnLoadFile = new CommandBarButton("LoadFile", "Open");
            btnLoadFile.HelpText = "Select G-code file for importing into the 3DP PowerPac.";
            btnLoadFile.Image = Properties.Resources.Open;
            rgGCode.Controls.Add(btnLoadFile);
            // Opening a file needs only a station, not EnableSettingButtons, so it is available
            // before any settings exist.
            btnLoadFile.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            btnLoadFile.ExecuteCommand += new ExecuteCommandEventHandler(BtnLoadFile_ExecuteCommand);

            // Registering the command with the element browser host ties the tool panel it opens
            // to that window.
            ToolControlManager.RegisterToolCommand(btnLoadFile.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // "3DP Settings" ribbon ------------------------------------------------
            RibbonGroup rg3DPsettings = new RibbonGroup("3DPsettings", "3DP Settings");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rg3DPsettings);

            // The same separator instance is added here and again in the Simulation group.
            CommandBarSeparator sep3DP = new CommandBarSeparator();
            // Save/Load Settings Gallery
            CommandBarGalleryPopup gpSettingsTool = new CommandBarGalleryPopup("Save/Load Settings");
            gpSettingsTool.HelpText = "Save current 3DP settings to file, or load a saved 3DP settings file.";
            gpSettingsTool.GalleryTextPosition = GalleryTextPosition.Right;
            gpSettingsTool.Image = Resources.LoadSaveSettings;
            gpSettingsTool.NumberOfColumns = 1;
            rg3DPsettings.Controls.Add(gpSettingsTool);
            // Save 3DP settings button
            CommandBarButton saveSettings = new CommandBarButton("SaveSettings", "Save");
            saveSettings.HelpText = "Save 3DP Settings";
            saveSettings.Image = Resources.SaveSettings;
            gpSettingsTool.GalleryControls.Add(saveSettings);
            // Saving and loading settings both need a station and EnableSettingButtons.
            saveSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            saveSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnSaveSettings_ExecuteCommand);
            // Load 3DP settings button
            CommandBarButton loadSettings = new CommandBarButton("LoadSettings", "Load");
            loadSettings.HelpText = "Load 3DP Settings";
            loadSettings.Image = Resources.LoadSettings;
            gpSettingsTool.GalleryControls.Add(loadSettings);
            loadSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            loadSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnLoadSettings_ExecuteCommand);
            rg3DPsettings.Controls.Add(sep3DP);

            // Path Tune button
            CommandBarButton modify = new CommandBarButton("Filter", "Path Tune");
            modify.HelpText = "Opens the Tune window for optimizing the printing path.";
            modify.Image = Properties.Resources.PathTune;
            rg3DPsettings.Controls.Add(modify);
            // The Path Tune, Targets Orientation and later settings buttons all follow the same
            // pattern: enabled with a station and EnableSettingButtons, then open a tool panel in
            // the element browser.
            modify.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            modify.ExecuteCommand += new ExecuteCommandEventHandler(BtnModify_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(modify.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Targets Orientation button
            CommandBarButton rotate = new CommandBarButton("Rotate", "Targets Orientation");
            rotate.HelpText = "Set the target's orientation.";
            rotate.Image = Properties.Resources.Orientation;
            rg3DPsettings.Controls.Add(rotate);
            rotate.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            rotate.ExecuteCommand += new ExecuteCommandEventHandler(BtnRotate_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(rotate.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Input process settings button
            CommandBarGalleryPopup gpProcessSettings = new CommandBarGalleryPopup("Process");
            gpProcessSettings.HelpText = "Process Settings";
            gpProcessSettings.GalleryTextPosition = GalleryTextPosition.Right;
            gpProcessSettings.Image = Resources.ProcessSettings;
            gpProcessSettings.NumberOfColumns = 1;
            rg3DPsettings.Controls.Add(gpProcessSettings);
            CommandBarButton processSettings = new CommandBarButton("ProcessSettings", "Process");
            processSettings.HelpText = "Select process and define parameters.";
            processSettings.Image = Resources.ProcessSettings;
            gpProcessSettings.GalleryControls.Add(processSettings);
            // Setting ClickButton makes the gallery's main button act as the Process button.
            gpProcessSettings.ClickButton = processSettings;
            processSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            processSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnProcessSettings_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(processSettings.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Extruder Heat Settings button
            var extruderHeatSettings = new CommandBarButton("ExtruderHeat", "Extruder Heat Settings");
            extruderHeatSettings.HelpText = "Define extruder heat zones settings.";
            extruderHeatSettings.Image = Properties.Resources.ExtruderHeat_2;
            gpProcessSettings.GalleryControls.Add(extruderHeatSettings);
            extruderHeatSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                // Extruder heat settings also need option3DPextrudeHeat, so the button stays
                // disabled until that option is set elsewhere.
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons && option3DPextrudeHeat;
            };
            extruderHeatSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnExtruderHeatSettings_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(extruderHeatSettings.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Input fan control data button
            var fanSpeedSettings = new CommandBarButton("FanSpeed", "Fans Layer Setpoints");
            fanSpeedSettings.HelpText = "Add layer setpoints for cooling fans.";
            fanSpeedSettings.Image = Properties.Resources.fan_green_32;
            gpProcessSettings.GalleryControls.Add(fanSpeedSettings);
            fanSpeedSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                // Fan setpoints also need optionFanControl in addition to the station and
                // EnableSettingButtons.
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons && optionFanControl;
            };
            fanSpeedSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnFanSpeedSettings_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(fanSpeedSettings.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Input print bed heat settings button
            var printBedSettings = new CommandBarButton("PrintBedHeat", "Print Bed Layer Setpoints");
            printBedSettings.HelpText = "Add layer setpoints for print bed heat zones.";
            printBedSettings.Image = Properties.Resources.PrintBedHeat_2;
            gpProcessSettings.GalleryControls.Add(printBedSettings);
            printBedSettings.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                // Print bed setpoints also need optionPrintBedControl in addition to the station
                // and EnableSettingButtons.
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons && optionPrintBedControl;
            };
            printBedSettings.ExecuteCommand += new ExecuteCommandEventHandler(BtnPrintBedSettings_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(printBedSettings.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Print bed calibration path button
            var calibPath = new CommandBarButton("CalibPath", "Print Bed Calibration Path");
            calibPath.HelpText = "Create the measure path for the print bed calibration.";
            calibPath.Image = Properties.Resources.Calibrate_create_measure_path;
            gpProcessSettings.GalleryControls.Add(calibPath);
            calibPath.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            calibPath.ExecuteCommand += new ExecuteCommandEventHandler(BtnCalibPath_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(calibPath.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Print bed calibration button
            var calibPrint = new CommandBarButton("CalibPrint", "Print Bed Calibration");
            calibPrint.HelpText = "Compensate the print path with the measured print bed calibration.";
            calibPrint.Image = Properties.Resources.Calibrate_print_path_1;
            gpProcessSettings.GalleryControls.Add(calibPrint);
            calibPrint.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            calibPrint.ExecuteCommand += new ExecuteCommandEventHandler(BtnCalib_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(calibPrint.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // External Axes gallery ----------------------------------------
            CommandBarGalleryPopup gpExtAx = new CommandBarGalleryPopup("External Axes");
            gpExtAx.HelpText = "Select external axes options.";
            gpExtAx.GalleryTextPosition = GalleryTextPosition.Right;
            gpExtAx.Image = Resources.ExternalAxes;
            gpExtAx.NumberOfColumns = 1;
            rg3DPsettings.Controls.Add(gpExtAx);
            // Coordinated external Axes button
            CommandBarButton extAxTools = new CommandBarButton("ExtAxTools", "Coordinated Axes");
            extAxTools.HelpText = "Set interpolation parameters for coordinated external axes.";
            extAxTools.Image = Resources.CoordinatedAxis;
            gpExtAx.GalleryControls.Add(extAxTools);
            extAxTools.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            // Its handler refuses to open the tool while a simulation is running or stopped.
            extAxTools.ExecuteCommand += new ExecuteCommandEventHandler(BtnExtAxTools_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(extAxTools.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Extruder screw tool button
            CommandBarButton extAxExtruderTools = new CommandBarButton("ExtruderTools", "Extruder Axis");
            extAxExtruderTools.HelpText = "Set extruder screw parameters.";
            extAxExtruderTools.Image = Resources.ExtruderAxis;
            gpExtAx.GalleryControls.Add(extAxExtruderTools);
            extAxExtruderTools.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            extAxExtruderTools.ExecuteCommand += new ExecuteCommandEventHandler(BtnExtAxExtruderTools_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(extAxExtruderTools.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Aligned nozzle axis tool button
            CommandBarButton alignedNozzle = new CommandBarButton("AlignedNozzle", "Aligned Nozzle Axis");
            alignedNozzle.HelpText = "Align the nozzle in direction of the printing path.";
            alignedNozzle.Image = Resources.AlignedNozzle;
            gpExtAx.GalleryControls.Add(alignedNozzle);
            alignedNozzle.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            alignedNozzle.ExecuteCommand += new ExecuteCommandEventHandler(BtnAlignedNozzle_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(alignedNozzle.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Gcode file conversion tool
            CommandBarButton extAxGcode = new CommandBarButton("ExtAxGcode", "From G-code");
            extAxGcode.HelpText = "Read external axes values from G-code.";
            extAxGcode.Image = Resources.ExtAxFromGcode;
            gpExtAx.GalleryControls.Add(extAxGcode);
            extAxGcode.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            extAxGcode.ExecuteCommand += new ExecuteCommandEventHandler(BtnExtAxFromGcode_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(extAxGcode.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // "Reach" ribbon ---------------------------------------------
            RibbonGroup rgReach = new RibbonGroup("reachability", "");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgReach);
            // Check Reach Button
            CommandBarButton btnReachability = new CommandBarButton("Reachability", "Check Reach");
            btnReachability.HelpText = "Verify that the print area is inside reach for the robot.";
            btnReachability.Image = Properties.Resources.Reach;
            rgReach.Controls.Add(btnReachability);
            btnReachability.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            btnReachability.ExecuteCommand += new ExecuteCommandEventHandler(BtnReachability_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(btnReachability.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Check Reach Points Button
            CommandBarButton btnReachCheckPoints = new CommandBarButton("ReachCheckPoints", "Check Reach Points");
            btnReachCheckPoints.HelpText = "Verify that the points of the print path are inside reach for the robot.";
            btnReachCheckPoints.Image = Properties.Resources.ReachPoints;
            rgReach.Controls.Add(btnReachCheckPoints);
            btnReachCheckPoints.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            btnReachCheckPoints.ExecuteCommand += new ExecuteCommandEventHandler(BtnReachCheckPoints_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(btnReachCheckPoints.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // "Export" ribbon ---------------------------------------------
            RibbonGroup rgExport = new RibbonGroup("export", "RAPID");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgExport);
            // Export Button
            CommandBarButton btnExport = new CommandBarButton("Export", "Export");
            btnExport.HelpText = "Export Print Path to RAPID Print Program in Virtual Controller.";
            btnExport.Image = Properties.Resources.Export;
            rgExport.Controls.Add(btnExport);
            btnExport.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && EnableSettingButtons;
            };
            btnExport.ExecuteCommand += new ExecuteCommandEventHandler(BtnExport_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(btnExport.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Transfer Button
            CommandBarButton btnTransfer = new CommandBarButton("Transfer", "Transfer");
            btnTransfer.HelpText = "Transfer Print Program from Virtual Controller to Robot Controller.";
            btnTransfer.Image = Properties.Resources.transfer_one_way;
            rgExport.Controls.Add(btnTransfer);
            // Transfer, Pack, Unpack and Delete need only a station, so they work even while
            // EnableSettingButtons is false.
            btnTransfer.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            btnTransfer.ExecuteCommand += new ExecuteCommandEventHandler(BtnTransfer_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(btnTransfer.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Backup Gallery ---------------------------------------------
            CommandBarGalleryPopup gpBackup = new CommandBarGalleryPopup("Pack Program");
            gpBackup.HelpText = "Pack/Unpack Print Program";
            gpBackup.GalleryTextPosition = GalleryTextPosition.Right;
            gpBackup.Image = Resources.PackProgram;
            gpBackup.NumberOfColumns = 1;
            rgExport.Controls.Add(gpBackup);
            // Backup Button
            CommandBarButton backup = new CommandBarButton("pack", "Pack Print Program");
            backup.HelpText = "Pack Print Program to file.";
            backup.Image = Resources.PackProgram;
            gpBackup.GalleryControls.Add(backup);
            // Clicking the gallery's main button runs Pack Print Program.
            gpBackup.ClickButton = backup;
            backup.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            backup.ExecuteCommand += new ExecuteCommandEventHandler(BtnBackup_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(backup.Id, ToolControlManager.FindToolHost("ElementBrowser"));
            // Restore Button
            CommandBarButton restore = new CommandBarButton("unpack", "Unpack Print File");
            restore.HelpText = "Unpack Print Program from file.";
            restore.Image = Resources.UnPackProgram;
            gpBackup.GalleryControls.Add(restore);
            restore.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            restore.ExecuteCommand += new ExecuteCommandEventHandler(BtnRestore_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(restore.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Delete Button
            CommandBarButton btnDelete = new CommandBarButton("Delete", "Delete");
            btnDelete.HelpText = "Delete Print Program in controller (Virtual Controller or Robot Controller).";
            btnDelete.Image = Properties.Resources.EditDelete_Large;
            rgExport.Controls.Add(btnDelete);
            btnDelete.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            btnDelete.ExecuteCommand += new ExecuteCommandEventHandler(BtnDelete_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(btnDelete.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            // Add Active RAPID ribbon
            RibbonGroup rgActiveRAPID = UIEnvironment.RibbonTabs["Home"]?.Groups["ActiveRapid"];
            if (rgActiveRAPID is object)
            {
                UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgActiveRAPID);
            }

            // Add Graphics ribbon
            CommandBarControl menuFrame = UIEnvironment.RibbonTabs["Home"]?.Groups["View"]?.Controls["MenuFrameSize"];
            if (menuFrame is object)
            {
                // This group uses the tab's own id "rt3DP" as its id, and the borrowed control is
                // shown in standard layout.
                RibbonGroup rgGraphics = new RibbonGroup(Rt3DP.Id, "Graphics");
                rgGraphics.SetControlLayout(menuFrame, RibbonControlLayout.Standard);
                rgGraphics.Controls.Add(menuFrame);

                UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgGraphics);
            }

            // "Simulation" Ribbon ----------------------------------------
            RibbonGroup rgSimulation = new RibbonGroup("rgSimulation", "Simulation");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgSimulation);

            // Process Trace button
            CommandBarButton tubeTrace = new CommandBarButton("TubeTrace", "Process Trace");
            tubeTrace.HelpText = "Displays the process extrusion.";
            tubeTrace.Image = Resources.Trace;
            rgSimulation.Controls.Add(tubeTrace);
            tubeTrace.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                // Process Trace needs only a station, and its handler also sets TraceActive.
                e.Enabled = Project.ActiveProject is Station;
            };
            tubeTrace.ExecuteCommand += new ExecuteCommandEventHandler(BtnTubeTrace_ExecuteCommand);
            ToolControlManager.RegisterToolCommand(tubeTrace.Id, ToolControlManager.FindToolHost("ElementBrowser"));

            rgSimulation.Controls.Add(sep3DP);

            SimFullSpeedBtn = new CommandBarButton("SimFullSpeed", "Speed");
            SimFullSpeedBtn.Image = Properties.Resources.SimulationNormalSpeed;
            SimFullSpeedBtn.HelpText = "Change to Maximum Simulation Speed.";
            rgSimulation.Controls.Add(SimFullSpeedBtn);

            // The speed button is enabled only while the simulation is running;
            // BtnSimFullSpeed_ExecuteCommand delegates the actual change to
            // ImportTools.SimulationSpeed.
            SimFullSpeedBtn.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station && Simulator.State == SimulationState.Running;
            };
            SimFullSpeedBtn.ExecuteCommand += new ExecuteCommandEventHandler(BtnSimFullSpeed_ExecuteCommand);
            // ------------------------ Help ribbon -------------------------
            RibbonGroup rgHelp = new RibbonGroup("rgHelp", "");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgHelp);

            // Documentation Gallery ---------------------------------------------
            CommandBarGalleryPopup gpHelp = new CommandBarGalleryPopup("Help", "3DP Help");
            gpHelp.GalleryTextPosition = GalleryTextPosition.Right;
            gpHelp.Image = Resources.Help;
            rgHelp.Controls.Add(gpHelp);
            // Application Manual
            CommandBarButton helpDoc = new CommandBarButton("helpDoc", "Application Manual");
            gpHelp.GalleryControls.Add(helpDoc);
            // The Help entries and Close need only a station, so they remain usable whatever the
            // settings state is.
            helpDoc.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            helpDoc.ExecuteCommand += new ExecuteCommandEventHandler(BtnHelpDoc_ExecuteCommand);

            // Release Notes
            CommandBarButton helpReleaseNotes = new CommandBarButton("helpReleaseNotes", "Release Notes");
            gpHelp.GalleryControls.Add(helpReleaseNotes);
            helpReleaseNotes.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            helpReleaseNotes.ExecuteCommand += new ExecuteCommandEventHandler(BtnHelpReleaseNotes_ExecuteCommand);

            // About 
            CommandBarButton about = new CommandBarButton("About", "About 3DP");
            gpHelp.GalleryControls.Add(about);
            about.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            about.ExecuteCommand += new ExecuteCommandEventHandler(BtnAbout_ExecuteCommand);


            // "Exit" Ribbon ------------------------------------------------
            RibbonGroup rgExit = new RibbonGroup("rgExit", "");
            UIEnvironment.RibbonTabs[Rt3DP.Id].Groups.Add(rgExit);
            // Close 3DP Button
            CommandBarButton closeBtn = new CommandBarButton("Close", "Close 3DP");
            closeBtn.HelpText = "Deactivate the 3DP Add-In.";
            closeBtn.Image = Properties.Resources.Close;
            rgExit.Controls.Add(closeBtn);
            closeBtn.UpdateCommandUI += delegate (object s, UpdateCommandUIEventArgs e)
            {
                e.Enabled = Project.ActiveProject is Station;
            };
            closeBtn.ExecuteCommand += new ExecuteCommandEventHandler(BtnClose_ExecuteCommand);
        }

        private static void BtnRestore_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Each tool handler shows its panel under the clicked command's id, then registers
            // that id with the element browser host again.
            ToolControlManager.ShowTool(typeof(PrintProgramRestore), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnBackup_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintProgramBackup), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnPrintBedSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintBedHeatControl), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnFanSpeedSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(FanSpeedControl), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnExtruderHeatSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(ExtruderHeatSettings), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnDelete_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintProgramDelete), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnTransfer_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintProgramTransfer), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnCalib_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintBedCalibrate), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnCalibPath_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PrintBedCalibPoints), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnExtAxFromGcode_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(ExtAxFromGcode), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnReachability_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // The clicking control is passed through as sender, and `true` selects the area check
            // described by the button's help text.
            ReachabilityTools.CheckReach(sender, Main3DP._3DPFileData, true);
        }

        private static void BtnReachCheckPoints_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Same call with `false`, the variant described as checking the print path's points.
            ReachabilityTools.CheckReach(sender, Main3DP._3DPFileData, false);
        }

        private static void BtnHelpReleaseNotes_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // The string names the subfolder under the Documentation folder to open.
            LaunchDocumentation("ReleaseNotes");

        }

        private static void BtnHelpDoc_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            LaunchDocumentation("ApplicationManual");
        }

        /// <summary>
        /// Searches upward from the add-in assembly for a "Documentation" folder, then for the
        /// named subfolder inside it, and opens the first .html file found; every failure only logs
        /// a warning.
        /// </summary>
        private static void LaunchDocumentation(string folderName)
        {
            try
            {
                // The assembly's file path is the starting point; GetParent then gives its
                // directory, so the first level searched is the folder that holds the DLL.
                string execSource = System.Reflection.Assembly.GetExecutingAssembly().Location;
                bool documentationFolderFound = false;

                DirectoryInfo execParent = Directory.GetParent(execSource);
                // Climbs one level per pass until a match is found or GetParent returns null above
                // the drive root; for example, with the DLL in C:\A\B\Bin, it checks Bin, then B,
                // then A, then C:\.
                while (!documentationFolderFound && execParent != null)
                {
                    var dirs = Directory.GetDirectories(execParent.FullName, "*", searchOption: SearchOption.TopDirectoryOnly);

                    for (int i = 0; i <= dirs.Length - 1; i++)
                    {
                        // Compares full paths exactly, so only a subfolder named "Documentation"
                        // directly under the current level counts.
                        if (dirs[i] == Path.Combine(execParent.FullName, "Documentation"))
                        {
                            execSource = dirs[i];
                            documentationFolderFound = true;
                            break;
                        }
                    }

                    if (!documentationFolderFound)
                    {
                        execParent = Directory.GetParent(execParent.FullName);
                    }
                }

                if (documentationFolderFound)
                {
                    // The same exact-path test looks for the requested subfolder; if none matches,
                    // execSource stays at the Documentation folder itself and its files are
                    // searched instead.
                    String[] dirs = Directory.GetDirectories(execSource);
                    for (int i = 0; i <= dirs.Length - 1; i++)
                    {
                        if (dirs[i] == Path.Combine(execSource, folderName))
                        {
                            execSource = dirs[i];
                            documentationFolderFound = true;
                            break;
                        }
                    }
                    var files = Directory.GetFiles(execSource);
                    bool docFileFound = false;
                    for (int i = 0; i <= files.Length - 1; i++)
                    {
                        var file = files[i];
                        // Keeps files whose last five characters are ".html", compared
                        // case-sensitively; a name shorter than five characters makes Substring
                        // throw, which the catch below turns into the same warning.
                        if (file.Substring(file.Length - 5, 5) == ".html")
                        {
                            docFileFound = true;
                            // Process.Start on a document path opens it with the shell's default
                            // handler, normally the browser.
                            Process.Start(files[i]);
                            break;
                        }
                    }
                    if (!docFileFound)
                    {
                        Logger.AddMessage(new LogMessage("Documentation not found.", LogMessageSeverity.Warning));
                    }
                }
                else
                {
                    Logger.AddMessage(new LogMessage("Documentation not found.", LogMessageSeverity.Warning));
                }
            }
            catch
            {
                Logger.AddMessage(new LogMessage("Documentation not found.", LogMessageSeverity.Warning));
            }
        }

        private static void BtnAlignedNozzle_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(ExtAxAlignedNozzle), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        /// <summary>
        /// Saves under the current input file's base name; this button is enabled only when
        /// EnableSettingButtons is true.
        /// </summary>
        private static void BtnSaveSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Save in same folder with default filename
            ReadWriteXML.WriteProcessDataXML(Main3DP.InDataFileName, true);
            Logger.AddMessage(new LogMessage("3DP - settings saved."));
        }

        private static void BtnLoadSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // The active tool panel is closed first, so it does not keep showing values from
            // before the load.
            ToolControlServices.CloseActiveToolControl();
            // Passes `false`, whereas Start3DP passes `true` to the same loader; the newly loaded
            // values are then written with WriteXML.
            ReadWriteXML.Load3DPsettingsFromXML(false);
            ReadWriteXML.WriteXML();
        }

        private static void BtnAbout_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // The version shown is the file version of the running add-in DLL.
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            MessageBox.Show("Version: " + fileVersionInfo.FileVersion, "About 3DP Add-In", MessageBoxButtons.OK);
        }

        private static void BtnExtAxExtruderTools_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(ExtAxExtruder), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnProcessSettings_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(ProcessSettings), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnSimFullSpeed_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Switching between normal and full speed, and updating the button, is left entirely
            // to ImportTools.
            ImportTools.SimulationSpeed();
        }

        private static void BtnTubeTrace_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Set before the tool is shown, so the flag is already true when the Process Trace
            // panel opens.
            TraceActive = true;
            ToolControlManager.ShowTool(typeof(ProcessTrace), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnModify_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(PathTune), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnRotate_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            ToolControlManager.ShowTool(typeof(TargetsOrientation), e.Id);
            ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
        }

        private static void BtnExport_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // A modal form sized for the screen's DPI; the 96-DPI base of 400 x 340 scales by
            // DpiY/96, so at 144 DPI the ratio is 1.5 and the form becomes 600 x 510.
            Export myExport = new Export();

            // Window size at 96 DPI
            var wndSize = new[] { 400, 340 };

            // Get current DPI
            var gr = myExport.CreateGraphics();
            var defaultDpi = 96f;
            var dpiRatio = gr.DpiY / defaultDpi;
            gr.Dispose();

            // Calculate window size
            int wSize = (int)System.Math.Round(wndSize[0] * dpiRatio, 0);
            int hSize = (int)System.Math.Round(wndSize[1] * dpiRatio, 0);
            
            myExport.Size = new Size(wSize, hSize);
            myExport.StartPosition = FormStartPosition.CenterScreen;
            // With no control box the form has no close button, so only its own controls can close
            // it.
            myExport.ControlBox = false;
            // ShowDialog blocks until the form closes, and Dispose then releases it because a
            // shown dialog is not disposed automatically.
            myExport.ShowDialog();
            myExport.Dispose();
        }

        private static void BtnLoadFile_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            OpenFileDialog filetoopen = new OpenFileDialog();
            // The dialog filters for .gcode only, although the switch below also maps three other
            // extensions.
            filetoopen.Filter = "3D printing files (*.gcode)|*.gcode";
            // The using block disposes the dialog on every path, including the early return for an
            // unknown extension.
            using (filetoopen)
            {
                // If the 3DP.xml settings file exists under the user's local application data
                // folder, the last-used input folder is read from it and used as the dialog's
                // starting folder when it still exists.
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ABB", "RobotStudio", "3DP.xml")))
                {
                    Main3DP.InDataFolderName = ReadWriteXML.ReadXML("InDataFolderName");
                }
                if (Directory.Exists(Main3DP.InDataFolderName))
                {
                    filetoopen.InitialDirectory = Main3DP.InDataFolderName;
                }
                if (filetoopen.ShowDialog() == DialogResult.OK)
                {
                    // For example, "C:\jobs\part.gcode" gives InDataFileName "part" and
                    // FileExtension ".gcode"; both are set before the extension is checked.
                    Main3DP.InDataFileName = Path.GetFileNameWithoutExtension(filetoopen.FileName);
                    Main3DP.FileExtension = Path.GetExtension(filetoopen.FileName);
                    // The match is exact and case-sensitive, so ".GCODE" falls to the default
                    // branch and returns; that leaves the name and extension set above but does
                    // not change the folder or open a tool.
                    switch (Main3DP.FileExtension)
                    {
                        case ".gcode":
                            {
                                ImportTools.ActFileType = ImportTools.FileType.gcode;
                                break;
                            }

                        case ".aptsource":
                            {
                                ImportTools.ActFileType = ImportTools.FileType.aptsource;
                                break;
                            }

                        case ".cls":
                            {
                                ImportTools.ActFileType = ImportTools.FileType.cls;
                                break;
                            }

                        case ".ada3dp":
                            {
                                ImportTools.ActFileType = ImportTools.FileType.ada3dp;
                                break;
                            }

                        default:
                            {
                                return;
                            }
                    }
                    // The folder is stored only for a recognised extension, so the next Open
                    // starts in it, and only then does the LoadFile tool open.
                    Main3DP.InDataFolderName = Path.GetDirectoryName(filetoopen.FileName);

                    ToolControlManager.ShowTool(typeof(LoadFile), e.Id);
                    ToolControlManager.RegisterToolCommand(e.Id, ToolControlManager.FindToolHost("ElementBrowser"));
                }
            }
        }

        private static void BtnClose_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            Close3DP();
        }


        /// <summary>
        /// Teardown is refused unless the simulation is paused or completed; in that case a message
        /// box appears and everything stays loaded, even when the call came from the station
        /// closing.
        /// </summary>
        private static void Close3DP()
        {
            // Check simulator state before closing
            if (Simulator.State != SimulationState.Paused && Simulator.State != SimulationState.Completed)
            {
                MessageBox.Show("Stop Simulation before close the 3DP Add-In.");
                return;
            }

            // Restores the full-speed setting stored in Start3DP and unsubscribes the handler;
            // removal matches by method, so the new delegate here removes the one added in
            // Start3DP.
            Simulator.FullSpeed = ImportTools.FullSimSpeed_RS;
            Simulator.StateChanged -= new EventHandler(Simulator_StateChanged);

            // Close 3DP - unload data
            ReadWriteXML.WriteXML();

            // Clear loaded data and hide the 3DP window
            if (Window3DP != null)
            {
                // The file data and the filtered data are cleared only if the window was ever
                // created, that is, only after Start3DP ran.
                Main3DP._3DPFileData.Clear();
                Main3DP.Filtered3DPData.Clear();
                Window3DP.Visible = false;
                // The window is removed only while it is docked; otherwise it is only hidden.
                if (Window3DP.Docked)
                {
                    UIEnvironment.Windows.Remove(Window3DP);
                }
            }

            // Delete Point Cloud Graph
            if (Main3DP.PointCloudTempGraph != null)
            {
                // Deletes the point cloud graphic if one was created; the reference itself is left
                // as it is.
                Main3DP.PointCloudTempGraph.Delete();
            }

            // Delete temp frames (MoGo triads)
            ImportTools.ClearTempFrames();

            // Clear traces
            ImportTools.ClearTempTube();

            // Delete path for external axes position curves
            ExtAxCoordinated.ClearTempGraphList();

            // Delete tabs of Settings
            ToolControlServices.CloseActiveToolControl();

            // Each tab is removed only if present, so repeated Close3DP calls, or a slicer tab
            // that was never opened, do not fail.
            if (UIEnvironment.RibbonTabs.Contains(Rt3DP))
            {
                UIEnvironment.RibbonTabs.Remove(Rt3DP);
            }

            if (UIEnvironment.RibbonTabs.Contains(RS_3DPslicer.Rt3DPslice))
            {
                UIEnvironment.RibbonTabs.Remove(RS_3DPslicer.Rt3DPslice);
            }

            // Resets the buttons that depend on the flag, so after reactivation they stay disabled
            // until it is set to true again.
            EnableSettingButtons = false;

            // this makes sure the tab is rebuilt next time you activate the add-in
            Rt3DP = null;
        }


        private static void BtnExtAxTools_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            // Same guard as in Close3DP; unlike the other tool handlers, this one does not
            // register the command with the element browser again after showing the tool.
            if (Simulator.State != SimulationState.Paused && Simulator.State != SimulationState.Completed)
            {
                MessageBox.Show("Stop Simulation before adding external axes values.");
                return;
            }

            ToolControlManager.ShowTool(typeof(ExtAxCoordinated), e.Id);
        }

        private static void Simulator_StateChanged(object sender, EventArgs e)
        {
            // Reacts only to Completed: full speed is switched off and the speed button returns to
            // its normal-speed image and help text; all other states are ignored.
            if (Simulator.State == SimulationState.Completed)
            {
                Simulator.FullSpeed = false;
                SimFullSpeedBtn.HelpText = "Change to Maximum Simulation Speed.";
                SimFullSpeedBtn.Image = Properties.Resources.SimulationNormalSpeed;
            }
        }
    }
}
