/*
 * Checks how Msfs2020InputMapper reads .cfg files and XplaneInputMapper reads .joy files into
 * per-device button mappings, which GetInputMapping looks up by device and button name. Each test
 * writes into its own fresh temporary folder and passes it to LoadConfigurations, so these tests
 * leave the working directory alone.
 */
using CymeTix.Model.Base;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CymeTix.Tests
{
    public class InputMapperTests
    {
        private static string NewFolder()
        {
            return Directory.CreateTempSubdirectory("lanvadex-mapper-").FullName;
        }

        [Fact]
        public void Msfs2020InputMapperReadsEachCfgFileAsOneDevice()
        {
            var folder = NewFolder();
            // Only the two Button lines containing '=' count. 'Button:3' becomes the key Button3,
            // and text after '#' becomes the comment.
            File.WriteAllLines(Path.Combine(folder, "pfd.cfg"), new[]
            {
                "# comment only",
                "Button:3=AS1000_PFD_SOFTKEYS_4#Softkey 4",
                "no equals sign here",
                "Button:7=AS1000_PFD_CLR",
            });
            File.WriteAllLines(Path.Combine(folder, "audio.cfg"), new[] { "Button:0=COM1_TRANSMIT_SELECT#COM1 MIC" });
            // joystick.cfg is not a device file and must not show up as a device.
            File.WriteAllLines(Path.Combine(folder, "joystick.cfg"), new[] { "Button:0=SHOULD_NOT_LOAD" });

            var mapper = new Msfs2020InputMapper();
            mapper.LoadConfigurations(folder);

            // Device names are expected in capitals, so pfd.cfg gives PFD. The SortedSet makes the
            // check independent of the order the files were read.
            Assert.Equal(new[] { "AUDIO", "PFD" }, new SortedSet<string>(mapper.InputMappings.Keys));
            Assert.Equal(2, mapper.InputMappings["PFD"].Count);
            var mapping = mapper.GetInputMapping("PFD", "Button3");
            Assert.Equal("AS1000_PFD_SOFTKEYS_4", mapping.Action);
            Assert.Equal("Softkey 4", mapping.Comment);
            // Without a '#' the comment is an empty string, not null.
            Assert.Equal("", mapper.GetInputMapping("PFD", "Button7").Comment);
        }

        [Fact]
        public void GetInputMappingGivesNullForAnUnknownDeviceOrButton()
        {
            var folder = NewFolder();
            File.WriteAllLines(Path.Combine(folder, "mfd.cfg"), new[] { "Button:1=AS1000_MFD_ENT_Push" });
            var mapper = new Msfs2020InputMapper();
            mapper.LoadConfigurations(folder);

            Assert.Null(mapper.GetInputMapping("PFD", "Button1"));
            Assert.Null(mapper.GetInputMapping("MFD", "Button2"));
        }

        [Fact]
        public void BothGaugeFilesMergeIntoOneDevice()
        {
            var folder = NewFolder();
            File.WriteAllLines(Path.Combine(folder, "gauges.cfg"), new[] { "Button:0=KOHLSMAN_INC" });
            File.WriteAllLines(Path.Combine(folder, "gauges_SinglePiston.cfg"), new[] { "Button:1=KOHLSMAN_DEC" });
            var mapper = new Msfs2020InputMapper();
            mapper.LoadConfigurations(folder);

            // gauges.cfg and gauges_SinglePiston.cfg both load into GAUGES, one mapping each.
            Assert.Equal(2, mapper.InputMappings["GAUGES"].Count);
        }

        [Fact]
        public void AnUnlistedFileIsSkippedAndAListedNameInOtherCaseLoads()
        {
            var cfgFolder = NewFolder();
            File.WriteAllLines(Path.Combine(cfgFolder, "unknown.cfg"), new[] { "Button:0=X" });
            File.WriteAllLines(Path.Combine(cfgFolder, "PFD.cfg"), new[] { "Button:1=AS1000_PFD_CLR" });
            var msfs = new Msfs2020InputMapper();
            msfs.LoadConfigurations(cfgFolder);
            // Only listed names load: unknown.cfg is skipped, while PFD.cfg in capitals still
            // gives PFD.
            Assert.Equal(new[] { "PFD" }, msfs.InputMappings.Keys);

            var joyFolder = NewFolder();
            File.WriteAllLines(Path.Combine(joyFolder, "Other.joy"), new[] { "Button 0: sim/none/none" });
            File.WriteAllLines(Path.Combine(joyFolder, "LanvaDex_Audio_Panel.joy"), new[] { "Button 0: sim/audio_panel/transmit_audio_com1" });
            var xplane = new XplaneInputMapper();
            xplane.LoadConfigurations(joyFolder);
            // On the X-Plane side, Other.joy is skipped and LanvaDex_Audio_Panel.joy is read as
            // AUDIO.
            Assert.Equal(new[] { "AUDIO" }, xplane.InputMappings.Keys);
        }

        [Fact]
        public void XplaneInputMapperReadsJoyFilesInSubfolders()
        {
            var folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "GNS430"));
            // Only 'Button 12' has a numeric button. The header, the 'Button x' line and the axis
            // line give no mapping.
            File.WriteAllLines(Path.Combine(folder, "GNS430", "LanvaDex_GNS_430.joy"), new[]
            {
                "# header",
                "Button 12: sim/GPS/g430n1_nav_com_tog",
                "Button x: sim/GPS/g430n1_cdi",
                "Axis 1: sim/none",
            });
            File.WriteAllLines(Path.Combine(folder, "LanvaDex_Audio_Panel.joy"), new[] { "Button 0: sim/audio_panel/transmit_audio_com1" });

            var mapper = new XplaneInputMapper();
            mapper.LoadConfigurations(folder);

            // The file in the GNS430 subfolder is read as device GNS430, and the file at the top
            // level is still read as well.
            var mapping = Assert.Single(mapper.InputMappings["GNS430"]);
            Assert.Equal("Button12", mapping.Button);
            Assert.Equal("sim/GPS/g430n1_nav_com_tog", mapping.Action);
            Assert.Equal("sim/audio_panel/transmit_audio_com1", mapper.GetInputMapping("AUDIO", "Button0").Action);
        }
    }
}
