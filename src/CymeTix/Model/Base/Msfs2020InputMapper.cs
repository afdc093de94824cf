/*
 * Builds InputMappings, keyed by device name, from the FS2020 .cfg files in one folder. Each file
 * name is turned into a device name, and files with no entry in the name table are skipped. Each
 * line is read as "prefix:button=action#comment" and added to its device's list. Lines that fail
 * to split are dropped without notice. Calling LoadConfigurations again discards the earlier
 * results.
 */
using CymeTix.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CymeTix.Model.Base
{
    public class Msfs2020InputMapper : BaseInputMapper
    {
        /// <summary>
        /// The lookup ignores letter case and gives null for an unlisted file name, which the
        /// loader skips. Both gauge files map to GAUGES, so their buttons merge into one list.
        /// </summary>
        protected string MapFileNameToDeviceName(string MapFileName)
        {
            var NameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {{ "gns430.cfg","GNS430"},
             { "gns430_2.cfg","GNS430_2"},
             { "gns530.cfg","GNS530"},
             { "gns530_2.cfg", "GNS530_2"},
             { "pfd.cfg","PFD"},
             { "mfd.cfg","MFD"},
             { "gauges.cfg","GAUGES"},
             { "gauges_SinglePiston.cfg","GAUGES"},
             { "gauges_HighPerformanceSingle.cfg","GAUGES_A36"},
             { "audio.cfg","AUDIO"},
             { "virtual_G3X.cfg","G1000_G3X"},
             { "virtual_G3X_2.cfg","G1000_G3X_2"},
             { "virtual_SinglePiston.cfg", "G1000_SG_SE"},
             { "virtual_HighPerformanceSingle.cfg","G1000_SG_SEHP"},
             { "virtual_G600TXI.cfg","G1000G600TXI"},
             { "virtual_TDSGTN750.cfg","G1000_TDSGTN750"}
            };

            return NameMap.TryGetValue(MapFileName, out var deviceName) ? deviceName : null;
        }

        public override void LoadConfigurations(string PathToConfigurations)
        {
            // A new dictionary is made on each call, so entries from an earlier load do not
            // remain.
            InputMappings = new Dictionary<string, List<InputMapping>>();

            string[] files = Directory.GetFiles(PathToConfigurations, "*.cfg");
            foreach (var file in files)
            {
                //Ignore joystick.cfg
                if (file.Contains("joystick.cfg"))
                {
                    // The check searches the whole path text and is case-sensitive.
                    continue;
                }
                var lines = File.ReadAllLines(file);

                var mapName = Path.GetFileName(file);
                var deviceName = MapFileNameToDeviceName(mapName);
                if (deviceName == null)
                {
                    continue;
                }

                //The .cfg files in FS2020
                //    have comments which start with a '#' sign
                foreach (var line in lines)
                {
                    try
                    {
                        // Only text before the first '#' is parsed; the comment is parts[1], which
                        // stops at any second '#'.
                        var parts = line.Split('#');
                        string buttonComment = parts.Length > 1 ? parts[1] : "";

                        // Example: "GPS:ENT=GPS_ENTER#Enter key" gives action "GPS_ENTER", key
                        // "ButtonENT" and comment "Enter key". A line with no '=' or no ':' throws
                        // IndexOutOfRangeException and falls to the catch, so blank lines and
                        // headers are skipped.
                        string action = parts[0].Split('=')[1];
                        string button = parts[0].Split('=')[0].Split(':')[1];

                        InputMapping ButtonMapping = new InputMapping()
                        {
                            Button = "Button" + button,
                            Action = action,
                            Comment = buttonComment
                        };

                        // Lists are created lazily, so a device whose lines all fail has no key.
                        if (!InputMappings.ContainsKey(deviceName))
                        {
                            InputMappings[deviceName] = new List<InputMapping>();
                        }

                        InputMappings[deviceName].Add(ButtonMapping);

                    }
                    catch (Exception)
                    {
                        // Nothing could be done, move on to the next input
                    }
                }
            }

        }
    }
}
