/*
 * Finds X-Plane installations from marker text files in the local application data folder and can
 * launch one. Each file name supplies a version, and the last line in the file that names an
 * existing directory becomes the install path. Files without such a line are dropped, and the rest
 * are sorted by version text, descending. The Start extension then runs x-plane.exe with the
 * install path as working directory.
 */
using MobiFlight;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CymeTix.Model.xplane
{

    public class ConfigItem
    {
        public string Filter { get; set; }
        public bool? DisableOnBoostMode { get; set; }
        public string Path { get; set; }
    }

    /// <summary>
    /// Record, so two installations with equal version and path compare equal.
    /// </summary>
    public record class XplaneInstallation(string Version, string InstallPath);

    public static class XplaneTools
    {
        public static List<XplaneInstallation> FindXplaneInstallations()
        {
            // Files named "x-plane_install_12.txt" match, and the suffix "12" becomes the version.
            String[] installFiles = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "x-plane_install_*.txt");
            List<XplaneInstallation> installations = new List<XplaneInstallation>();
            try
            {
                // Versions are compared as text, so "9" sorts ahead of "12"; if reading any file
                // throws, the whole list stays empty.
                installations = installFiles
                    .Select(filepath =>
                    {
                        // available lines
                        string[] lines = File.ReadAllLines(filepath);

                        // version determined from filename
                        string version = Path.GetFileNameWithoutExtension(filepath).Replace("x-plane_install_", "");

                        // install path
                        string InstallPath = lines
                                                .Where(p => Directory.Exists(p.Trim()))
                                                .ToArray()
                                                .LastOrDefault();
                        // no existing path has been found, undefined install path
                        if (InstallPath == null)
                            return null;

                        return new XplaneInstallation(version, InstallPath);
                    })
                    .Where(p => p != null)
                    .OrderByDescending(p => p.Version)
                    .ToList();
            }
            catch (Exception ex)
            {
                Log.Instance.log("Exception on looking up x-plane installation. Message: " + ex.Message, LogSeverity.Error);
            }
            // Empty when no marker file matches or when an exception was logged.
            return installations;
        }

        /// <summary>
        /// True means only that Process.Start was called.
        /// </summary>
        public static bool Start(this XplaneInstallation installation)
        {
            if (installation == null)
                return false;

            // unknown install path
            if (installation.InstallPath == null)
                return false;

            // working directory is configured via ProcessStartInfo
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                WorkingDirectory = installation.InstallPath
            };

            // the filename is x-plane.exe, started directly
            startInfo.UseShellExecute = true;
            // The path is joined without a separator, so InstallPath must end with one, e.g.
            // "C:\X-Plane 12\" gives "C:\X-Plane 12\x-plane.exe".
            startInfo.FileName = $"{installation.InstallPath}x-plane.exe";

            Process.Start(startInfo);

            return true;
        }
    }
}
