using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using Xunit;

namespace RS_3DP.Tests
{
    public class OrientationProcessSetpointTests
    {
        private static ToolControlBase Tool(string button)
        {
            Assert.True(Host.Press(button));
            return ToolControlManager.FindToolHost("ElementBrowser").ActiveTool;
        }

        /// <summary>A control of the tool window: by name, else by its private field.</summary>
        private static T Get<T>(Control tool, string name) where T : Control
        {
            Control found = tool.Controls.Find(name, true).SingleOrDefault();
            return (T)(found ?? tool.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool));
        }

        private static void Click(Control tool, string name) { Get<Button>(tool, name).PerformClick(); }

        /// <summary>Process window: chooses the process definition whose template is given, the process speed and zone.</summary>
        private static void ChooseProcess(string template, string speed, string zone)
        {
            ToolControlBase tool = Tool("ProcessSettings");
            ComboBox process = Get<ComboBox>(tool, "cmbProcess");
            process.SelectedItem = process.Items.Cast<object>().Single(o => o.ToString().Contains("Template: " + template));
            Get<ComboBox>(tool, "cmbSpeedProcess").SelectedItem = speed;
            Get<ComboBox>(tool, "cmbZoneProcess").SelectedItem = zone;
        }

        /// <summary>Presses Export and exports to file into the named folder, answering its questions with Yes; returns the main module text.</summary>
        private static string ExportToFile(string folder)
        {
            bool clicked = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal is Export && !clicked)
                {
                    clicked = true;
                    Get<TextBox>(modal, "txtboxProgramFolder").Text = folder;
                    Button export = Get<Button>(modal, "btnExport");
                    modal.BeginInvoke(export.Enabled ? (Action)export.PerformClick : modal.Close);
                }
                else if (modal != null && !(modal is Export))
                    modal.DialogResult = DialogResult.Yes;
            };
            timer.Start();
            try { Host.Press("Export"); }
            finally { timer.Stop(); timer.Dispose(); }
            return File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", folder, "_T_ROB_load_me.mod"));
        }

        [Fact]
        public void ProcessWindowSetsActiveProcessSpeedAndZoneThatReachTheExportedMainModule()
        {
            OpenTests.StartAndImportGcode();
            ChooseProcess("ExtrudeL", "v50", "z5");
            Get<ComboBox>(ToolControlManager.FindToolHost("ElementBrowser").ActiveTool, "cmbSpeedVia").SelectedItem = "v500";

            RsTask task = Host.Station.ActiveTask;
            Assert.Equal("ExtrudeL", task.ActiveProcessDefinition.Name);
            RsInstructionTemplate extrude = task.ActiveProcessDefinition.ActiveProcessTemplate.InstructionTemplates.Single(i => i.Name == "ExtrudeL");
            Assert.Equal(new[] { "v50", "z5" }, extrude.InstructionArguments.Skip(1).Select(a => a.Value));

            string main = ExportToFile("prog1");
            Assert.Contains("v3DPprocess:= v50;", main);
            Assert.Contains("z3DPprocess:= z5;", main);
            Assert.Contains("v3DPvia:= v500;", main);
            Assert.Contains("nProcess:=4;", main);
        }

        [Fact]
        public void HeatFanAndPrintBedSetpointsReachTheExportedMainModuleAndABedZoneBeyondTheControllerIsRefused()
        {
            OpenTests.StartAndImportGcode();

            ToolControlBase heat = Tool("ExtruderHeat");
            Get<CheckBox>(heat, "chkOverwrite").Checked = true;
            Get<NumericTextBox>(heat, "numZone1").Value = 210;
            Get<NumericTextBox>(heat, "numZone2").Value = 215;
            Get<NumericTextBox>(heat, "numZone3").Value = 220;
            Get<NumericTextBox>(heat, "numZone4").Value = 225;
            Click(heat, "btnClose");

            ToolControlBase fans = Tool("FanSpeed");
            Get<CheckBox>(fans, "chkOverwrite").Checked = true;
            Get<NumericTextBox>(fans, "numLayer").Value = 2;
            Get<NumericTextBox>(fans, "numFan").Value = 3;
            Get<NumericTextBox>(fans, "numSpeed").Value = 128;
            Click(fans, "btnAddSetpoint");
            Click(fans, "btnClose");

            ToolControlBase bed = Tool("PrintBedHeat");
            Get<CheckBox>(bed, "chkOverwrite").Checked = true;
            Get<NumericTextBox>(bed, "numLayer").Value = 1;
            Get<NumericTextBox>(bed, "numTemp").Value = 60;
            Get<NumericTextBox>(bed, "numZone").Value = 5;
            Click(bed, "btnAddSetpoint");
            Get<NumericTextBox>(bed, "numZone").Value = 4;
            Click(bed, "btnAddSetpoint");
            Assert.Equal(new[] { 4 }, GlobalData.PrintBedZonesSetpointList.Select(p => p.Zone));
            Click(bed, "btnClose");

            ChooseProcess("ExtrudeL", "v50", "z5");
            string main = ExportToFile("prog1");
            Assert.Contains("SetpointHeatZone1:=210;", main);
            Assert.Contains("SetpointHeatZone4:=225;", main);
            Assert.Contains("nFanLayerSetPoints{15,3}:=[[2,3,128],[0,0,0],", main);
            Assert.Contains("nPrintBedLayerSetPoints{15,3}:=[[1,4,60],[0,0,0],", main);
        }

        [Fact]
        public void TargetsOrientationRotatesInRadiansAndAlignsTargetsToThePathInTheExport()
        {
            OpenTests.StartAndImportGcode();
            ToolControlBase rotate = Tool("Rotate");
            Get<NumericTextBox>(rotate, "numRX").Value = Math.PI;
            Get<RadioButton>(rotate, "rdbPathAligned").PerformClick();
            Click(rotate, "btnApply");
            Assert.True(ExternalAxisTools.AlignedTargetsData.Valid);

            ExportToFile("prog1");
            string targets = File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "prog1", "Mod_3DP_1.mod"));
            Assert.Contains("[[[0,0,0.3],[0,1,0,0],", targets);
            Assert.Contains("[[[10,10,0.3],[0,0.70710678,0.70710678,0],", targets);
        }
    }
}
