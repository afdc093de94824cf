/*
 * Exercises ConfigInstaller.InstallConfig and XplaneTools.FindXplaneInstallations against a fake
 * X-Plane folder in a temporary working directory. SetUpXplane writes the install file naming that
 * folder and a GNS430 profile whose install.json lists files and their destinations under X-Plane.
 * Each test then reads the installed files back.
 */
using CymeTix.Model.xplane;
using System.IO;
using System.Linq;
using Xunit;

namespace CymeTix.Tests
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class ConfigInstallerTests
    {
        /// <summary>
        /// The first item is flagged DisableOnBoostMode and names one file. The second has no flag
        /// and matches any .prf file.
        /// </summary>
        private const string InstallJson = @"[
  { ""Filter"": ""LanvaDex_GNS_430.joy"", ""DisableOnBoostMode"": true, ""Path"": ""Resources/joystick configs"" },
  { ""Filter"": ""*.prf"", ""Path"": ""Output/preferences"" }
]";
        /// <summary>
        /// One button line sits between a comment and an axis line, so boost mode can be seen to
        /// change only the button line.
        /// </summary>
        private const string Joy = "# header\nButton 12: sim/GPS/g430n1_nav_com_tog\nAxis 1: sim/none\n";

        /// <summary>
        /// An X-Plane folder named by an install file, and the GNS430 profile with two items.
        /// </summary>
        private static string SetUpXplane(TempWorkingDirectory dir)
        {
            var xplane = Path.Combine(dir.Path, "X-Plane 12") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(xplane);
            // The path carries a trailing separator and a newline, and InstallConfig is still
            // expected to find the folder.
            dir.Write("localappdata/x-plane_install_12.txt", xplane + "\n");
            dir.Write("xplane/profiles/GNS430/install.json", InstallJson);
            dir.Write("xplane/profiles/GNS430/LanvaDex_GNS_430.joy", Joy);
            dir.Write("xplane/profiles/GNS430/gns.prf", "PREF 1\n");
            return xplane;
        }

        [Fact]
        public void InstallConfigCopiesTheListedFilesIntoXplane()
        {
            using var dir = new TempWorkingDirectory();
            var xplane = SetUpXplane(dir);

            Assert.True(ConfigInstaller.InstallConfig("GNS430", false));

            Assert.Equal(Joy, File.ReadAllText(Path.Combine(xplane, "Resources/joystick configs/LanvaDex_GNS_430.joy")));
            Assert.Equal("PREF 1\n", File.ReadAllText(Path.Combine(xplane, "Output/preferences/gns.prf")));
        }

        [Fact]
        public void BoostModeCommentsOutTheButtonLinesOfMarkedItems()
        {
            using var dir = new TempWorkingDirectory();
            var xplane = SetUpXplane(dir);

            Assert.True(ConfigInstaller.InstallConfig("GNS430", true));

            var lines = File.ReadAllLines(Path.Combine(xplane, "Resources/joystick configs/LanvaDex_GNS_430.joy"));
            // Boost mode prefixes the button line with '# ' and leaves the header and the axis
            // line as they were. The unflagged .prf is still copied unchanged.
            Assert.Equal(new[] { "# header", "# Button 12: sim/GPS/g430n1_nav_com_tog", "Axis 1: sim/none" }, lines);
            Assert.Equal("PREF 1\n", File.ReadAllText(Path.Combine(xplane, "Output/preferences/gns.prf")));
        }

        [Fact]
        public void AnIdenticalFileIsLeftAloneAndAChangedOneBackedUp()
        {
            using var dir = new TempWorkingDirectory();
            var xplane = SetUpXplane(dir);
            var preferences = Path.Combine(xplane, "Output/preferences");
            ConfigInstaller.InstallConfig("GNS430", false);

            // Reinstalling over identical files must add no backup, so the folder still holds only
            // gns.prf.
            ConfigInstaller.InstallConfig("GNS430", false);
            Assert.Single(Directory.GetFiles(preferences));

            File.WriteAllText(Path.Combine(preferences, "gns.prf"), "PREF 0\n");
            ConfigInstaller.InstallConfig("GNS430", false);

            // After gns.prf was changed, reinstalling keeps its old content in one gns.prf.bak_
            // file and writes the profile's version.
            var backup = Assert.Single(Directory.GetFiles(preferences, "gns.prf.bak_*"));
            Assert.Equal("PREF 0\n", File.ReadAllText(backup));
            Assert.Equal("PREF 1\n", File.ReadAllText(Path.Combine(preferences, "gns.prf")));
        }

        [Fact]
        public void InstallConfigFailsWithoutXplaneOrInstallJsonOrWhenACopyFails()
        {
            using var dir = new TempWorkingDirectory();
            // With no install file under local application data there is no X-Plane to install
            // into.
            Assert.False(ConfigInstaller.InstallConfig("GNS430", false));

            var xplane = SetUpXplane(dir);
            // AUDIO has no install.json in this set-up.
            Assert.False(ConfigInstaller.InstallConfig("AUDIO", false));

            // A directory where gns.prf should go makes that copy fail. The joystick file is still
            // expected in X-Plane afterwards.
            Directory.CreateDirectory(Path.Combine(xplane, "Output/preferences/gns.prf"));
            Assert.False(ConfigInstaller.InstallConfig("GNS430", false));
            Assert.Equal(Joy, File.ReadAllText(Path.Combine(xplane, "Resources/joystick configs/LanvaDex_GNS_430.joy")));
        }

        [Fact]
        public void FindXplaneInstallationsTakesTheLastExistingPathOfEachFile()
        {
            using var dir = new TempWorkingDirectory();
            var older = Directory.CreateDirectory(Path.Combine(dir.Path, "older")).FullName;
            var newer = Directory.CreateDirectory(Path.Combine(dir.Path, "newer")).FullName;
            // Of three paths in the version 12 file, only the last existing one, newer, counts.
            // The version 11 file names no existing path and yields no installation.
            dir.Write("localappdata/x-plane_install_12.txt", string.Join("\n", older, newer, "/gone/away"));
            dir.Write("localappdata/x-plane_install_11.txt", "/gone/away\n");

            var installation = Assert.Single(XplaneTools.FindXplaneInstallations());

            Assert.Equal("12", installation.Version);
            Assert.Equal(newer, installation.InstallPath);
        }
    }
}
