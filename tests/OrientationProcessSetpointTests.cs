/*
 * Checks that settings made in the Process, Extruder Heat, Fan Speed, Print Bed Heat and Rotate
 * windows reach the task and the files the Export button writes. Each test imports the test
 * G-code, sets controls by name through Host.Find, closes or applies with Click, then exports with
 * Host.Export and searches the main module or the targets module for the expected RAPID text.
 */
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
        /// <summary>
        /// PerformClick runs the button's Click handlers as a user click would.
        /// </summary>
        private static void Click(string name) { Host.Find<Button>(name).PerformClick(); }

        /// <summary>Process window: chooses the process definition, the process speed and zone.</summary>
        private static void ChooseProcess(string definition, string speed, string zone)
        {
            Host.PickProcess(definition);
            Host.Find<ComboBox>("cmbSpeedProcess").SelectedItem = speed;
            Host.Find<ComboBox>("cmbZoneProcess").SelectedItem = zone;
        }

        [Fact]
        public void ProcessWindowSetsActiveProcessSpeedAndZoneThatReachTheExportedMainModule()
        {
            OpenTests.StartAndImportGcode();
            ChooseProcess("Extrude", "v50", "z5");
            Host.Find<ComboBox>("cmbSpeedVia").SelectedItem = "v500";

            RsTask task = Host.Station.ActiveTask;
            Assert.Equal("Extrude", task.ActiveProcessDefinition.Name);
            RsInstructionTemplate extrude = task.ActiveProcessDefinition.ActiveProcessTemplate.InstructionTemplates.Single(i => i.Name == "ExtrudeL");
            // The first argument of the instruction is skipped; the next two are the chosen speed
            // and zone.
            Assert.Equal(new[] { "v50", "z5" }, extrude.InstructionArguments.Skip(1).Select(a => a.Value));

            string main = Host.Export("prog1");
            Assert.Contains("v3DPprocess:= v50;", main);
            Assert.Contains("z3DPprocess:= z5;", main);
            Assert.Contains("v3DPvia:= v500;", main);
            Assert.Contains("nProcess:=4;", main);

            // a task without 3DP process definitions: the window opens with an empty process list and the rest set up
            foreach (RsProcessDefinition definition in task.ProcessDefinitions.ToList()) task.ProcessDefinitions.Remove(definition);
            Assert.True(Host.Press("ProcessSettings"));
            Assert.Empty(Host.Find<ComboBox>("cmbProcess").Items);
            Assert.Equal("fine", Host.Find<ComboBox>("cmbProcessZoneOnOff").SelectedItem);
        }

        [Fact]
        public void ExtruderHeatSettingsReachTheExportedMainModule()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("ExtruderHeat"));
            Host.Find<CheckBox>("chkOverwrite").Checked = true;
            Host.Find<NumericTextBox>("numZone1").Value = 210;
            Host.Find<NumericTextBox>("numZone4").Value = 225;
            // Closing the window is the step before the export here; the heat values are checked
            // only in the exported module.
            Click("btnClose");

            ChooseProcess("Extrude", "v50", "z5");
            string main = Host.Export("prog1");
            Assert.Contains("SetpointHeatZone1:=210;", main);
            Assert.Contains("SetpointHeatZone4:=225;", main);
        }

        [Fact]
        public void FanLayerSetpointsReachTheExportedMainModule()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("FanSpeed"));
            Host.Find<CheckBox>("chkOverwrite").Checked = true;
            Host.Find<NumericTextBox>("numLayer").Value = 2;
            Host.Find<NumericTextBox>("numFan").Value = 3;
            Host.Find<NumericTextBox>("numSpeed").Value = 128;
            Click("btnAddSetpoint");
            Click("btnClose");

            // Fan setpoints are exported as 15 rows of [layer, fan, speed]; the added setpoint is
            // the first row and unused rows stay [0,0,0].
            Assert.Contains("nFanLayerSetPoints{15,3}:=[[2,3,128],[0,0,0],", Host.Export("prog1"));
        }

        [Fact]
        public void PrintBedSetpointsReachTheExportedMainModuleAndAZoneBeyondTheControllerIsRefused()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("PrintBedHeat"));
            Host.Find<CheckBox>("chkOverwrite").Checked = true;
            Host.Find<NumericTextBox>("numLayer").Value = 1;
            Host.Find<NumericTextBox>("numTemp").Value = 60;
            // Zone 5 is refused and zone 4 is accepted, so the setpoint list holds only zone 4.
            Host.Find<NumericTextBox>("numZone").Value = 5;
            Click("btnAddSetpoint");
            Host.Find<NumericTextBox>("numZone").Value = 4;
            Click("btnAddSetpoint");
            Assert.Equal(new[] { 4 }, GlobalData.PrintBedZonesSetpointList.Select(p => p.Zone));
            Click("btnClose");

            Assert.Contains("nPrintBedLayerSetPoints{15,3}:=[[1,4,60],[0,0,0],", Host.Export("prog1"));
        }

        [Fact]
        public void TargetsOrientationRotatesInRadiansAndAlignsTargetsToThePathInTheExport()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("Rotate"));
            // The value is read as radians: π turns the targets half a turn about X, written as
            // the quaternion [0,1,0,0] at the first point.
            Host.Find<NumericTextBox>("numRX").Value = Math.PI;
            Host.Find<RadioButton>("rdbPathAligned").PerformClick();
            Click("btnApply");
            Assert.True(ExternalAxisTools.AlignedTargetsData.Valid);

            Host.Export("prog1");
            string targets = File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "prog1", "Mod_3DP_1.mod"));
            Assert.Contains("[[[0,0,0.3],[0,1,0,0],", targets);
            // At 10,10 the quaternion adds a quarter turn about Z to the half turn about X, so the
            // target follows the path's direction there.
            Assert.Contains("[[[10,10,0.3],[0,0.70710678,0.70710678,0],", targets);
        }
    }
}
