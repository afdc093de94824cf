// Stand-in for the MobiFlight library's logger: a single instance that hands each line at or
// above its severity to its appenders, here a file.
using System;
using System.Collections.Generic;
using System.IO;

namespace MobiFlight
{
    public enum LogSeverity
    {
        Debug,
        Info,
        Warn,
        Error
    }

    public class Log
    {
        public static Log Instance { get; } = new Log();

        public bool Enabled { get; set; }
        public LogSeverity Severity { get; set; } = LogSeverity.Info;

        private readonly List<LogAppenderFile> appenders = new List<LogAppenderFile>();
        private readonly HashSet<string> loggedOnce = new HashSet<string>();

        public void AddAppender(LogAppenderFile appender)
        {
            lock (appenders) appenders.Add(appender);
        }

        public void log(string message, LogSeverity severity)
        {
            if (!Enabled || severity < Severity) return;

            lock (appenders)
            {
                foreach (var appender in appenders)
                    appender.log(message, severity);
            }
        }

        /// <summary>
        /// Logs a message the first time only, so a retry loop does not flood the log.
        /// </summary>
        public void logOnce(string message, LogSeverity severity)
        {
            lock (loggedOnce)
            {
                if (!loggedOnce.Add(message)) return;
            }
            log(message, severity);
        }

        public void debug(string message) => log(message, LogSeverity.Debug);
        public void info(string message) => log(message, LogSeverity.Info);
        public void error(string message) => log(message, LogSeverity.Error);
    }

    public class LogAppenderFile
    {
        public string FileName { get; set; }

        public void log(string message, LogSeverity severity)
        {
            try
            {
                var folder = Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                File.AppendAllText(FileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{severity}] {message}{Environment.NewLine}");
            }
            catch (IOException)
            {
                // A log line that can't be written must not stop the program.
            }
        }
    }
}
