/*
 * Sets a named property on a Windows Forms control through reflection from any thread; off the UI
 * thread the call re-posts itself with BeginInvoke and returns at once, and the posted call does
 * the set.
 */
using System;
using System.Windows.Forms;

namespace torsaFen
{
    public static class ControlPropertyHelper
    {
        private delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);

        public static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            try
            {
                if (control.InvokeRequired)
                {
                    control.BeginInvoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
                }
                else
                {
                    control.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, control, new object[] { propertyValue });
                }
            }
            catch (Exception ex)
            {
                // Errors from either pass end here and are only logged.
                MainView.log.Warning("Set control property helper failed.", ex);
            }
        }
    }
}
