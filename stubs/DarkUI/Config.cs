// Stand-in for the DarkUI library (dark-themed Windows Forms controls and docking): colour palette.
using System.Drawing;

namespace DarkUI.Config
{
    public static class Colors
    {
        public static Color GreyBackground => Color.FromArgb(60, 63, 65);
        public static Color LightBackground => Color.FromArgb(69, 73, 74);
        public static Color BlueBackground => Color.FromArgb(72, 95, 154);
        public static Color LightText => Color.FromArgb(220, 220, 220);
        public static Color DarkBorder => Color.FromArgb(51, 51, 51);
    }
}
