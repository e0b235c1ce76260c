using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// A tool strip item showing the link quality: four bars for the local link (LocalQuality, percent) beside four for
    /// the vehicle's side (RemoteQuality), coloured green, orange or red.
    /// </summary>
    public class SignalQuality : ToolStripItem
    {
        /// <summary>Raw signal strength, 0 to 255.</summary>
        public int RSSI { get; set; }
        public int LocalQuality { get; set; }
        public int RemoteQuality { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int half = Width / 2;
            DrawBars(e.Graphics, new Rectangle(1, 4, half - 2, Height - 8), LocalQuality);
            DrawBars(e.Graphics, new Rectangle(half + 1, 4, half - 2, Height - 8), RemoteQuality);
        }

        static void DrawBars(Graphics g, Rectangle area, int percent)
        {
            Color on = percent >= 60 ? Color.LimeGreen : percent >= 30 ? Color.Orange : Color.Red;
            int barWidth = System.Math.Max(1, area.Width / 4 - 1);
            for (int i = 0; i < 4; i++)
            {
                int height = area.Height * (i + 1) / 4;
                var bar = new Rectangle(area.X + i * (barWidth + 1), area.Bottom - height, barWidth, height);
                using (var brush = new SolidBrush(percent > i * 25 ? on : Color.DimGray))
                    g.FillRectangle(brush, bar);
            }
        }
    }
}
