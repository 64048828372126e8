namespace IXVEVO.Omen.ReleaseNotes.Properties
{
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;

    [DebuggerNonUserCode]
    [CompilerGenerated]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.ReleaseNotes.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        public static string Close
        {
            get
            {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        public static string DontShowAgain
        {
            get
            {
                return ResourceManager.GetString("DontShowAgain", resourceCulture);
            }
        }
        public static string GamingHub
        {
            get
            {
                return ResourceManager.GetString("GamingHub", resourceCulture);
            }
        }
        public static string LightStudio
        {
            get
            {
                return ResourceManager.GetString("LightStudio", resourceCulture);
            }
        }
        public static string Quip1
        {
            get
            {
                return ResourceManager.GetString("Quip1", resourceCulture);
            }
        }
        public static string Quip2
        {
            get
            {
                return ResourceManager.GetString("Quip2", resourceCulture);
            }
        }
        public static string Quip3
        {
            get
            {
                return ResourceManager.GetString("Quip3", resourceCulture);
            }
        }
        public static string Quip4
        {
            get
            {
                return ResourceManager.GetString("Quip4", resourceCulture);
            }
        }
        public static string Quip5
        {
            get
            {
                return ResourceManager.GetString("Quip5", resourceCulture);
            }
        }
        public static string Quip6
        {
            get
            {
                return ResourceManager.GetString("Quip6", resourceCulture);
            }
        }
        public static string SaveQuip1
        {
            get
            {
                return ResourceManager.GetString("SaveQuip1", resourceCulture);
            }
        }
        public static string SaveQuip2
        {
            get
            {
                return ResourceManager.GetString("SaveQuip2", resourceCulture);
            }
        }
        public static string SaveQuip3
        {
            get
            {
                return ResourceManager.GetString("SaveQuip3", resourceCulture);
            }
        }
        public static string SaveQuip4
        {
            get
            {
                return ResourceManager.GetString("SaveQuip4", resourceCulture);
            }
        }
        public static string Text_Check_Connection_Message
        {
            get
            {
                return ResourceManager.GetString("Text_Check_Connection_Message", resourceCulture);
            }
        }
        public static string Text_Offline_Message
        {
            get
            {
                return ResourceManager.GetString("Text_Offline_Message", resourceCulture);
            }
        }
        public static string ViewOnWeb
        {
            get
            {
                return ResourceManager.GetString("ViewOnWeb", resourceCulture);
            }
        }
        public static string WhatsNew
        {
            get
            {
                return ResourceManager.GetString("WhatsNew", resourceCulture);
            }
        }
    }
}
