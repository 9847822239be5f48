// Stand-in for RobotStudio's main window, written from RS_3DP's callers: ribbon as rows of buttons, docked windows, tool host, log.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Environment
{
    /// <summary>The host's main window. Shows the ribbon tabs (a row of tab buttons and, for the active tab,
    /// its groups of command buttons), the docked windows (left and right), the status bar panes and the log.
    /// Every few hundred ms it asks each shown button's UpdateCommandUI (and, when disabled,
    /// TrackCommandBarControl for the reason, shown in its text and tooltip); a click fires ExecuteCommand when enabled.</summary>
    public class HostWindow : Form
    {
        private readonly FlowLayoutPanel m_tabStrip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30, WrapContents = false };
        private readonly FlowLayoutPanel m_ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 140, WrapContents = false, AutoScroll = true };
        private readonly TabControl m_left = new TabControl { Dock = DockStyle.Left, Width = 320 };
        private readonly TabControl m_right = new TabControl { Dock = DockStyle.Right, Width = 420 };
        /// <summary>
        /// Only a placeholder label fills the middle of the window, and no 3D view of the station
        /// is drawn, unlike RobotStudio's graphics window.
        /// </summary>
        private readonly Label m_graphics = new Label { Dock = DockStyle.Fill, Text = "(station graphics are not drawn)", TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.WhiteSmoke };
        private readonly ListBox m_log = new ListBox { Dock = DockStyle.Bottom, Height = 130, IntegralHeight = false, HorizontalScrollbar = true };
        private readonly FlowLayoutPanel m_status = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 26, WrapContents = false };
        private readonly ToolTip m_tips = new ToolTip();
        private readonly Timer m_timer = new Timer { Interval = 300 };
        private readonly List<KeyValuePair<Button, CommandBarButton>> m_buttons = new List<KeyValuePair<Button, CommandBarButton>>();
        private int m_version = -1;
        private int m_logCount;
        private Control m_lastTool;

        public HostWindow()
        {
            Text = "RobotStudio (stand-in)";
            Size = new Size(1300, 850);
            Controls.Add(m_graphics);
            Controls.Add(m_right);
            Controls.Add(m_left);
            Controls.Add(m_log);
            Controls.Add(m_status);
            Controls.Add(m_ribbon);
            Controls.Add(m_tabStrip);
            UIEnvironment.MainWindow = this;
            m_timer.Tick += (s, e) => RefreshUI();
            m_timer.Start();
            RefreshUI();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_timer.Stop();
            // the controls belong to UIEnvironment's windows: take them out before the form disposes its children
            DetachPages(m_left);
            DetachPages(m_right);
            m_status.Controls.Clear();
            base.OnFormClosed(e);
        }

        /// <summary>Rebuilds after a change of tabs/windows, updates button states and adds new log lines.</summary>
        public void RefreshUI()
        {
            if (m_version != UIEnvironment.Version) { m_version = UIEnvironment.Version; Rebuild(); }
            foreach (var pair in m_buttons) UpdateButton(pair.Key, pair.Value);
            ShowToolPage();
            ShowNewLog();
        }

        private void Rebuild()
        {
            RibbonTab active = UIEnvironment.ActiveRibbonTab;
            SuspendLayout();

            m_tabStrip.Controls.Clear();
            foreach (RibbonTab tab in UIEnvironment.RibbonTabs)
            {
                var b = new Button { Text = tab.Caption, AutoSize = true, Tag = tab };
                if (tab == active) b.Font = new Font(b.Font, FontStyle.Bold | FontStyle.Underline);
                RibbonTab t = tab;
                b.Click += (s, e) => { UIEnvironment.ActiveRibbonTab = t; RefreshUI(); };
                m_tabStrip.Controls.Add(b);
            }

            m_ribbon.Controls.Clear();
            m_buttons.Clear();
            if (active != null)
                foreach (RibbonGroup group in active.Groups)
                {
                    var box = new GroupBox { Text = group.Caption, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Height = 100 };
                    // placed, not docked: a docked child does not grow an AutoSize GroupBox under Mono
                    var row = new FlowLayoutPanel { Location = new Point(3, 16), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
                    box.Controls.Add(row);
                    foreach (CommandBarControl c in group.Controls)
                        row.Controls.Add(MakeControl(c));
                    m_ribbon.Controls.Add(box);
                }

            DetachPages(m_left);
            DetachPages(m_right);
            foreach (Window w in UIEnvironment.Windows)
            {
                if (!w.Docked || !w.Visible || !w.IsShownOn(active) || w.Control == null) continue;
                var page = new TabPage(w.Caption ?? w.Id) { Tag = w };
                w.Control.Dock = DockStyle.Fill;
                page.Controls.Add(w.Control);
                (w.DockStyle == DockStyle.Right ? m_right : m_left).TabPages.Add(page);
            }
            m_left.Visible = m_left.TabPages.Count > 0;
            m_right.Visible = m_right.TabPages.Count > 0;

            m_status.Controls.Clear();
            foreach (StatusBarPane pane in UIEnvironment.StatusBar.Panes)
                if (pane.Control != null && pane.IsShownOn(active)) m_status.Controls.Add(pane.Control);

            ResumeLayout(true);
            m_lastTool = null;
        }

        private static void DetachPages(TabControl tabs)
        {
            foreach (TabPage page in tabs.TabPages.Cast<TabPage>().ToList())
            {
                page.Controls.Clear();
                tabs.TabPages.Remove(page);
                page.Dispose();
            }
        }

        private Control MakeControl(CommandBarControl c)
        {
            if (c is CommandBarButton cmd)
            {
                var b = NewButton(cmd);
                b.Click += (s, e) => { Press(cmd); RefreshUI(); };
                m_buttons.Add(new KeyValuePair<Button, CommandBarButton>(b, cmd));
                return b;
            }
            if (c is CommandBarGalleryPopup gallery)
            {
                var b = NewButton(gallery);
                b.Text += " \u25BE";
                var menu = new ContextMenuStrip();
                foreach (CommandBarControl gc in gallery.GalleryControls)
                {
                    if (gc is CommandBarButton gcmd)
                    {
                        var item = new ToolStripMenuItem(gcmd.Caption, gcmd.Image) { Tag = gcmd, ToolTipText = gcmd.HelpText };
                        item.Click += (s, e) => { Press(gcmd); RefreshUI(); };
                        menu.Items.Add(item);
                    }
                    else menu.Items.Add(new ToolStripSeparator());
                }
                menu.Opening += (s, e) =>
                {
                    foreach (ToolStripItem item in menu.Items)
                        if (item.Tag is CommandBarButton gcmd)
                        {
                            bool enabled = Ask(gcmd, out string reason);
                            item.Enabled = enabled;
                            item.ToolTipText = enabled ? gcmd.HelpText : reason ?? gcmd.HelpText;
                        }
                };
                b.Click += (s, e) => menu.Show(b, new Point(0, b.Height));
                return b;
            }
            return new Label { Text = "|", AutoSize = true, Margin = new Padding(6, 30, 6, 0) };
        }

        private Button NewButton(CommandBarControl c)
        {
            var b = new Button
            {
                Text = c.Caption ?? c.Id,
                Image = c.Image == null ? null : new Bitmap(c.Image, new Size(32, 32)),
                TextImageRelation = TextImageRelation.ImageAboveText,
                AutoSize = true,
                MinimumSize = new Size(70, 70),
                Tag = c,
            };
            m_tips.SetToolTip(b, c.HelpText);
            return b;
        }

        private void UpdateButton(Button b, CommandBarButton cmd)
        {
            bool enabled = Ask(cmd, out string reason);
            if (b.Enabled != enabled) b.Enabled = enabled;
            // a disabled button shows no tooltip: the reason goes into its text as well
            string text = (cmd.Caption ?? cmd.Id) + (enabled || string.IsNullOrEmpty(reason) ? "" : "\n(" + reason + ")");
            if (b.Text != text) b.Text = text;
            string tip = enabled ? cmd.HelpText : (reason ?? cmd.HelpText);
            if (m_tips.GetToolTip(b) != (tip ?? "")) m_tips.SetToolTip(b, tip);
        }

        /// <summary>UpdateCommandUI (and TrackCommandBarControl when disabled); a handler that throws disables the button.</summary>
        private static bool Ask(CommandBarButton cmd, out string disabledReason)
        {
            disabledReason = null;
            try
            {
                if (cmd.QueryEnabled()) return true;
                disabledReason = cmd.QueryDisabledReason();
            }
            catch (Exception ex)
            {
                disabledReason = ex.Message;
            }
            return false;
        }

        /// <summary>A click: errors of the command go to the log, as the host does.</summary>
        private static void Press(CommandBarButton cmd)
        {
            try { cmd.Press(); }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage("Command '" + cmd.Id + "' failed: " + ex.Message, LogMessageSeverity.Error));
            }
        }

        private void ShowToolPage()
        {
            ToolHost host = ToolControlManager.LastHost;
            Control tool = host?.ActiveTool;
            if (tool == null || tool == m_lastTool) return;
            m_lastTool = tool;
            foreach (TabControl tabs in new[] { m_left, m_right })
                foreach (TabPage page in tabs.TabPages)
                    if (page.Tag == host.Window) tabs.SelectedTab = page;
        }

        private void ShowNewLog()
        {
            List<LogMessage> fresh;
            lock (Logger.Messages)
            {
                if (Logger.Messages.Count < m_logCount) { m_log.Items.Clear(); m_logCount = 0; }
                fresh = Logger.Messages.Skip(m_logCount).ToList();
                m_logCount = Logger.Messages.Count;
            }
            if (fresh.Count == 0) return;
            foreach (LogMessage m in fresh)
                m_log.Items.Add((m.Severity == LogMessageSeverity.Information ? "" : m.Severity + ": ") + m.Text);
            m_log.TopIndex = System.Math.Max(0, m_log.Items.Count - 1);
        }
    }
}
