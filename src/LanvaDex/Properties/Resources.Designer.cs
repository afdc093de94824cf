namespace LanvaDex.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("LanvaDex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string TEXT_CANCEL {
            get {
                return ResourceManager.GetString("TEXT_CANCEL", resourceCulture);
            }
        }
        
        public static string TEXT_CONFIGURE {
            get {
                return ResourceManager.GetString("TEXT_CONFIGURE", resourceCulture);
            }
        }
        
        public static string TEXT_DEACTIVATE_BOOST {
            get {
                return ResourceManager.GetString("TEXT_DEACTIVATE_BOOST", resourceCulture);
            }
        }
        
        public static string TEXT_DEACTIVATE_BOOST_COPY {
            get {
                return ResourceManager.GetString("TEXT_DEACTIVATE_BOOST_COPY", resourceCulture);
            }
        }
        
        public static string TEXT_DEACTIVATE_BOOST_COPY2 {
            get {
                return ResourceManager.GetString("TEXT_DEACTIVATE_BOOST_COPY2", resourceCulture);
            }
        }
        
        public static string TEXT_DEACTIVATE_BOOST_COPY3 {
            get {
                return ResourceManager.GetString("TEXT_DEACTIVATE_BOOST_COPY3", resourceCulture);
            }
        }
        
        public static string TEXT_DEACTIVATE_BOOST_OK {
            get {
                return ResourceManager.GetString("TEXT_DEACTIVATE_BOOST_OK", resourceCulture);
            }
        }
        
        public static string TEXT_DETECTED_DEVICES {
            get {
                return ResourceManager.GetString("TEXT_DETECTED_DEVICES", resourceCulture);
            }
        }
        
        public static string TEXT_DEVICE_CONFIG {
            get {
                return ResourceManager.GetString("TEXT_DEVICE_CONFIG", resourceCulture);
            }
        }
        
        public static string TEXT_IGNORE {
            get {
                return ResourceManager.GetString("TEXT_IGNORE", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL {
            get {
                return ResourceManager.GetString("TEXT_INSTALL", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALLING {
            get {
                return ResourceManager.GetString("TEXT_INSTALLING", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL_BOOST {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_BOOST", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL_BOOST_COPY {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_BOOST_COPY", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL_BOOST_DONT_SHOW_AGAIN {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_BOOST_DONT_SHOW_AGAIN", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL_BOOST_DONT_SHOW_AGAIN_TOOLTIP {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_BOOST_DONT_SHOW_AGAIN_TOOLTIP", resourceCulture);
            }
        }
        
        public static string TEXT_INSTALL_BOOST_INSTALL {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_BOOST_INSTALL", resourceCulture);
            }
        }
        
        public static string TEXT_NEXT {
            get {
                return ResourceManager.GetString("TEXT_NEXT", resourceCulture);
            }
        }
        
        public static string TEXT_RESET {
            get {
                return ResourceManager.GetString("TEXT_RESET", resourceCulture);
            }
        }
        
        public static string TEXT_SELECT_G1000_PROFILE {
            get {
                return ResourceManager.GetString("TEXT_SELECT_G1000_PROFILE", resourceCulture);
            }
        }
        
        public static string TEXT_START {
            get {
                return ResourceManager.GetString("TEXT_START", resourceCulture);
            }
        }
        
        public static string TEXT_SWAP {
            get {
                return ResourceManager.GetString("TEXT_SWAP", resourceCulture);
            }
        }
        
        public static string TEXT_SWAP_PROFILES {
            get {
                return ResourceManager.GetString("TEXT_SWAP_PROFILES", resourceCulture);
            }
        }
        
        public static string TEXT_SWAP_PROFILES_EXPLANATION {
            get {
                return ResourceManager.GetString("TEXT_SWAP_PROFILES_EXPLANATION", resourceCulture);
            }
        }
        
        public static string TEXT_SETTINGS_AUTO_START {
            get {
                return ResourceManager.GetString("TEXT_SETTINGS_AUTO_START", resourceCulture);
            }
        }
        
        public static string TEXT_SETTINGS_BOOST_MODE {
            get {
                return ResourceManager.GetString("TEXT_SETTINGS_BOOST_MODE", resourceCulture);
            }
        }
        
        public static string TEXT_SETTINGS_MSFS_VERSION {
            get {
                return ResourceManager.GetString("TEXT_SETTINGS_MSFS_VERSION", resourceCulture);
            }
        }
    }
}
