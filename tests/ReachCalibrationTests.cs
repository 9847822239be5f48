using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using Xunit;

namespace RS_3DP.Tests
{
    public class ReachCalibrationTests
    {
        private static T Find<T>(string name) where T : Control
        {
            return (T)ToolControlManager.FindToolHost("ElementBrowser").ActiveTool.Controls.Find(name, true).Single();
        }

        /// <summary>Picks the process (instruction template) in the Process window.</summary>
        private static void PickProcess(string name)
        {
            Host.Press("ProcessSettings");
            ComboBox process = Find<ComboBox>("cmbProcess");
            process.SelectedItem = process.Items.Cast<Data3DPinstructionTemplate>().Single(t => t.PrintProcessTemplate.Name == name);
        }

        /// <summary>Presses Export, exports to file as program 'name' and answers Yes to every message box; closes the dialog if it stays open.</summary>
        private static void ExportToFile(string name)
        {
            bool clicked = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal is Export)
                {
                    if (clicked) { modal.Close(); return; }
                    clicked = true;
                    modal.Controls.Find("txtboxProgramFolder", true).Single().Text = name;
                    modal.BeginInvoke(new Action(((Button)modal.Controls.Find("btnExport", true).Single()).PerformClick));
                }
                else if (modal != null) modal.DialogResult = DialogResult.Yes;
            };
            timer.Start();
            try { Host.Press("Export"); }
            finally { timer.Stop(); timer.Dispose(); }
        }

        [Fact]
        public void CheckReachAnswersInAndOutOfReachAndLeavesTheStationAsItWas()
        {
            OpenTests.StartAndImportGcode();
            RsTask task = Host.Station.ActiveTask;
            RsMechanicalUnit positioner = Host.Controller.MechanicalUnits.First(u => u.Name == "STN_1");
            int declarations = task.DataDeclarations.Count;

            Assert.Contains("Reachability: Succeeded!\n\nAll points in the bounding box are in reach.", Host.Answering(() => Host.Press("Reachability")));
            Assert.Contains("Reachability: Succeeded!\n\nAll check points are in reach.", Host.Answering(() => Host.Press("ReachCheckPoints")));

            // the print's far corner at the gantry's x limit (wobj x + 10 mm = 1.5 m) is in reach, 10 mm further is not
            task.ActiveWorkObject.UserFrameMechanicalUnit = "STN_1";
            task.ActiveWorkObject.UserFrame.Matrix = new Matrix4(new Vector3(1.49, 0, 0.5));
            Assert.Contains("Reachability: Succeeded!\n\nAll check points are in reach.", Host.Answering(() => Host.Press("ReachCheckPoints")));
            task.ActiveWorkObject.UserFrame.Matrix = new Matrix4(new Vector3(1.5, 0, 0.5));
            Assert.Contains("Reachability: Failed!\n\nAll points are not in reach.", Host.Answering(() => Host.Press("Reachability")));

            Assert.Empty(task.Targets);
            Assert.Empty(task.PathProcedures);
            Assert.Equal(declarations, task.DataDeclarations.Count);
            Assert.Equal(MechanicalUnitActivationMode.Activated, positioner.ActivationMode);
            Assert.Equal(15, Main3DP.Filtered3DPdData.Count);
        }

        [Fact]
        public void CalibrationPointsMeasuredFileShiftPrintBelowCompensationHeightInPreviewAndExport()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("CalibPath"));
            Find<NumericTextBox>("numXstart").Value = -0.01;
            Find<NumericTextBox>("numXlength").Value = 0.03;
            Find<NumericTextBox>("numXcount").Value = 4;
            Find<NumericTextBox>("numYstart").Value = -0.01;
            Find<NumericTextBox>("numYlength").Value = 0.03;
            Find<NumericTextBox>("numYcount").Value = 4;
            Find<Button>("btnCreate").PerformClick();
            Assert.Equal(16, Main3DP.Filtered3DPdData.Count);
            PickProcess("CalibL");
            ExportToFile("grid");
            string calibFile = Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "grid", "Calib3DP", "CalibFile.3dp");
            List<string> nominal = File.ReadAllLines(calibFile).Where(l => l.StartsWith("Nom_")).ToList();
            Assert.Equal(16, nominal.Count);
            Assert.Equal("Nom_1 [-10,-10,0]", nominal[0]);
            Assert.Equal("Nom_16 [20,20,0]", nominal[15]);
            // the measurement: the bed is 0.5 mm higher than nominal
            File.AppendAllLines(calibFile, nominal.Select(l => l.Replace("Nom_", "Cal_").Replace(",0]", ",0.5]")));

            OpenTests.Import(OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode));
            PickProcess("Move");
            ((CheckBox)RS_3DP.Window3DP.Control.Controls.Find("chkFrames", true).Single()).Checked = true;
            CalibrationTools.CalibrationFilePath = Path.GetDirectoryName(calibFile);
            CalibrationTools.CalibrationFile = Path.GetFileName(calibFile);
            Assert.True(Host.Press("CalibPrint"));
            Assert.Equal("Max deviation: 0.50 mm", Find<Label>("lblMaxDev").Text);
            Find<CheckBox>("chkCalibrate").Checked = true;
            Find<NumericTextBox>("numFullComp").Value = 0.0005;
            Find<NumericTextBox>("numEndComp").Value = 0.0008;
            Find<Button>("btnApply").PerformClick();
            Assert.Equal(0.5008, Host.Station.TemporaryGraphics.Items.First(t => t.Kind == "Frame").Matrix.t.z, 6);

            ExportToFile("print");
            string module = File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "print", "Mod_3DP_1.mod"));
            Assert.Contains("[[[10,10,0.8],", module);      // layer 1 (0.3 mm): fully compensated
            Assert.Contains("[[[10,10,0.93333],", module);  // layer 2 (0.6 mm): two thirds of the way to the end height
            Assert.Contains("[[[10,10,0.9],", module);      // layer 3 (0.9 mm): above the end height, unchanged
        }

        [Fact]
        public void TiltedBedShiftsEachPointByTheBedUnderItAndAlignsTargetsToIt()
        {
            OpenTests.StartAndImportGcode();
            string file = Path.Combine(Host.Root, "Tilt.3dp");
            int k = 0;
            File.WriteAllLines(file, CalibrationTools.CalibPointsList(4, 0.03, 4, 0.03, -0.01, -0.01).SelectMany(p => new[]
            {
                FormattableString.Invariant($"Nom_{++k} [{p.X},{p.Y},0]"),
                FormattableString.Invariant($"Cal_{k} [{p.X},{p.Y},{0.01 * p.X + 0.02 * p.Y}]")
            }));
            CalibrationTools.CalibrationFilePath = Host.Root;
            CalibrationTools.CalibrationFile = "Tilt.3dp";

            Data3DP point = CalibrationTools.CalibratePoints(Main3DP.Filtered3DPdData, 0.0005, 0.0008, true, false)[2];

            Assert.Equal((10, 10), (point.X, point.Y));
            Assert.Equal(0.6, point.Z, 3);   // 0.3 mm above the bed at 0.3 mm
            Assert.Equal(0.02, point.RX, 4);
            Assert.Equal(-0.01, point.RY, 4);
        }
    }
}
