using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ProtoBuf;
using Xunit;

namespace RS_3DP.Tests
{
    public class OpenSettingsTuneTests
    {
        /// <summary>The points as "x,y,z,process" in turn.</summary>
        private static string Points(List<Data3DP> list)
        {
            // Invariant formatting writes '.' as the decimal mark and the shortest form of each
            // double, so Z 1.0 prints as "1" and 0.30 prints as "0.3".
            return string.Join(" ", list.Select(d => FormattableString.Invariant($"{d.X},{d.Y},{d.Z},{d.Process}")));
        }

        /// <summary>Whether a preview tube passes through the point (mm in wobj3DP, which sits at 1.2,0,0.5 m).</summary>
        private static bool Drawn(double x, double y, double z)
        {
            // Converts millimetres in the work object to metres in the station; for example,
            // 10,0,0.3 becomes 1.21, 0, 0.5003.
            var at = new Vector3(1.2 + x / 1000, y / 1000, 0.5 + z / 1000);
            // Every vertex of every temporary mesh is checked, and one within 0.001 m (1 mm)
            // counts, so the surface vertices of a tube drawn around the point are enough.
            return Host.Station.TemporaryGraphics.Items.Select(g => g.Content).OfType<MeshPart>().SelectMany(m => m.Bodies)
                .SelectMany(b => b.Faces).SelectMany(f => f.Vertices).Any(v => v.Distance(at) < 0.001);
        }

        [Fact]
        public void OpenPartialImportOfLayersTwoToThree()
        {
            Host.Start();
            LoadFile window = OpenTests.OpenImportWindow(Host.WriteGcode(), ImportTools.FileType.gcode);
            // Imports only from layer 2 on; layer 1 of the test part is dropped.
            Host.Find<CheckBox>("chkPartialImport").Checked = true;
            Host.Find<NumericUpDown>("numFromLayer").Value = 2;

            OpenTests.Import(window);

            // layer 2 goes down to one layer height (Z 0.6 -> 0.3), layer 3 with it
            Assert.Equal(10, Main3DP._3DPFileData.Count);
            Assert.Equal("0,0,0.3,1 10,0,0.3,0 10,10,0.3,0 0,10,0.3,0 0,0,0.3,2", Points(Main3DP._3DPFileData.GetRange(0, 5)));
            Assert.Equal(new[] { 2, 3 }, Main3DP._3DPFileData.Select(d => d.Layer).Distinct());
            Assert.Equal(0.6, Main3DP._3DPFileData.Last().Z, 6);
        }

        [Fact]
        public void OpenClsImportsGotoRecords()
        {
            Host.Start();
            string path = Path.Combine(Host.Root, "part.cls");
            // FEDRAT sets the speed (1200) for the GOTOs that follow, RAPID marks the next GOTO as
            // the start of a bead, the six-value GOTO also gives the tool axis 0,0,1, and "$"
            // carries a record onto the next line, so the last two lines are the single GOTO to
            // 0,0,1.0.
            File.WriteAllLines(path, new[] { "$$ test part", "FEDRAT/1200", "RAPID", "GOTO/0,0,0.5", "GOTO/10,0,0.5,0,0,1", "GOTO/10,10,0.5",
                "GOTO/0,10,0.5", "RAPID", "GOTO/0,10,1.0", "GOTO/0,0,$", "1.0" });

            OpenTests.Import(OpenTests.OpenImportWindow(path, ImportTools.FileType.cls));

            Assert.Contains("3DP - G-code file imported.", Host.Log);
            Assert.Equal("0,0,0.5,1 10,0,0.5,0 10,10,0.5,0 0,10,0.5,2 0,10,1,1 0,0,1,2", Points(Main3DP._3DPFileData));
            // The layer changes where Z rises from 0.5 to 1.0, which is at the second RAPID.
            Assert.Equal(new[] { 1, 1, 1, 1, 2, 2 }, Main3DP._3DPFileData.Select(d => d.Layer));
            // The first GOTO gives no axis; the asserted vector 0,0,1 and speed 1200 also hold for
            // the GOTOs after the six-value one, which give none.
            Assert.True(Main3DP._3DPFileData.Skip(1).All(d => d.OrientVector && d.RZ == 1 && d.Speed == 1200));
        }

        /// <summary>
        /// Minimal protobuf-net contracts used only to write an .ada3dp test file; the serialized
        /// bytes hold only field numbers and values, so only these numbers and types shape what the
        /// importer reads.
        /// </summary>
        [ProtoContract] public class AdaVector { [ProtoMember(1)] public double X; [ProtoMember(2)] public double Y; [ProtoMember(3)] public double Z; }
        [ProtoContract] public class AdaPoint { [ProtoMember(1)] public AdaVector Position; [ProtoMember(2)] public AdaVector Orientation; [ProtoMember(4)] public double Deposition; [ProtoMember(5)] public double Speed; }
        [ProtoContract] public class AdaSegment { [ProtoMember(1)] public bool processOn; [ProtoMember(2)] public List<AdaPoint> Points = new List<AdaPoint>(); }
        [ProtoContract] public class AdaLayer { [ProtoMember(1)] public List<AdaSegment> pathSegments = new List<AdaSegment>(); [ProtoMember(2)] public double layerHeight; }
        [ProtoContract] public class AdaToolPath { [ProtoMember(1)] public List<AdaLayer> Layers = new List<AdaLayer>(); }

        /// <summary>
        /// Each point gets orientation +Z, deposition 0.5 and speed 20, which are the values the
        /// last assertion of the ada3dp test checks on every imported point.
        /// </summary>
        private static AdaSegment Segment(bool processOn, double z, params (double X, double Y)[] points)
        {
            var segment = new AdaSegment { processOn = processOn };
            foreach (var (x, y) in points)
                segment.Points.Add(new AdaPoint { Position = new AdaVector { X = x, Y = y, Z = z }, Orientation = new AdaVector { Z = 1 }, Deposition = 0.5, Speed = 20 });
            return segment;
        }

        [Fact]
        public void OpenAda3dpImportsLayersAndProcessOfItsSegments()
        {
            Host.Start();
            var toolPath = new AdaToolPath();
            toolPath.Layers.Add(new AdaLayer { layerHeight = 0.4 });
            toolPath.Layers[0].pathSegments.Add(Segment(true, 0.4, (0, 0), (10, 0), (10, 10)));
            // This travel segment sits in layer 1 but at Z 0.8; its two points are imported with
            // process 0 and layer 1.
            toolPath.Layers[0].pathSegments.Add(Segment(false, 0.8, (10, 10), (0, 0)));
            toolPath.Layers.Add(new AdaLayer { layerHeight = 0.4 });
            toolPath.Layers[1].pathSegments.Add(Segment(true, 0.8, (0, 0), (10, 0), (10, 10)));
            string path = Path.Combine(Host.Root, "part.ada3dp");
            // Serializer.Serialize writes the object graph as protobuf to the file.
            using (FileStream file = File.Create(path)) Serializer.Serialize(file, toolPath);

            OpenTests.Import(OpenTests.OpenImportWindow(path, ImportTools.FileType.ada3dp));

            // the travel segment between the beads neither switches the process on nor off
            Assert.Equal("0,0,0.4,1 10,0,0.4,0 10,10,0.4,2 10,10,0.8,0 0,0,0.8,0 0,0,0.8,1 10,0,0.8,0 10,10,0.8,2", Points(Main3DP._3DPFileData));
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 2, 2, 2 }, Main3DP._3DPFileData.Select(d => d.Layer));
            Assert.True(Main3DP._3DPFileData.All(d => d.LayerHeight == 0.4 && d.OrientVector && d.RZ == 1 && d.Speed == 20 && d.ExtrusionLength == 0.5));
        }

        [Fact]
        public void OpenOtherFileTypeDoesNothing()
        {
            Host.Start();
            string path = Path.Combine(Host.Root, "part.txt");
            // The file holds valid G-code, so only its .txt extension sets it apart.
            File.Copy(Host.WriteGcode(), path);
            List<Data3DP> data = Main3DP._3DPFileData;
            int count = data.Count;

            Host.Modal(() => Host.Press("LoadFile"), Host.FileDialog(path));

            Assert.Null(Host.Tool);
            // Assert.Same checks the list object itself was not replaced, not just its contents.
            Assert.Same(data, Main3DP._3DPFileData);
            Assert.Equal(count, data.Count);
        }

        private static string Setting(XElement settings, string name)
        {
            // Single throws when the named Setting is missing or appears twice, so a changed file
            // layout fails here.
            return settings.Elements("Setting").Single(e => (string)e.Attribute("Name") == name).Element("Value").Value;
        }

        [Fact]
        public void SaveSettingsThenLoadBringsSavedValuesBack()
        {
            OpenTests.StartAndImportGcode();
            Host.PickProcess("Extrude");
            Host.Find<ComboBox>("cmbSpeedProcess").SelectedItem = "v100";
            Main3DP.PathTuneSettings.DistanceFilterMinDist = 0.002;
            string path = Path.Combine(Host.Root, "saved.3dpxml");

            // The values set before the save differ from those set before the load, so the load
            // has to bring the saved ones back to pass.
            Host.Modal(() => Host.Press("SaveSettings"), Host.FileDialog(path));
            Assert.Equal("v100", Setting(XElement.Load(path), "ProcessSpeed"));
            Assert.Equal(0.002, double.Parse(Setting(XElement.Load(path), "Distance")));
            Host.PickProcess("Dispense lean");
            Host.Find<ComboBox>("cmbSpeedProcess").SelectedItem = "v500";
            Main3DP.PathTuneSettings.DistanceFilterMinDist = 0.004;
            Host.Modal(() => Host.Press("LoadSettings"), Host.FileDialog(path));

            Assert.Equal("Extrude", Host.Station.ActiveTask.ActiveProcessDefinition.Name);
            Host.Press("ProcessSettings");   // the Process window shows the loaded process, speed kept
            Assert.Equal("v100", ProcessSettings.DataProcess.ProcessSpeed);
            Assert.Equal(0.002, Main3DP.PathTuneSettings.DistanceFilterMinDist);
            Assert.Contains("3DP - settings loaded.", Host.Log);

            // loaded while the station has no active task: the settings that need none still come back
            Main3DP.PathTuneSettings.DistanceFilterMinDist = 0.004;
            // With no active task the process definition cannot be set, so only
            // DistanceFilterMinDist is checked after this load.
            Host.Station.ActiveTask = null;
            Host.Modal(() => Host.Press("LoadSettings"), Host.FileDialog(path));
            Assert.Equal(0.002, Main3DP.PathTuneSettings.DistanceFilterMinDist);
        }

        [Fact]
        public void LoadSettingsFileWithBadValuesSaysHowMany()
        {
            OpenTests.StartAndImportGcode();
            string path = Path.Combine(Host.Root, "bad.3dpxml");
            // Builds the settings XML in memory from the current state; the test then removes
            // ViaSpeed and writes text into the numbers Radius and Distance.
            XElement settings = ReadWriteXML.WriteProcessDataXML("bad", false);
            settings.Elements("Setting").Where(e => (string)e.Attribute("Name") == "ViaSpeed").Remove();
            settings.Elements("Setting").Single(e => (string)e.Attribute("Name") == "Radius").Element("Value").Value = "wide";
            settings.Elements("Setting").Single(e => (string)e.Attribute("Name") == "Distance").Element("Value").Value = "far";
            settings.Save(path);

            Host.Modal(() => Host.Press("LoadSettings"), Host.FileDialog(path));

            // a missing key takes its default ("NA", 0, false); only values that do not read are counted
            Assert.Contains("2 settings was missing or of wrong format.", Host.Log);
            // Any value that fails to read stops the success message from being logged.
            Assert.DoesNotContain("3DP - settings loaded.", Host.Log);
            Assert.Equal("NA", ProcessSettings.DataProcess.ViaSpeed);
        }

        /// <summary>Starts, imports the test G-code and opens Path Tune with the default tune.</summary>
        private static void StartAndOpenPathTune()
        {
            OpenTests.StartAndImportGcode();
            // Press returns false for a disabled button, so this also asserts that Filter is
            // enabled once a file is imported.
            Assert.True(Host.Press("Filter"));
        }

        [Fact]
        public void PathTuneDistanceFilterTunesPointsAndPreviewFollows()
        {
            StartAndOpenPathTune();
            // The default tune keeps all 15 imported points, so the layer 1 via point 10,0 is
            // drawn.
            Assert.Equal(15, Main3DP.Filtered3DPData.Count);
            Assert.True(Drawn(10, 0, 0.3));

            // The box is in metres: 0.012 is 12 mm. In each layer 10,0 is 10 mm from 0,0 and goes,
            // 10,10 is about 14.1 mm from 0,0 and stays, 0,10 is 10 mm from 10,10 and goes,
            // leaving three points per layer.
            Host.Find<NumericTextBox>("numDistance").Value = 0.012;

            // via points closer than 12 mm to the last kept one go; process on/off points stay
            Assert.Equal("0,0,0.3,1 10,10,0.3,0 0,0,0.3,2 0,0,0.6,1 10,10,0.6,0 0,0,0.6,2 0,0,0.9,1 10,10,0.9,0 0,0,0.9,2", Points(Main3DP.Filtered3DPData));
            Assert.False(Drawn(10, 0, 0.3));
            Assert.True(Drawn(10, 10, 0.3));
            // The point count is shown in the main 3DP window, not in the Path Tune window.
            Assert.Contains("Points: 9", RS_3DP.Window3DP.Control.Controls.Find("lblPoints", true).Single().Text);
            // Tuning works on Filtered3DPData only; the imported list keeps its 15 points.
            Assert.Equal(15, Main3DP._3DPFileData.Count);

            Host.Find<CheckBox>("chkDistFilter").Checked = false;
            Assert.Equal(15, Main3DP.Filtered3DPData.Count);
            Assert.True(Drawn(10, 0, 0.3));
        }

        [Fact]
        public void PathTuneProcessOffOnDisplacementAndWipeFilters()
        {
            StartAndOpenPathTune();
            string lastLayer() => Points(Main3DP.Filtered3DPData.Where(d => d.Z == 0.9).ToList());

            Host.Find<CheckBox>("chkIgnoreProcessOffOn").Checked = true;
            // With on/off ignored, the whole print has one process-on point (1) and one
            // process-off point (2).
            Assert.Equal(new[] { 1, 2 }, Main3DP.Filtered3DPData.Where(d => d.Process > 0).Select(d => d.Process));
            Host.Find<CheckBox>("chkIgnoreProcessOffOn").Checked = false;

            // Both pre-distances are 2 mm: the on point moves 2 mm back along the first edge to
            // -2,0, the off point moves 2 mm earlier along the last edge 0,10 to 0,0, to 0,2, and
            // a process 0 point at 0,0 then reaches the programmed end.
            Host.Find<NumericTextBox>("numProcessOnPreDist").Value = 0.002;
            Host.Find<NumericTextBox>("numProcessOffPreDist").Value = 0.002;
            Host.Find<CheckBox>("chkProcessDispl").Checked = true;
            Assert.Equal("-2,0,0.9,1 0,0,0.9,0 10,0,0.9,0 10,10,0.9,0 0,10,0.9,0 0,2,0.9,2 0,0,0.9,0", lastLayer());
            // Without the move to the programmed point, the trailing 0,0 point is dropped.
            Host.Find<CheckBox>("chkMoveToProgPoint").Checked = false;
            Assert.Equal("-2,0,0.9,1 0,0,0.9,0 10,0,0.9,0 10,10,0.9,0 0,10,0.9,0 0,2,0.9,2", lastLayer());
            Host.Find<CheckBox>("chkProcessDispl").Checked = false;

            // The wipe adds a process 3 point 5 mm from the off point: by default back along the
            // last edge to 0,5, forward along the first edge to 5,0, once per layer (three in
            // all), or with the last-layer option only on layer 3.
            Host.Find<CheckBox>("chkOverlap").Checked = true;
            Assert.Equal("0,0,0.9,1 10,0,0.9,0 10,10,0.9,0 0,10,0.9,0 0,0,0.9,2 0,5,0.9,3", lastLayer());
            Host.Find<RadioButton>("rdbFwdOverlap").Checked = true;
            Assert.Equal("0,0,0.9,1 10,0,0.9,0 10,10,0.9,0 0,10,0.9,0 0,0,0.9,2 5,0,0.9,3", lastLayer());
            Assert.Equal(3, Main3DP.Filtered3DPData.Count(d => d.Process == 3));
            Host.Find<RadioButton>("rdbLastOverlap").Checked = true;
            Assert.Equal(1, Main3DP.Filtered3DPData.Count(d => d.Process == 3));

            Host.Find<NumericTextBox>("numApproach").Value = 0.02;
            // The typed value reaches PathTuneSettings unchanged, in metres.
            Assert.Equal(0.02, Main3DP.PathTuneSettings.ApproachOffset);
            Assert.Equal(16, Main3DP.Filtered3DPData.Count);
        }

        [Fact]
        public void PathTuneLinearFilterRemovesAlignedViaPointsOnly()
        {
            Host.Start();
            Main3DP.PathTuneSettings.Clear();
            string path = Path.Combine(Host.Root, "line.gcode");
            // One G0 start, four G1 moves, a second G0 travel and one G1 give 7 points; Z comes
            // only from the first line and stays 0.3.
            File.WriteAllLines(path, new[] { "G1 F1200", "G0 X0 Y0 Z0.3", "G1 X5 Y0 E1", "G1 X10 Y0 E2", "G1 X10 Y10 E3", "G1 X20 Y10 E4",
                "G0 X30 Y10", "G1 X30 Y20 E5" });
            OpenTests.Import(OpenTests.OpenImportWindow(path, ImportTools.FileType.gcode));
            Host.Press("Filter");
            Assert.Equal(7, Main3DP.Filtered3DPData.Count);

            Host.Find<CheckBox>("chkLinearFilter").Checked = true;

            // 5,0 lies on the line 0,0-10,0 and goes; 20,10 lies on 10,10-30,10 but switches the process off and stays
            Assert.Equal("0,0,0.3,1 10,0,0.3,0 10,10,0.3,0 20,10,0.3,2 30,10,0.3,1 30,20,0.3,2", Points(Main3DP.Filtered3DPData));
        }
    }
}
