// Test helpers: start the add-in as the host does (sample station, AddinMain, the start behind the licence),
// answer modal dialogs, and press ribbon buttons through the host stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudioHost;

namespace RS_3DP.Tests
{
    internal static class Host
    {
        /// <summary>A fresh folder for this test's controllers and LocalAppData.</summary>
        public static string Root { get; private set; }
        public static Station Station { get; private set; }

        /// <summary>The station built as the example builds it, AddinMain, then the start behind the licence;
        /// given the root of an earlier start, the program starts again on its controllers and settings.</summary>
        public static Station Start(string root = null)
        {
            // With a root from an earlier start the add-in reopens its controllers and settings
            // there. Otherwise each test gets a new temp folder named by a 32-digit GUID.
            Root = root ?? Path.Combine(Path.GetTempPath(), "RS_3DP_Tests", Guid.NewGuid().ToString("N"));
            // A tab left by an earlier start is removed so AddinMain adds "rt3DP" only once.
            // ToList copies the matches first, so removing does not change the sequence being
            // walked.
            foreach (RibbonTab tab in UIEnvironment.RibbonTabs.Where(t => t.Id == "rt3DP").ToList()) UIEnvironment.RibbonTabs.Remove(tab);
            ToolControlServices.CloseActiveToolControl();
            Logger.Messages.Clear();
            // the add-in keeps its settings in statics: start each test with them as a fresh program has them
            foreach (Type type in typeof(Main3DP).Assembly.GetTypes().Where(t => t != typeof(RS_3DP) && !t.ContainsGenericParameters))
            {
                // Constants and readonly fields are not touched. Every other static field goes to
                // its type's default: zero, false or null.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                // Runs after the zeroing so fields with initializers get their starting values
                // back. Open generic types were skipped above because their static fields exist
                // only per closed type.
                type.TypeInitializer?.Invoke(null, null);
            }
            // Controller references from earlier tests would otherwise remain before the sample
            // station builds its own.
            ABB.Robotics.RobotStudio.Controllers.ControllerManager.ControllerReferences.Clear();
            Station = SampleStation.Build(Root);
            // Made active before AddinMain so the add-in starts on this station.
            Project.ActiveProject = Station;
            RS_3DP.AddinMain();
            // Start3DP is non-public, so it is reached by reflection. This is the start that sits
            // behind the licence.
            typeof(RS_3DP).GetMethod("Start3DP", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return Station;
        }

        /// <summary>
        /// The cast throws unless the active task's parent is an IRC5 controller.
        /// </summary>
        public static RsIrc5Controller Controller => (RsIrc5Controller)Station.ActiveTask.Parent;

        public static string Log => string.Join("\n", Logger.Messages.Select(m => m.Text));

        /// <summary>Presses a ribbon button as the host window does; false when it is disabled.</summary>
        public static bool Press(string id) { return UIEnvironment.ExecuteCommand(id); }

        /// <summary>The tool window shown in the tool host.</summary>
        public static ToolControlBase Tool => ToolControlManager.FindToolHost("ElementBrowser").ActiveTool;

        /// <summary>A control of the shown tool window: by name, else by its private field.</summary>
        public static T Find<T>(string name) where T : Control
        {
            Control found = Tool.Controls.Find(name, true).SingleOrDefault();
            // SingleOrDefault throws when two controls share the name. With no such control and no
            // such field, GetField gives null and the call throws.
            return (T)(found ?? Tool.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Tool));
        }

        /// <summary>Picks the process definition in the Process window.</summary>
        public static void PickProcess(string definition)
        {
            Press("ProcessSettings");
            ComboBox process = Find<ComboBox>("cmbProcess");
            // Single throws unless exactly one template carries that process name.
            process.SelectedItem = process.Items.Cast<Data3DPinstructionTemplate>().Single(t => t.PrintProcessTemplate.Name == definition);
        }

        /// <summary>
        /// Runs the action and handles each modal form it opens with the next step in turn (then Yes); a form still open
        /// after 10 s is closed, so a broken job fails instead of hanging. Returns the message box texts.
        /// </summary>
        public static List<string> Modal(Action action, params Action<Form>[] steps)
        {
            var texts = new List<string>();
            var handled = new HashSet<Form>();
            var queue = new Queue<Action<Form>>(steps);
            int ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // OpenForms lists forms in the order they opened, so the last modal one is the
                // newest dialog.
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal == null) return;
                // 200 ticks of 50 ms is 10 s. The count runs across every dialog in this call, not
                // per dialog.
                if (++ticks > 200) modal.Close();
                // Each form is handled once. Later ticks on it only count toward the time limit.
                if (!handled.Add(modal)) return;
                // Only forms with the private "msgbox_text" field add a text. Steps are used in
                // the order dialogs appear, and once they run out each further dialog is answered
                // Yes.
                if (modal.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(modal) is string text) texts.Add(text);
                (queue.Count > 0 ? queue.Dequeue() : Answer(DialogResult.Yes))(modal);
            };
            timer.Start();
            // The action blocks while a dialog is shown. The dialog's message loop still runs this
            // WinForms timer, which fires on this thread.
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        public static Action<Form> Answer(DialogResult result) { return f => f.DialogResult = result; }

        /// <summary>Fills the Export window (program name, to file or to station, load) and clicks its Export.</summary>
        public static Action<Form> ExportDialog(string name, bool toFile = true, bool load = false)
        {
            return f =>
            {
                // Single fails the step with the control name when the form lacks the control.
                f.Controls.Find("txtboxProgramFolder", true).Single().Text = name;
                ((RadioButton)f.Controls.Find(toFile ? "rdbToFile" : "rdbToStation", true).Single()).Checked = true;
                ((CheckBox)f.Controls.Find("chkLoadAuto", true).Single()).Checked = load;
                // clicked after the timer's tick: a button that opens message boxes inside a tick stops the timer under Mono
                f.BeginInvoke((Action)((Button)f.Controls.Find("btnExport", true).Single()).PerformClick);
            };
        }

        /// <summary>Presses Export and exports the print path to file as the named program; returns the main module text.</summary>
        public static string Export(string name)
        {
            Modal(() => Press("Export"), ExportDialog(name));
            // Example: Export("prog1") reads
            // Root/Controller1/HOME/3DP_EXPORT/prog1/_T_ROB_load_me.mod.
            return File.ReadAllText(Path.Combine(Root, "Controller1", "HOME", "3DP_EXPORT", name, "_T_ROB_load_me.mod"));
        }

        /// <summary>Types the path into the file dialog's name box and presses Save/Open.</summary>
        public static Action<Form> FileDialog(string path)
        {
            return f =>
            {
                Control[] controls = Descendants(f).ToArray();
                // The exact-type check excludes derived combo boxes, and the DropDownStyle check
                // keeps only editable ones. Single requires exactly one left.
                controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                // The button is matched by its caption, so only "Save" or "Open" labels work. It
                // is clicked after the tick, as in ExportDialog.
                f.BeginInvoke((Action)controls.OfType<Button>().Single(c => c.Text == "Save" || c.Text == "Open").PerformClick);
            };
        }

        /// <summary>
        /// Depth first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child)) yield return grandChild;
            }
        }

        /// <summary>Writes a small G-code file: three layers of a 10 mm square, travel and extrusion moves, a fan command.</summary>
        public static string WriteGcode(string name = "part.gcode")
        {
            Directory.CreateDirectory(Root);
            string path = Path.Combine(Root, name);
            // Millimetres (G21), absolute positions (G90), absolute extrusion (M82), fan at 255
            // (M106). M107 at the end turns the fan off.
            var lines = new List<string> { "; test part", "G21", "G90", "M82", "M106 S255", "G1 F1800" };
            double e = 0;
            for (int layer = 1; layer <= 3; layer++)
            {
                // Layers at Z 0.3, 0.6 and 0.9 mm.
                double z = 0.3 * layer;
                lines.Add(";LAYER:" + layer);
                // Invariant keeps "." as the decimal point whatever the machine's culture.
                lines.Add(FormattableString.Invariant($"G0 X0 Y0 Z{z:0.0} F6000"));
                // The four corners end back at 0,0. Each layer gives 1 travel plus 4 extrusions,
                // 15 points in all, and E ends at 6.0.
                foreach (var (x, y) in new[] { (10, 0), (10, 10), (0, 10), (0, 0) })
                {
                    e += 0.5;
                    lines.Add(FormattableString.Invariant($"G1 X{x} Y{y} E{e:0.0} F1200"));
                }
            }
            lines.Add("M107");
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
