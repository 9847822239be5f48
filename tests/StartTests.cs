/*
 * Tests that the 3DP add-in command stays disabled and does nothing without a station and licence,
 * and that a full start builds the ribbon tab, window and process templates. The second test also
 * closes and restarts the add-in to check that the chosen process and speed come back. Each test
 * sets up its own start state, either by assigning `Project.ActiveProject` directly or through
 * `Host.Start`.
 */
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using RobotStudioHost;
using Xunit;

namespace RS_3DP.Tests
{
    public class StartTests
    {
        [Fact]
        public void LicenceGateKeepsTheAddinButtonDisabledAndRunsNothing()
        {
            // With no active project, the command query gives the station message rather than the
            // licence message.
            Project.ActiveProject = null;
            RS_3DP.AddinMain();
            Assert.Equal((false, "Requires a station"), UIEnvironment.QueryCommandUI("3DP"));

            // Once a station exists, the button is present but the query gives the licence message
            // instead.
            Project.ActiveProject = SampleStation.Build(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RS_3DP_Tests", "gate"));
            Assert.NotNull(UIEnvironment.RibbonTabs["AddIns"].Groups["PowerPacs"].Controls["3DP"]);
            Assert.Equal((false, "No valid license for 3D Printing PowerPac"), UIEnvironment.QueryCommandUI("3DP"));
            // A false execute result and the absent `rt3DP` tab together show that the gated
            // command built nothing.
            Assert.False(UIEnvironment.ExecuteCommand("3DP"));
            Assert.Null(UIEnvironment.RibbonTabs["rt3DP"]);
        }

        [Fact]
        public void StartBehindTheLicenceBuildsTabDocksWindowAndLoadsProcessTemplates()
        {
            // `Host.Start` goes past the licence gate and returns the station whose active task is
            // checked below.
            Station station = Host.Start();

            RibbonTab tab = UIEnvironment.RibbonTabs["rt3DP"];
            Assert.NotNull(tab);
            Assert.Contains("gcode", tab.Groups.Select(g => g.Id));
            Assert.NotNull(tab.Groups["gcode"].Controls["LoadFile"]);
            Assert.IsType<Main3DP>(RS_3DP.Window3DP.Control);
            Assert.Contains(RS_3DP.Window3DP, UIEnvironment.Windows);
            Assert.Contains("Dispense lean", station.ActiveTask.ProcessDefinitions.Select(d => d.Name));
            // Wrapping the loaded definition in `Data3DPinstructionTemplate` checks that it passes
            // `Valid3DPprocess`, not just that a definition with that name exists.
            Assert.True(new Data3DPinstructionTemplate(station.ActiveTask.ProcessDefinitions["Dispense lean"]).Valid3DPprocess());

            // the process saved at close is active again after the next start, and the Process window shows it
            OpenTests.Import(OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode));
            Host.PickProcess("Extrude");
            Host.Find<ComboBox>("cmbSpeedProcess").SelectedItem = "v200";
            Assert.True(Host.Press("Close"));
            // The restart uses the same `Host.Root`, so the second start reads what the close left
            // behind.
            station = Host.Start(Host.Root);
            Assert.Equal("Extrude", station.ActiveTask.ActiveProcessDefinition.Name);
            // A fresh G-code import comes before pressing `ProcessSettings`, as it did before the
            // close.
            OpenTests.Import(OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode));
            Assert.True(Host.Press("ProcessSettings"));
            Assert.Equal("Extrude", ((Data3DPinstructionTemplate)Host.Find<ComboBox>("cmbProcess").SelectedItem).PrintProcessTemplate.Name);
            Assert.Equal("v200", Host.Find<ComboBox>("cmbSpeedProcess").SelectedItem);
        }
    }
}
