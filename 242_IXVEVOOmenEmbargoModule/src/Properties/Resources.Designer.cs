namespace IXVEVO.Omen.EmbargoModule.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the module's localized strings (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("IXVEVO.Omen.EmbargoModule.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string Text_Embargo_Text => ResourceManager.GetString("Text_Embargo_Text", Culture);
    }
}
