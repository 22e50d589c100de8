namespace SecureMail {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class AddinImages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal AddinImages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SecureMail.AddinImages", typeof(AddinImages).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Settings {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Settings", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap About {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("About", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap help {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("help", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap app_icon_32 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("app_icon_32", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap expanded_96 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("expanded_96", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap expanded_120 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("expanded_120", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap expanded_144 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("expanded_144", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap expanded_192 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("expanded_192", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap collapsed_96 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("collapsed_96", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap collapsed_120 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("collapsed_120", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap collapsed_144 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("collapsed_144", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap collapsed_192 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("collapsed_192", resourceCulture)));
            }
        }
    }
}
