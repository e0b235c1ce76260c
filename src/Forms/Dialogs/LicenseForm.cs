using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;
using DarkUI.Controls;
using DarkUI.Forms;
using torsaFen.SeldaTra.Lic;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// The activation form over the disabled main window. It shows this machine's id, which the licence is issued
    /// for; "Check licence" asks the licence server, and only a licence the server confirms enables the main
    /// window. "Exit" ends the program.
    /// </summary>
    public class LicenseForm : Form
    {
        readonly string _guid;
        readonly DarkLabel _status;

        public LicenseForm(string guid)
        {
            _guid = guid;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            ClientSize = new Size(460, 190);
            Padding = new Padding(1);

            Controls.Add(new DarkLabel { Text = "Dranerel GCS is not activated on this computer.", Font = new Font(Font, FontStyle.Bold), Location = new Point(16, 16), Size = new Size(428, 20) });
            Controls.Add(new DarkLabel { Text = "Send this machine id to your supplier to activate the licence:", Location = new Point(16, 44), Size = new Size(428, 20) });
            Controls.Add(new DarkTextBox { Text = guid, ReadOnly = true, Location = new Point(16, 68), Size = new Size(428, 22) });
            _status = new DarkLabel { ForeColor = Color.OrangeRed, Location = new Point(16, 100), Size = new Size(428, 36) };
            Controls.Add(_status);
            var check = new DarkButton { Text = "Check licence", Location = new Point(232, 146), Size = new Size(110, 28) };
            var exit = new DarkButton { Text = "Exit", Location = new Point(354, 146), Size = new Size(90, 28) };
            check.Click += (s, e) => CheckLicence();
            exit.Click += (s, e) => Application.Exit();
            Controls.Add(check);
            Controls.Add(exit);

            // The form stays above the disabled main window, also when that is shown after it.
            var main = MainView.GetInstance();
            if (main != null)
            {
                Owner = main;
                main.Shown += (s, e) => BringToFront();
            }
        }

        void CheckLicence()
        {
            bool valid;
            try
            {
                valid = LicenseValidator.Instance().Validate(_guid);
            }
            catch (Exception ex)
            {
                MainView.log.Warning("Licence check failed", ex);
                _status.Text = "The licence server cannot be reached. Please retry later.";
                return;
            }
            if (!valid)
            {
                _status.Text = "No licence is registered for this computer.";
                return;
            }
            var main = MainView.GetInstance();
            if (main != null) main.Enabled = true;
            Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
