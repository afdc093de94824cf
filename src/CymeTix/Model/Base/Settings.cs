/*
 * Two controller presets on the shared settings base: each sets its controller name, selects the
 * first entry of its profile list and says whether screen controls exist.
 */
namespace CymeTix.Model.Base
{
    public class G1000Settings : SelnotoControllerSettings
    {
        public G1000Settings() : base() 
        { 
            ControllerName = "PFD";
            SelectedProfile = G1000Profiles[0];
            HasScreenControls = true;
        }
    }
    public class GnsSettings : SelnotoControllerSettings
    {
        public GnsSettings() : base() 
        { 
            ControllerName = "GNS530";
            SelectedProfile = GnsProfiles[0];
            HasScreenControls = false;
        }
    }
}
