/*
 * Checks the reach tests and the calibration of a print to a measured bed. The reach tests answer
 * through message boxes, which Host.Modal collects, and the test then checks that the task's
 * targets, procedures and data declarations, the positioner's activation and the tuned points are
 * as they were. The calibration tests build a 4×4 grid of calibration points, export it to get a
 * file of nominal points, add measured points to that file, and then check how the imported print
 * is shifted in the preview, the export and CalibrationTools.CalibratePoints.
 */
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
        [Fact]
        public void CheckReachAnswersInAndOutOfReachAndLeavesTheStationAsItWas()
        {
            OpenTests.StartAndImportGcode();
            RsTask task = Host.Station.ActiveTask;
            RsMechanicalUnit positioner = Host.Controller.MechanicalUnits.First(u => u.Name == "STN_1");
            // Taken before any reach test, so the count can show afterwards that no data
            // declarations were left in the task.
            int declarations = task.DataDeclarations.Count;

            Assert.Contains("Succeeded!\n\nAll points in the bounding box are in reach.", Host.Modal(() => Host.Press("Reachability")));
            Assert.Contains("Succeeded!\n\nAll check points are in reach.", Host.Modal(() => Host.Press("ReachCheckPoints")));

            // the print's far corner at the gantry's x limit (wobj x + 10 mm = 1.5 m) is in reach, 10 mm further is not
            task.ActiveWorkObject.UserFrameMechanicalUnit = "STN_1";
            task.ActiveWorkObject.UserFrame.Matrix = new Matrix4(new Vector3(1.49, 0, 0.5));
            Assert.Contains("Succeeded!\n\nAll check points are in reach.", Host.Modal(() => Host.Press("ReachCheckPoints")));
            task.ActiveWorkObject.UserFrame.Matrix = new Matrix4(new Vector3(1.5, 0, 0.5));
            Assert.Contains("Failed!\n\nAll points are not in reach.", Host.Modal(() => Host.Press("Reachability")));

            Assert.Empty(task.Targets);
            Assert.Empty(task.PathProcedures);
            Assert.Equal(declarations, task.DataDeclarations.Count);
            Assert.Equal(MechanicalUnitActivationMode.Activated, positioner.ActivationMode);
            Assert.Equal(15, Main3DP.Filtered3DPData.Count);

            // refused without an active process definition; the preview follows Path Tune again afterwards
            RsProcessDefinition process = task.ActiveProcessDefinition;
            task.ActiveProcessDefinition = null;
            Assert.Contains("Reachability check failed!\n\nMake sure a valid Motion Template is selected in the active Instruction Template.",
                Host.Modal(() => Host.Press("Reachability")));
            task.ActiveProcessDefinition = process;
            List<TemporaryGraphic> preview = Host.Station.TemporaryGraphics.Items.ToList();
            Assert.True(Host.Press("Filter"));
            Host.Find<NumericTextBox>("numDistance").Value = 0.012;
            // The preview list taken before changing the filter differs afterwards, so the preview
            // was redrawn from Path Tune.
            Assert.NotEqual(preview, Host.Station.TemporaryGraphics.Items);
        }

        [Fact]
        public void CalibrationPointsMeasuredFileShiftPrintBelowCompensationHeightInPreviewAndExport()
        {
            OpenTests.StartAndImportGcode();
            Assert.True(Host.Press("CalibPath"));
            // In metres: start -10 mm, length 30 mm, 4 points per axis, so the grid lines are at
            // -10, 0, 10 and 20 mm and there are 16 points, which replace the tuned print points.
            Host.Find<NumericTextBox>("numXstart").Value = -0.01;
            Host.Find<NumericTextBox>("numXlength").Value = 0.03;
            Host.Find<NumericTextBox>("numXcount").Value = 4;
            Host.Find<NumericTextBox>("numYstart").Value = -0.01;
            Host.Find<NumericTextBox>("numYlength").Value = 0.03;
            Host.Find<NumericTextBox>("numYcount").Value = 4;
            Host.Find<Button>("btnCreate").PerformClick();
            Assert.Equal(16, Main3DP.Filtered3DPData.Count);
            Host.PickProcess("Calibrate");
            Host.Export("grid");
            string calibFile = Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "grid", "Calib3DP", "CalibFile.3dp");
            List<string> nominal = File.ReadAllLines(calibFile).Where(l => l.StartsWith("Nom_")).ToList();
            Assert.Equal(16, nominal.Count);
            Assert.Equal("Nom_1 [-10,-10,0]", nominal[0]);
            Assert.Equal("Nom_16 [20,20,0]", nominal[15]);
            // the measurement: the bed is 0.5 mm higher than nominal
            File.AppendAllLines(calibFile, nominal.Select(l => l.Replace("Nom_", "Cal_").Replace(",0]", ",0.5]")));

            OpenTests.Import(OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode));
            Host.PickProcess("Move");
            // "Calibrate" ticked with no file chosen yet: the export keeps the print as it is
            Assert.True(Host.Press("CalibPrint"));
            Host.Find<CheckBox>("chkCalibrate").Checked = true;
            Host.Export("nofile");
            // 10,10 stays at 0.3 in layer 1, so no shift was applied.
            Assert.Contains("[[[10,10,0.3],", File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", "nofile", "Mod_3DP_1.mod")));
            ((CheckBox)RS_3DP.Window3DP.Control.Controls.Find("chkFrames", true).Single()).Checked = true;
            CalibrationTools.CalibrationFilePath = Path.GetDirectoryName(calibFile);
            CalibrationTools.CalibrationFile = Path.GetFileName(calibFile);
            Assert.True(Host.Press("CalibPrint"));
            Assert.Equal("Max deviation: 0.50 mm", Host.Find<Label>("lblMaxDev").Text);
            Host.Find<CheckBox>("chkCalibrate").Checked = true;
            // Full compensation up to 0.5 mm of print height, fading out to none at 0.8 mm.
            Host.Find<NumericTextBox>("numFullComp").Value = 0.0005;
            Host.Find<NumericTextBox>("numEndComp").Value = 0.0008;
            Host.Find<Button>("btnApply").PerformClick();
            Assert.Equal(0.5008, Host.Station.TemporaryGraphics.Items.First(t => t.Kind == "Frame").Matrix.t.z, 6);

            // For layer 2: 0.6 + 0.5 × (0.8 − 0.6) / (0.8 − 0.5) = 0.6 + 0.33333 = 0.93333 mm.
            Host.Export("print");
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
            // Same grid as the calibration window makes; the measured bed height is 0.01·X +
            // 0.02·Y in mm, so at 10,10 it is 0.1 + 0.2 = 0.3 mm.
            File.WriteAllLines(file, CalibrationTools.CalibPointsList(4, 0.03, 4, 0.03, -0.01, -0.01).SelectMany(p => new[]
            {
                FormattableString.Invariant($"Nom_{++k} [{p.X},{p.Y},0]"),
                FormattableString.Invariant($"Cal_{k} [{p.X},{p.Y},{0.01 * p.X + 0.02 * p.Y}]")
            }));
            CalibrationTools.CalibrationFilePath = Host.Root;
            CalibrationTools.CalibrationFile = "Tilt.3dp";

            // Index 2 is the 10,10 corner of layer 1 at Z 0.3, below the 0.5 mm full-compensation
            // height, so it takes the whole bed shift.
            Data3DP point = CalibrationTools.CalibratePoints(Main3DP.Filtered3DPData, 0.0005, 0.0008, true, false)[2];

            Assert.Equal((10, 10), (point.X, point.Y));
            Assert.Equal(0.6, point.Z, 3);   // 0.3 mm above the bed at 0.3 mm
            // Small tilts in radians match the slopes: the 0.02 slope along Y gives RX 0.02, and
            // the 0.01 slope along X gives RY -0.01.
            Assert.Equal(0.02, point.RX, 4);
            Assert.Equal(-0.01, point.RY, 4);
        }
    }
}
