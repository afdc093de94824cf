/*
 * Checks the joystick.cfg that Msfs2020JoystickConfigGenerator writes under
 * Plugin/lanvadex-wasm/modules in the working directory: the boost flag first, then one key=device
 * line per entry.
 */
using LanvaDex.Model.Base;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CymeTix.Tests
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class JoystickConfigGeneratorTests
    {
        [Fact]
        public void WriteConfigListsTheBoostFlagAndEachDeviceInOrder()
        {
            using var dir = new TempWorkingDirectory();
            var devices = new Dictionary<int, Tuple<string, int>>
            {
                [0] = Tuple.Create("PFD", 0),
                [1] = Tuple.Create("GNS530", 0),
            };

            // Only each entry's key and device name are written; the tuple's second number does
            // not appear.
            new Msfs2020JoystickConfigGenerator().WriteConfig(devices, true);
            Assert.Equal(new[] { "boost=1", "0=PFD", "1=GNS530" },
                File.ReadAllLines(Path.Combine(dir.Path, "Plugin/lanvadex-wasm/modules/joystick.cfg")));

            // The overload without devices still puts the boost flag on the first line of the file
            // at ConfigPath.
            new Msfs2020JoystickConfigGenerator().WriteConfig(false);
            Assert.Equal("boost=0", File.ReadAllLines(Msfs2020JoystickConfigGenerator.ConfigPath)[0]);
        }
    }
}
