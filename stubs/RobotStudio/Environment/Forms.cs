// Stand-in for RobotStudio (ABB.Robotics.RobotStudio.Stations.Forms): tool control base and number boxes, written from RS_3DP's callers.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Environment;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    /// <summary>A tool shown by ToolControlManager.ShowTool in a tool host (the browser pane).</summary>
    public class ToolControlBase : UserControl
    {
        public string Caption { get; set; }
        /// <summary>True: the tool fills the height of its host; false: it keeps its own height.</summary>
        public bool AdjustableHeight { get; set; }
        /// <summary>Fired when the tool is closed or replaced by another tool.</summary>
        public event EventHandler Deactivate;

        internal ToolHost Host { get; set; }

        protected virtual void OnDeactivate(EventArgs e) { Deactivate?.Invoke(this, e); }
        internal void RaiseDeactivate() { OnDeactivate(EventArgs.Empty); }

        /// <summary>Closes the tool: Deactivate fires, it leaves its host and is disposed.</summary>
        public void CloseTool()
        {
            if (Host != null) { Host.Close(); return; }
            RaiseDeactivate();
            Parent?.Controls.Remove(this);
            Dispose();
        }
    }

    /// <summary>A labelled text box for one number. Value, MinValue, MaxValue and StepSize are in SI units
    /// (m, rad, s); the box shows Length in mm and Angle in degrees.</summary>
    public class NumericTextBox : UserControl
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Top, Height = 14, AutoEllipsis = true };
        private readonly TextBox m_text = new TextBox { Dock = DockStyle.Top };
        private ErrorProvider m_ownErrors;
        private double m_value;
        private string m_labelText = "";
        private BuiltinQuantity m_quantity = BuiltinQuantity.None;
        private bool m_settingText;
        private bool m_edited;
        private bool m_showLabel = true;

        public NumericTextBox()
        {
            Controls.Add(m_text);
            Controls.Add(m_label);
            Height = 34;
            m_text.TextChanged += (s, e) => { if (!m_settingText) m_edited = true; };
            m_text.KeyDown += TextKeyDown;
            m_text.Leave += (s, e) => Commit();
            ShowText();
        }

        /// <summary>Fired when Value changes (typed by the user or set by code).</summary>
        public event EventHandler ValueChanged;

        public double Value
        {
            get { return m_value; }
            set
            {
                bool changed = !m_value.Equals(value);
                m_value = value;
                ShowText();
                if (changed) ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public double MinValue { get; set; } = double.MinValue;
        public double MaxValue { get; set; } = double.MaxValue;
        public double StepSize { get; set; } = 1;
        public BuiltinQuantity Quantity { get { return m_quantity; } set { m_quantity = value; ShowLabelText(); ShowText(); } }
        public string LabelText { get { return m_labelText; } set { m_labelText = value ?? ""; ShowLabelText(); } }
        public bool ShowLabel { get { return m_showLabel; } set { m_showLabel = value; m_label.Visible = value; Height = value ? 34 : 20; } }
        public bool ReadOnly { get { return m_text.ReadOnly; } set { m_text.ReadOnly = value; } }
        /// <summary>True once the user has typed a value.</summary>
        public bool UserEdited { get; set; }
        public string ExpressionErrorString { get; set; } = "Bad Expression";
        public string MinValueErrorString { get; set; } = "Value is below minimum";
        public string MaxValueErrorString { get; set; } = "Value exceeds maximum";
        /// <summary>Where input errors are shown (the box's own provider when null).</summary>
        public ErrorProvider ErrorProviderControl { get; set; }

        private double DisplayScale
        {
            get
            {
                switch (m_quantity)
                {
                    case BuiltinQuantity.Length: return 1000.0;
                    case BuiltinQuantity.Angle: return 180.0 / System.Math.PI;
                    default: return 1.0;
                }
            }
        }

        private string Unit
        {
            get
            {
                switch (m_quantity)
                {
                    case BuiltinQuantity.Length: return "mm";
                    case BuiltinQuantity.Angle: return "deg";
                    case BuiltinQuantity.Time: return "s";
                    default: return "";
                }
            }
        }

        private void ShowLabelText()
        {
            m_label.Text = Unit.Length > 0 ? m_labelText + " (" + Unit + ")" : m_labelText;
        }

        private void ShowText()
        {
            m_settingText = true;
            m_text.Text = (m_value * DisplayScale).ToString("0.######", CultureInfo.InvariantCulture);
            m_settingText = false;
            m_edited = false;
            SetError("");
        }

        private void TextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { Commit(); e.Handled = e.SuppressKeyPress = true; }
            else if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !ReadOnly)
            {
                double v = m_value + (e.KeyCode == Keys.Up ? StepSize : -StepSize);
                if (v >= MinValue && v <= MaxValue) { UserEdited = true; Value = v; }
                e.Handled = true;
            }
        }

        /// <summary>Takes the typed text as the new Value when it is a number within MinValue..MaxValue.</summary>
        private void Commit()
        {
            if (!m_edited || ReadOnly) return;
            string t = m_text.Text.Trim();
            // Only a plain number is read here, first in the invariant and then in the current
            // culture, so an arithmetic expression, which RobotStudio's number boxes evaluate,
            // gets the expression error instead.
            if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double shown)
                && !double.TryParse(t, NumberStyles.Float, CultureInfo.CurrentCulture, out shown))
            {
                SetError(ExpressionErrorString);
                return;
            }
            double v = shown / DisplayScale;
            if (v < MinValue) { SetError(MinValueErrorString); return; }
            if (v > MaxValue) { SetError(MaxValueErrorString); return; }
            UserEdited = true;
            if (m_value.Equals(v)) ShowText(); else Value = v;
        }

        private void SetError(string text)
        {
            ErrorProvider p = ErrorProviderControl;
            if (p == null)
            {
                if (text.Length == 0 && m_ownErrors == null) return;
                p = m_ownErrors ?? (m_ownErrors = new ErrorProvider());
            }
            p.SetError(m_text, text);
        }
    }

    /// <summary>A row (or column) of NumTextBoxes number boxes for x, y, z.</summary>
    public class PositionControl : UserControl
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Top, Height = 14, AutoEllipsis = true };
        private readonly Panel m_boxes = new Panel { Dock = DockStyle.Fill };
        private NumericTextBox[] m_numbers = new NumericTextBox[0];
        private BuiltinQuantity m_quantity = BuiltinQuantity.Length;
        private bool m_readOnly;
        private bool m_vertical;
        private bool m_showLabel = true;
        private string m_expressionError = "Bad Expression", m_minError = "Value is below minimum", m_maxError = "Value exceeds maximum";
        private ErrorProvider m_errorProvider;

        public PositionControl()
        {
            Controls.Add(m_boxes);
            Controls.Add(m_label);
            m_boxes.Layout += (s, e) => ArrangeBoxes();
            NumTextBoxes = 3;
            Height = 34;
        }

        public int NumTextBoxes
        {
            get { return m_numbers.Length; }
            set
            {
                Vector3 v = Value;
                m_boxes.Controls.Clear();
                m_numbers = new NumericTextBox[System.Math.Max(0, System.Math.Min(3, value))];
                for (int i = 0; i < m_numbers.Length; i++) m_numbers[i] = new NumericTextBox { ShowLabel = false };
                m_boxes.Controls.AddRange(m_numbers);
                Apply();
                Value = v;
                ArrangeBoxes();
            }
        }

        /// <summary>x, y, z of the boxes (SI units); a missing box counts as 0.</summary>
        public Vector3 Value
        {
            get { return new Vector3(Get(0), Get(1), Get(2)); }
            set { Set(0, value.x); Set(1, value.y); Set(2, value.z); }
        }

        public string LabelText { get { return m_label.Text; } set { m_label.Text = value; } }
        public bool ShowLabel { get { return m_showLabel; } set { m_showLabel = value; m_label.Visible = value; } }
        /// <summary>The quantity of the numbers (Length: shown in mm).</summary>
        public BuiltinQuantity LabelQuantity { get { return m_quantity; } set { m_quantity = value; Apply(); } }
        public bool ReadOnly { get { return m_readOnly; } set { m_readOnly = value; Apply(); } }
        public bool VerticalLayout { get { return m_vertical; } set { m_vertical = value; ArrangeBoxes(); } }
        /// <summary>The frame the values are given in (null: world).</summary>
        public object RefCoordSys { get; set; }
        public string ExpressionErrorString { get { return m_expressionError; } set { m_expressionError = value; Apply(); } }
        public string MinValueErrorString { get { return m_minError; } set { m_minError = value; Apply(); } }
        public string MaxValueErrorString { get { return m_maxError; } set { m_maxError = value; Apply(); } }
        public ErrorProvider ErrorProviderControl { get { return m_errorProvider; } set { m_errorProvider = value; Apply(); } }

        private double Get(int i) { return i < m_numbers.Length ? m_numbers[i].Value : 0.0; }
        private void Set(int i, double v) { if (i < m_numbers.Length) m_numbers[i].Value = v; }

        private void Apply()
        {
            foreach (NumericTextBox n in m_numbers)
            {
                n.Quantity = m_quantity;
                n.ReadOnly = m_readOnly;
                n.ExpressionErrorString = m_expressionError;
                n.MinValueErrorString = m_minError;
                n.MaxValueErrorString = m_maxError;
                n.ErrorProviderControl = m_errorProvider;
            }
        }

        private void ArrangeBoxes()
        {
            int n = m_numbers.Length;
            if (n == 0 || m_numbers.Any(b => b == null)) return;
            int w = m_boxes.ClientSize.Width, gap = 4;
            for (int i = 0; i < n; i++)
            {
                if (m_vertical)
                    m_numbers[i].SetBounds(0, i * 22, w, 20);
                else
                {
                    int bw = System.Math.Max(10, (w - gap * (n - 1)) / n);
                    m_numbers[i].SetBounds(i * (bw + gap), 0, bw, 20);
                }
            }
        }
    }
}
