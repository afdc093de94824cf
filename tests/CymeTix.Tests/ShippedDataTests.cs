/*
 * Checks the shipped profiles, device configurations and install lists against each other, loading
 * them with the program's own classes. The constructor walks up from the test binaries to the
 * folder holding LanvaDex.sln and makes its src/LanvaDex folder the working directory. Dispose
 * moves back to the previous one.
 */
using CymeTix.Model.Base;
using CymeTix.Model.xplane;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace CymeTix.Tests
{
    /// <summary>
    /// The data shipped beside the program, read by the program's own loaders from its folder.
    /// </summary>
    [Collection(WorkingDirectoryCollection.Name)]
    public sealed class ShippedDataTests : IDisposable
    {
        /// <summary>
        /// The six panels, sorted, to compare with the sorted loader results.
        /// </summary>
        private static readonly string[] Devices = { "AUDIO", "GAUGES", "GNS430", "GNS530", "MFD", "PFD" };
        private readonly string previousDirectory = Directory.GetCurrentDirectory();

        public ShippedDataTests()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "LanvaDex.sln")))
                root = root.Parent;
            Directory.SetCurrentDirectory(Path.Combine(root.FullName, "src", "LanvaDex"));
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDirectory);
        }

        [Fact]
        public void EachPanelOfTheDefaultProfileHasALightForEveryMappedOutput()
        {
            var msfs = new MSFS2020MappingProfileList();
            msfs.LoadProfile();
            var xplane = new XplaneMappingProfileList();
            xplane.LoadProfile();

            Assert.Equal(Devices, msfs.mappings.Select(p => p.Device).OrderBy(d => d));
            Assert.Equal(msfs.mappings.Count, msfs.mappings.Select(p => p.PID).Distinct().Count());
            foreach (var profile in msfs.mappings)
            {
                var lights = profile.Switches.Select(s => s.Name).ToList();
                var xplaneOutputs = xplane.mappings.Single(p => p.Device == profile.Device).Mapping.Keys;
                // Every output either simulator maps for a panel needs a switch of the same name.
                // Single also demands exactly one X-Plane profile per device.
                Assert.All(profile.Mapping.Keys.Concat(xplaneOutputs), output => Assert.Contains(output, lights));
                // Throws, and so fails the test, unless the VID is hexadecimal once its 0x prefix
                // is removed.
                Convert.ToInt32(profile.VID.Replace("0x", ""), 16);
            }
            Assert.NotEmpty(msfs.GetProfilesForSimVar("COM TRANSMIT:1"));
        }

        [Fact]
        public void TheDeviceConfigurationsMapAButtonOfEachPanel()
        {
            var msfs = new Msfs2020InputMapper();
            // MSFS device files come from the plugin's modules folder, and X-Plane ones from the
            // profiles folder ConfigInstaller installs from.
            msfs.LoadConfigurations(Path.Combine("Plugin", "lanvadex-wasm", "modules"));
            var xplane = new XplaneInputMapper();
            xplane.LoadConfigurations(ConfigInstaller.ProfilesDirectory);

            Assert.Equal(Devices, msfs.InputMappings.Keys.OrderBy(d => d));
            Assert.Equal(Devices, xplane.InputMappings.Keys.OrderBy(d => d));
            Assert.Equal("COM1_TRANSMIT_SELECT", msfs.GetInputMapping("AUDIO", "Button0").Action);
            Assert.Equal("sim/audio_panel/transmit_audio_com1", xplane.GetInputMapping("AUDIO", "Button0").Action);

            foreach (var device in Devices)
            {
                // Each install.json item's Filter must match at least one file in that device's
                // profile folder.
                var items = JsonConvert.DeserializeObject<List<ConfigItem>>(File.ReadAllText(Path.Combine(ConfigInstaller.ProfilesDirectory, device, "install.json")));
                Assert.All(items, item => Assert.NotEmpty(Directory.GetFiles(Path.Combine(ConfigInstaller.ProfilesDirectory, device), item.Filter)));
            }
        }
    }
}
