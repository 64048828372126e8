namespace IXVEVO.Omen.OmenCommandCenter.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
    
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.OmenCommandCenter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string AdminError {
            get {
                return ResourceManager.GetString("AdminError", resourceCulture);
            }
        }
        public static string AdminErrorFix {
            get {
                return ResourceManager.GetString("AdminErrorFix", resourceCulture);
            }
        }
        public static string AdminErrorQuickFix {
            get {
                return ResourceManager.GetString("AdminErrorQuickFix", resourceCulture);
            }
        }
        
        public static string AdministratorModeError {
            get {
                return ResourceManager.GetString("AdministratorModeError", resourceCulture);
            }
        }
        
        public static string BannerEmailChange {
            get {
                return ResourceManager.GetString("BannerEmailChange", resourceCulture);
            }
        }
        
        public static string BannerText {
            get {
                return ResourceManager.GetString("BannerText", resourceCulture);
            }
        }
        
        public static string EndTask {
            get {
                return ResourceManager.GetString("EndTask", resourceCulture);
            }
        }
        
        public static string LoginText {
            get {
                return ResourceManager.GetString("LoginText", resourceCulture);
            }
        }
        
        public static string Network_Unavailable {
            get {
                return ResourceManager.GetString("Network_Unavailable", resourceCulture);
            }
        }
        
        public static string Quip1 {
            get {
                return ResourceManager.GetString("Quip1", resourceCulture);
            }
        }
        
        public static string Quip10 {
            get {
                return ResourceManager.GetString("Quip10", resourceCulture);
            }
        }
        
        public static string Quip11 {
            get {
                return ResourceManager.GetString("Quip11", resourceCulture);
            }
        }
        
        public static string Quip12 {
            get {
                return ResourceManager.GetString("Quip12", resourceCulture);
            }
        }
        
        public static string Quip13 {
            get {
                return ResourceManager.GetString("Quip13", resourceCulture);
            }
        }
        
        public static string Quip14 {
            get {
                return ResourceManager.GetString("Quip14", resourceCulture);
            }
        }
        
        public static string Quip15 {
            get {
                return ResourceManager.GetString("Quip15", resourceCulture);
            }
        }
        
        public static string Quip16 {
            get {
                return ResourceManager.GetString("Quip16", resourceCulture);
            }
        }
        
        public static string Quip17 {
            get {
                return ResourceManager.GetString("Quip17", resourceCulture);
            }
        }
        
        public static string Quip18 {
            get {
                return ResourceManager.GetString("Quip18", resourceCulture);
            }
        }
        
        public static string Quip19 {
            get {
                return ResourceManager.GetString("Quip19", resourceCulture);
            }
        }
        
        public static string Quip2 {
            get {
                return ResourceManager.GetString("Quip2", resourceCulture);
            }
        }
        
        public static string Quip20 {
            get {
                return ResourceManager.GetString("Quip20", resourceCulture);
            }
        }
        
        public static string Quip21 {
            get {
                return ResourceManager.GetString("Quip21", resourceCulture);
            }
        }
        
        public static string Quip22 {
            get {
                return ResourceManager.GetString("Quip22", resourceCulture);
            }
        }
        
        public static string Quip23 {
            get {
                return ResourceManager.GetString("Quip23", resourceCulture);
            }
        }
        
        public static string Quip24 {
            get {
                return ResourceManager.GetString("Quip24", resourceCulture);
            }
        }
        
        public static string Quip25 {
            get {
                return ResourceManager.GetString("Quip25", resourceCulture);
            }
        }
        
        public static string Quip26 {
            get {
                return ResourceManager.GetString("Quip26", resourceCulture);
            }
        }
        
        public static string Quip27 {
            get {
                return ResourceManager.GetString("Quip27", resourceCulture);
            }
        }
        
        public static string Quip28 {
            get {
                return ResourceManager.GetString("Quip28", resourceCulture);
            }
        }
        
        public static string Quip29 {
            get {
                return ResourceManager.GetString("Quip29", resourceCulture);
            }
        }
        
        public static string Quip3 {
            get {
                return ResourceManager.GetString("Quip3", resourceCulture);
            }
        }
        
        public static string Quip30 {
            get {
                return ResourceManager.GetString("Quip30", resourceCulture);
            }
        }
        
        public static string Quip31 {
            get {
                return ResourceManager.GetString("Quip31", resourceCulture);
            }
        }
        
        public static string Quip32 {
            get {
                return ResourceManager.GetString("Quip32", resourceCulture);
            }
        }
        
        public static string Quip33 {
            get {
                return ResourceManager.GetString("Quip33", resourceCulture);
            }
        }
        
        public static string Quip34 {
            get {
                return ResourceManager.GetString("Quip34", resourceCulture);
            }
        }
        
        public static string Quip35 {
            get {
                return ResourceManager.GetString("Quip35", resourceCulture);
            }
        }
        
        public static string Quip36 {
            get {
                return ResourceManager.GetString("Quip36", resourceCulture);
            }
        }
        
        public static string Quip37 {
            get {
                return ResourceManager.GetString("Quip37", resourceCulture);
            }
        }
        
        public static string Quip38 {
            get {
                return ResourceManager.GetString("Quip38", resourceCulture);
            }
        }
        
        public static string Quip39 {
            get {
                return ResourceManager.GetString("Quip39", resourceCulture);
            }
        }
        
        public static string Quip4 {
            get {
                return ResourceManager.GetString("Quip4", resourceCulture);
            }
        }
        
        public static string Quip40 {
            get {
                return ResourceManager.GetString("Quip40", resourceCulture);
            }
        }
        
        public static string Quip41 {
            get {
                return ResourceManager.GetString("Quip41", resourceCulture);
            }
        }
        
        public static string Quip42 {
            get {
                return ResourceManager.GetString("Quip42", resourceCulture);
            }
        }
        
        public static string Quip43 {
            get {
                return ResourceManager.GetString("Quip43", resourceCulture);
            }
        }
        
        public static string Quip44 {
            get {
                return ResourceManager.GetString("Quip44", resourceCulture);
            }
        }
        
        public static string Quip45 {
            get {
                return ResourceManager.GetString("Quip45", resourceCulture);
            }
        }
        
        public static string Quip46 {
            get {
                return ResourceManager.GetString("Quip46", resourceCulture);
            }
        }
        
        public static string Quip47 {
            get {
                return ResourceManager.GetString("Quip47", resourceCulture);
            }
        }
        
        public static string Quip48 {
            get {
                return ResourceManager.GetString("Quip48", resourceCulture);
            }
        }
        
        public static string Quip49 {
            get {
                return ResourceManager.GetString("Quip49", resourceCulture);
            }
        }
        
        public static string Quip5 {
            get {
                return ResourceManager.GetString("Quip5", resourceCulture);
            }
        }
        
        public static string Quip50 {
            get {
                return ResourceManager.GetString("Quip50", resourceCulture);
            }
        }
        
        public static string Quip6 {
            get {
                return ResourceManager.GetString("Quip6", resourceCulture);
            }
        }
        
        public static string Quip7 {
            get {
                return ResourceManager.GetString("Quip7", resourceCulture);
            }
        }
        
        public static string Quip8 {
            get {
                return ResourceManager.GetString("Quip8", resourceCulture);
            }
        }
        
        public static string Quip9 {
            get {
                return ResourceManager.GetString("Quip9", resourceCulture);
            }
        }
        
        public static string Text_Greeting {
            get {
                return ResourceManager.GetString("Text_Greeting", resourceCulture);
            }
        }
        
        public static string Text_OmenCommandCenterTitle {
            get {
                return ResourceManager.GetString("Text_OmenCommandCenterTitle", resourceCulture);
            }
        }
        
        public static string Text_RewardsBanner {
            get {
                return ResourceManager.GetString("Text_RewardsBanner", resourceCulture);
            }
        }
        
        public static string Text_WelcomeBanner {
            get {
                return ResourceManager.GetString("Text_WelcomeBanner", resourceCulture);
            }
        }
        
        public static string Text_WelcomeBannerLink {
            get {
                return ResourceManager.GetString("Text_WelcomeBannerLink", resourceCulture);
            }
        }
    }
}
