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
using RobotStudioHost;

namespace RS_3DP.Tests
{
    internal static class Host
    {
        /// <summary>A fresh folder for this test's controllers and LocalAppData.</summary>
        public static string Root { get; private set; }
        public static Station Station { get; private set; }

        /// <summary>The station built as the example builds it, AddinMain, then the start behind the licence.</summary>
        public static Station Start()
        {
            Root = Path.Combine(Path.GetTempPath(), "RS_3DP_Tests", Guid.NewGuid().ToString("N"));
            foreach (RibbonTab tab in UIEnvironment.RibbonTabs.Where(t => t.Id == "rt3DP").ToList()) UIEnvironment.RibbonTabs.Remove(tab);
            ToolControlServices.CloseActiveToolControl();
            Logger.Messages.Clear();
            // the add-in keeps its settings in statics: start each test with them as a fresh program has them
            foreach (Type type in typeof(Main3DP).Assembly.GetTypes().Where(t => t != typeof(RS_3DP) && !t.ContainsGenericParameters))
                type.TypeInitializer?.Invoke(null, null);
            ABB.Robotics.RobotStudio.Controllers.ControllerManager.ControllerReferences.Clear();
            Station = SampleStation.Build(Root);
            Project.ActiveProject = Station;
            RS_3DP.AddinMain();
            typeof(RS_3DP).GetMethod("Start3DP", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return Station;
        }

        public static RsIrc5Controller Controller => (RsIrc5Controller)Station.ActiveTask.Parent;

        public static string Log => string.Join("\n", Logger.Messages.Select(m => m.Text));

        /// <summary>Presses a ribbon button as the host window does; false when it is disabled.</summary>
        public static bool Press(string id) { return UIEnvironment.ExecuteCommand(id); }

        /// <summary>Runs the action and answers each modal dialog it opens with the given results in turn; returns their texts.</summary>
        public static List<string> Answering(Action action, params DialogResult[] answers)
        {
            var texts = new List<string>();
            var queue = new Queue<DialogResult>(answers);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (modal == null) return;
                object message = modal.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(modal);
                texts.Add(modal.Text + ": " + (message ?? string.Join(" ", modal.Controls.Cast<Control>().Select(c => c.Text))));
                modal.DialogResult = queue.Count > 0 ? queue.Dequeue() : DialogResult.OK;
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        /// <summary>Writes a small G-code file: three layers of a 10 mm square, travel and extrusion moves, a fan command.</summary>
        public static string WriteGcode(string name = "part.gcode")
        {
            Directory.CreateDirectory(Root);
            string path = Path.Combine(Root, name);
            var lines = new List<string> { "; test part", "G21", "G90", "M82", "M106 S255", "G1 F1800" };
            double e = 0;
            for (int layer = 1; layer <= 3; layer++)
            {
                double z = 0.3 * layer;
                lines.Add(";LAYER:" + layer);
                lines.Add(FormattableString.Invariant($"G0 X0 Y0 Z{z:0.0} F6000"));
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
