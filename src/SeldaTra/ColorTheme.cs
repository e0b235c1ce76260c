using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using torsaFen.Properties;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// The Day and Night colour schemes. ApplyTheme recolours a control tree: a control whose colour belongs to a
    /// scheme gets the matching colour of Theme; any other colour (a red warning, a green button) is kept.
    /// </summary>
    public class ColorTheme
    {
        public enum ColorScheme { Day, Night }

        static readonly Color NightBack = Color.FromArgb(60, 63, 65), NightFore = Color.FromArgb(220, 220, 220), NightLight = Color.FromArgb(69, 73, 74);
        static readonly Color DayBack = Color.FromArgb(240, 240, 240), DayFore = Color.FromArgb(30, 30, 30), DayLight = Color.White;

        public ColorScheme Theme { get; set; } = ColorScheme.Night;

        public Color BackColor => Theme == ColorScheme.Day ? DayBack : NightBack;
        public Color ForeColor => Theme == ColorScheme.Day ? DayFore : NightFore;
        /// <summary>Background of entry fields.</summary>
        public Color BackColorLight => Theme == ColorScheme.Day ? DayLight : NightLight;

        public void ApplyTheme(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                control.BackColor = Map(control.BackColor);
                control.ForeColor = MapFore(control.ForeColor);
                if (control.ContextMenuStrip != null) ApplyTheme(control.ContextMenuStrip);
                if (control is ToolStrip strip) ApplyTheme(strip);
                ApplyTheme(control.Controls);
            }
        }

        void ApplyTheme(ToolStrip strip)
        {
            strip.BackColor = Map(strip.BackColor);
            strip.ForeColor = MapFore(strip.ForeColor);
            foreach (ToolStripItem item in strip.Items)
            {
                item.BackColor = Map(item.BackColor);
                item.ForeColor = MapFore(item.ForeColor);
            }
        }

        /// <summary>A text colour of either scheme gets the text colour of Theme; white text (group box titles) stays.</summary>
        Color MapFore(Color c)
        {
            int argb = c.ToArgb();
            return argb == NightFore.ToArgb() || argb == DayFore.ToArgb() ? ForeColor : c;
        }

        Color Map(Color c)
        {
            int argb = c.ToArgb();
            if (argb == NightBack.ToArgb() || argb == DayBack.ToArgb()) return BackColor;
            if (argb == NightFore.ToArgb() || argb == DayFore.ToArgb()) return ForeColor;
            if (argb == NightLight.ToArgb() || argb == DayLight.ToArgb()) return BackColorLight;
            return c;
        }

        /// <summary>Gives the map's planning and zoom buttons the icon set of a scheme (the _b icons at night).</summary>
        public void SwitchIcons(ColorScheme scheme)
        {
            var map = MainView._dockMap;
            if (map == null) return;
            bool night = scheme == ColorScheme.Night;
            var icons = new Dictionary<Button, Bitmap>
            {
                { map.BTN_wp_Takeoff, night ? Resources.takeoff_b : Resources.takeoff },
                { map.BTN_wp_Waypoint, night ? Resources.waypoint_b : Resources.waypoint },
                { map.BTN_wp_Loiter, night ? Resources.loiter_b : Resources.loiter },
                { map.BTN_wp_Land, night ? Resources.land_b : Resources.land },
                { map.BTN_wp_Survey, night ? Resources.survey_b : Resources.survey },
                { map.BTN_wp_Coridor, night ? Resources.corridor_b : Resources.corridor },
                { map.BTN_wp_POI, night ? Resources.poi_b : Resources.poi },
                { map.BTN_wp_RallyPoint, night ? Resources.rally_b : Resources.rally },
                { map.BTN_wp_NoFlyCircle, night ? Resources.geoCircle_b : Resources.geoCircle },
                { map.BTN_wp_NoFlyRect, night ? Resources.geoPoly_b : Resources.geoPoly },
                { map.BTN_ZoomIn, night ? Resources.plus_b : Resources.plus },
                { map.BTN_ZoomOut, night ? Resources.minus_b : Resources.minus },
            };
            foreach (var icon in icons)
                icon.Key.BackgroundImage = icon.Value;
        }
    }
}
