// Stand-in for the GMap.NET map library: the Windows Forms map control, overlays, markers and routes.
// It draws no tiles (they come from outside servers): a plain background under the routes and markers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// Keeps markers and routes as latitude and longitude and projects them to pixels on each paint
    /// through the control's Position and Zoom. Adding an overlay to the control, or a marker or
    /// route to an overlay, sets the back-reference that later changes use to call InvalidateSafe
    /// for a repaint. OnPaint draws a plain background, an optional grid and the routes, then the
    /// markers with the graphics origin moved to the control centre, which is why LocalPosition is
    /// centre-relative, then a hover tooltip, the wind arrow, the scale and the warnings. The mouse
    /// handlers hit-test visible markers against LocalArea, the last one drawn winning, and raise
    /// the enter, leave and click events.
    /// </summary>
    public enum MarkerTooltipMode { OnMouseOver, Never, Always }
    public enum HelperLineOptions { DontShow, ShowAlways, ShowOnModifierKey }
    public enum ScaleModes { Integer, Fractional }

    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);
    public delegate void MarkerEnter(GMapMarker item);
    public delegate void MarkerLeave(GMapMarker item);

    [Serializable]
    public class GMapMarker
    {
        PointLatLng _position;
        Point? _toolTipPosition;

        public GMapMarker(PointLatLng pos) { _position = pos; }

        public PointLatLng Position
        {
            get { return _position; }
            set { _position = value; Overlay?.Control?.InvalidateSafe(); }
        }

        /// <summary>Position in pixels relative to the centre of the control, where OnRender draws.</summary>
        public Point LocalPosition
        {
            get
            {
                var control = Overlay?.Control;
                if (control == null) return Point.Empty;
                var p = control.FromLatLngToLocal(Position);
                return new Point((int)p.X - control.Width / 2, (int)p.Y - control.Height / 2);
            }
        }

        public Size Size { get; set; }
        public object Tag { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public MarkerTooltipMode ToolTipMode { get; set; } = MarkerTooltipMode.OnMouseOver;
        public string ToolTipText { get; set; }

        public Point ToolTipPosition
        {
            get { return _toolTipPosition ?? LocalPosition; }
            set { _toolTipPosition = value; }
        }

        public GMapOverlay Overlay { get; internal set; }

        /// <summary>The area the mouse hits: Size centred on LocalPosition.</summary>
        public Rectangle LocalArea
        {
            get
            {
                var p = LocalPosition;
                return new Rectangle(p.X - Size.Width / 2, p.Y - Size.Height / 2, Size.Width, Size.Height);
            }
        }

        public virtual void OnRender(Graphics g) { }
    }

    [Serializable]
    public class GMapRoute
    {
        public GMapRoute(string name) { Name = name; }

        public string Name { get; }
        public List<PointLatLng> Points { get; } = new List<PointLatLng>();
        public Pen Stroke { get; set; } = new Pen(Color.MidnightBlue, 3);
        public bool IsVisible { get; set; } = true;
        public bool RenderAsSpline { get; set; }
        public bool RenderDistances { get; set; }
        /// <summary>0 for metric, otherwise imperial: the unit written after each leg's length.</summary>
        public int DistanceDisplayUnits { get; set; }
        /// <summary>Metres are multiplied by this before they are written.</summary>
        public double DistanceDisplayMultiplier { get; set; } = 1;
        /// <summary>Index of the leg (from point i to i+1) that is not drawn; -1 draws every leg.</summary>
        public int RouteNoDrawIndex { get; set; } = -1;
        public GMapOverlay Overlay { get; internal set; }

        /// <summary>Length of the route in kilometres.</summary>
        public double Distance
        {
            get
            {
                double d = 0;
                for (int i = 1; i < Points.Count; i++)
                    d += MercatorProjection.Instance.GetDistance(Points[i - 1], Points[i]);
                return d;
            }
        }

        internal void Render(Graphics g, GMapControl control)
        {
            var pts = Points.ToArray();
            if (pts.Length < 2) return;
            var local = pts.Select(p => { var l = control.FromLatLngToLocal(p); return new PointF(l.X, l.Y); }).ToArray();
            if (RenderAsSpline && RouteNoDrawIndex < 0)
                g.DrawCurve(Stroke, local);
            else
                for (int i = 0; i < local.Length - 1; i++)
                    if (i != RouteNoDrawIndex)
                        g.DrawLine(Stroke, local[i], local[i + 1]);

            if (!RenderDistances) return;
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            using (var back = new SolidBrush(Color.FromArgb(160, Color.Black)))
                for (int i = 0; i < local.Length - 1; i++)
                {
                    if (i == RouteNoDrawIndex) continue;
                    double length = MercatorProjection.Instance.GetDistance(pts[i], pts[i + 1]) * 1000 * DistanceDisplayMultiplier;
                    string text = length.ToString("0") + (DistanceDisplayUnits == 0 ? " m" : " ft");
                    var size = g.MeasureString(text, font);
                    var mid = new PointF((local[i].X + local[i + 1].X) / 2 - size.Width / 2, (local[i].Y + local[i + 1].Y) / 2 - size.Height / 2);
                    g.FillRectangle(back, mid.X, mid.Y, size.Width, size.Height);
                    g.DrawString(text, font, Brushes.White, mid);
                }
        }
    }

    public class GMapOverlay
    {
        GMapControl _control;

        public GMapOverlay(string id)
        {
            Id = id;
            Markers.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (GMapMarker m in e.NewItems) m.Overlay = this;
                if (e.OldItems != null) foreach (GMapMarker m in e.OldItems) if (m.Overlay == this) m.Overlay = null;
                Control?.InvalidateSafe();
            };
            Routes.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (GMapRoute r in e.NewItems) r.Overlay = this;
                Control?.InvalidateSafe();
            };
        }

        public string Id { get; }
        public bool IsVisibile { get; set; } = true;
        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public ObservableCollection<GMapRoute> Routes { get; } = new ObservableCollection<GMapRoute>();

        public GMapControl Control
        {
            get { return _control; }
            internal set { _control = value; }
        }
    }

    public class GMapControl : UserControl
    {
        PointLatLng _position = new PointLatLng(0, 0);
        double _zoom;
        GMapMarker _hovered;
        bool _showWarningOverlay;
        readonly List<KeyValuePair<string, Color?>> _warnings = new List<KeyValuePair<string, Color?>>();

        public GMapControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Overlays.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (GMapOverlay o in e.NewItems) o.Control = this;
                if (e.OldItems != null) foreach (GMapOverlay o in e.OldItems) o.Control = null;
                InvalidateSafe();
            };
        }

        // The view
        public PointLatLng Position
        {
            get { return _position; }
            set { _position = value; InvalidateSafe(); }
        }

        /// <summary>Zoom level, kept between MinZoom and MaxZoom.</summary>
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                double z = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (ScaleMode == ScaleModes.Integer) z = Math.Round(z);
                _zoom = z;
                InvalidateSafe();
            }
        }

        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 24;
        /// <summary>
        /// In GMap.NET, Bearing rotates the map view; this stub draws routes and markers unrotated
        /// and uses Bearing only to turn the wind arrow in DrawWind.
        /// </summary>
        public float Bearing { get; set; }
        public GMapProvider MapProvider { get; set; } = EmptyProvider.Instance;
        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();

        public string CacheLocation
        {
            get { return GMaps.Instance.PrimaryCache.Location; }
            set { GMaps.Instance.PrimaryCache.Location = value; }
        }

        // Settings the designer sets
        public bool ForceDoubleBuffer { get; set; }
        public bool MapScaleInfoEnabled { get; set; }
        public bool DisableFocusOnMouseEnter { get; set; }
        /// <summary>
        /// Only stored here: dragging with the mouse never pans this map, whereas the GMap.NET
        /// control pans on a drag when this is true.
        /// </summary>
        public bool CanDragMap { get; set; }
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public bool RoutesEnabled { get; set; } = true;
        public bool PolygonsEnabled { get; set; } = true;
        public bool MouseWheelZoomEnabled { get; set; } = true;
        public MouseWheelZoomType MouseWheelZoomType { get; set; } = MouseWheelZoomType.MousePositionWithoutCenter;
        public bool ShowTileGridLines { get; set; }
        public Color EmptyTileColor { get; set; } = Color.Navy;
        public Color SelectedAreaFillColor { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemory { get; set; }
        public int RetryLoadTile { get; set; }
        public ScaleModes ScaleMode { get; set; } = ScaleModes.Integer;

        /// <summary>Set when the mouse wheel has zoomed; the program clears it.</summary>
        public bool IsZoomChanged { get; set; }

        // Warning overlay and wind display
        public bool ShowWarningOverlay
        {
            get { return _showWarningOverlay; }
            set { _showWarningOverlay = value; InvalidateSafe(); }
        }

        public int GetWarningMessagesCount { get { lock (_warnings) return _warnings.Count; } }
        public void CleanWarningMessages() { lock (_warnings) _warnings.Clear(); }
        public void PushWarningMessage(string msg, Color? color = null) { lock (_warnings) _warnings.Add(new KeyValuePair<string, Color?>(msg, color)); InvalidateSafe(); }
        public int WindDirection { get; set; }
        public float WindSpeedTelemetry { get; set; }
        public string WindSpeedUnits { get; set; } = "";

        public event MarkerClick OnMarkerClick;
        public event MarkerEnter OnMarkerEnter;
        public event MarkerLeave OnMarkerLeave;

        internal void InvalidateSafe()
        {
            if (!IsHandleCreated || IsDisposed) return;
            if (InvokeRequired) BeginInvoke(new Action(Invalidate));
            else Invalidate();
        }

        // Projection between the view and the control's client pixels
        MercatorProjection Projection => MercatorProjection.Instance;

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            Projection.ToPixel(point, Zoom, out double x, out double y);
            Projection.ToPixel(Position, Zoom, out double cx, out double cy);
            return new GPoint((long)Math.Round(x - cx + Width / 2.0), (long)Math.Round(y - cy + Height / 2.0));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            Projection.ToPixel(Position, Zoom, out double cx, out double cy);
            return Projection.FromPixel(cx + x - Width / 2.0, cy + y - Height / 2.0, Zoom);
        }

        /// <summary>
        /// Only repaints in this stub; in GMap.NET it also drops the loaded tiles and fetches them
        /// again.
        /// </summary>
        public void ReloadMap() { InvalidateSafe(); }

        /// <summary>
        /// Geocoding needs an outside server: this looks the place (the text before the first comma) up in places.csv
        /// beside this library instead. An unknown place leaves the view where it is.
        /// </summary>
        public bool SetPositionByKeywords(string keys)
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(GMapControl).Assembly.Location), "places.csv");
            if (string.IsNullOrEmpty(keys) || !System.IO.File.Exists(file)) return false;
            string place = keys.Split(',')[0].Trim();
            foreach (var line in System.IO.File.ReadLines(file).Skip(1))
            {
                var cells = line.Split(',');
                if (cells.Length < 3 || !cells[0].Equals(place, StringComparison.OrdinalIgnoreCase)) continue;
                Position = new PointLatLng(double.Parse(cells[1], System.Globalization.CultureInfo.InvariantCulture),
                    double.Parse(cells[2], System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>Centres on the markers of the overlay with this id at the largest zoom that shows them all.</summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            var overlay = Overlays.FirstOrDefault(o => o.Id == overlayId);
            var points = overlay?.Markers.ToArray().Where(m => m.IsVisible).Select(m => m.Position).ToList();
            if (points == null || points.Count == 0) return false;
            double minLat = points.Min(p => p.Lat), maxLat = points.Max(p => p.Lat);
            double minLng = points.Min(p => p.Lng), maxLng = points.Max(p => p.Lng);
            Position = new PointLatLng((minLat + maxLat) / 2, (minLng + maxLng) / 2);
            for (int z = MaxZoom; z >= MinZoom; z--)
            {
                Projection.ToPixel(new PointLatLng(maxLat, minLng), z, out double x1, out double y1);
                Projection.ToPixel(new PointLatLng(minLat, maxLng), z, out double x2, out double y2);
                if (x2 - x1 <= Width - 40 && y2 - y1 <= Height - 40 || z == MinZoom)
                {
                    Zoom = z;
                    break;
                }
            }
            return true;
        }

        IEnumerable<GMapMarker> VisibleMarkers()
        {
            foreach (var overlay in Overlays.ToArray())
                if (overlay.IsVisibile)
                    foreach (var marker in overlay.Markers.ToArray())
                        if (marker.IsVisible) yield return marker;
        }

        GMapMarker MarkerAt(Point client)
        {
            var p = new Point(client.X - Width / 2, client.Y - Height / 2);
            return VisibleMarkers().Where(m => m.IsHitTestVisible && m.LocalArea.Contains(p)).LastOrDefault();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(EmptyTileColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                if (ShowTileGridLines) DrawGrid(g);
                if (RoutesEnabled)
                    foreach (var overlay in Overlays.ToArray())
                        if (overlay.IsVisibile)
                            foreach (var route in overlay.Routes.ToArray())
                                if (route.IsVisible) route.Render(g, this);
                if (MarkersEnabled)
                {
                    var state = g.Save();
                    g.TranslateTransform(Width / 2f, Height / 2f);
                    foreach (var marker in VisibleMarkers())
                        marker.OnRender(g);
                    var hovered = _hovered;
                    if (hovered != null && hovered.ToolTipMode == MarkerTooltipMode.OnMouseOver && !string.IsNullOrEmpty(hovered.ToolTipText))
                        DrawToolTip(g, hovered);
                    g.Restore(state);
                }
            }
            catch (InvalidOperationException)
            {
                // An overlay changed from another thread while it was drawn; the next paint catches up.
            }
            DrawWind(g);
            if (MapScaleInfoEnabled) DrawScale(g);
            if (ShowWarningOverlay) DrawWarnings(g);
            base.OnPaint(e);
        }

        void DrawGrid(Graphics g)
        {
            double step = 360 / Math.Pow(2, Math.Max(0, Math.Floor(Zoom)));
            var topLeft = FromLocalToLatLng(0, 0);
            var bottomRight = FromLocalToLatLng(Width, Height);
            using (var pen = new Pen(Color.FromArgb(60, Color.White)))
            {
                for (double lng = Math.Floor(topLeft.Lng / step) * step; lng <= bottomRight.Lng; lng += step)
                {
                    var x = FromLatLngToLocal(new PointLatLng(0, lng)).X;
                    g.DrawLine(pen, x, 0, x, Height);
                }
                for (double lat = Math.Floor(bottomRight.Lat / step) * step; lat <= topLeft.Lat; lat += step)
                {
                    var y = FromLatLngToLocal(new PointLatLng(lat, 0)).Y;
                    g.DrawLine(pen, 0, y, Width, y);
                }
            }
        }

        void DrawToolTip(Graphics g, GMapMarker marker)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 9))
            {
                var size = g.MeasureString(marker.ToolTipText, font);
                var p = marker.ToolTipPosition;
                var rect = new RectangleF(p.X + 12, p.Y - size.Height / 2, size.Width + 8, size.Height + 6);
                using (var back = new SolidBrush(Color.FromArgb(220, Color.Black)))
                    g.FillRectangle(back, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(marker.ToolTipText, font, Brushes.White, rect.X + 4, rect.Y + 3);
            }
        }

        void DrawWind(Graphics g)
        {
            var centre = new PointF(Width - 40, 40);
            var state = g.Save();
            g.TranslateTransform(centre.X, centre.Y);
            // The arrow points where the wind blows to.
            g.RotateTransform(WindDirection + 180 - Bearing);
            using (var pen = new Pen(Color.White, 3) { EndCap = LineCap.ArrowAnchor })
                g.DrawLine(pen, 0, 15, 0, -15);
            g.Restore(state);
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            {
                string text = WindSpeedTelemetry.ToString("0.0") + " " + WindSpeedUnits;
                var size = g.MeasureString(text, font);
                g.DrawString(text, font, Brushes.White, centre.X - size.Width / 2, centre.Y + 20);
            }
        }

        void DrawScale(Graphics g)
        {
            double metresPerPixel = Projection.GetDistance(FromLocalToLatLng(0, Height / 2), FromLocalToLatLng(Width, Height / 2)) * 1000 / Math.Max(1, Width);
            double length = Math.Pow(10, Math.Floor(Math.Log10(Math.Max(1, metresPerPixel * 100))));
            int pixels = (int)(length / metresPerPixel);
            g.DrawLine(Pens.White, 10, Height - 10, 10 + pixels, Height - 10);
            g.DrawString(length >= 1000 ? (length / 1000) + " km" : length + " m", Font, Brushes.White, 10, Height - 26);
        }

        void DrawWarnings(Graphics g)
        {
            KeyValuePair<string, Color?>[] lines;
            lock (_warnings) lines = _warnings.ToArray();
            if (lines.Length == 0) return;
            using (var font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            {
                float height = font.GetHeight(g) + 4;
                float width = lines.Max(l => g.MeasureString(l.Key, font).Width) + 20;
                var box = new RectangleF((Width - width) / 2, 20, width, height * lines.Length + 10);
                using (var back = new SolidBrush(Color.FromArgb(170, Color.Black)))
                    g.FillRectangle(back, box);
                for (int i = 0; i < lines.Length; i++)
                    using (var brush = new SolidBrush(lines[i].Value ?? Color.Orange))
                        g.DrawString(lines[i].Key, font, brush, box.X + 10, box.Y + 5 + i * height);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var marker = MarkerAt(e.Location);
            if (marker == _hovered) return;
            var old = _hovered;
            _hovered = marker;
            if (old != null) OnMarkerLeave?.Invoke(old);
            if (marker != null) OnMarkerEnter?.Invoke(marker);
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var marker = MarkerAt(e.Location);
            if (marker != null) OnMarkerClick?.Invoke(marker, e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (!DisableFocusOnMouseEnter) Focus();
        }

        /// <summary>The wheel zooms by one level around the point under the cursor.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!MouseWheelZoomEnabled) return;
            var before = FromLocalToLatLng(e.X, e.Y);
            Zoom += e.Delta > 0 ? 1 : -1;
            // Every mode other than ViewCenter keeps the point under the cursor fixed. GMap.NET's
            // MousePositionAndCenter also moves the view centre to that point, which this stub
            // never does.
            if (MouseWheelZoomType != MouseWheelZoomType.ViewCenter)
            {
                var after = FromLocalToLatLng(e.X, e.Y);
                Position = new PointLatLng(Position.Lat + before.Lat - after.Lat, Position.Lng + before.Lng - after.Lng);
            }
            IsZoomChanged = true;
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>A small cross at a position.</summary>
    public class GMarkerCross : GMapMarker
    {
        public GMarkerCross(PointLatLng p) : base(p)
        {
            Size = new Size(10, 10);
            IsHitTestVisible = false;
        }

        public Pen Pen { get; set; } = new Pen(Brushes.Red, 1);

        public override void OnRender(Graphics g)
        {
            var p = LocalPosition;
            g.DrawLine(Pen, p.X - 5, p.Y, p.X + 5, p.Y);
            g.DrawLine(Pen, p.X, p.Y - 5, p.X, p.Y + 5);
        }
    }
}
