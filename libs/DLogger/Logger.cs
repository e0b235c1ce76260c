/*
 * Defines the logging interface and a file-backed logger reached through LogManager. LogManager
 * builds a FileLogger on first use, with its file under the user's Personal folder, and then
 * reuses it. Each entry is formatted as a time-stamped line. Then, under one lock, the entry is
 * counted if it is an error and appended to the file, after the folder has been created. ClearLog
 * takes the same lock to reset the counter and empty the file, so the count and the file contents
 * change together.
 */
using System;
using System.IO;

namespace DLogger
{
    public interface ILogger
    {
        void Info(string message);
        void Info(string message, Exception ex);
        void Warning(string message);
        void Warning(string message, Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);
        /// <summary>Errors written since the log was last cleared.</summary>
        int GetErrorCount();
        /// <summary>Empties the log file.</summary>
        void ClearLog();
    }

    public static class LogManager
    {
        static ILogger _logger;

        /// <summary>The program's logger, writing to torsaFen.log in the user's torsaFen folder.</summary>
        public static ILogger GetLogger()
        {
            return _logger ?? (_logger = new FileLogger(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "torsaFen", "torsaFen.log")));
        }
    }

    /// <summary>Appends one time-stamped line per entry, with the exception below it.</summary>
    public class FileLogger : ILogger
    {
        readonly object _lock = new object();
        /// <summary>
        /// Counts ERROR entries since construction or the last ClearLog. It is only read or written
        /// under _lock.
        /// </summary>
        int _errors;

        public FileLogger(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public void Info(string message) => Write("INFO", message, null);
        public void Info(string message, Exception ex) => Write("INFO", message, ex);
        public void Warning(string message) => Write("WARN", message, null);
        public void Warning(string message, Exception ex) => Write("WARN", message, ex);
        public void Error(string message) => Write("ERROR", message, null);
        public void Error(string message, Exception ex) => Write("ERROR", message, ex);

        public int GetErrorCount()
        {
            lock (_lock) return _errors;
        }

        public void ClearLog()
        {
            lock (_lock)
            {
                _errors = 0;
                // The file is truncated rather than deleted, and only if it exists, so clearing
                // never creates a missing file.
                if (File.Exists(FileName)) File.WriteAllText(FileName, "");
            }
        }

        void Write(string level, string message, Exception ex)
        {
            // The line is built outside the lock. If there is an exception, its ToString (type,
            // message and stack trace) is appended on the following lines.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message + Environment.NewLine;
            if (ex != null) line += ex + Environment.NewLine;
            lock (_lock)
            {
                // The error is counted even when the append below fails.
                if (level == "ERROR") _errors++;
                try
                {
                    // The folder is recreated on each write, so logging continues if the folder is
                    // removed while the program runs. CreateDirectory does nothing when the folder
                    // already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                    File.AppendAllText(FileName, line);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }
    }
}
