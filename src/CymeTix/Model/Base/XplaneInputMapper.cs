/*
 * Builds button mappings for each device from .joy files. LoadConfigurations walks every .joy file
 * under a folder and turns each known file name into a device key through MapFileNameToDeviceName.
 * It then parses each matching "Button N: path" line into an InputMapping and adds it to the
 * inherited InputMappings dictionary under that key. Each call replaces the whole dictionary, so
 * mappings from an earlier load are dropped.
 */
using CymeTix.Model;
using MobiFlight;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace CymeTix.Model.Base
{
    public class XplaneInputMapper : BaseInputMapper
    {
        protected string MapFileNameToDeviceName(string MapFileName)
        {
            // The lookup ignores case, so a file name that differs only in letter case still maps
            // to the same device key.
            var NameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"LanvaDex_GNS_430.joy", "GNS430"},
                {"LanvaDex_GNS_430_2.joy", "GNS430_2"},
                {"LanvaDex_GNS_530.joy", "GNS530"},
                {"LanvaDex_GNS_530_2.joy", "GNS530_2"},
                {"LanvaDex_G1000_PFD.joy", "PFD"},
                {"LanvaDex_G1000_MFD.joy", "MFD"},
                {"LanvaDex_Steam_Gauges.joy", "GAUGES"},
                {"LanvaDex_Audio_Panel.joy", "AUDIO"},
                {"LanvaDex_Virtual_G600TXI.joy", "G1000_G600TXI"},
                {"LanvaDex_Virtual_GTN_750.joy", "G1000_TDSGTN750"},
                {"LanvaDex_Virtual_SG_SinglePiston.joy", "G1000_SG_SE"},
                {"LanvaDex_Virtual_SG_HighPerformanceSingle.joy", "G1000_SG_SEHP"},
            };

            // An unlisted name gives null, and LoadConfigurations skips that file.
            return NameMap.TryGetValue(MapFileName, out var deviceName) ? deviceName : null;
        }

        public override void LoadConfigurations(String PathToConfigurations)
        {
            InputMappings = new Dictionary<string, List<InputMapping>>();

            // Subfolders are searched too, so two files with the same mapped name both add to one
            // device's list.
            foreach (var file in Directory.GetFiles(PathToConfigurations, "*.joy", SearchOption.AllDirectories))
            {
                var Content = File.ReadAllLines(file);

                string DeviceName = MapFileNameToDeviceName(Path.GetFileName(file));
                if (DeviceName == null)
                {
                    continue;
                }

                // A line must start with "Button", digits, a colon and a space, then a word, a
                // slash and a path of letters, digits, underscores or slashes; "Button 3:
                // sim/radios/com1" matches.
                String Pattern = "^Button \\d+: \\w+\\/[a-zA-Z_0-9\\/]+";
                foreach (var s in Content)
                {
                    if (Regex.IsMatch(s, Pattern))
                    {
                        try
                        {
                            // The line is split on every colon, so index 0 holds "Button 3", index
                            // 1 holds the action, and any text after a second colon is dropped.
                            var MappingSplit = s.Split(':');
                            var NewMapping = new InputMapping();
                            var Action = MappingSplit[1].Trim();
                            // Removing "Button" and trimming leaves the id, so "Button 3" is
                            // stored as "Button3".
                            var ButtonId = MappingSplit[0].Replace("Button", "").Trim();

                            NewMapping.Button = "Button" + ButtonId;
                            NewMapping.Action = Action;
                            NewMapping.Comment = "";

                            if (!InputMappings.ContainsKey(DeviceName))
                            {
                                InputMappings[DeviceName] = new List<InputMapping>();
                            }

                            // Repeated buttons are not merged, and every match is kept in file
                            // order.
                            InputMappings[DeviceName].Add(NewMapping);
                        }
                        catch (Exception)
                        {
                            // A line that throws is logged and skipped, and the rest of the file
                            // still loads.
                            Log.Instance.log(s + " is not a valid mapping", LogSeverity.Error);
                        }
                    }
                }
            }
        }
    }
}
