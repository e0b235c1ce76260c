using System;
using System.Windows.Forms;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// The Apply and Cancel row under an editor. The row hides itself once either is pressed, so a visible row
    /// means changes that are not applied yet.
    /// </summary>
    public class SingleRowButtonApplyCancel : UserControl
    {
        public event EventHandler OnApplyPressed;
        public event EventHandler OnCancelPressed;

        public SingleRowButtonApplyCancel(string applyText, string cancelText, bool showApply, bool showCancel)
        {
            Width = 270;
            Dock = DockStyle.Top;
            Height = 31;
            Padding = new Padding(3);
            var apply = new DarkButton { Text = applyText, Dock = DockStyle.Right, Width = 110, Visible = showApply, Padding = new Padding(0) };
            var cancel = new DarkButton { Text = cancelText, Dock = DockStyle.Left, Width = 110, Visible = showCancel, Padding = new Padding(0) };
            apply.Click += (sender, e) =>
            {
                OnApplyPressed?.Invoke(this, e);
                Visible = false;
            };
            cancel.Click += (sender, e) =>
            {
                OnCancelPressed?.Invoke(this, e);
                Visible = false;
            };
            Controls.Add(apply);
            Controls.Add(cancel);
        }
    }
}
