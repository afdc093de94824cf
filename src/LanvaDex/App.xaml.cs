/*
 * Starts the application. OnStartup sets up file logging, then opens XplaneWindow if any
 * command-line argument contains "xplane" and Msfs2020Window otherwise. Any exception in these
 * steps shows a generic message box, is logged, and shuts the application down.
 */
using LanvaDex.ViewModel;
using MobiFlight;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace LanvaDex
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                InitializeLogger(e.Args);

                // Contains is an ordinal, case-sensitive substring test, so "--xplane" selects
                // XplaneWindow but "XPlane" does not.
                string arg = e.Args.ToList().Find(a => a.Contains("xplane"));
                if (arg == null)
                {
                    new Msfs2020Window().Show();
                }
                else
                {
                    new XplaneWindow().Show();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An exception occured, please check your logs for more details");
                Log.Instance.log(ex.Message, LogSeverity.Error);
                Shutdown();
            }
        }

        private static void InitializeLogger(String[] args)
        {
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            // The log file path is LocalApplicationData, then CompanyName, then ProductName, then
            // log.txt, with both names read from the entry assembly's version info.
            var logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), version.CompanyName, version.ProductName, "log.txt");

            var logFileAppender = new LogAppenderFile();
            logFileAppender.FileName = logPath;
            Log.Instance.AddAppender(logFileAppender);
            Log.Instance.Severity = LogSeverity.Debug;
            Log.Instance.Enabled = true;
        }
    }
}
