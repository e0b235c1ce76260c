using System;
using System.Windows.Forms;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// A single row holding one button; with fullWidth it spans the row, otherwise it sits at the right.
    /// </summary>
    public class SingleRowButton : UserControl
    {
        public event EventHandler OnPressed;

        public SingleRowButton(string text, bool fullWidth)
        {
            Width = 270;
            Dock = DockStyle.Top;
            Height = 27;
            Padding = new Padding(3);
            var button = new DarkButton { Text = text, Dock = fullWidth ? DockStyle.Fill : DockStyle.Right, Width = 110, Padding = new Padding(0) };
            button.Click += (sender, e) => OnPressed?.Invoke(this, e);
            Controls.Add(button);
        }
    }
}
