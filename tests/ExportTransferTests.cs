using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
    public class ExportTransferTests
    {
        /// <summary>Starts, imports the test G-code and picks the PrintL process in the Process window.</summary>
        private static void StartImportAndPickPrintL()
        {
            OpenTests.StartAndImportGcode();
            Host.Press("ProcessSettings");
            ComboBox process = Find<ComboBox>("cmbProcess");
            process.SelectedItem = process.Items.Cast<Data3DPinstructionTemplate>().Single(t => t.PrintProcessTemplate.Name == "PrintL");
        }

        /// <summary>Runs the action and handles each new modal form it opens with the next step in turn; returns the message box texts.</summary>
        private static List<string> Modal(Action action, params Action<Form>[] steps)
        {
            var texts = new List<string>();
            var handled = new HashSet<Form>();
            var queue = new Queue<Action<Form>>(steps);
            int ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal == null) return;
                if (++ticks > 200) modal.Close();
                if (!handled.Add(modal)) return;
                if (modal.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(modal) is string text) texts.Add(text);
                (queue.Count > 0 ? queue.Dequeue() : f => f.DialogResult = DialogResult.OK)(modal);
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        private static Action<Form> Answer(DialogResult result) { return f => f.DialogResult = result; }

        /// <summary>Fills the Export dialog (name, to file or station, load) and clicks its Export.</summary>
        private static Action<Form> ExportDialog(string name, bool toFile, bool load)
        {
            return f =>
            {
                f.Controls.Find("txtboxProgramFolder", true).Single().Text = name;
                ((RadioButton)f.Controls.Find(toFile ? "rdbToFile" : "rdbToStation", true).Single()).Checked = true;
                ((CheckBox)f.Controls.Find("chkLoadAuto", true).Single()).Checked = load;
                f.BeginInvoke((Action)((Button)f.Controls.Find("btnExport", true).Single()).PerformClick);
            };
        }

        /// <summary>Types the path into the file dialog's name box and presses Save/Open.</summary>
        private static Action<Form> FileDialog(string path)
        {
            return f =>
            {
                Control[] controls = Descend(f).ToArray();
                controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                f.BeginInvoke((Action)controls.OfType<Button>().Single(c => c.Text == "Save" || c.Text == "Open").PerformClick);
            };
        }

        private static IEnumerable<Control> Descend(Control c) { foreach (Control k in c.Controls) { yield return k; foreach (var d in Descend(k)) yield return d; } }

        private static ToolControlBase Tool => ToolControlManager.FindToolHost("ElementBrowser").ActiveTool;

        private static T Find<T>(string name) where T : Control { return (T)Tool.Controls.Find(name, true).Single(); }

        private static RobotStudio.Services.RobApi.RobControllerConnection Connection(string name)
        {
            return ABB.Robotics.RobotStudio.Controllers.ControllerManager.ControllerReferences.Single(r => r.ToString() == name).RobControllerConnection;
        }

        private static string ExportFolder(string controller) { return Path.Combine(Host.Root, controller, "HOME", "3DP_EXPORT"); }

        /// <summary>Exports the test G-code as Print Program "prog1" into Controller1, module loaded.</summary>
        private static void StartAndExportProg1()
        {
            StartImportAndPickPrintL();
            Modal(() => Host.Press("Export"), ExportDialog("prog1", true, true), Answer(DialogResult.Yes));
        }

        [Fact]
        public void ExportToFileWritesPrintProgramModulesExportsListAndLoadsThemIntoT_ROB1()
        {
            StartImportAndPickPrintL();
            List<string> texts = Modal(() => Host.Press("Export"), ExportDialog("prog1", true, true), Answer(DialogResult.Yes));

            Assert.Equal(new[] { "External axis values not defined for all axes.\n\nContinue anyway?" }, texts);
            Assert.Contains("3DP - Export of file \"part.gcode\" has finished.", Host.Log);
            Assert.DoesNotContain("Load Module Failed", Host.Log);
            string folder = Path.Combine(ExportFolder("Controller1"), "prog1");
            string[] rows = File.ReadAllLines(Path.Combine(folder, "Mod_3DP_1.mod")).Where(l => l.TrimStart(' ', ',').StartsWith("[[[")).ToArray();
            Assert.Equal(1000, rows.Length);
            Assert.StartsWith(" [[[0,0,0.3],[1,0,0,0],", rows[0]);
            Assert.StartsWith(" ,[[[10,0,0.3],[1,0,0,0],", rows[1]);
            Assert.StartsWith(" ,[[[0,10,0.6],[1,0,0,0],", rows[8]);
            Assert.StartsWith(" ,[[[0,0,0.9],[1,0,0,0],", rows[14]);
            string main = File.ReadAllText(Path.Combine(folder, "_T_ROB_load_me.mod"));
            Assert.Contains("nTotalTargets:= 15;", main);
            Assert.Contains("stFolderName:= \"prog1\";", main);
            Assert.Contains("\"prog1\",", File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_RAPID", "T_ROB1_EXPORTS_LIST_3DP.mod")));
            Assert.Equal(new[] { "T_ROB1_3DP", "T_ROB1_EXPORTS_LIST_3DP" }, Connection("Controller1").Rapid.LoadedModules["T_ROB1"].Keys.OrderBy(k => k));
        }

        [Fact]
        public void ExportToStationCreatesPathWithTargetsAndMoveInstructions()
        {
            StartImportAndPickPrintL();
            Modal(() => Host.Press("Export"), ExportDialog("", false, false), Answer(DialogResult.Yes));

            RsTask task = Host.Station.ActiveTask;
            RsPathProcedure path = task.PathProcedures.Single(p => p.Name == "Path_3DP_1");
            Assert.Equal(15, path.Instructions.Count);
            Assert.Equal(Enumerable.Range(1, 15).Select(i => "p3DP_" + i), path.Instructions.Cast<RsMoveInstruction>().Select(m => m.ToPointName));
            RsTarget second = task.Targets.Single(t => t.Name == "p3DP_2");
            Assert.Equal(1.21, second.GlobalMatrix.t.x, 6);
            Assert.Equal(0.5003, second.GlobalMatrix.t.z, 6);
            Assert.Contains("3DP - 15 targets created.", Host.Log);
        }

        [Fact]
        public void ExportRefusesAnInvalidProgramName()
        {
            StartImportAndPickPrintL();
            Action<Form> okThenCancel = f =>
            {
                f.DialogResult = DialogResult.OK;
                Form export = Application.OpenForms.OfType<Export>().Single();
                export.BeginInvoke((Action)((Button)export.Controls.Find("btnCancel", true).Single()).PerformClick);
            };
            List<string> texts = Modal(() => Host.Press("Export"), ExportDialog("a/b", true, true), Answer(DialogResult.Yes), okThenCancel);

            Assert.Equal("Print Program name not valid.", texts.Last());
            Assert.Empty(Directory.GetDirectories(ExportFolder("Controller1")));
            Assert.DoesNotContain("has finished", Host.Log);
        }

        [Fact]
        public void TransferCopiesProgramToController2LoadsModuleAndKeepsTheTick()
        {
            StartAndExportProg1();
            Host.Press("Transfer");
            Assert.Equal("Controller2", Find<ComboBox>("cmbControllers").Text);
            Find<CheckBox>("chkLoadAuto").Checked = true;
            Find<Button>("btnTransfer").PerformClick();

            Assert.True(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "Mod_3DP_1.mod")));
            Assert.Contains("T_ROB1_3DP", Connection("Controller2").Rapid.LoadedModules["T_ROB1"].Keys);
            Assert.Contains("3DP - Print Program \"prog1\" transferred to controller \"Controller2\" successfully.", Host.Log);
            Find<Button>("btnClose").PerformClick();
            FileTransferTools.LoadTransferedModule = false;
            Host.Press("Transfer");
            Assert.True(Find<CheckBox>("chkLoadAuto").Checked);
        }

        [Fact]
        public void PackZipsProgramWithMarkerAndDeletesItWhenAsked()
        {
            StartAndExportProg1();
            Host.Press("pack");
            string file = Path.Combine(Host.Root, "packed.prg3dp");
            List<string> texts = Modal(() => Find<Button>("btnBackup").PerformClick(), FileDialog(file), Answer(DialogResult.Yes));

            Assert.Equal(new[] { "Delete the packed Print Program in the controller?" }, texts);
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                Assert.Equal(new[] { "Mod_3DP_1.mod", "_T_ROB_load_me.mod", "prog1.3dp" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal("prog1", new StreamReader(zip.GetEntry("prog1.3dp").Open()).ReadLine());
            }
            Assert.False(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog1")));
            Assert.False(Directory.Exists(Path.Combine(Host.Root, "packed")));
        }

        /// <summary>Presses unpack, picks the controller and the file, sets the load tick and presses Unpack; returns the message box texts.</summary>
        private static List<string> Unpack(string controller, string file, bool load, params Action<Form>[] answers)
        {
            Host.Press("unpack");
            Find<ComboBox>("cmbControllers").SelectedItem = controller;
            Modal(() => Find<Button>("btnSelectBackup").PerformClick(), FileDialog(file));
            Find<CheckBox>("chkLoadAuto").Checked = load;
            return Modal(() => Find<Button>("btnRestore").PerformClick(), answers);
        }

        [Fact]
        public void UnpackRestoresProgramAsksBeforeOverwriteAndLoadsModule()
        {
            StartAndExportProg1();
            Host.Press("pack");
            string file = Path.Combine(Host.Root, "packed.prg3dp");
            Modal(() => Find<Button>("btnBackup").PerformClick(), FileDialog(file), Answer(DialogResult.No));

            Assert.Empty(Unpack("Controller2", file, true));
            Assert.True(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "_T_ROB_load_me.mod")));
            Assert.False(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "prog1.3dp")));
            Assert.Contains("T_ROB1_3DP", Connection("Controller2").Rapid.LoadedModules["T_ROB1"].Keys);
            Assert.Contains("3DP - Print Program \"prog1\" restored to controller \"Controller2\" successfully.", Host.Log);

            Assert.Equal(new[] { "Print Program \"prog1\" exists in target controller.\n\nOverwrite?" }, Unpack("Controller2", file, false, Answer(DialogResult.No)));
            Assert.Contains("3DP - Print Program \"prog1\" restore failed.", Host.Log);
            Assert.False(Directory.Exists(Path.Combine(Host.Root, "packed")));
        }

        [Fact]
        public void UnpackKeepsTheSavedLoadTickOverANewSession()
        {
            OpenTests.StartAndImportGcode();
            Host.Press("unpack");
            Find<CheckBox>("chkLoadAuto").Checked = true;
            Find<Button>("btnClose").PerformClick();
            FileTransferTools.LoadUnpackedModule = false;   // as a new session starts
            Host.Press("unpack");
            Assert.True(Find<CheckBox>("chkLoadAuto").Checked);
            Find<Button>("btnClose").PerformClick();
            Host.Press("unpack");
            Assert.True(Find<CheckBox>("chkLoadAuto").Checked);
        }

        [Fact]
        public void DeleteRemovesProgramButRefusesTheActiveOne()
        {
            StartAndExportProg1();
            Modal(() => Host.Press("Export"), ExportDialog("prog2", true, true), Answer(DialogResult.Yes));
            Connection("Controller1").RobData.Values["RAPID/T_ROB1/T_ROB_1_COMMON_3DP/stFolderName"] = "\"prog2\"";   // main3DP of prog2 has run
            Host.Press("Delete");
            ComboBox folders = Find<ComboBox>("cmbFolders");
            Assert.Equal(new[] { "prog1", "prog2" }, folders.Items.Cast<string>().OrderBy(n => n));

            folders.SelectedItem = "prog2";
            Assert.Equal(new[] { "Print Program \"prog2\" is active in the system, can not be deleted." }, Modal(() => Find<Button>("btnDelete").PerformClick()));
            Assert.True(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog2")));
            Assert.Contains("3DP - Print Program \"prog2\" delete failed.", Host.Log);

            folders.SelectedItem = "prog1";
            Find<Button>("btnDelete").PerformClick();
            Assert.False(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog1")));
            Assert.Contains("3DP - Print Program \"prog1\" deleted.", Host.Log);
            Assert.Equal(new[] { "prog2" }, folders.Items.Cast<string>());
        }
    }
}
