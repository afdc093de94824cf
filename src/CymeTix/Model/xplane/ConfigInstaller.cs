/*
 * Copies a device's profile files from the local profiles folder into an X-Plane installation. The
 * public InstallConfig takes the first X-Plane installation found and hands its path to the
 * private overload. That overload reads the device's install.json into ConfigItem entries and
 * handles each one in one of three ways. A source that is a directory is copied recursively. An
 * item flagged for boost mode, when boost mode is on, is rewritten with its button lines commented
 * out. Any other item is treated as a file pattern and copied file by file. Identical destination
 * files are skipped, and differing ones get a timestamped backup before they are overwritten. The
 * result is false when any copy fails, but the remaining items are still processed.
 */
using MobiFlight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace CymeTix.Model.xplane
{
    public class ConfigInstaller
    {
        /// <summary>
        /// Relative to the process's current directory, not the executable's folder; both GetConfig
        /// and the source path built in InstallConfig resolve it that way.
        /// </summary>
        public static readonly string ProfilesDirectory = @"./xplane/profiles";
      
        public static bool InstallConfig(string deviceName, bool boostMode)
        {
            // Only the first installation found is used.
            var xplaneInstallation = XplaneTools.FindXplaneInstallations().FirstOrDefault();
            var xplanePath = xplaneInstallation?.InstallPath;

            // If xplane is not installed, we skip the install of config.
            if (string.IsNullOrEmpty(xplanePath))
            {
                Log.Instance.log("No X-Plane installation found.", LogSeverity.Error);
                return false;
            }

            return InstallConfig(deviceName, xplanePath, boostMode);
        }

        /// <summary>
        /// Expects a non-empty xplanePath; the public overload guarantees this before calling.
        /// </summary>
        private static bool InstallConfig(string deviceName, string xplanePath, bool boostMode)
        {
            var configItems = GetConfig(deviceName);
            if (configItems == null)
            {
                Log.Instance.log("No config found for device " + deviceName, LogSeverity.Warn);
                return false;
            }
            
            // copy all files to the x-plane aircraft files; a failed copy makes the install fail
            var installed = true;
            foreach (var item in configItems)
            {
                var filter = item.Filter;
                // The filter may be a wildcard, e.g. device "Dev" and Filter "*.prf" give
                // "<cwd>\xplane\profiles\Dev\*.prf", which CopyFiles and DisableFiles split back
                // into folder and pattern.
                var sourcePath = Path.Combine(NormalizePath(Path.GetFullPath(ProfilesDirectory)), deviceName, filter);
                // Leading separators are trimmed because Path.Combine returns the second argument
                // alone when it is rooted, so "/Aircraft" would otherwise discard the X-Plane
                // path.
                var destinationPath = Path.Combine(NormalizePath(xplanePath), item.Path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                
                if (Directory.Exists(sourcePath))
                {
                    // Filter is appended to the destination so the copied folder keeps its own
                    // name under item.Path.
                    installed &= CopyDirectory(sourcePath, Path.Combine(destinationPath, item.Filter));
                }
                else if ((item.DisableOnBoostMode.HasValue && item.DisableOnBoostMode.Value) & boostMode)
                {
                    // Reached only when the source is not a directory, the item's
                    // DisableOnBoostMode is true (null counts as false) and boost mode is on; its
                    // outcome does not change the returned value.
                    DisableFiles(sourcePath, destinationPath);
                }
                else
                {
                    installed &= CopyFiles(sourcePath, destinationPath);
                }
            }
            return installed;
        }

        private static void DisableFiles(string sourcePath, string destinationPath)
        {
            var sourceDirectory = Path.GetDirectoryName(sourcePath);
            var filter = Path.GetFileName(sourcePath);

            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            var files = Directory.GetFiles(sourceDirectory, filter);
            foreach (var file in files)
            {
                DisableFile(file, destinationPath);
            }
        }

        /// <summary>
        /// The destination is deleted first because the lines are added with AppendAllText, which
        /// would otherwise extend the old content; no backup is taken on this path.
        /// </summary>
        private static void DisableFile(string file, string destinationPath)
        {
            var prfFileName = Path.GetFileName(file);
            var destinationFileName = Path.Combine(destinationPath, prfFileName);
            File.Delete(destinationFileName);
            var fileLines = File.ReadAllLines(file).ToList();
            fileLines.Select(line => {
                // Matches lines such as "Button 12: sim/flight_controls/flaps_up", which becomes
                // "# Button 12: sim/flight_controls/flaps_up"; all other lines pass through
                // unchanged.
                string pattern = @"^Button \d+: \w+\/[a-zA-Z_0-9\/]+";
                if (Regex.IsMatch(line, pattern))
                {
                    line = "# " + line;
                }
                return line;
            })
            .ToList()
            .ForEach(line => File.AppendAllText(destinationFileName, line + Environment.NewLine));
        }

        /// <summary>
        /// Returns true when the pattern matches no files, so an empty match does not fail the
        /// install.
        /// </summary>
        private static bool CopyFiles(string sourcePath, string destinationPath)
        {
            var sourceDirectory = Path.GetDirectoryName(sourcePath);
            var filter = Path.GetFileName(sourcePath);

            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            var files = Directory.GetFiles(sourceDirectory, filter);
            var copied = true;
            foreach (var file in files)
            {
                copied &= CopyFile(file, destinationPath);
            }
            return copied;
        }

        private static bool CopyFile(string file, string destinationPath)
        {
            var fileName = Path.GetFileName(file);
            var destFile = Path.Combine(destinationPath, fileName);

            try
            {
                // Equal content is detected by hash, so an unchanged file is neither backed up nor
                // rewritten on repeated installs.
                if (File.Exists(destFile) && FilesAreEqual(file, destFile))
                {
                    Log.Instance.log($"File {file} already exists in {destinationPath} and is identical", LogSeverity.Debug);
                    return true;
                }
                // Copy the file over, overwriting any existing file
                if (File.Exists(destFile))
                {
                    BackupFile(destFile);
                }
                File.Copy(file, destFile, true);
                Console.WriteLine("Copied " + file + " to " + destFile);
                return true;
            }
            catch (Exception ex)
            {
                // A single failed copy is reported, the remaining files are still processed and
                // the install fails.
                Log.Instance.log($"Failed to copy {file} to {destFile}: {ex.Message}", LogSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Unlike CopyFile, this path overwrites without an equality check or backup; a failed file
        /// clears the result but the loop continues.
        /// </summary>
        private static bool CopyDirectory(string sourceDir, string destDir)
        {
            var copied = true;
            // Create the destination directory if it doesn't exist
            Directory.CreateDirectory(destDir);

            // Copy all files from the source directory to the destination directory
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string destFile = Path.Combine(destDir, Path.GetFileName(file));

                try
                {
                    File.Copy(file, destFile, true);
                    Console.WriteLine("Copied " + file + " to " + destFile);
                }
                catch (Exception ex)
                {
                    Log.Instance.log($"Failed to copy {file} to {destFile}: {ex.Message}", LogSeverity.Error);
                    copied = false;
                }
            }

            // Recursively copy all subdirectories
            foreach (string subdir in Directory.GetDirectories(sourceDir))
            {
                string destSubDir = Path.Combine(destDir, Path.GetFileName(subdir));
                copied &= CopyDirectory(subdir, destSubDir);
            }
            return copied;
        }

        /// <summary>
        /// Both files are read fully into memory before hashing.
        /// </summary>
        private static bool FilesAreEqual(string filePath1, string filePath2)
        {
            using (var sha256 = SHA256.Create())
            {
                byte[] hash1 = sha256.ComputeHash(File.ReadAllBytes(filePath1));
                byte[] hash2 = sha256.ComputeHash(File.ReadAllBytes(filePath2));
                return hash1.SequenceEqual(hash2);
            }
        }

        private static void BackupFile(string filePath)
        {
            // The suffix is a 14-digit local timestamp to the second; a second backup in the same
            // second makes File.Copy throw, which is only logged, and the caller then overwrites
            // anyway.
            string backupFilePath = filePath + ".bak_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            try
            {
                File.Copy(filePath, backupFilePath);
                Log.Instance.log("Backup created for " + filePath + " at " + backupFilePath, LogSeverity.Debug);
            }
            catch (Exception ex)
            {
                Log.Instance.log("Failed to create backup for " + filePath + ": " + ex.Message, LogSeverity.Error);
            }
        }

        /// <summary>
        /// Null means no install.json exists; an empty JSON array yields an empty list, which makes
        /// the install succeed with nothing copied.
        /// </summary>
        private static List<ConfigItem> GetConfig(string deviceName)
        {
            var jsonPath = Path.Combine(ProfilesDirectory, deviceName, "install.json");
            if (!File.Exists(jsonPath))
            {
                return null;
            }
            string json = File.ReadAllText(jsonPath);

            var items = JsonConvert.DeserializeObject<List<ConfigItem>>(json);

            return items;
        }
        
        /// <summary>
        /// Example on Windows: "C:/Sim/" becomes "C:\Sim".
        /// </summary>
        private static string NormalizePath(string path)
        {
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                       .Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }
    }
}
