using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// Asks a yes/no question and is shown modally by its constructor. Result is Yes when confirmed and Abort
    /// otherwise. Empty button texts mean "Yes" and "No".
    /// </summary>
    public class ConfirmationDialog : Form
    {
        public ConfirmationDialog(string title, string message, string yesText, string noText)
        {
            Result = DialogResult.Abort;
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            ClientSize = new Size(400, 150);

            Controls.Add(new DarkLabel { Text = title, Font = new Font(Font, FontStyle.Bold), Location = new Point(12, 10), Size = new Size(376, 20) });
            Controls.Add(new DarkLabel { Text = message, Location = new Point(12, 36), Size = new Size(376, 70) });
            var yes = new DarkButton { Text = string.IsNullOrEmpty(yesText) ? "Yes" : yesText, Location = new Point(216, 112), Size = new Size(80, 26) };
            var no = new DarkButton { Text = string.IsNullOrEmpty(noText) ? "No" : noText, Location = new Point(308, 112), Size = new Size(80, 26), DialogResult = DialogResult.Abort };
            yes.Click += (s, e) =>
            {
                Result = DialogResult.Yes;
                DialogResult = DialogResult.Yes;
            };
            Controls.Add(yes);
            Controls.Add(no);
            CancelButton = no;

            ShowDialog();
        }

        public DialogResult Result { get; private set; }
    }
}
