/*
 * Starts the Windows Forms application: sets up visual styles, reads command-line flags, then runs
 * the message loop on a splash screen told whether the module manager flag was given.
 */
using torsaFen.Forms.Dialogs;
using System;
using System.Windows.Forms;

namespace torsaFen
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or Windows Forms throws an
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);

            //Input args
            bool module_manager = false;
            bool ignore_license = false;
            try
            {
                foreach (string arg in args)
                {
                    // Matching is exact and case-sensitive, unrecognised arguments are ignored,
                    // and repeating a flag changes nothing.
                    switch (arg)
                    {
                        case ("module_manager"):
                            module_manager = true;
                            break;
                        case ("ignore_license_iam_god"):
                            ignore_license = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch { }

            Application.Run(new SplashScreenEx(module_manager));//start with splashscreen
        }
    }
}
