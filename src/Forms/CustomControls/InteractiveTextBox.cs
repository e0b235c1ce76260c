using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// A quick control on the map: the caption button loads the live value, the box takes a value that is sent
    /// with Enter when it lies in one of the allowed ranges, - and + step, and an optional reset button sets
    /// DefaultValue.
    /// </summary>
    public class InteractiveTextBox : UserControl
    {
        public class Range
        {
            public float minValue;
            public float maxValue;
        }

        readonly DarkButton _main = new DarkButton { Dock = DockStyle.Fill, Padding = new Padding(0) };
        readonly DarkTextBox _box = new DarkTextBox { Dock = DockStyle.Right, Width = 55, TextAlign = HorizontalAlignment.Center };
        readonly DarkButton _minus = new DarkButton { Text = "-", Dock = DockStyle.Right, Width = 22, Padding = new Padding(0) };
        readonly DarkButton _plus = new DarkButton { Text = "+", Dock = DockStyle.Right, Width = 22, Padding = new Padding(0) };
        readonly DarkButton _reset = new DarkButton { Text = "×", Dock = DockStyle.Right, Width = 22, Padding = new Padding(0), Visible = false };
        List<Range> _ranges = new List<Range>();
        bool _settingValue;

        public event EventHandler OnMainButtonClicked;
        public event EventHandler OnValueChanged;
        public event EventHandler OnIncreaseClicked;
        public event EventHandler OnDecreaseClicked;

        public InteractiveTextBox()
        {
            BackColor = Colors.GreyBackground;
            Controls.Add(_main);
            Controls.Add(_reset);
            Controls.Add(_minus);
            Controls.Add(_box);
            Controls.Add(_plus);
            _main.Click += (s, e) =>
            {
                IsInputActive = false;
                OnMainButtonClicked?.Invoke(this, e);
            };
            _minus.Click += (s, e) => OnDecreaseClicked?.Invoke(this, e);
            _plus.Click += (s, e) => OnIncreaseClicked?.Invoke(this, e);
            _reset.Click += (s, e) =>
            {
                Value = float.IsNaN(DefaultValue) ? "NaN" : DefaultValue.ToString(CultureInfo.InvariantCulture);
                IsInputActive = false;
                OnValueChanged?.Invoke(this, e);
            };
            _box.TextChanged += (s, e) =>
            {
                if (_settingValue) return;
                IsInputActive = true;
                _box.BackColor = IsAllowed(_box.Text) ? Colors.LightBackground : Color.DarkRed;
            };
            _box.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                e.SuppressKeyPress = true;
                if (!IsAllowed(_box.Text)) return;
                OnValueChanged?.Invoke(this, e);
                IsInputActive = false;
            };
        }

        public string Value
        {
            get { return _box.Text.Replace(',', '.'); }
            set
            {
                _settingValue = true;
                _box.Text = value;
                _box.BackColor = Colors.LightBackground;
                _settingValue = false;
            }
        }

        public float Increment { get; set; } = 1;
        public float DefaultValue { get; set; } = float.NaN;
        /// <summary>Set while the box holds a value the user typed and has not sent yet.</summary>
        public bool IsInputActive { get; set; }
        /// <summary>The value is an angle, so stepping wraps around 0..359.</summary>
        public bool IsDegreesValue { get; set; }

        public bool UseResetFunction
        {
            get { return _reset.Visible; }
            set { _reset.Visible = value; }
        }

        public string ActionText
        {
            get { return _main.Text; }
            set { _main.Text = value; }
        }

        public void SetAllowedRange(List<Range> ranges)
        {
            _ranges = ranges ?? new List<Range>();
        }

        /// <summary>Whether text is a number inside one of the allowed ranges ("NaN" passes where reset is used).</summary>
        public bool IsAllowed(string text)
        {
            if (UseResetFunction && text == "NaN") return true;
            if (!float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || float.IsNaN(v))
                return false;
            if (IsDegreesValue) v = ((v % 360) + 360) % 360;
            return _ranges.Count == 0 || _ranges.Any(r => v >= r.minValue && v <= r.maxValue);
        }
    }
}
