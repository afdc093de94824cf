/*
 * Holds one controller's settings in a form a UI can bind to. IsEnabled, HasScreenControls and
 * SelectedProfile raise PropertyChanged through OnPropertyChanged, and only when their value
 * actually changes. Replacing SelectedProfile keeps the replaced profile in PreviousProfile. Two
 * static lists, shared by every instance, hold the profiles to choose from, and a new instance
 * starts on the first G1000 entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CymeTix.Model.Base
{
    public class SelnotoControllerSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// ControllerIndex and ControllerName are plain auto-properties and raise no change
        /// notification.
        /// </summary>
        public int ControllerIndex { get; set; }
        public string ControllerName { get; set; } = "PFD";

        private bool _isEnabled = false;
        private bool _hasScreenControls = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Setting the same value again raises no event, so bound listeners only hear about
                // real changes.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }
        public bool HasScreenControls
        {
            get { return _hasScreenControls; }
            set
            {
                if (_hasScreenControls != value)
                {
                    _hasScreenControls = value;
                    OnPropertyChanged(nameof(HasScreenControls));
                }
            }
        }

        /// <summary>
        /// Static properties are initialized before any instance exists, so index 0 ("PopOut -
        /// G1000 PFD") is present here, and every new instance starts on that same shared object.
        /// </summary>
        private Profile _selectedProfile = G1000Profiles[0];

        public Profile SelectedProfile
        {
            get { return _selectedProfile; }
            set 
            {
                // This compares references, so two different Profile objects with identical data
                // still count as a change. Assigning the current object does nothing and leaves
                // PreviousProfile as it was.
                if (!ReferenceEquals(_selectedProfile, value))
                {
                    // This is saved before the overwrite, so switching from PFD to MFD leaves
                    // PreviousProfile as PFD. Only one step back is kept, and it is null until the
                    // first change.
                    _previousProfile = _selectedProfile;
                    _selectedProfile = value;
                    OnPropertyChanged(nameof(SelectedProfile)); 
                }
            }
        }
        private Profile _previousProfile;
        public Profile PreviousProfile { get { return _previousProfile; } }

        /// <summary>
        /// This list is static and mutable, so any edit to it is seen by every instance. Each entry
        /// sets only the properties it lists and leaves the rest at Profile's defaults.
        /// </summary>
        public static List<Profile> G1000Profiles { get; } = new List<Profile>
        {
            new Profile
            {
                Label="PopOut - G1000 PFD",
                VirtualDeviceName="PFD"
            },
            new Profile
            {
                Label="PopOut - G1000 MFD",
                VirtualDeviceName="MFD"
            },
            new Profile
            {
                Label="PopOut - G3X Touch (PFD)",
                VirtualDeviceName="G1000_G3X",
                Xplane = false
            },
            new Profile
            {
                Label="PopOut - G3X Touch (MFD)",
                VirtualDeviceName="G1000_G3X_2",
                Xplane = false
            },
            new Profile
            {
                Label="Native - Piston Single (Gauges)",
                VirtualDeviceName="G1000_SG_SE",
                IsNative=true,
                Group="SteamGauges"

            },
            new Profile
            {
                Label="Native - High Performance (Gauges)",
                VirtualDeviceName="G1000_SG_SEHP",
                IsNative=true,
                Group="SteamGauges"
            },
            new Profile
            {
                Label="G600TXi Beta",
                VirtualDeviceName="G1000G600TXI",
                IsNative=true,
                ExternalApp="G600TXi"

            },
            new Profile
            {
                Label="3rd party - TDS GTN 750Xi",
                VirtualDeviceName="G1000_TDSGTN750",
                IsNative=true,
                IsStandby=true,
                ExternalApp = "TDS GTN750Xi"
            }
        };
        /// <summary>
        /// Only the two "#2" entries set Msfs to false.
        /// </summary>
        public static List<Profile> GnsProfiles { get; } = new List<Profile>
        {
            new Profile
            {
                Label="PopOut - GNS530",
                VirtualDeviceName="GNS530"
            },
            new Profile
            {
                Label="PopOut - GNS430",
                VirtualDeviceName="GNS430"
            },
            new Profile
            {
                Label="PopOut - GNS530 (#2)",
                VirtualDeviceName="GNS530_2",
                Msfs = false,
            },
            new Profile
            {
                Label="PopOut - GNS430 (#2)",
                VirtualDeviceName="GNS430_2",
                Msfs = false
            }
        };
        /// <summary>
        /// CallerMemberName fills in the caller's name when none is passed, although the setters
        /// here pass nameof explicitly. With no subscribers, the null-conditional call does
        /// nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
