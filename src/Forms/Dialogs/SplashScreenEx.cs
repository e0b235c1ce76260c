using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// The start form: shows the splash image while the main window is built, then hides and stays as the
    /// message-loop form. The main window ends the program when it closes.
    /// </summary>
    public class SplashScreenEx : Form
    {
        readonly bool _startModuleManager;

        public SplashScreenEx(bool startModuleManager)
        {
            _startModuleManager = startModuleManager;
            Image splash = Properties.Resources.GD_splash;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(60, 63, 65);
            ClientSize = splash.Size;
            Controls.Add(new PictureBox { Image = splash, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage });
            Controls.Add(new Label
            {
                Text = "Loading...",
                ForeColor = Color.FromArgb(220, 220, 220),
                BackColor = Color.Transparent,
                Dock = DockStyle.Bottom,
                TextAlign = ContentAlignment.MiddleCenter
            });
        }

        /// <summary>The main window is built once the splash has been drawn; building it keeps the UI thread busy.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var start = new Timer { Interval = 300 };
            start.Tick += (s, a) =>
            {
                start.Dispose();
                var main = new MainView(_startModuleManager);
                main.Show();
                Hide();
            };
            start.Start();
        }
    }
}
