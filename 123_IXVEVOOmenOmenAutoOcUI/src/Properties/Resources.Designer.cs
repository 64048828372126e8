using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IXVEVO.Omen.OmenAutoOcUI.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IXVEVO.Omen.OmenAutoOcUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Text_DontUnplug
        {
            get { return ResourceManager.GetString("Text_DontUnplug", resourceCulture); }
        }

        public static string Text_Enhancing
        {
            get { return ResourceManager.GetString("Text_Enhancing", resourceCulture); }
        }

        public static string Text_PowerUnplug
        {
            get { return ResourceManager.GetString("Text_PowerUnplug", resourceCulture); }
        }

        public static string Text_PowerUnplugWarning
        {
            get { return ResourceManager.GetString("Text_PowerUnplugWarning", resourceCulture); }
        }

        public static string Text_Stabilizing
        {
            get { return ResourceManager.GetString("Text_Stabilizing", resourceCulture); }
        }

        public static string Text_Thermal_Warning_Button_DontShow
        {
            get { return ResourceManager.GetString("Text_Thermal_Warning_Button_DontShow", resourceCulture); }
        }

        public static string Text_Thermal_Warning_Button_OK
        {
            get { return ResourceManager.GetString("Text_Thermal_Warning_Button_OK", resourceCulture); }
        }

        public static string Text_Thermal_Warning_Content
        {
            get { return ResourceManager.GetString("Text_Thermal_Warning_Content", resourceCulture); }
        }

        public static string Text_Thermal_Warning_Title
        {
            get { return ResourceManager.GetString("Text_Thermal_Warning_Title", resourceCulture); }
        }

        public static string Text_Undervolting_Enhancing
        {
            get { return ResourceManager.GetString("Text_Undervolting_Enhancing", resourceCulture); }
        }
    }
}
