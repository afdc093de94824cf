/*
 * Defines the JSON shapes of device mapping profiles and two lists that load them from
 * ./Profiles/<name>.json and answer lookups by simulator variable. A MappingProfile maps button
 * keys to variable names, while the X-Plane variant maps keys to items that each pair a dataref
 * with a value. LoadProfile must run before GetSimVars or GetProfilesForSimVar, since both walk
 * the loaded mappings list. Lookups build new profile objects that copy the device identity and
 * hold only the matching entries.
 */
using Newtonsoft.Json;
using CymeTix.Model.MobiFlight.Joysticks;
using System;
using System.Collections.Generic;
using System.IO;

namespace CymeTix.Model.Base
{
    public class InputMapping
    {
        public string Button { get; set; }
        public string Action { get; set; }
        public string Comment { get; set; }
    }

    public class MappingProfile {

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("vid")]
        public string VID { get; set; }

        [JsonProperty("pid")]
        public string PID { get; set; }

        [JsonProperty("mapping")]
        public Dictionary<string, string> Mapping { get; set; } = new Dictionary<string, string>();

        [JsonProperty("switches")]
        public List<SwitchLight> Switches { get; set; } 
    }
    
    public class XplaneMappingProfile : MappingProfile
    {
          [JsonProperty("xplaneMapping")]
          public new Dictionary<string, XplaneMappingProfileItem> Mapping { get; set; } = new Dictionary<string, XplaneMappingProfileItem>();
    }

    public class XplaneMappingProfileItem
    {
        [JsonProperty("dataref")]
        public string DataRef { get; set; }
        [JsonProperty("value")]
        public int Value { get; set; }
    }

    public class MSFS2020MappingProfileList : IMappingProfileList {
        public List<MappingProfile> mappings = new List<MappingProfile>();
        public void LoadProfile(string name = "default") {
            string path = @"./Profiles/" + name + ".json";
            // The whole list is replaced on each load, and File.ReadAllText throws if the named
            // file does not exist.
            mappings = JsonConvert.DeserializeObject<List<MappingProfile>>(File.ReadAllText(path));
        }

        public List<string> GetSimVars() {
            List<string> SimVars = new List<string>();
            foreach (MappingProfile profile in mappings)
            {
                // No de-duplication: a variable mapped by several buttons or devices appears once
                // per mapping, in list and dictionary enumeration order.
                foreach (string value in profile.Mapping.Values)
                {
                    SimVars.Add(value);
                }
            }
            return SimVars;
        }

        public List<MappingProfile> GetProfilesForSimVar(string SimVar)
        {
            List<MappingProfile> result = new List<MappingProfile>();

            foreach (MappingProfile device in mappings)
            {
                foreach (var key in device.Mapping.Keys)
                {
                    // Comparison is exact and case-sensitive. For example, a device with
                    // {"Button1":"X","Button2":"X"} queried for "X" yields one profile holding
                    // only Button1, because of the break below.
                    if (device.Mapping[key] == SimVar)
                    {
                        // Devices with no matching key add nothing, so the result can be empty.
                        MappingProfile current = new MappingProfile();
                        current.Device = device.Device;
                        current.VID = device.VID;
                        current.PID = device.PID;
                        current.Mapping.Add(key, SimVar);

                        result.Add(current);
                        break;
                    }
                }
            }
            return result;
        } 
    }

        public class XplaneMappingProfileList : IMappingProfileList
        {
            public List<XplaneMappingProfile> mappings = new List<XplaneMappingProfile>();

            public void LoadProfile(string name = "default")
            {
                string path = @"./Profiles/" + name + ".json";
                mappings = JsonConvert.DeserializeObject<List<XplaneMappingProfile>>(File.ReadAllText(path));
            }

            public List<string> GetSimVars()
            {
                List<string> SimVars = new List<string>();
                foreach (XplaneMappingProfile profile in mappings)
                {
                    foreach (XplaneMappingProfileItem item in profile.Mapping.Values)
                    {
                        SimVars.Add(item.DataRef);
                    }
                }
                return SimVars;
            }

            public List<MappingProfile> GetProfilesForSimVar(string SimVar)
            {
                List<MappingProfile> result = new List<MappingProfile>();

                foreach (XplaneMappingProfile device in mappings)
                {
                    // Unlike the MSFS list, every device gets an entry, even one with an empty
                    // Mapping when nothing matches.
                    XplaneMappingProfile current = new XplaneMappingProfile();
                    current.Device = device.Device;
                    current.VID = device.VID;
                    current.PID = device.PID;
                    
                    foreach (var key in device.Mapping.Keys)
                    {
                        // All matching keys are kept here, with no break after the first.
                        if (device.Mapping[key].DataRef == SimVar)
                        {
                            // The item reference from the loaded profile is added, so changes made
                            // through the result reach the loaded data.
                            current.Mapping.Add(key, device.Mapping[key]);
                        }
                    }
                    result.Add(current);
                }
                return result;
            }
        }
    }
