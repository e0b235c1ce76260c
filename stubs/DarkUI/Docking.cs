// Stand-in for the DarkUI library: the docking panel with its regions, groups, tool windows and documents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Docking
{
    public enum DarkDockArea { None, Document, Left, Right, Bottom }

    public class DockContentEventArgs : EventArgs
    {
        public DockContentEventArgs(DarkDockContent content) { Content = content; }
        public DarkDockContent Content { get; }
    }

    public class DarkDockContent : UserControl
    {
        string _dockText = "";

        public DarkDockContent()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }

        public string DockText
        {
            get { return _dockText; }
            set { _dockText = value ?? ""; Invalidate(); DockGroup?.Invalidate(); }
        }

        public string SerializationKey { get; set; }
        public DarkDockArea DefaultDockArea { get; set; }
        /// <summary>The panel this content is docked in, or null.</summary>
        public DarkDockPanel DockPanel { get; internal set; }
        public DarkDockGroup DockGroup { get; internal set; }
        public event EventHandler WindowClosed;

        /// <summary>Takes the content out of its panel without disposing it and raises WindowClosed.</summary>
        public void Close()
        {
            DockPanel?.RemoveContent(this);
            WindowClosed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Select(bool directed, bool forward)
        {
            DockGroup?.SetActiveContent(this);
            base.Select(directed, forward);
        }

        // Contents keep the layout their designers drew: font-based automatic scaling, which Mono applies with
        // its own font metrics, would move anchored children away from their edges.
        protected override bool ScaleChildren => false;

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) { }

        // Mono's layout leaves children that are hidden themselves where they were, so a hidden child anchored to the
        // right or bottom edge would show up far from it once the content is sized to its dock region. Such children
        // follow the size changes here, as Windows Forms moves them.
        static readonly FieldInfo OwnVisibleFlag = typeof(Control).GetField("is_visible", BindingFlags.NonPublic | BindingFlags.Instance);
        Size _lastSize;

        protected override void OnSizeChanged(EventArgs e)
        {
            if (OwnVisibleFlag != null && !_lastSize.IsEmpty)
            {
                int dx = Width - _lastSize.Width, dy = Height - _lastSize.Height;
                foreach (Control child in Controls)
                {
                    if (child.Dock != DockStyle.None || (bool)OwnVisibleFlag.GetValue(child)) continue;
                    var a = child.Anchor;
                    var b = child.Bounds;
                    int x = b.X, w = b.Width, y = b.Y, h = b.Height;
                    if ((a & AnchorStyles.Right) != 0) { if ((a & AnchorStyles.Left) != 0) w += dx; else x += dx; }
                    else if ((a & AnchorStyles.Left) == 0) x += dx / 2;
                    if ((a & AnchorStyles.Bottom) != 0) { if ((a & AnchorStyles.Top) != 0) h += dy; else y += dy; }
                    else if ((a & AnchorStyles.Top) == 0) y += dy / 2;
                    child.SetBounds(x, y, w, h);
                }
            }
            _lastSize = Size;
            base.OnSizeChanged(e);
        }
    }

    /// <summary>A docked window with a caption strip of 25 pixels and a close button.</summary>
    public class DarkToolWindow : DarkDockContent
    {
        internal const int CaptionHeight = 25;

        public DarkToolWindow()
        {
            DefaultDockArea = DarkDockArea.Left;
            Padding = new Padding(0, CaptionHeight, 0, 0);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        internal Rectangle CloseButtonRectangle => new Rectangle(Width - 22, 3, 18, 18);
        internal Rectangle CaptionRectangle => new Rectangle(0, 0, Width, CaptionHeight);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            using (var back = new SolidBrush(Color.FromArgb(57, 60, 62)))
                g.FillRectangle(back, CaptionRectangle);
            using (var line = new Pen(Colors.DarkBorder))
                g.DrawLine(line, 0, CaptionHeight - 1, Width, CaptionHeight - 1);
            using (var text = new SolidBrush(Colors.LightText))
            {
                g.DrawString(DockText, Font, text, new RectangleF(6, 5, Math.Max(0, Width - 34), 18), new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap });
                var r = CloseButtonRectangle;
                using (var pen = new Pen(Colors.LightText, 1.5f))
                {
                    g.DrawLine(pen, r.Left + 5, r.Top + 5, r.Right - 5, r.Bottom - 5);
                    g.DrawLine(pen, r.Right - 5, r.Top + 5, r.Left + 5, r.Bottom - 5);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && CloseButtonRectangle.Contains(e.Location))
                Close();
        }
    }

    public class DarkDocument : DarkDockContent
    {
        public DarkDocument() { DefaultDockArea = DarkDockArea.Document; }
    }

    /// <summary>Holds one or more contents as direct children; one is shown, a tab strip switches between them.</summary>
    public class DarkDockGroup : Panel
    {
        const int TabHeight = 24;
        readonly List<DarkDockContent> _contents = new List<DarkDockContent>();
        readonly List<Rectangle> _tabs = new List<Rectangle>();

        internal DarkDockGroup(DarkDockRegion region)
        {
            DockRegion = region;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Colors.GreyBackground;
        }

        public DarkDockRegion DockRegion { get; }
        public IReadOnlyList<DarkDockContent> Contents => _contents;
        public DarkDockContent ActiveContent { get; private set; }
        bool IsDocumentGroup => DockRegion.Area == DarkDockArea.Document;
        bool ShowTabs => IsDocumentGroup || _contents.Count > 1;

        /// <summary>Hidden tabs get their handles too, so that every docked content can be marshalled to.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            foreach (var content in _contents.ToList())
            {
                var handle = content.Handle;
            }
        }

        internal void AddContent(DarkDockContent content)
        {
            _contents.Add(content);
            content.DockGroup = this;
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            SetActiveContent(content);
        }

        internal void RemoveContent(DarkDockContent content)
        {
            _contents.Remove(content);
            Controls.Remove(content);
            content.DockGroup = null;
            content.Visible = true;
            if (ActiveContent == content)
                ActiveContent = null;
            if (_contents.Count > 0 && ActiveContent == null)
                SetActiveContent(_contents[_contents.Count - 1]);
            UpdatePadding();
        }

        internal void SetActiveContent(DarkDockContent content)
        {
            if (!_contents.Contains(content)) return;
            ActiveContent = content;
            foreach (var c in _contents)
                c.Visible = c == content;
            UpdatePadding();
            Invalidate();
        }

        void UpdatePadding()
        {
            int tabs = ShowTabs ? TabHeight : 0;
            Padding = IsDocumentGroup ? new Padding(0, tabs, 0, 0) : new Padding(0, 0, 0, tabs);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _tabs.Clear();
            if (!ShowTabs) return;
            var g = e.Graphics;
            int y = IsDocumentGroup ? 0 : Height - TabHeight;
            int x = 0;
            using (var strip = new SolidBrush(Color.FromArgb(45, 45, 48)))
                g.FillRectangle(strip, 0, y, Width, TabHeight);
            for (int i = 0; i < _contents.Count; i++)
            {
                var c = _contents[i];
                string text = c.DockText.Length > 0 ? c.DockText : (c.SerializationKey ?? c.Name);
                int w = (int)g.MeasureString(text, Font).Width + (Closable(i) ? 34 : 16);
                var r = new Rectangle(x, y, w, TabHeight);
                _tabs.Add(r);
                using (var back = new SolidBrush(c == ActiveContent ? Colors.BlueBackground : Colors.GreyBackground))
                    g.FillRectangle(back, r);
                using (var fore = new SolidBrush(Colors.LightText))
                {
                    g.DrawString(text, Font, fore, r.X + 8, r.Y + 5);
                    if (Closable(i))
                        g.DrawString("×", Font, fore, r.Right - 20, r.Y + 4);
                }
                x += w + 1;
            }
        }

        /// <summary>Documents after the first one carry a close mark on their tab.</summary>
        bool Closable(int index) => IsDocumentGroup && index > 0;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < _tabs.Count && i < _contents.Count; i++)
            {
                if (!_tabs[i].Contains(e.Location)) continue;
                if (Closable(i) && e.X > _tabs[i].Right - 22)
                    _contents[i].Close();
                else
                    SetActiveContent(_contents[i]);
                return;
            }
        }
    }

    /// <summary>One dock area of the panel: its groups stacked, resizable at its inner edge.</summary>
    public class DarkDockRegion : Panel
    {
        internal const int SplitterSize = 4;
        readonly List<DarkDockGroup> _groups = new List<DarkDockGroup>();

        internal DarkDockRegion(DarkDockArea area)
        {
            Area = area;
            BackColor = Colors.DarkBorder;
            switch (area)
            {
                case DarkDockArea.Left: Dock = DockStyle.Left; Width = 250; Padding = new Padding(0, 0, SplitterSize, 0); break;
                case DarkDockArea.Right: Dock = DockStyle.Right; Width = 250; Padding = new Padding(SplitterSize, 0, 0, 0); break;
                case DarkDockArea.Bottom: Dock = DockStyle.Bottom; Height = 200; Padding = new Padding(0, SplitterSize, 0, 0); break;
                default: Dock = DockStyle.Fill; break;
            }
            Visible = area == DarkDockArea.Document;
        }

        public DarkDockArea Area { get; }
        public IReadOnlyList<DarkDockGroup> Groups => _groups;

        /// <summary>The strip at the inner edge that the resize filter drags, in screen coordinates.</summary>
        internal Rectangle SplitterBounds
        {
            get
            {
                var r = RectangleToScreen(ClientRectangle);
                switch (Area)
                {
                    case DarkDockArea.Left: return new Rectangle(r.Right - SplitterSize, r.Top, SplitterSize, r.Height);
                    case DarkDockArea.Right: return new Rectangle(r.Left, r.Top, SplitterSize, r.Height);
                    case DarkDockArea.Bottom: return new Rectangle(r.Left, r.Top, r.Width, SplitterSize);
                    default: return Rectangle.Empty;
                }
            }
        }

        internal DarkDockGroup CreateGroup()
        {
            var group = new DarkDockGroup(this);
            _groups.Add(group);
            Controls.Add(group);
            ArrangeGroups();
            return group;
        }

        internal void RemoveGroup(DarkDockGroup group)
        {
            _groups.Remove(group);
            Controls.Remove(group);
            ArrangeGroups();
        }

        /// <summary>Groups follow each other top to bottom (left to right at the bottom); the last one fills the rest.</summary>
        void ArrangeGroups()
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                var g = _groups[i];
                bool last = i == _groups.Count - 1;
                g.Dock = last ? DockStyle.Fill : (Area == DarkDockArea.Bottom ? DockStyle.Left : DockStyle.Top);
                Controls.SetChildIndex(g, _groups.Count - 1 - i);
            }
            if (Area != DarkDockArea.Document)
                Visible = _groups.Count > 0;
        }
    }

    public class DarkDockPanel : UserControl
    {
        readonly Dictionary<DarkDockArea, DarkDockRegion> _regions = new Dictionary<DarkDockArea, DarkDockRegion>();

        public DarkDockPanel()
        {
            BackColor = Colors.GreyBackground;
            // Controls[0] is the document region, [1] the bottom one, [2] and [3] the left and right ones.
            foreach (var area in new[] { DarkDockArea.Document, DarkDockArea.Bottom, DarkDockArea.Left, DarkDockArea.Right })
            {
                var region = new DarkDockRegion(area);
                _regions[area] = region;
                Controls.Add(region);
            }
            DockContentDragFilter = new DockContentDragFilter(this);
            DockResizeFilter = new DockResizeFilter(this);
        }

        public IMessageFilter DockContentDragFilter { get; }
        public IMessageFilter DockResizeFilter { get; }
        public event EventHandler<DockContentEventArgs> ContentAdded;
        public event EventHandler<DockContentEventArgs> ContentRemoved;
        internal IEnumerable<DarkDockRegion> Regions => _regions.Values;

        public void AddContent(DarkDockContent content, DarkDockArea area = DarkDockArea.None)
        {
            if (content == null) return;
            if (ContainsContent(content))
            {
                content.DockGroup.SetActiveContent(content);
                return;
            }
            if (area == DarkDockArea.None)
                area = content is DarkDocument ? DarkDockArea.Document : content.DefaultDockArea;
            if (area == DarkDockArea.None)
                area = DarkDockArea.Left;
            var region = _regions[area];
            var group = area == DarkDockArea.Document && region.Groups.Count > 0 ? region.Groups[0] : region.CreateGroup();
            DockInto(content, group);
            ContentAdded?.Invoke(this, new DockContentEventArgs(content));
        }

        void DockInto(DarkDockContent content, DarkDockGroup group)
        {
            content.DockPanel = this;
            group.AddContent(content);
            // Worker loops marshal to a docked content as soon as it has a parent, so it gets its handle as soon as
            // its group has one (see DarkDockGroup.OnHandleCreated for contents docked before that).
            if (group.IsHandleCreated)
            {
                var handle = content.Handle;
            }
        }

        public void RemoveContent(DarkDockContent content)
        {
            if (!ContainsContent(content)) return;
            var group = content.DockGroup;
            group.RemoveContent(content);
            if (group.Contents.Count == 0)
                group.DockRegion.RemoveGroup(group);
            content.DockPanel = null;
            ContentRemoved?.Invoke(this, new DockContentEventArgs(content));
        }

        public bool ContainsContent(DarkDockContent content) => content != null && content.DockPanel == this;

        /// <summary>A snapshot of the documents, safe to close while iterating.</summary>
        public List<DarkDockContent> GetDocuments() => _regions[DarkDockArea.Document].Groups.SelectMany(g => g.Contents).ToList();

        /// <summary>Moves a docked content into a new group of another region.</summary>
        internal void MoveContent(DarkDockContent content, DarkDockArea area)
        {
            if (!ContainsContent(content) || content.DockGroup.DockRegion.Area == area) return;
            var oldGroup = content.DockGroup;
            oldGroup.RemoveContent(content);
            if (oldGroup.Contents.Count == 0)
                oldGroup.DockRegion.RemoveGroup(oldGroup);
            DockInto(content, _regions[area].CreateGroup());
        }

        public DockPanelState GetDockPanelState()
        {
            var state = new DockPanelState();
            foreach (var region in _regions.Values)
            {
                var regionState = new DockRegionState { Area = region.Area, Size = region.Size };
                int order = 0;
                foreach (var group in region.Groups)
                    regionState.Groups.Add(new DockGroupState
                    {
                        Order = order++,
                        Size = group.Size,
                        Contents = group.Contents.Select(c => c.SerializationKey).ToList(),
                        VisibleContent = group.ActiveContent?.SerializationKey
                    });
                state.Regions.Add(regionState);
            }
            return state;
        }

        /// <summary>Docks the contents that the lookup finds by key, as the state places them; unknown keys are skipped.</summary>
        public void RestoreDockPanelState(DockPanelState state, Func<string, DarkDockContent> getContentBySerializationKey)
        {
            if (state == null) throw new ArgumentNullException(nameof(state));
            foreach (var region in _regions.Values)
                foreach (var group in region.Groups.ToList())
                    foreach (var content in group.Contents.ToList())
                        RemoveContent(content);

            var added = new List<DarkDockContent>();
            foreach (var regionState in state.Regions)
            {
                var region = _regions[regionState.Area == DarkDockArea.None ? DarkDockArea.Document : regionState.Area];
                if (region.Area == DarkDockArea.Bottom) region.Height = regionState.Size.Height;
                else if (region.Area != DarkDockArea.Document) region.Width = regionState.Size.Width;

                foreach (var groupState in regionState.Groups.OrderBy(g => g.Order))
                {
                    var contents = groupState.Contents.Select(getContentBySerializationKey)
                        .Where(c => c != null && !ContainsContent(c)).ToList();
                    if (contents.Count == 0) continue;
                    var group = region.Area == DarkDockArea.Document && region.Groups.Count > 0 ? region.Groups[0] : region.CreateGroup();
                    foreach (var content in contents)
                    {
                        DockInto(content, group);
                        added.Add(content);
                    }
                    var visible = contents.Find(c => c.SerializationKey == groupState.VisibleContent);
                    if (visible != null) group.SetActiveContent(visible);
                    if (!groupState.Size.IsEmpty) group.Size = groupState.Size;
                }
            }
            foreach (var content in added)
                ContentAdded?.Invoke(this, new DockContentEventArgs(content));
        }
    }

    public class DockPanelState
    {
        public List<DockRegionState> Regions { get; set; } = new List<DockRegionState>();
    }

    public class DockRegionState
    {
        public DarkDockArea Area { get; set; }
        public Size Size { get; set; }
        public List<DockGroupState> Groups { get; set; } = new List<DockGroupState>();
    }

    public class DockGroupState
    {
        public int Order { get; set; }
        public Size Size { get; set; }
        public List<string> Contents { get; set; } = new List<string>();
        public string VisibleContent { get; set; }
    }

    static class WindowMessages
    {
        public const int MouseMove = 0x0200, LeftButtonDown = 0x0201, LeftButtonUp = 0x0202;
    }

    /// <summary>Drags the inner edge of a side or bottom region to resize it.</summary>
    public class DockResizeFilter : IMessageFilter
    {
        readonly DarkDockPanel _panel;
        DarkDockRegion _resizing;
        Point _start;
        Size _startSize;

        public DockResizeFilter(DarkDockPanel panel) { _panel = panel; }

        public bool PreFilterMessage(ref Message m)
        {
            Point mouse = Control.MousePosition;
            switch (m.Msg)
            {
                case WindowMessages.LeftButtonDown:
                    _resizing = _panel.Regions.FirstOrDefault(r => r.Visible && r.Area != DarkDockArea.Document && r.SplitterBounds.Contains(mouse));
                    if (_resizing == null) return false;
                    _start = mouse;
                    _startSize = _resizing.Size;
                    return true;
                case WindowMessages.MouseMove:
                    if (_resizing == null)
                    {
                        var over = _panel.Regions.FirstOrDefault(r => r.Visible && r.Area != DarkDockArea.Document && r.SplitterBounds.Contains(mouse));
                        if (over != null) Cursor.Current = over.Area == DarkDockArea.Bottom ? Cursors.SizeNS : Cursors.SizeWE;
                        return false;
                    }
                    int dx = mouse.X - _start.X, dy = mouse.Y - _start.Y;
                    switch (_resizing.Area)
                    {
                        case DarkDockArea.Left: _resizing.Width = Math.Max(50, _startSize.Width + dx); break;
                        case DarkDockArea.Right: _resizing.Width = Math.Max(50, _startSize.Width - dx); break;
                        case DarkDockArea.Bottom: _resizing.Height = Math.Max(50, _startSize.Height - dy); break;
                    }
                    return true;
                case WindowMessages.LeftButtonUp:
                    if (_resizing == null) return false;
                    _resizing = null;
                    return true;
            }
            return false;
        }
    }

    /// <summary>Drags a tool window by its caption into another side or bottom region.</summary>
    public class DockContentDragFilter : IMessageFilter
    {
        readonly DarkDockPanel _panel;
        DarkToolWindow _dragging;
        Point _start;

        public DockContentDragFilter(DarkDockPanel panel) { _panel = panel; }

        public bool PreFilterMessage(ref Message m)
        {
            Point mouse = Control.MousePosition;
            if (m.Msg == WindowMessages.LeftButtonDown)
            {
                _dragging = _panel.Regions.SelectMany(r => r.Groups).Select(g => g.ActiveContent as DarkToolWindow)
                    .FirstOrDefault(t => t != null && t.Visible && t.RectangleToScreen(t.CaptionRectangle).Contains(mouse)
                                         && !t.RectangleToScreen(t.CloseButtonRectangle).Contains(mouse));
                _start = mouse;
            }
            else if (m.Msg == WindowMessages.LeftButtonUp && _dragging != null)
            {
                var content = _dragging;
                _dragging = null;
                if (Math.Abs(mouse.X - _start.X) + Math.Abs(mouse.Y - _start.Y) < 10) return false;
                var target = _panel.Regions.FirstOrDefault(r => r.Area != DarkDockArea.Document && r.Visible && r.RectangleToScreen(r.ClientRectangle).Contains(mouse));
                if (target == null)
                {
                    // Dropped over the documents: the nearest edge of the panel picks the region.
                    var p = _panel.PointToClient(mouse);
                    if (!_panel.ClientRectangle.Contains(p)) return false;
                    target = _panel.Regions.First(r => r.Area == (p.Y > _panel.Height * 2 / 3 ? DarkDockArea.Bottom : p.X < _panel.Width / 2 ? DarkDockArea.Left : DarkDockArea.Right));
                }
                _panel.MoveContent(content, target.Area);
            }
            return false;
        }
    }
}
