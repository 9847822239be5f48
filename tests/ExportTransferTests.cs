/*
 * Drives the add-in's Export, Transfer, pack, unpack and Delete windows through the Host helpers
 * on the sample station, and checks the files, loaded RAPID modules, message box texts and log
 * lines they leave behind. Most tests first import the test G-code and pick the "Dispense lean"
 * process, then export Print Program prog1 into Controller1's HOME/3DP_EXPORT folder, because
 * transfer, pack and delete all work on an exported folder. Message boxes are answered by the
 * handlers passed to Host.Modal. The texts it returns are compared whole, so any extra or reworded
 * box fails a test.
 */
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
            Host.PickProcess("Dispense lean");
        }

        private static RobotStudio.Services.RobApi.RobControllerConnection Connection(string name)
        {
            // Single throws unless exactly one reference's ToString text equals the name, so a
            // missing or duplicated controller fails the calling test right here.
            return ABB.Robotics.RobotStudio.Controllers.ControllerManager.ControllerReferences.Single(r => r.ToString() == name).RobControllerConnection;
        }

        /// <summary>
        /// Follows the layout the sample station creates, with HOME/3DP_EXPORT and HOME/3DP_RAPID
        /// under each controller's folder in the root.
        /// </summary>
        private static string ExportFolder(string controller) { return Path.Combine(Host.Root, controller, "HOME", "3DP_EXPORT"); }

        /// <summary>Exports the test G-code as Print Program "prog1" into Controller1, module loaded.</summary>
        private static void StartAndExportProg1()
        {
            StartImportAndPickPrintL();
            // The Yes handler answers the external-axis warning seen in the first export test, so
            // the export goes ahead without coordinated axes set.
            Host.Modal(() => Host.Press("Export"), Host.ExportDialog("prog1", true, true), Host.Answer(DialogResult.Yes));
        }

        [Fact]
        public void ExportToFileWritesPrintProgramModulesExportsListAndLoadsThemIntoT_ROB1()
        {
            StartImportAndPickPrintL();
            // A second window, shown before the modal Export window, lets the test check
            // afterwards that the rest of the application was not left disabled.
            var hostWindow = new Form();
            hostWindow.Show();
            List<string> texts = Host.Modal(() => Host.Press("Export"), Host.ExportDialog("prog1", true, true), Host.Answer(DialogResult.Yes));

            Assert.True(hostWindow.Enabled);   // the modal Export window gave the other windows back
            hostWindow.Close();
            // The external-axis warning is the only message box; no Load Module or overwrite
            // question comes up for a fresh prog1.
            Assert.Equal(new[] { "External axis values not defined for all axes.\n\nContinue anyway?" }, texts);
            Assert.Contains("3DP - Export of file \"part.gcode\" has finished.", Host.Log);
            Assert.DoesNotContain("Load Module Failed", Host.Log);
            string folder = Path.Combine(ExportFolder("Controller1"), "prog1");
            // Target rows are the lines that start with three brackets once leading spaces and
            // commas are trimmed; the first row starts with one space, each later one with a
            // comma.
            string[] rows = File.ReadAllLines(Path.Combine(folder, "Mod_3DP_1.mod")).Where(l => l.TrimStart(' ', ',').StartsWith("[[[")).ToArray();
            // The file holds 1000 such rows while the main module reports nTotalTargets 15, so the
            // data array in Mod_3DP_1 has more rows than there are targets.
            Assert.Equal(1000, rows.Length);
            Assert.StartsWith(" [[[0,0,0.3],[1,0,0,0],", rows[0]);
            Assert.StartsWith(" ,[[[10,0,0.3],[1,0,0,0],", rows[1]);
            // Rows 0, 1, 8 and 14 show the test part's layers 0.3 mm apart: z goes from 0.3 to 0.6
            // to 0.9 as the row index passes into the second and third layer.
            Assert.StartsWith(" ,[[[0,10,0.6],[1,0,0,0],", rows[8]);
            Assert.StartsWith(" ,[[[0,0,0.9],[1,0,0,0],", rows[14]);
            string main = File.ReadAllText(Path.Combine(folder, "_T_ROB_load_me.mod"));
            Assert.Contains("nTotalTargets:= 15;", main);
            Assert.Contains("stFolderName:= \"prog1\";", main);
            // The exports list module is written into HOME/3DP_RAPID, beside the export folder,
            // and must name prog1 as a quoted entry followed by a comma.
            Assert.Contains("\"prog1\",", File.ReadAllText(Path.Combine(Host.Root, "Controller1", "HOME", "3DP_RAPID", "T_ROB1_EXPORTS_LIST_3DP.mod")));
            // OrderBy makes the check independent of load order; T_ROB1 must hold exactly these
            // two modules, and no others.
            Assert.Equal(new[] { "T_ROB1_3DP", "T_ROB1_EXPORTS_LIST_3DP" }, Connection("Controller1").Rapid.LoadedModules["T_ROB1"].Keys.OrderBy(k => k));
        }

        [Fact]
        public void ExportToStationCreatesPathWithTargetsAndMoveInstructions()
        {
            StartImportAndPickPrintL();
            // With an empty name and both flags false, the export goes into the station rather
            // than to a file, so the results are read from the active task.
            Host.Modal(() => Host.Press("Export"), Host.ExportDialog("", false, false), Host.Answer(DialogResult.Yes));

            RsTask task = Host.Station.ActiveTask;
            RsPathProcedure path = task.PathProcedures.Single(p => p.Name == "Path_3DP_1");
            // There is one move instruction per target: 15 instructions pointing at p3DP_1 to
            // p3DP_15, in import order.
            Assert.Equal(15, path.Instructions.Count);
            Assert.Equal(Enumerable.Range(1, 15).Select(i => "p3DP_" + i), path.Instructions.Cast<RsMoveInstruction>().Select(m => m.ToPointName));
            RsTarget second = task.Targets.Single(t => t.Name == "p3DP_2");
            // The work object wobj3DP has its frame at x 1.2 m, z 0.5 m. The second point, at 10
            // mm x and 0.3 mm z, therefore lands at 1.21 and 0.5003 in station coordinates.
            Assert.Equal(1.21, second.GlobalMatrix.t.x, 6);
            Assert.Equal(0.5003, second.GlobalMatrix.t.z, 6);
            Assert.Contains("3DP - 15 targets created.", Host.Log);

            // a longer suffix (set once the Export window, which sets its own, is open) is kept whole in the target names
            string suffix = new string('S', 20);
            // Target names are 'p' plus the suffix plus the index, and the path is 'Path_' plus
            // the suffix plus '_1', so all 20 S characters must appear untruncated in both.
            Host.Modal(() => Host.Press("Export"), f => { Main3DP.Suffix3DP = suffix; Host.ExportDialog("", false, false)(f); }, Host.Answer(DialogResult.Yes));
            Assert.Equal(Enumerable.Range(1, 15).Select(i => "p" + suffix + "_" + i),
                task.PathProcedures.Single(p => p.Name == "Path_" + suffix + "_1").Instructions.Cast<RsMoveInstruction>().Select(m => m.ToPointName));
        }

        [Fact]
        public void ExportRefusesAnInvalidProgramName()
        {
            StartImportAndPickPrintL();
            Action<Form> okThenCancel = f =>
            {
                f.DialogResult = DialogResult.OK;
                Form export = Application.OpenForms.OfType<Export>().Single();
                // OK closes the invalid-name message box. The Cancel click is queued with
                // BeginInvoke so that it runs once the Export window's message loop resumes, which
                // closes that window.
                export.BeginInvoke((Action)((Button)export.Controls.Find("btnCancel", true).Single()).PerformClick);
            };
            List<string> texts = Host.Modal(() => Host.Press("Export"), Host.ExportDialog("a/b", true, true), Host.Answer(DialogResult.Yes), okThenCancel);

            Assert.Equal("Print Program name not valid.", texts.Last());
            // No folder under Controller1's export folder means the refused name created nothing,
            // not even a partial "a" folder.
            Assert.Empty(Directory.GetDirectories(ExportFolder("Controller1")));
            Assert.DoesNotContain("has finished", Host.Log);
        }

        [Fact]
        public void TransferCopiesProgramToController2LoadsModuleAndKeepsTheTick()
        {
            StartAndExportProg1();
            Host.Press("Transfer");
            // The combo starts on Controller2, the one controller besides Controller1 in the
            // sample station.
            Assert.Equal("Controller2", Host.Find<ComboBox>("cmbControllers").Text);
            Host.Find<CheckBox>("chkLoadAuto").Checked = true;
            Host.Find<Button>("btnTransfer").PerformClick();

            // The file must be copied under the same program folder name on the target controller,
            // and its module must then be loaded into Controller2's T_ROB1.
            Assert.True(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "Mod_3DP_1.mod")));
            Assert.Contains("T_ROB1_3DP", Connection("Controller2").Rapid.LoadedModules["T_ROB1"].Keys);
            Assert.Contains("3DP - Print Program \"prog1\" transferred to controller \"Controller2\" successfully.", Host.Log);
            Host.Find<Button>("btnClose").PerformClick();
            // Clearing the static load flag imitates a fresh session. The reopened window still
            // ticks Load, so the choice is kept somewhere other than this field.
            FileTransferTools.LoadTransferedModule = false;
            Host.Press("Transfer");
            Assert.True(Host.Find<CheckBox>("chkLoadAuto").Checked);
        }

        [Fact]
        public void PackZipsProgramWithMarkerAndDeletesItWhenAsked()
        {
            StartAndExportProg1();
            Host.Press("pack");
            string file = Path.Combine(Host.Root, "packed.prg3dp");
            // Answering Yes to the single question removes prog1 from Controller1 once it is
            // packed.
            List<string> texts = Host.Modal(() => Host.Find<Button>("btnBackup").PerformClick(), Host.FileDialog(file), Host.Answer(DialogResult.Yes));

            Assert.Equal(new[] { "Delete the packed Print Program in the controller?" }, texts);
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                // Entries are compared in ordinal order ('M' 77, '_' 95, 'p' 112), so culture
                // rules cannot move the underscore name. The archive holds only the two modules
                // and the prog1.3dp marker, with no folder entries.
                Assert.Equal(new[] { "Mod_3DP_1.mod", "_T_ROB_load_me.mod", "prog1.3dp" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
                // The marker's first line carries the program name.
                Assert.Equal("prog1", new StreamReader(zip.GetEntry("prog1.3dp").Open()).ReadLine());
            }
            Assert.False(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog1")));
            // Nothing named packed is left under the root next to the package file.
            Assert.False(Directory.Exists(Path.Combine(Host.Root, "packed")));
        }

        /// <summary>Presses unpack, picks the controller and the file, sets the load tick and presses Unpack; returns the message box texts.</summary>
        private static List<string> Unpack(string controller, string file, bool load, params Action<Form>[] answers)
        {
            Host.Press("unpack");
            Host.Find<ComboBox>("cmbControllers").SelectedItem = controller;
            // The controller is chosen before the file, and the load tick is set last, just before
            // Unpack. The answers cover only the questions Unpack raises; pass none when no
            // question is expected.
            Host.Modal(() => Host.Find<Button>("btnSelectBackup").PerformClick(), Host.FileDialog(file));
            Host.Find<CheckBox>("chkLoadAuto").Checked = load;
            return Host.Modal(() => Host.Find<Button>("btnRestore").PerformClick(), answers);
        }

        [Fact]
        public void UnpackRestoresProgramAsksBeforeOverwriteAndLoadsModule()
        {
            StartAndExportProg1();
            Host.Press("pack");
            string file = Path.Combine(Host.Root, "packed.prg3dp");
            // Answering No keeps prog1 in Controller1, so the same package can be unpacked into
            // Controller2 while the source stays.
            Host.Modal(() => Host.Find<Button>("btnBackup").PerformClick(), Host.FileDialog(file), Host.Answer(DialogResult.No));

            // The first unpack into Controller2 asks nothing, because prog1 is not there yet.
            Assert.Empty(Unpack("Controller2", file, true));
            Assert.True(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "_T_ROB_load_me.mod")));
            // The marker prog1.3dp travels in the package but is not restored into the program
            // folder.
            Assert.False(File.Exists(Path.Combine(ExportFolder("Controller2"), "prog1", "prog1.3dp")));
            Assert.Contains("T_ROB1_3DP", Connection("Controller2").Rapid.LoadedModules["T_ROB1"].Keys);
            Assert.Contains("3DP - Print Program \"prog1\" restored to controller \"Controller2\" successfully.", Host.Log);

            // The second unpack finds prog1 already present and asks to overwrite; answering No
            // ends in a logged failure.
            Assert.Equal(new[] { "Print Program \"prog1\" exists in target controller.\n\nOverwrite?" }, Unpack("Controller2", file, false, Host.Answer(DialogResult.No)));
            Assert.Contains("3DP - Print Program \"prog1\" restore failed.", Host.Log);
            // No folder named packed remains under the root after the refused restore either.
            Assert.False(Directory.Exists(Path.Combine(Host.Root, "packed")));
        }

        [Fact]
        public void UnpackKeepsTheSavedLoadTickOverANewSession()
        {
            OpenTests.StartAndImportGcode();
            Host.Press("unpack");
            Host.Find<CheckBox>("chkLoadAuto").Checked = true;
            Host.Find<Button>("btnClose").PerformClick();
            FileTransferTools.LoadUnpackedModule = false;   // as a new session starts
            Host.Press("unpack");
            Assert.True(Host.Find<CheckBox>("chkLoadAuto").Checked);
            Host.Find<Button>("btnClose").PerformClick();
            // The tick is checked a second time after a plain close and reopen, so it survives
            // both the cleared flag and a normal reopen.
            Host.Press("unpack");
            Assert.True(Host.Find<CheckBox>("chkLoadAuto").Checked);
        }

        [Fact]
        public void DeleteRemovesProgramButRefusesTheActiveOne()
        {
            StartAndExportProg1();
            // A second export under prog2 gives Controller1 two program folders.
            Host.Modal(() => Host.Press("Export"), Host.ExportDialog("prog2", true, true), Host.Answer(DialogResult.Yes));
            // RAPID string values are held with their quotes, just as the sample station stores an
            // empty stFolderName as two quote characters.
            Connection("Controller1").RobData.Values["RAPID/T_ROB1/T_ROB_1_COMMON_3DP/stFolderName"] = "\"prog2\"";   // main3DP of prog2 has run
            Host.Press("Delete");
            ComboBox folders = Host.Find<ComboBox>("cmbFolders");
            // Folder order is not relied on; only the set of names in cmbFolders is checked.
            Assert.Equal(new[] { "prog1", "prog2" }, folders.Items.Cast<string>().OrderBy(n => n));

            folders.SelectedItem = "prog2";
            // prog2 is refused because stFolderName names it; a single message box appears and the
            // folder stays.
            Assert.Equal(new[] { "Print Program \"prog2\" is active in the system, can not be deleted." }, Host.Modal(() => Host.Find<Button>("btnDelete").PerformClick()));
            Assert.True(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog2")));
            Assert.Contains("3DP - Print Program \"prog2\" delete failed.", Host.Log);

            folders.SelectedItem = "prog1";
            Host.Find<Button>("btnDelete").PerformClick();
            Assert.False(Directory.Exists(Path.Combine(ExportFolder("Controller1"), "prog1")));
            Assert.Contains("3DP - Print Program \"prog1\" deleted.", Host.Log);
            // The list is refreshed after a delete, leaving only prog2.
            Assert.Equal(new[] { "prog2" }, folders.Items.Cast<string>());

            // A folder made directly on disk, not through Export, is still offered once
            // Controller2 is chosen. It is the only one there, so Delete removes it without a
            // pick.
            Directory.CreateDirectory(Path.Combine(ExportFolder("Controller2"), "prog3"));
            Host.Find<ComboBox>("cmbControllers").SelectedItem = "Controller2";
            Host.Find<Button>("btnDelete").PerformClick();
            Assert.False(Directory.Exists(Path.Combine(ExportFolder("Controller2"), "prog3")));
            Assert.Contains("3DP - Print Program \"prog3\" deleted.", Host.Log);
        }
    }
}
