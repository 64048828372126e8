using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IXVEVO.OMEN.LCDDisplayHelper.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IXVEVO.OMEN.LCDDisplayHelper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Text_Balanced
        {
            get { return ResourceManager.GetString("Text_Balanced", resourceCulture); }
        }

        public static string Text_CPU_Utilization
        {
            get { return ResourceManager.GetString("Text_CPU_Utilization", resourceCulture); }
        }

        public static string Text_Extreme
        {
            get { return ResourceManager.GetString("Text_Extreme", resourceCulture); }
        }

        public static string Text_GpuUsage
        {
            get { return ResourceManager.GetString("Text_GpuUsage", resourceCulture); }
        }

        public static string Text_NowPlaying
        {
            get { return ResourceManager.GetString("Text_NowPlaying", resourceCulture); }
        }

        public static string Text_Performance
        {
            get { return ResourceManager.GetString("Text_Performance", resourceCulture); }
        }

        public static string Text_RAMUTILIZATION
        {
            get { return ResourceManager.GetString("Text_RAMUTILIZATION", resourceCulture); }
        }

        public static string Text_STORAGE
        {
            get { return ResourceManager.GetString("Text_STORAGE", resourceCulture); }
        }
    }
}
