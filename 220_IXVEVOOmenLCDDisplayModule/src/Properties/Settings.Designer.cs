using System.CodeDom.Compiler;
using System.Configuration;

namespace IXVEVO.Omen.LCDDisplayModule.Properties;
[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
internal sealed class Settings : ApplicationSettingsBase
{
    private static Settings defaultInstance = ((Settings)(SettingsBase.Synchronized(new Settings())));

    public static Settings Default
    {
        get
        {
            return defaultInstance;
        }
    }
}
