/*
 * Loads one two-device profile through MSFS2020MappingProfileList and XplaneMappingProfileList,
 * then checks the variables each lists and how each filters profiles by one of them. Both read
 * from the Profiles folder of the current directory, hence the collection.
 */
using CymeTix.Model.Base;
using System.IO;
using System.Linq;
using Xunit;

namespace CymeTix.Tests
{
    [Collection(WorkingDirectoryCollection.Name)]
    public class MappingProfileListTests
    {
        /// <summary>
        /// AUDIO maps two outputs to one MSFS variable and two X-Plane outputs to one dataref, with
        /// values 6 and 7. PFD maps nothing.
        /// </summary>
        private const string Profile = @"[
  { ""device"": ""AUDIO"", ""vid"": ""0x2020"", ""pid"": ""0x0804"",
    ""mapping"": { ""COM1"": ""COM RECEIVE:1"", ""COM1_ALSO"": ""COM RECEIVE:1"", ""NAV1"": ""NAV SOUND:1"" },
    ""xplaneMapping"": {
      ""COM1_MIC"": { ""dataref"": ""sim/cockpit2/radios/actuators/audio_com_selection"", ""value"": 6 },
      ""COM2_MIC"": { ""dataref"": ""sim/cockpit2/radios/actuators/audio_com_selection"", ""value"": 7 } },
    ""switches"": [ { ""name"": ""COM1"", ""byte"": 1, ""bit"": 2 } ] },
  { ""device"": ""PFD"", ""vid"": ""0x2020"", ""pid"": ""0x0800"", ""mapping"": {}, ""xplaneMapping"": {}, ""switches"": [] }
]";

        [Fact]
        public void Msfs2020ListReadsTheProfileAndLeavesOutDevicesWithoutAMatch()
        {
            using var dir = new TempWorkingDirectory();
            dir.Write("Profiles/default.json", Profile);

            var list = new MSFS2020MappingProfileList();
            // Called without an argument, the list is expected to read default.json.
            list.LoadProfile();

            // Every mapping value is listed, including the repeated COM RECEIVE:1.
            Assert.Equal(new[] { "COM RECEIVE:1", "COM RECEIVE:1", "NAV SOUND:1" }, list.GetSimVars());
            Assert.Equal(2, list.mappings[0].Switches[0].Bit);
            var profile = Assert.Single(list.GetProfilesForSimVar("COM RECEIVE:1"));
            Assert.Equal("AUDIO", profile.Device);
            Assert.Equal("0x0804", profile.PID);
            // COM1 and COM1_ALSO both map to COM RECEIVE:1, yet the returned profile is expected
            // to hold only COM1. PFD has no match and is left out.
            Assert.Equal(new[] { "COM1" }, profile.Mapping.Keys);
            Assert.Empty(list.GetProfilesForSimVar("MARKER SOUND"));
        }

        [Fact]
        public void XplaneListKeepsEveryDeviceAndEveryMatchingOutput()
        {
            using var dir = new TempWorkingDirectory();
            dir.Write("Profiles/default.json", Profile);

            var list = new XplaneMappingProfileList();
            list.LoadProfile("default");

            // There are two entries, one per X-Plane output, although both name the same dataref.
            Assert.Equal(2, list.GetSimVars().Count);
            var profiles = list.GetProfilesForSimVar("sim/cockpit2/radios/actuators/audio_com_selection");
            Assert.Equal(new[] { "AUDIO", "PFD" }, profiles.Select(p => p.Device));
            var audio = (XplaneMappingProfile)profiles[0];
            Assert.Equal(7, audio.Mapping["COM2_MIC"].Value);
            Assert.Equal(2, audio.Mapping.Count);
            Assert.Empty(((XplaneMappingProfile)profiles[1]).Mapping);
        }

        [Fact]
        public void AMissingProfileThrows()
        {
            using var dir = new TempWorkingDirectory();
            // A missing Profiles folder gives DirectoryNotFoundException. A Profiles folder
            // without the named file gives FileNotFoundException.
            Assert.Throws<DirectoryNotFoundException>(() => new MSFS2020MappingProfileList().LoadProfile("default"));
            Directory.CreateDirectory("Profiles");
            Assert.Throws<FileNotFoundException>(() => new XplaneMappingProfileList().LoadProfile("other"));
        }
    }
}
