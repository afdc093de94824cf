/*
 * Keeps input mappings grouped by device name and returns the mapping for one button on one
 * device. Subclasses fill InputMappings by overriding LoadConfigurations, which does nothing here.
 */
using System.Collections.Generic;

namespace CymeTix.Model.Base
{

    /// <summary>
    /// Base provider for InputMappings.
    /// </summary>
    public abstract class BaseInputMapper : IInputMapper
    {
        public Dictionary<string, List<InputMapping>> InputMappings { get; set; }
        public virtual void LoadConfigurations(string pathToConfigurations)
        {
        }

        /// <summary>
        /// Returns the first mapping in the device's list whose Button matches exactly, or null for
        /// an unknown device or button. InputMappings must be assigned before this is called.
        /// </summary>
        public InputMapping GetInputMapping(string DeviceName, string Button)
        {
            if (InputMappings.ContainsKey(DeviceName))
            {
                foreach (InputMapping inputMapping in InputMappings[DeviceName])
                {
                    if (inputMapping.Button == Button)
                    {
                        return inputMapping;
                    }
                }
            }
            return null;
        }
    }
}
