// Stand-in for RobotStudio (ABB.Robotics.RobotStudio.Environment): ribbon, windows, status bar and tool host, written from RS_3DP's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace ABB.Robotics.RobotStudio.Environment
{
    /// <summary>The host's user interface: ribbon tabs, docked windows, status bar, main window.</summary>
    public static class UIEnvironment
    {
        private static RibbonTab s_activeTab;

        static UIEnvironment()
        {
            // What the host has before any add-in runs.
            var home = new RibbonTab("Home", "Home");
            var addIns = new RibbonTab("AddIns", "Add-Ins");
            RibbonTabs.Add(home);
            RibbonTabs.Add(addIns);
            s_activeTab = home;

            var objectBrowser = new Window("ObjectBrowser", new Panel { Dock = DockStyle.Fill }, "Layout");
            var elementBrowser = new Window("ElementBrowser", new Panel { Dock = DockStyle.Fill }, "Paths and Targets");
            foreach (var w in new[] { objectBrowser, elementBrowser })
            {
                w.SetTabVisibility(home, true);
                w.SetTabVisibility(addIns, true);
                Windows.AddDocked(w, DockStyle.Left);
            }
            ToolControlManager.AddToolHost(new ToolHost("ElementBrowser", elementBrowser));

            StatusBar.Panes.Add(new StatusBarPane(new Label { Text = "Ready", AutoSize = true }));
            StatusBar.Panes.Add(new StatusBarPane(new ABBInternal.ElementCommands.InstructionBreadCrumbBar()));
            StatusBar.Panes.Add(new StatusBarPane(new Label { Text = "", AutoSize = true }));
            StatusBar.Panes.Add(new StatusBarPane(new Label { Text = "", AutoSize = true }));
            foreach (var p in StatusBar.Panes) { p.SetTabVisibility(home, true); p.SetTabVisibility(addIns, true); }
        }

        public static RibbonTabCollection RibbonTabs { get; } = new RibbonTabCollection();
        public static WindowCollection Windows { get; } = new WindowCollection();
        public static StatusBar StatusBar { get; } = new StatusBar();

        /// <summary>The host's main window (set by HostWindow); owner for dialogs.</summary>
        public static IWin32Window MainWindow { get; internal set; }

        public static RibbonTab ActiveRibbonTab
        {
            get { return s_activeTab; }
            set { s_activeTab = value; Touch(); }
        }

        /// <summary>Counts changes of tabs, groups, controls and windows; HostWindow rebuilds when it moves.</summary>
        internal static int Version { get; private set; }
        internal static void Touch() { Version++; }

        // ---- test entry points: press a ribbon button as the host window does ----

        /// <summary>Asks the button's UpdateCommandUI; when disabled, asks TrackCommandBarControl for the reason.</summary>
        public static (bool Enabled, string DisabledReason) QueryCommandUI(string id)
        {
            CommandBarButton button = FindButton(id) ?? throw new KeyNotFoundException("No ribbon button '" + id + "'.");
            bool enabled = button.QueryEnabled();
            return (enabled, enabled ? null : button.QueryDisabledReason());
        }

        /// <summary>Presses the button: fires ExecuteCommand only if UpdateCommandUI leaves it enabled. Returns whether it fired.</summary>
        public static bool ExecuteCommand(string id)
        {
            CommandBarButton button = FindButton(id) ?? throw new KeyNotFoundException("No ribbon button '" + id + "'.");
            return button.Press();
        }

        /// <summary>The button with this id in the ribbon tabs (active tab first), galleries included.</summary>
        internal static CommandBarButton FindButton(string id)
        {
            var tabs = new List<RibbonTab>();
            if (s_activeTab != null && RibbonTabs.Contains(s_activeTab)) tabs.Add(s_activeTab);
            tabs.AddRange(RibbonTabs.Where(t => t != s_activeTab));
            foreach (RibbonTab tab in tabs)
                foreach (RibbonGroup group in tab.Groups)
                    foreach (CommandBarControl c in group.Controls)
                    {
                        if (c is CommandBarButton b && b.Id == id) return b;
                        if (c is CommandBarGalleryPopup g)
                            foreach (CommandBarControl gc in g.GalleryControls)
                                if (gc is CommandBarButton gb && gb.Id == id) return gb;
                    }
            return null;
        }
    }

    /// <summary>A list that HostWindow watches (any change bumps UIEnvironment.Version).</summary>
    public class UICollection<T> : IEnumerable<T> where T : class
    {
        protected readonly List<T> Items = new List<T>();
        public int Count => Items.Count;
        public virtual void Add(T item) { if (item != null && !Items.Contains(item)) { Items.Add(item); UIEnvironment.Touch(); } }
        public virtual void Remove(T item) { if (Items.Remove(item)) UIEnvironment.Touch(); }
        public bool Contains(T item) { return item != null && Items.Contains(item); }
        public IEnumerator<T> GetEnumerator() { return Items.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class RibbonTabCollection : UICollection<RibbonTab>
    {
        /// <summary>The tab with this id, or null.</summary>
        public RibbonTab this[string id] => Items.FirstOrDefault(t => t.Id == id);

        public override void Remove(RibbonTab item)
        {
            base.Remove(item);
            if (UIEnvironment.ActiveRibbonTab == item) UIEnvironment.ActiveRibbonTab = Items.FirstOrDefault();
        }
    }

    public class RibbonGroupCollection : UICollection<RibbonGroup>
    {
        /// <summary>The group with this id, or null.</summary>
        public RibbonGroup this[string id] => Items.FirstOrDefault(g => g.Id == id);
    }

    public class CommandBarControlCollection : UICollection<CommandBarControl>
    {
        /// <summary>The control with this id, or null.</summary>
        public CommandBarControl this[string id] => Items.FirstOrDefault(c => c.Id == id);
    }

    public class RibbonTab
    {
        public RibbonTab(string id, string caption) { Id = id; Caption = caption; }
        public string Id { get; }
        public string Caption { get; set; }
        public RibbonGroupCollection Groups { get; } = new RibbonGroupCollection();
        public override string ToString() { return Caption; }
    }

    public enum RibbonControlLayout { Large, Standard }

    public class RibbonGroup
    {
        private readonly Dictionary<CommandBarControl, RibbonControlLayout> m_layouts = new Dictionary<CommandBarControl, RibbonControlLayout>();
        public RibbonGroup(string id, string caption) { Id = id; Caption = caption; }
        public string Id { get; }
        public string Caption { get; set; }
        public CommandBarControlCollection Controls { get; } = new CommandBarControlCollection();
        public void SetControlLayout(CommandBarControl control, RibbonControlLayout layout) { m_layouts[control] = layout; UIEnvironment.Touch(); }
        internal RibbonControlLayout GetControlLayout(CommandBarControl control)
        {
            return m_layouts.TryGetValue(control, out var l) ? l : RibbonControlLayout.Large;
        }
    }

    public abstract class CommandBarControl
    {
        public string Id { get; protected set; }
        public string Caption { get; set; }
        public string HelpText { get; set; }
        public Image Image { get; set; }
    }

    public class CommandBarSeparator : CommandBarControl
    {
        public CommandBarSeparator() { Id = ""; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public CommandBarButton(string id, string caption) { Id = id; Caption = caption; }

        /// <summary>Asked whenever the host refreshes the button (sets e.Enabled).</summary>
        public event UpdateCommandUIEventHandler UpdateCommandUI;
        /// <summary>Asked when the user points at the button (sets e.DisabledReason).</summary>
        public event TrackCommandBarControlEventHandler TrackCommandBarControl;
        /// <summary>Fired when the user clicks the enabled button.</summary>
        public event ExecuteCommandEventHandler ExecuteCommand;

        internal bool QueryEnabled()
        {
            var e = new UpdateCommandUIEventArgs(Id);
            UpdateCommandUI?.Invoke(this, e);
            return e.Enabled;
        }

        internal string QueryDisabledReason()
        {
            var e = new TrackCommandBarControlEventArgs();
            TrackCommandBarControl?.Invoke(this, e);
            return e.DisabledReason;
        }

        /// <summary>As a click: asks UpdateCommandUI, fires ExecuteCommand only if enabled.</summary>
        internal bool Press()
        {
            if (!QueryEnabled()) return false;
            ExecuteCommand?.Invoke(this, new ExecuteCommandEventArgs(Id));
            return true;
        }
    }

    public enum GalleryTextPosition { Right, Bottom }

    public class CommandBarGalleryPopup : CommandBarControl
    {
        public CommandBarGalleryPopup(string caption) : this(caption, caption) { }
        public CommandBarGalleryPopup(string id, string caption) { Id = id; Caption = caption; }
        public CommandBarControlCollection GalleryControls { get; } = new CommandBarControlCollection();
        public GalleryTextPosition GalleryTextPosition { get; set; } = GalleryTextPosition.Bottom;
        public int NumberOfColumns { get; set; } = 1;
        /// <summary>The gallery button the popup's own button stands for.</summary>
        public CommandBarButton ClickButton { get; set; }
    }

    public class ExecuteCommandEventArgs : EventArgs
    {
        public ExecuteCommandEventArgs(string id) { Id = id; }
        public string Id { get; }
    }

    public class UpdateCommandUIEventArgs : EventArgs
    {
        public UpdateCommandUIEventArgs(string id) { Id = id; }
        public string Id { get; }
        public bool Enabled { get; set; } = true;
    }

    public class TrackCommandBarControlEventArgs : EventArgs
    {
        public string DisabledReason { get; set; }
    }

    public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);
    public delegate void UpdateCommandUIEventHandler(object sender, UpdateCommandUIEventArgs e);
    public delegate void TrackCommandBarControlEventHandler(object sender, TrackCommandBarControlEventArgs e);

    /// <summary>A window of the host: a control with a caption, docked at a side or not shown.</summary>
    public class Window
    {
        private readonly HashSet<RibbonTab> m_tabs = new HashSet<RibbonTab>();
        private bool m_visible = true;

        public Window(string id, Control control, string caption) { Id = id; Control = control; Caption = caption; }
        public string Id { get; }
        public string Caption { get; set; }
        public Control Control { get; }
        public bool Visible { get { return m_visible; } set { m_visible = value; UIEnvironment.Touch(); } }
        /// <summary>True while docked in the main window (UIEnvironment.Windows.AddDocked).</summary>
        public bool Docked { get; internal set; }
        public DockStyle DockStyle { get; internal set; } = DockStyle.Left;

        /// <summary>Shows the window while this ribbon tab is active (no tabs set: on every tab).</summary>
        public void SetTabVisibility(RibbonTab tab, bool visible)
        {
            if (tab == null) return;
            if (visible) m_tabs.Add(tab); else m_tabs.Remove(tab);
            UIEnvironment.Touch();
        }

        internal bool IsShownOn(RibbonTab tab) { return m_tabs.Count == 0 || (tab != null && m_tabs.Contains(tab)); }
        public override string ToString() { return Caption; }
    }

    /// <summary>A window an add-in creates (e.g. the 3DP window).</summary>
    public class ToolWindow : Window
    {
        public ToolWindow(string id, Control control, string caption) : base(id, control, caption) { }
    }

    public class WindowCollection : UICollection<Window>
    {
        /// <summary>The window with this id, or null.</summary>
        public Window this[string id] => Items.FirstOrDefault(w => w.Id == id);

        public override void Add(Window item) { AddDocked(item, item?.DockStyle ?? DockStyle.Left); }

        public void AddDocked(Window window, DockStyle dockStyle)
        {
            if (window == null) return;
            window.DockStyle = dockStyle;
            window.Docked = true;
            if (!Items.Contains(window)) Items.Add(window);
            UIEnvironment.Touch();
        }

        public override void Remove(Window item)
        {
            if (item != null) item.Docked = false;
            base.Remove(item);
        }
    }

    public class StatusBar
    {
        public StatusBarPaneCollection Panes { get; } = new StatusBarPaneCollection();
    }

    public class StatusBarPaneCollection : UICollection<StatusBarPane>
    {
        /// <summary>The pane at this index, or null.</summary>
        public StatusBarPane this[int index] => index >= 0 && index < Items.Count ? Items[index] : null;
    }

    public class StatusBarPane
    {
        private readonly HashSet<RibbonTab> m_tabs = new HashSet<RibbonTab>();
        public StatusBarPane(Control control) { Control = control; }
        public Control Control { get; }

        /// <summary>Shows the pane while this ribbon tab is active (no tabs set: on every tab).</summary>
        public void SetTabVisibility(RibbonTab tab, bool visible)
        {
            if (tab == null) return;
            if (visible) m_tabs.Add(tab); else m_tabs.Remove(tab);
            UIEnvironment.Touch();
        }

        internal bool IsShownOn(RibbonTab tab) { return m_tabs.Count == 0 || (tab != null && m_tabs.Contains(tab)); }
    }

    /// <summary>Where tool controls are shown: the control of a host window (e.g. "ElementBrowser").</summary>
    public class ToolHost
    {
        private readonly Label m_header = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };

        public ToolHost(string name, Window window)
        {
            Name = name;
            Window = window;
        }

        public string Name { get; }
        public Window Window { get; }
        /// <summary>The tool control shown here now, or null.</summary>
        public ToolControlBase ActiveTool { get; private set; }

        internal void Show(ToolControlBase tool)
        {
            Close();
            ActiveTool = tool;
            tool.Host = this;
            tool.Dock = tool.AdjustableHeight ? DockStyle.Fill : DockStyle.Top;
            m_header.Text = tool.Caption;
            Control panel = Window.Control;
            panel.Controls.Add(tool);
            panel.Controls.Add(m_header);
            tool.BringToFront();
            tool.Visible = true;
            Window.Visible = true;
        }

        /// <summary>Closes the shown tool: it gets Deactivate, is removed and disposed.</summary>
        internal void Close()
        {
            ToolControlBase tool = ActiveTool;
            if (tool == null) return;
            ActiveTool = null;
            tool.RaiseDeactivate();
            Window.Control.Controls.Remove(tool);
            Window.Control.Controls.Remove(m_header);
            tool.Host = null;
            tool.Dispose();
            UIEnvironment.Touch();
        }
    }

    public static class ToolControlManager
    {
        private static readonly Dictionary<string, ToolHost> s_hosts = new Dictionary<string, ToolHost>();
        private static readonly Dictionary<string, ToolHost> s_commands = new Dictionary<string, ToolHost>();

        static ToolControlManager()
        {
            // the host's windows (and their tool host) exist before any tool is shown
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(UIEnvironment).TypeHandle);
        }

        internal static ToolHost LastHost { get; private set; }

        internal static void AddToolHost(ToolHost host) { s_hosts[host.Name] = host; }

        /// <summary>The tool host of this window (e.g. "ElementBrowser"), or null.</summary>
        public static ToolHost FindToolHost(string name)
        {
            return name != null && s_hosts.TryGetValue(name, out var h) ? h : null;
        }

        /// <summary>Tool controls shown for this command go to this host.</summary>
        public static void RegisterToolCommand(string commandId, ToolHost host)
        {
            if (commandId != null && host != null) s_commands[commandId] = host;
        }

        /// <summary>Creates the tool control (its default constructor) and shows it in the command's tool host,
        /// closing the tool control shown there before.</summary>
        public static ToolControlBase ShowTool(Type toolType, string commandId)
        {
            ToolHost host = commandId != null && s_commands.TryGetValue(commandId, out var h) ? h : FindToolHost("ElementBrowser");
            ToolControlBase tool;
            try { tool = (ToolControlBase)Activator.CreateInstance(toolType); }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                // the tool's own constructor failed: let its exception through as it is
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            host.Show(tool);
            LastHost = host;
            UIEnvironment.Touch();
            return tool;
        }
    }
}

namespace ABB.Robotics.RobotStudio
{
    using ABB.Robotics.RobotStudio.Environment;

    public static class ToolControlServices
    {
        /// <summary>Closes the tool control shown last (Deactivate fires).</summary>
        public static void CloseActiveToolControl()
        {
            ToolControlManager.LastHost?.Close();
        }
    }
}
