/*
 * Checks how the add-in's external-axis, extruder and nozzle tools change the exported targets.
 * Each test sets values in a tool window, exports to a named Print Program and reads the numbers
 * back out of the written RAPID modules with a regular expression. Positions come out in
 * millimetres relative to the work object, so expected values are written as formulas over each
 * target's own coordinates. For example, a track value of 200 + x follows from the 1200 mm work
 * object origin and a -1 m offset. Jogging a unit and pressing Current Position supplies fixed
 * values, while short G-code files written to Host.Root give paths that can be traced by hand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using Xunit;

namespace RS_3DP.Tests
{
    public class ExternalAxesTests
    {
        /// <summary>Imports the test G-code (or the given one) and picks the process.</summary>
        private static void StartImportAndPick(string process, string gcode = null)
        {
            Host.Start();
            // Without text, the shared test G-code from Host.WriteGcode is imported; with text,
            // the G-code is imported from the axes.gcode file.
            OpenTests.Import(OpenTests.OpenImportWindow(gcode == null ? Host.WriteGcode() : Gcode(gcode), ImportTools.FileType.gcode));
            Host.PickProcess(process);
        }

        /// <summary>Exports to file under the name; returns the text of the exported modules.</summary>
        private static string Export(string name)
        {
            Host.Modal(() => Host.Press("Export"), Host.ExportDialog(name));
            // All .mod files in the folder are joined with newlines, so targets from every module
            // are read in GetFiles order. If an export left no folder, GetFiles throws and fails
            // the test here.
            return string.Join("\n", Directory.GetFiles(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_EXPORT", name), "*.mod").Select(File.ReadAllText));
        }

        /// <summary>The targets in exported modules: position (mm), external axes, then the numbers up to the fan data (motion mode, speed, process, layer, extruder).</summary>
        private static List<double[][]> Targets(string modules)
        {
            // The pattern keeps the position and the fourth bracket group (the external axes) and
            // skips the two groups between them. It then takes the text up to the next opening
            // bracket. For example, "[[[10,0,0.3],[1,0,0,0],[..],[500,30,0,0,0,0]],0,20,1,1,36,["
            // gives x y z, six axes, then 0 20 1 1 36.
            return Regex.Matches(modules, @"\[\[\[([^\]]*)\],\[[^\]]*\],\[[^\]]*\],\[([^\]]*)\]\],([^\[]*),\[").Cast<Match>()
                .Select(m => new[] { Numbers(m.Groups[1].Value), Numbers(m.Groups[2].Value), Numbers(m.Groups[3].Value) }).ToList();
        }

        /// <summary>
        /// Numbers are read in the invariant culture to match RAPID's dot decimals. Empty text
        /// makes double.Parse throw, so a target row with no trailing numbers fails the test.
        /// </summary>
        private static double[] Numbers(string text) => text.Split(',').Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();

        private static string Gcode(string text)
        {
            // Creating Host.Root first lets a test write its G-code before anything else has made
            // the folder; every call overwrites the same axes.gcode.
            Directory.CreateDirectory(Host.Root);
            string path = Path.Combine(Host.Root, "axes.gcode");
            File.WriteAllText(path, text);
            return path;
        }

        private static void Jog(string unit, double value)
        {
            // The one-element array sets the only joint of the named unit's mechanism; Single
            // throws if no unit, or more than one, has that name.
            Host.Controller.MechanicalUnits.Cast<RsMechanicalUnit>().Single(m => m.Name == unit).Mechanism.SetJointValues(new[] { value }, true);
        }

        /// <summary>In the Coordinated Axes window: picks the joint and the calculation type, sets the values and applies.</summary>
        private static void Coordinate(int joint, string type, params (string box, double value)[] values)
        {
            // The joint is picked first so that the radio button and the value boxes apply to it.
            // Index 0 is paired with the track and index 1 with the positioner in these tests.
            Host.Find<ComboBox>("cmbExtAxJoints").SelectedIndex = joint;
            Host.Find<RadioButton>(type).Checked = true;
            foreach (var (box, value) in values) Host.Find<NumericTextBox>(box).Value = value;
            Host.Find<Button>("btnApply").PerformClick();
        }

        [Fact]
        public void CoordinatedAxesFixedFromCurrentPositionSurviveSaveAndLoadIntoTheExport()
        {
            StartImportAndPick("Dispense lean");
            Host.Press("ExtAxTools");
            Host.Find<ComboBox>("cmbExtAxJoints").SelectedIndex = 1;
            // The positioner is jogged to π/6 rad, which the export shows as 30 degrees; the 0.5 m
            // track jog shows as 500 mm.
            Jog("STN_1", Math.PI / 6);
            Host.Find<Button>("btnCurrentPos").PerformClick();
            Coordinate(1, "rdbFixed");
            Host.Find<ComboBox>("cmbExtAxJoints").SelectedIndex = 0;
            Jog("TRACK_1", 0.5);
            Host.Find<Button>("btnCurrentPos").PerformClick();
            Coordinate(0, "rdbFixed");
            string settings = Path.Combine(Host.Root, "coordinated.3dpxml");
            Host.Modal(() => Host.Press("SaveSettings"), Host.FileDialog(settings));
            // This offset of 0.1, applied after saving, is undone by loading the saved file, so
            // the export must carry the saved fixed values.
            Coordinate(0, "rdbFixed", ("numExtAxOffset", 0.1));

            Host.Modal(() => Host.Press("LoadSettings"), Host.FileDialog(settings));

            List<double[][]> targets = Targets(Export("coordinated"));
            Assert.NotEmpty(targets);
            // Rounding to six places lets tiny floating-point differences pass, while the values
            // must otherwise match exactly.
            Assert.All(targets, t => Assert.Equal(new double[] { 500, 30, 0, 0, 0, 0 }, t[1].Select(v => Math.Round(v, 6))));

            // a partial import of layers 3 to 2 takes no points: the positioner's rotational joint still shows
            LoadFile window = OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode);
            ((CheckBox)window.Controls.Find("chkPartialImport", true).Single()).Checked = true;
            ((NumericUpDown)window.Controls.Find("numFromLayer", true).Single()).Value = 3;
            ((NumericUpDown)window.Controls.Find("numToLayer", true).Single()).Value = 2;
            // Layer 3 to layer 2 is an empty range, so this import leaves no points.
            OpenTests.Import(window);
            Host.Press("ExtAxTools");
            Host.Find<ComboBox>("cmbExtAxJoints").SelectedIndex = 1;
            // rdbOffset_2 is the option used for the dynamic track offset in the next test; here
            // it is disabled for the positioner.
            Assert.False(Host.Find<RadioButton>("rdbOffset_2").Enabled);

            // the applied settings stay when the station's track and positioner go: the window still opens
            foreach (RsMechanicalUnit unit in Host.Controller.MechanicalUnits.Where(m => m.Name == "TRACK_1" || m.Name == "STN_1").ToList())
                Host.Controller.MechanicalUnits.Remove(unit);
            // Press returns whether a tool window opened. With both units removed, an
            // ExtAxCoordinated window still opens, but its joint list is disabled.
            Assert.True(Host.Press("ExtAxTools"));
            Assert.IsType<ExtAxCoordinated>(Host.Tool);
            Assert.False(Host.Find<ComboBox>("cmbExtAxJoints").Enabled);
        }

        [Fact]
        public void TrackConstantAndDynamicOffsetsFollowTheTargets()
        {
            StartImportAndPick("Dispense lean");
            Host.Press("ExtAxTools");
            // With a constant offset of -1 m and no minimum movement, the track is the 1200 mm
            // work object origin minus 1000 mm plus the target x, which gives 200 + x.
            Coordinate(0, "rdbOffset", ("numExtAxOffset", -1.0), ("numMinMovement", 0));
            Assert.All(Targets(Export("constant")), t => Assert.Equal(200 + t[0][0], t[1][0], 6));

            Host.Press("ExtAxTools");
            // The dynamic offset also subtracts 10 mm of track per mm of y; a target at x 10, y 10
            // must get 200 + 10 - 100 = 110.
            Coordinate(0, "rdbOffset_2", ("numExtAxOffset", -1.0), ("numMinMovement", 0), ("numExAxOffsetMin", -1.1), ("numStartInterpolate", 0.002), ("numEndInterpolate", 0.008));
            Assert.All(Targets(Export("dynamic")), t => Assert.Equal(200 + t[0][0] - 10 * t[0][1], t[1][0], 6));

            // Min Movement 40 mm: the track holds, then ramps over the path travelled since; the first ramp as the same one later
            OpenTests.Import(OpenTests.OpenImportWindow(Gcode("G21\nG90\nM82\nG0 X100 Y0 Z0.3 F6000\nG1 X100 Y10 E0.5 F1200\nG1 X100 Y30 E1.5\nG1 X150 Y30 E2.0\nG1 X150 Y40 E2.5\nG1 X150 Y60 E3.5\nG1 X200 Y60 E4.0"), ImportTools.FileType.gcode));
            Host.Press("ExtAxTools");
            // The points run at x 100, 100, 100, 150, 150, 150, 200, so a plain offset would give
            // 300, 300, 300, 350, 350, 350, 400. With a 40 mm minimum, the values instead climb by
            // +5, +10, +35 from 300, and repeat the same steps from 350.
            Coordinate(0, "rdbOffset", ("numExtAxOffset", -1.0), ("numMinMovement", 0.04));
            Assert.Equal(new double[] { 300, 305, 315, 350, 355, 365, 400 }, Targets(Export("minimum")).Take(7).Select(t => t[1][0]));
        }

        [Fact]
        public void PositionerConstantOffsetTurnsTheTargetsToTheAngle()
        {
            StartImportAndPick("Dispense lean");
            Host.Station.ActiveTask.ActiveWorkObject.UserFrameMechanicalUnit = "STN_1";
            Host.Station.ActiveTask.ActiveWorkObject.UserFrameProgrammed = false;
            Host.Press("ExtAxTools");
            // π/18 rad is 10 degrees. Each target must sit at 10 minus its polar angle, checked to
            // one decimal; a target at (0, 10) gets 10 - 90 = -80.
            Coordinate(1, "rdbOffset", ("numExtAxOffsetRot", Math.PI / 18), ("numMinRotation", 0));
            string modules = Export("positioner");
            Assert.All(Targets(modules), t => Assert.Equal(10 - Math.Atan2(t[0][1], t[0][0]) * 180 / Math.PI, t[1][1], 1));

            // the same targets when the positioner's mechanism name is shorter than six characters
            Host.Controller.MechanicalUnits.Cast<RsMechanicalUnit>().Single(m => m.Name == "STN_1").Mechanism.Name = "STN";
            // Only target lines are compared, so headers and names that carry the program name may
            // differ between the positioner and short exports.
            IEnumerable<string> Lines(string text) => text.Split('\n').Where(l => l.Contains("[[["));
            Assert.Equal(Lines(modules), Lines(Export("short")));
        }

        [Fact]
        public void ExtruderAxisRatioAndCalculatedDynamicFactorGiveTheExtruderPositions()
        {
            StartImportAndPick("Extrude");
            Host.Press("ExtruderTools");
            // Apply is refused with one message box while Rotation Ratio is zero.
            Assert.Equal(new[] { "Rotation Ratio can not be zero." }, Host.Modal(() => Host.Find<Button>("btnApply").PerformClick()));
            Host.Find<NumericTextBox>("numRotationRatio").Value = 10;
            Host.Find<Button>("btnApply").PerformClick();
            // With ratio 10, each target whose process number is 1 holds extruder value 0, and
            // every other target holds 36.
            Assert.All(Targets(Export("fixed")), t => Assert.Equal(t[2][2] == 1 ? 0 : 36, t[2][4]));

            Host.Press("ExtruderTools");
            Host.Find<NumericTextBox>("numRotationRatio").Value = 20;
            Host.Find<RadioButton>("rdbDynamic").Checked = true;
            Host.Find<Button>("btnCalculateFactor").PerformClick();
            // Calculate Factor gives 144 from ratio 20. Apply then runs with ratio 10 in dynamic
            // mode, and the values become 72, twice the fixed result.
            Assert.Equal(144, Host.Find<NumericTextBox>("numDynamicFactor").Value, 6);
            Host.Find<NumericTextBox>("numRotationRatio").Value = 10;
            Host.Find<Button>("btnApply").PerformClick();
            Assert.All(Targets(Export("dynamic")), t => Assert.Equal(t[2][2] == 1 ? 0 : 72, t[2][4]));

            // backward 8 rev/m over the last 4 mm before process off: a point is added 4 mm before it, only that part runs backward
            Host.Press("ExtruderTools");
            Host.Find<RadioButton>("rdbFixed").Checked = true;
            Host.Find<NumericTextBox>("numRotationRatioBWD").Value = 8;
            Host.Find<NumericTextBox>("numDistRotOff").Value = 0.004;
            Host.Find<Button>("btnApply").PerformClick();
            // Forward values stay at 36 until the added point. The backward stretch then brings
            // 21.6 and -11.52.
            Assert.Equal(new[] { 0, 36, 36, 36, 21.6, -11.52 }, Targets(Export("rewind")).Take(6).Select(t => t[2][4]));

            // a straight 6 mm bead of three moves is shorter than 8 mm: none of it runs backward
            OpenTests.Import(OpenTests.OpenImportWindow(Gcode("G21\nG90\nM82\nG0 X0 Y0 Z0.3 F6000\nG1 X2 Y0 E0.1 F1200\nG1 X4 Y0 E0.2\nG1 X6 Y0 E0.3"), ImportTools.FileType.gcode));
            Host.Press("ExtruderTools");
            // 8 mm is longer than the whole 6 mm bead; the expected values show no negative entry
            // among the first four targets.
            Host.Find<NumericTextBox>("numDistRotOff").Value = 0.008;
            Host.Find<Button>("btnApply").PerformClick();
            Assert.Equal(new[] { 0, 7.2, 7.2, 7.2 }, Targets(Export("short")).Take(4).Select(t => t[2][4]));
        }

        [Fact]
        public void AlignedNozzleFollowsThePathDirectionPlusTheAngle()
        {
            StartImportAndPick("Dispense lean");
            Host.Press("AlignedNozzle");
            Host.Find<CheckBox>("chkActive").Checked = true;
            Host.Find<RadioButton>("rdbAligned").Checked = true;
            Host.Find<NumericTextBox>("numAngle").Value = Math.PI / 18;
            Host.Find<Button>("btnApply").PerformClick();
            List<double[][]> targets = Targets(Export("nozzle"));
            // For each target with process number 0, the nozzle value plus 10 plus the heading
            // from the previous target (in degrees) must be a multiple of 360. A heading of 90
            // degrees therefore needs -100 or 260.
            for (int i = 1; i < targets.Count; i++)
                if (targets[i][2][2] == 0)
                    Assert.Equal(0, Math.IEEERemainder(targets[i][1][2] + 10 + Math.Atan2(targets[i][0][1] - targets[i - 1][0][1], targets[i][0][0] - targets[i - 1][0][0]) * 180 / Math.PI, 360), 6);

            // a fixed angle, then the nozzle axis unticked: the next export is back at 0
            Host.Press("AlignedNozzle");
            Host.Find<RadioButton>("rdbFixed").Checked = true;
            Host.Find<NumericTextBox>("numAngle").Value = Math.PI / 6;
            Host.Find<Button>("btnApply").PerformClick();
            // A fixed π/6 rad shows as 30 degrees on the third external axis at every target.
            Assert.All(Targets(Export("fixed")), t => Assert.Equal(30, t[1][2], 6));
            Host.Press("AlignedNozzle");
            Host.Find<CheckBox>("chkActive").Checked = false;
            Host.Find<Button>("btnApply").PerformClick();
            // Unticking Active sets the axis back to exactly 0, not to the last fixed 30.
            Assert.All(Targets(Export("off")), t => Assert.Equal(0, t[1][2]));
        }

        [Fact]
        public void ExternalAxisFromGcodeLandsOnTheChosenJoint()
        {
            StartImportAndPick("Dispense lean", "G21\nG90\nM82\nG0 X0 Y0 Z0.3 A0 F6000\nG1 X10 Y0 E0.5 A10 F1200\nG1 X10 Y10 E1.0 A30\nG1 X0 Y10 E1.5 A20\nG1 X0 Y0 E2.0 A0");
            Host.Press("ExtAxGcode");
            Host.Find<ComboBox>("cmbExtAxJoints").SelectedIndex = 1;
            Host.Find<NumericTextBox>("numGcodeExtAx").Value = 0;
            Host.Find<Button>("btnApply").PerformClick();
            List<double[][]> targets = Targets(Export("gcode"));
            // 30, the largest A value in this G-code, must appear, so the axis was not left at
            // zero.
            Assert.Contains(targets, t => t[1][1] == 30);
            // In this G-code, A equals X + 2Y at every point (X10 Y10 gives A30), so the assertion
            // shows each A value lands unchanged on the second external axis.
            Assert.All(targets, t => Assert.Equal(t[0][0] + 2 * t[0][1], t[1][1]));
        }
    }
}
