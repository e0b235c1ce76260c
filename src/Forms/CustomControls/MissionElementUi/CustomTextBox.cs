using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A numeric entry box; the Up and Down keys and the mouse wheel step by Increment. Value is the number as
    /// invariant-culture text; typed text is kept between MinValue and MaxValue and OnValueChanged fires when Enter
    /// is pressed, the box is left or the value is stepped.
    /// </summary>
    public class CustomTextBox : UserControl
    {
        readonly DarkTextBox _box = new DarkTextBox { Dock = DockStyle.Fill, TextAlign = HorizontalAlignment.Center };
        string _value = "0";

        public event EventHandler OnValueChanged;

        public CustomTextBox()
        {
            Height = 21;
            Controls.Add(_box);
            _box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Up) Step(Increment);
                else if (e.KeyCode == Keys.Down) Step(-Increment);
                else if (e.KeyCode == Keys.Enter) Commit();
                else return;
                e.SuppressKeyPress = true;
            };
            _box.MouseWheel += (s, e) => Step(e.Delta > 0 ? Increment : -Increment);
            _box.Leave += (s, e) => Commit();
        }

        public float MinValue { get; set; } = float.MinValue;
        public float MaxValue { get; set; } = float.MaxValue;
        public float Increment { get; set; } = 1;
        public bool OnlyPositive { get; set; }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _box.Text = value;
            }
        }

        float Clamp(float v)
        {
            if (OnlyPositive && v < 0) v = 0;
            return Math.Max(MinValue, Math.Min(MaxValue, v));
        }

        void Step(float delta)
        {
            float.TryParse(_value, NumberStyles.Any, CultureInfo.InvariantCulture, out float current);
            SetAndNotify(Clamp(current + delta));
        }

        void Commit()
        {
            string text = _box.Text.Replace(',', '.');
            if (!float.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out float typed))
            {
                _box.Text = _value;
                return;
            }
            SetAndNotify(Clamp(typed));
        }

        void SetAndNotify(float v)
        {
            string text = v.ToString(CultureInfo.InvariantCulture);
            bool changed = text != _value;
            Value = text;
            if (changed) OnValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
