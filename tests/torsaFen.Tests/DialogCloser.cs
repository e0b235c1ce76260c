using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace torsaFen.Tests
{
    /// <summary>Answers the program's message boxes while a test runs, the way a user would press their first button, and keeps their texts.</summary>
    public sealed class DialogCloser : IDisposable
    {
        readonly System.Threading.Timer _timer;
        public readonly List<string> Seen = new List<string>();

        public DialogCloser()
        {
            _timer = new System.Threading.Timer(_ => Answer(), null, 200, 200);
        }

        void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name != "DarkMessageBoxForm" || !form.IsHandleCreated) continue;
                try
                {
                    form.BeginInvoke(new Action(() =>
                    {
                        var texts = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Label>().Select(l => l.Text);
                        lock (Seen) Seen.Add(string.Join(" ", texts));
                        form.DialogResult = form.AcceptButton?.DialogResult ?? DialogResult.OK;
                    }));
                }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>Keeps the calling (UI) thread's messages flowing until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> condition, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (condition()) return true;
                Thread.Sleep(20);
            }
            return condition();
        }

        public void Dispose() => _timer.Dispose();
    }
}
