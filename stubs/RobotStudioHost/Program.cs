// Example host (not part of RobotStudio or of the add-in): builds the sample station, loads the add-in as
// RobotStudio does (RS_3DP.AddinMain) and shows the RobotStudio stand-in's main window.
using System;
using System.IO;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;

namespace RobotStudioHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string root = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "RS_3DP_Example");
            Application.EnableVisualStyles();
            var window = new HostWindow();
            Project.ActiveProject = SampleStation.Build(root);
            RS_3DP.RS_3DP.AddinMain();
            UIEnvironment.ActiveRibbonTab = UIEnvironment.RibbonTabs["AddIns"];
            Application.Run(window);
        }
    }
}
