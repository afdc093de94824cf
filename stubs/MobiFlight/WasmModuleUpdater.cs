// Stand-in for the MobiFlight library's MSFS module installer: finds the MSFS editions and their
// community folders from UserCfg.opt, and copies the launcher's WASM module folder and its device
// config into a community folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MobiFlight.SimConnectMSFS
{
    public class WasmModuleUpdater
    {
        public enum MsfsVersion
        {
            v2020,
            v2024
        }

        public enum MsfsInstallationType
        {
            NONE,
            MSStore,
            Steam
        }

        public class MsfsInfo
        {
            public MsfsVersion version;
            public MsfsInstallationType installationType;
            public string userCfgPath;
        }

        /// <summary>
        /// The module folder shipped beside the program, and its name in a community folder.
        /// </summary>
        public const string ModuleName = "lanvadex-wasm";
        public static readonly string ModuleSourceFolder = Path.Combine("Plugin", ModuleName);

        public string CommunityFolder { get; protected set; }
        public string CommunityFolder2024 { get; protected set; }

        private static string UserCfgPath(MsfsVersion version, MsfsInstallationType type)
        {
            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var storePackage = version == MsfsVersion.v2020 ? "Microsoft.FlightSimulator_8wekyb3d8bbwe" : "Microsoft.Limitless_8wekyb3d8bbwe";
            var steamFolder = version == MsfsVersion.v2020 ? "Microsoft Flight Simulator" : "Microsoft Flight Simulator 2024";

            return type == MsfsInstallationType.MSStore
                ? Path.Combine(local, "Packages", storePackage, "LocalCache", "UserCfg.opt")
                : Path.Combine(roaming, steamFolder, "UserCfg.opt");
        }

        /// <summary>
        /// One entry for each way an edition is installed, found by where its UserCfg.opt lies,
        /// and one NONE entry for an edition that is not installed.
        /// </summary>
        public static List<MsfsInfo> GetMsfsInfos()
        {
            var result = new List<MsfsInfo>();
            foreach (MsfsVersion version in Enum.GetValues(typeof(MsfsVersion)))
            {
                var found = false;
                foreach (var type in new[] { MsfsInstallationType.MSStore, MsfsInstallationType.Steam })
                {
                    var path = UserCfgPath(version, type);
                    if (!File.Exists(path)) continue;
                    result.Add(new MsfsInfo { version = version, installationType = type, userCfgPath = path });
                    found = true;
                }
                if (!found)
                    result.Add(new MsfsInfo { version = version, installationType = MsfsInstallationType.NONE });
            }
            return result;
        }

        /// <summary>
        /// The community folder is the folder Community under the InstalledPackagesPath that
        /// UserCfg.opt names.
        /// </summary>
        private static string CommunityFolderFromUserCfg(string userCfgPath)
        {
            foreach (var line in File.ReadAllLines(userCfgPath))
            {
                var match = Regex.Match(line, "^\\s*InstalledPackagesPath\\s+\"(.*)\"");
                if (match.Success)
                    return Path.Combine(match.Groups[1].Value, "Community");
            }
            return null;
        }

        /// <summary>
        /// True when a community folder was found for at least one edition.
        /// </summary>
        public bool AutoDetectCommunityFolder()
        {
            var infos = GetMsfsInfos().Where(i => i.installationType != MsfsInstallationType.NONE).ToList();
            CommunityFolder = infos.Where(i => i.version == MsfsVersion.v2020).Select(i => CommunityFolderFromUserCfg(i.userCfgPath)).FirstOrDefault(f => f != null);
            CommunityFolder2024 = infos.Where(i => i.version == MsfsVersion.v2024).Select(i => CommunityFolderFromUserCfg(i.userCfgPath)).FirstOrDefault(f => f != null);
            return CommunityFolder != null || CommunityFolder2024 != null;
        }

        public static bool InstallWasmModule(string communityFolder)
        {
            try
            {
                CopyFolder(ModuleSourceFolder, Path.Combine(communityFolder, ModuleName));
                Log.Instance.log("WASM module installed in " + communityFolder, LogSeverity.Info);
                return true;
            }
            catch (Exception e)
            {
                Log.Instance.log("WASM module could not be installed in " + communityFolder + ": " + e.Message, LogSeverity.Error);
                return false;
            }
        }

        public static bool WasmModulesAreDifferent(string communityFolder)
        {
            return FilesAreDifferent(communityFolder, "*.wasm");
        }

        public static bool WasmCfgFilesAreDifferent(string communityFolder)
        {
            return FilesAreDifferent(communityFolder, "*.cfg");
        }

        /// <summary>
        /// Compares each shipped module file matching the pattern with its copy in the community
        /// folder, by content; a missing copy counts as different. joystick.cfg is written per
        /// machine and is left out. An edition that is not installed has no community folder
        /// (null) and so nothing to update: it counts as not different.
        /// </summary>
        private static bool FilesAreDifferent(string communityFolder, string pattern)
        {
            if (communityFolder == null) return false;

            var source = Path.Combine(ModuleSourceFolder, "modules");
            var target = Path.Combine(communityFolder, ModuleName, "modules");
            foreach (var file in Directory.GetFiles(source, pattern))
            {
                if (Path.GetFileName(file) == "joystick.cfg") continue;

                var copy = Path.Combine(target, Path.GetFileName(file));
                if (!File.Exists(copy) || !File.ReadAllBytes(file).SequenceEqual(File.ReadAllBytes(copy)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the joystick.cfg that the launcher wrote into the module in the community folder.
        /// </summary>
        public bool InstallDeviceConfig(string communityFolder)
        {
            try
            {
                var target = Path.Combine(communityFolder, ModuleName, "modules");
                Directory.CreateDirectory(target);
                File.Copy(Path.Combine(ModuleSourceFolder, "modules", "joystick.cfg"), Path.Combine(target, "joystick.cfg"), true);
                return true;
            }
            catch (Exception e)
            {
                Log.Instance.log("Device config could not be installed in " + communityFolder + ": " + e.Message, LogSeverity.Error);
                return false;
            }
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (var folder in Directory.GetDirectories(source))
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
        }
    }
}
