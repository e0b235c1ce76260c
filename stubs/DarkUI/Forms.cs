// Stand-in for the DarkUI library: the dark message box.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DarkUI.Forms
{
    public enum DarkDialogButton { Ok, OkCancel, YesNo, YesNoCancel, AbortRetryIgnore, RetryCancel, Close }

    public static class DarkMessageBox
    {
        public static DialogResult ShowError(string message, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
            => Show(message, caption, buttons, SystemIcons.Error);

        public static DialogResult ShowWarning(string message, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
            => Show(message, caption, buttons, SystemIcons.Warning);

        public static DialogResult ShowInformation(string message, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
            => Show(message, caption, buttons, SystemIcons.Information);

        /// <summary>Shows the box modally; from a worker thread it is shown on the thread of the first open form.</summary>
        static DialogResult Show(string message, string caption, DarkDialogButton buttons, Icon icon)
        {
            // DarkUI's own message box is built and shown with ShowDialog on the calling thread,
            // while this stub first hands a call from another thread to the thread of the first
            // open form.
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => Show(message, caption, buttons, icon)));
            using (var box = new DarkMessageBoxForm(message, caption, buttons, icon))
                return box.ShowDialog();
        }
    }

    class DarkMessageBoxForm : Form
    {
        public DarkMessageBoxForm(string message, string caption, DarkDialogButton buttons, Icon icon)
        {
            Text = caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Config.Colors.GreyBackground;
            ForeColor = Config.Colors.LightText;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            var layout = new TableLayoutPanel { ColumnCount = 2, RowCount = 2, AutoSize = true, Dock = DockStyle.Fill };
            layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Size = new Size(36, 36), SizeMode = PictureBoxSizeMode.CenterImage }, 0, 0);
            layout.Controls.Add(new Label { Text = message ?? "", AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(6, 10, 6, 10) }, 1, 0);
            var buttonRow = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            layout.Controls.Add(buttonRow, 0, 1);
            layout.SetColumnSpan(buttonRow, 2);
            Controls.Add(layout);

            DialogResult[] results;
            switch (buttons)
            {
                case DarkDialogButton.OkCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case DarkDialogButton.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case DarkDialogButton.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case DarkDialogButton.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case DarkDialogButton.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                case DarkDialogButton.Close: results = new[] { DialogResult.Cancel }; break;
                default: results = new[] { DialogResult.OK }; break;
            }
            for (int i = results.Length - 1; i >= 0; i--)
            {
                var result = results[i];
                var button = new Controls.DarkButton
                {
                    Text = buttons == DarkDialogButton.Close ? "Close" : result.ToString(),
                    DialogResult = result,
                    Size = new Size(80, 26)
                };
                buttonRow.Controls.Add(button);
                if (i == 0) AcceptButton = button;
                if (i == results.Length - 1) CancelButton = button;
            }
        }
    }
}
