// Stand-in for the DarkUI library: message filters.
using System.Windows.Forms;

namespace DarkUI.Win32
{
    /// <summary>Sends mouse-wheel messages to the control under the cursor instead of the focused one.</summary>
    public class ControlScrollFilter : IMessageFilter
    {
        const int WM_MOUSEWHEEL = 0x020A, WM_MOUSEHWHEEL = 0x020E;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_MOUSEWHEEL && m.Msg != WM_MOUSEHWHEEL)
                return false;
            Control target = ControlAt(Control.MousePosition);
            // DarkUI sends the wheel message itself to the window under the cursor and returns
            // true, while this stub retargets it and returns false.
            if (target != null && target.IsHandleCreated && target.Handle != m.HWnd)
                m.HWnd = target.Handle;
            return false;
        }

        internal static Control ControlAt(System.Drawing.Point screen)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (!form.Visible || !form.Bounds.Contains(screen)) continue;
                Control c = form;
                while (true)
                {
                    Control child = c.GetChildAtPoint(c.PointToClient(screen), GetChildAtPointSkip.Invisible);
                    if (child == null) return c;
                    c = child;
                }
            }
            return null;
        }
    }
}
