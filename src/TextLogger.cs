using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace torsaFen
{
    /// <summary>
    /// Writes the telemetry values once a second to a .csv file while connected: the time, then every
    /// CurrentState value that carries a DisplayText, separated by semicolons.
    /// </summary>
    public class TextLogger
    {
        Thread _thread;
        volatile bool _running;

        public void StartBackgroundLogger(string path, CurrentState cs)
        {
            StopBackgroundLogger();
            var properties = typeof(CurrentState).GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(Utilities.DisplayTextAttribute), false).Length > 0).ToArray();
            var writer = new StreamWriter(new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.Read));
            writer.WriteLine("Time;" + string.Join(";", properties.Select(p =>
                ((Utilities.DisplayTextAttribute)p.GetCustomAttributes(typeof(Utilities.DisplayTextAttribute), false)[0]).Text)));
            _running = true;
            _thread = new Thread(() =>
            {
                using (writer)
                    while (_running)
                    {
                        writer.WriteLine(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + ";" + string.Join(";", properties.Select(p => Value(p, cs))));
                        writer.Flush();
                        for (int i = 0; i < 10 && _running; i++) Thread.Sleep(100);
                    }
            }) { IsBackground = true, Name = "TextLogger" };
            _thread.Start();
        }

        static string Value(PropertyInfo property, CurrentState cs)
        {
            try
            {
                return Convert.ToString(property.GetValue(cs), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public void StopBackgroundLogger()
        {
            _running = false;
            _thread?.Join(2000);
            _thread = null;
        }
    }
}
