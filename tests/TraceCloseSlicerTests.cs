/*
 * Tests the process trace tube, the full-speed simulation toggle, help and about, closing the
 * add-in, and the slicer tab. `RunDoing` hooks the static simulator's state events so that a test
 * can press buttons while the simulation is running. Most tests start from
 * `OpenTests.StartAndImportGcode` or `Host.Start` and then check ribbon tabs, windows, the static
 * data lists and station graphics through `Host`.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using Xunit;

namespace RS_3DP.Tests
{
    public class TraceCloseSlicerTests
    {
        /// <summary>Runs the simulation and does the action once while it runs.</summary>
        private static void RunDoing(Action whileRunning)
        {
            // The handler fires on every state change, so the `Running` check keeps the action off
            // the stop transition.
            EventHandler handler = (s, e) => { if (Simulator.State == SimulationState.Running) whileRunning(); };
            Simulator.StateChanged += handler;
            // The `finally` unsubscribes even when `Run` or the action throws, because `Simulator`
            // is static and a leftover handler would fire during later runs.
            try { Simulator.Run(); }
            finally { Simulator.StateChanged -= handler; }
        }

        [Fact]
        public void ProcessTraceDrawsTubeAlongTheExportedStationPath()
        {
            OpenTests.StartAndImportGcode();
            // An empty name with `toFile: false` exports into the station, which the log confirms
            // with the 15 targets.
            Host.Modal(() => Host.Press("Export"), Host.ExportDialog("", toFile: false));
            Assert.Contains("3DP - 15 targets created.", Host.Log);
            Assert.True(Host.Press("TubeTrace"));
            Assert.IsType<ProcessTrace>(Host.Tool);

            // Running the simulation with the trace tool active is what creates the `Tube_3DP`
            // group.
            Simulator.Run();

            var trace = (GraphicComponentGroup)Host.Station.GraphicComponents.Single(g => g.Name == "Tube_3DP");
            List<Vector3> vertices = trace.GraphicComponents.Cast<Part>()
                .SelectMany(p => p.Mesh[DetailLevels.Medium].Bodies[0].Faces[0].Vertices).ToList();
            // the 10 mm square of the 3 layers (Z 0.3..0.9 mm) on wobj3DP at (1.2, 0, 0.5) m, tube diameter 2 mm
            Assert.Equal(1.199, vertices.Min(v => v.x), 4);
            Assert.Equal(1.211, vertices.Max(v => v.x), 4);
            // Each side adds the 1 mm tube radius, for example 1.2 - 0.001 = 1.199 and 1.2 + 0.010
            // + 0.001 = 1.211 in x, and likewise -0.001 and 0.011 in y, compared to 4 decimals.
            Assert.Equal(-0.001, vertices.Min(v => v.y), 4);
            Assert.Equal(0.011, vertices.Max(v => v.y), 4);
            // The z bounds are checked as written: 0.5003 minus 0.002 below, and 0.5009 with no
            // margin above.
            Assert.Equal(0.5003 - 0.002, vertices.Min(v => v.z), 4);
            Assert.Equal(0.5009, vertices.Max(v => v.z), 4);
        }

        [Fact]
        public void SpeedButtonSetsFullSpeedWhileRunningAndCompletionResetsIt()
        {
            Host.Start();
            // Pressing the button while the simulation is stopped returns false.
            Assert.False(Host.Press("SimFullSpeed"));
            bool fullSpeed = false;
            string helpText = null;
            // The values are captured inside the callback, because once `Run` returns, completion
            // has already reset full speed and the help text.
            RunDoing(() =>
            {
                Assert.True(Host.Press("SimFullSpeed"));
                fullSpeed = Simulator.FullSpeed;
                helpText = RS_3DP.SimFullSpeedBtn.HelpText;
            });
            Assert.True(fullSpeed);
            Assert.Equal("Change to Normal Simulation Speed.", helpText);
            Assert.False(Simulator.FullSpeed);
            Assert.Equal("Change to Maximum Simulation Speed.", RS_3DP.SimFullSpeedBtn.HelpText);
        }

        [Fact]
        public void HelpLogsWhenThePageCannotBeOpenedAndAboutShowsVersion()
        {
            Host.Start();
            // the pages ship, but Mono's Process.Start does not hand a document to the desktop: the job logs that
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(RS_3DP).Assembly.Location), "Documentation", "ApplicationManual", "ApplicationManual.html")));
            Assert.True(Host.Press("helpDoc"));
            Assert.True(Host.Press("helpReleaseNotes"));
            // Both help buttons write the same log line, so exactly two matches are expected.
            Assert.Equal(2, Host.Log.Split('\n').Count(l => l == "Documentation not found."));
            // `Host.Modal` returns the texts of the dialog the press opens, here only the version
            // line.
            List<string> texts = Host.Modal(() => Host.Press("About"));
            Assert.Equal(new[] { "Version: 1.0.0.0" }, texts);
        }

        [Fact]
        public void CloseIsRefusedWhileRunningThenRemovesTabWindowDataAndGraphics()
        {
            OpenTests.StartAndImportGcode();
            List<string> texts = null;
            // A close pressed during the run opens a refusal dialog, and the tab must survive it.
            RunDoing(() => texts = Host.Modal(() => Host.Press("Close")));
            Assert.Equal(new[] { "Stop Simulation before close the 3DP Add-In." }, texts);
            Assert.NotNull(UIEnvironment.RibbonTabs["rt3DP"]);

            Assert.True(Host.Press("Close"));

            Assert.Null(UIEnvironment.RibbonTabs["rt3DP"]);
            Assert.False(RS_3DP.Window3DP.Visible);
            // The static file data and filtered data lists are emptied along with the tab, the
            // window and the temporary graphics.
            Assert.Empty(Main3DP._3DPFileData);
            Assert.Empty(Main3DP.Filtered3DPData);
            Assert.Empty(Host.Station.TemporaryGraphics.Items);
        }

        [Fact]
        public void SlicerTabClearsDataAndItsCloseReturnsToThe3DPTab()
        {
            OpenTests.StartAndImportGcode();
            // Opening the slicer tab clears the imported data and graphics, hides the 3DP window
            // and makes the slicer tab active.
            RS_3DPslicer.AddRibbonTabSlice();
            Assert.Empty(Main3DP._3DPFileData);
            Assert.Empty(Host.Station.TemporaryGraphics.Items);
            Assert.False(RS_3DP.Window3DP.Visible);
            Assert.Same(UIEnvironment.RibbonTabs["rt3DPslice"], UIEnvironment.ActiveRibbonTab);

            // `CloseSlicer` removes the slicer tab and makes the 3DP tab active again.
            Assert.True(Host.Press("CloseSlicer"));

            Assert.Null(UIEnvironment.RibbonTabs["rt3DPslice"]);
            Assert.Same(UIEnvironment.RibbonTabs["rt3DP"], UIEnvironment.ActiveRibbonTab);
        }
    }
}
