// Stand-in for RobotStudio (ABB.Robotics.RobotStudio): project, log and licensing, written from RS_3DP's callers.
using System;
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio
{
    public class ProjectObject
    {
        public string Name { get; set; }
        public virtual string DisplayName => Name;
        public ProjectObject Parent { get; set; }
        public bool Visible { get; set; } = true;
        public override string ToString() { return Name; }
    }

    public enum ProjectObjectChangeType { AttributeValue, Added, Removed }

    public class ProjectObjectChangedEventArgs : EventArgs
    {
        public ProjectObjectChangedEventArgs(ProjectObject changedObject, ProjectObjectChangeType changeType)
        {
            ChangedObject = changedObject;
            ChangeType = changeType;
        }
        public ProjectObject ChangedObject { get; }
        public ProjectObjectChangeType ChangeType { get; }
    }

    public delegate void ProjectObjectChangedEventHandler(object sender, ProjectObjectChangedEventArgs e);

    /// <summary>The open project (a station); setting ActiveProject raises ActiveProjectChanged.</summary>
    public class Project : ProjectObject
    {
        private static Project s_active;
        public static event EventHandler ActiveProjectChanged;
        public static event ProjectObjectChangedEventHandler ProjectObjectChanged;
        public event EventHandler Closed;

        public static Project ActiveProject
        {
            get { return s_active; }
            set { s_active = value; ActiveProjectChanged?.Invoke(null, EventArgs.Empty); }
        }

        public static void OnProjectObjectChanged(ProjectObject obj, ProjectObjectChangeType type)
        {
            ProjectObjectChanged?.Invoke(obj, new ProjectObjectChangedEventArgs(obj, type));
        }
    }

    public enum LogMessageSeverity { Information, Warning, Error }

    public class LogMessage
    {
        public LogMessage(string text) : this(text, LogMessageSeverity.Information) { }
        public LogMessage(string text, LogMessageSeverity severity) { Text = text; Severity = severity; }
        public string Text { get; }
        public LogMessageSeverity Severity { get; }
    }

    /// <summary>The host's output window: keeps the messages and writes them to the console.</summary>
    public static class Logger
    {
        public static readonly List<LogMessage> Messages = new List<LogMessage>();

        public static void AddMessage(LogMessage message)
        {
            lock (Messages) Messages.Add(message);
            Console.WriteLine(message.Severity + ": " + message.Text);
        }
    }

    public enum BuiltinQuantity { None, Length, Angle, Number, Time }

    public interface IAttachableChild { }

    public interface IAttachableParent
    {
        void Attach(IAttachableChild child, bool mount, ABB.Robotics.Math.Matrix4 offset);
    }

    /// <summary>Stand-in for the host's licensing: there is no licence here, and none can be made.</summary>
    public static class LicenseValidator
    {
        /// <summary>
        /// Always false in this stub; the host's validator reports whether a licence for the
        /// feature is actually available.
        /// </summary>
        public static bool IsValidLicenseAvailable(string feature) { return false; }
    }
}

namespace Sp.Agent.Core.Execution
{
    /// <summary>Stand-in for the licensing runtime that runs licence-protected methods: it always refuses.</summary>
    public static class PermutedExecutionServices2
    {
        /// <summary>
        /// This stub always throws without running anything, whereas the licensing runtime runs the
        /// protected method when a licence allows it.
        /// </summary>
        public static object ExecuteMethod(object instance, string productId, string methodId, object[] parameters)
        {
            throw new UnauthorizedAccessException("No valid license: the protected method is not run.");
        }
    }
}

namespace ABB.Robotics.RobotStudio
{
    /// <summary>The host's options: values by category and name.</summary>
    public static class Options
    {
        public static readonly System.Collections.Generic.Dictionary<string, object> Values =
            new System.Collections.Generic.Dictionary<string, object> { { "RobotStudio/Graphics.FrameSize.Current", 0.1 } };

        public static object GetValue(string category, string name)
        {
            Values.TryGetValue(category + "/" + name, out object value);
            return value;
        }
    }
}
