using System.Collections.Generic;

namespace CymeTix.Model.Base
{
    /// <summary>
    /// The light profiles: which simulator variable lights which output of which device.
    /// </summary>
    public interface IMappingProfileList
    {
        void LoadProfile(string name = "default");
        List<string> GetSimVars();
        List<MappingProfile> GetProfilesForSimVar(string SimVar);
    }
}
