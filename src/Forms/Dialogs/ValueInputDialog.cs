/*
 * Collects one text value in a modal dialog. The constructor builds the controls and then blocks
 * in ShowDialog, so the caller reads Result and Value as soon as construction returns. The OK
 * button runs Confirm, which validates through the static Check. If the text fails, Confirm shows
 * the reason in the orange label and keeps the dialog open; if it passes, Confirm stores the
 * trimmed text and closes with OK. Every other way of closing leaves Result at Cancel and Value at
 * the default text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// Asks for one value and is shown modally by its constructor. Result is OK when the value was confirmed;
    /// a numeric value must lie between min and max (float.MinValue/MaxValue: no bound), and be whole unless
    /// allowDecimals.
    /// </summary>
    public class ValueInputDialog : Form
    {
        readonly DarkTextBox _input;
        readonly DarkLabel _error;
        readonly float _min, _max;
        readonly bool _numeric, _allowDecimals;

        public ValueInputDialog(string prompt, string defaultText, float min, float max, bool numeric, bool allowDecimals, string okText, string cancelText)
        {
            _min = min;
            _max = max;
            _numeric = numeric;
            _allowDecimals = allowDecimals;
            // Result starts as Cancel so that Escape, the Cancel button or the close box all
            // report Cancel; only a passing Confirm changes it. Value keeps defaultText, which may
            // be null.
            Result = DialogResult.Cancel;
            Value = defaultText;

            Text = "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            ClientSize = new Size(360, 130);

            Controls.Add(new DarkLabel { Text = prompt, Location = new Point(12, 12), Size = new Size(336, 20) });
            // A null default is shown as an empty box, but Value itself stays null until a confirm
            // succeeds.
            _input = new DarkTextBox { Text = defaultText ?? "", Location = new Point(12, 36), Size = new Size(336, 22) };
            Controls.Add(_input);
            _error = new DarkLabel { ForeColor = Color.OrangeRed, Location = new Point(12, 62), Size = new Size(336, 20) };
            Controls.Add(_error);
            var ok = new DarkButton { Text = okText, Location = new Point(176, 92), Size = new Size(80, 26) };
            var cancel = new DarkButton { Text = cancelText, Location = new Point(268, 92), Size = new Size(80, 26), DialogResult = DialogResult.Cancel };
            // The OK button has no DialogResult of its own, so clicking it or pressing Enter does
            // not close the form; only Confirm closes it, and only after Check passes.
            ok.Click += (s, e) => Confirm();
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // ShowDialog blocks until the form closes, so Result and Value are final by the time
            // the constructor returns.
            ShowDialog();
        }

        public DialogResult Result { get; private set; }
        public string Value { get; set; }

        void Confirm()
        {
            string error = Check(_input.Text, _min, _max, _numeric, _allowDecimals);
            if (error != null)
            {
                _error.Text = error;
                return;
            }
            // Value is trimmed but keeps the user's decimal separator; Check replaced the comma
            // only in its own copy, so "2,5" is stored as typed.
            Value = _input.Text.Trim();
            Result = DialogResult.OK;
            // Setting Form.DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Null when text is an acceptable answer, else the reason it is not.</summary>
        public static string Check(string text, float min, float max, bool numeric, bool allowDecimals)
        {
            // Non-numeric input accepts any text, including empty.
            if (!numeric) return null;
            // A comma counts as a decimal point and parsing is culture-independent, so " 2,5 "
            // becomes "2.5" and then 2.5.
            string t = (text ?? "").Trim().Replace(',', '.');
            // "NaN" parses under NumberStyles.Float, so it is rejected here; otherwise it would
            // slip past every comparison below.
            if (!double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) || double.IsNaN(value))
                return "Please enter a number.";
            // With allowDecimals false, 2.5 fails because Floor gives 2, while -3.0 passes.
            if (!allowDecimals && value != Math.Floor(value))
                return "Please enter a whole number.";
            // && binds tighter than ||, so each bound is tested only when it is not its sentinel.
            // For example, min 0 and max float.MaxValue with -1 entered gives "Please enter a
            // value from 0 to ∞."
            if (min != float.MinValue && value < min || max != float.MaxValue && value > max)
                return string.Format(CultureInfo.InvariantCulture, "Please enter a value from {0} to {1}.",
                    min == float.MinValue ? "-∞" : min.ToString(CultureInfo.InvariantCulture),
                    max == float.MaxValue ? "∞" : max.ToString(CultureInfo.InvariantCulture));
            return null;
        }
    }
}
