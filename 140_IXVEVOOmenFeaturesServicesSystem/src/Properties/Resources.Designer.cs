namespace IXVEVO.Omen.Features.Services.SystemTray.Background.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the tray icons and menu text in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IXVEVO.Omen.Features.Services.SystemTray.Background.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static System.Drawing.Icon Omen => (System.Drawing.Icon)ResourceManager.GetObject("Omen", Culture);

        internal static System.Drawing.Icon OmenNotify => (System.Drawing.Icon)ResourceManager.GetObject("OmenNotify", Culture);

        internal static string Text_Systray_Open => ResourceManager.GetString("Text_Systray_Open", Culture);
    }
}
