using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IXVEVO.Omen.LCDDisplayModule.Properties;
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode()]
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
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new ResourceManager("IXVEVO.Omen.LCDDisplayModule.Properties.Resources", typeof(Resources).Assembly);
            }
            return resourceMan;
        }
    }


    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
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


    public static string Text_Audio_Description
    {
        get
        {
            return ResourceManager.GetString("Text_Audio_Description", resourceCulture);
        }
    }


    public static string Text_Audio_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_Audio_Mode", resourceCulture);
        }
    }


    public static string Text_Audio_Title
    {
        get
        {
            return ResourceManager.GetString("Text_Audio_Title", resourceCulture);
        }
    }


    public static string Text_AvailablePresets
    {
        get
        {
            return ResourceManager.GetString("Text_AvailablePresets", resourceCulture);
        }
    }


    public static string Text_BloodTank
    {
        get
        {
            return ResourceManager.GetString("Text_BloodTank", resourceCulture);
        }
    }


    public static string Text_BlurLight
    {
        get
        {
            return ResourceManager.GetString("Text_BlurLight", resourceCulture);
        }
    }


    public static string Text_BlurLightAnalog
    {
        get
        {
            return ResourceManager.GetString("Text_BlurLightAnalog", resourceCulture);
        }
    }


    public static string Text_Classic
    {
        get
        {
            return ResourceManager.GetString("Text_Classic", resourceCulture);
        }
    }


    public static string Text_ClassicAnalog
    {
        get
        {
            return ResourceManager.GetString("Text_ClassicAnalog", resourceCulture);
        }
    }


    public static string Text_ClassicDigital
    {
        get
        {
            return ResourceManager.GetString("Text_ClassicDigital", resourceCulture);
        }
    }


    public static string Text_Clock_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_Clock_Mode", resourceCulture);
        }
    }


    public static string Text_CPU_Utilization
    {
        get
        {
            return ResourceManager.GetString("Text_CPU_Utilization", resourceCulture);
        }
    }


    public static string Text_Delete
    {
        get
        {
            return ResourceManager.GetString("Text_Delete", resourceCulture);
        }
    }


    public static string Text_DisplayCurrentGame
    {
        get
        {
            return ResourceManager.GetString("Text_DisplayCurrentGame", resourceCulture);
        }
    }


    public static string Text_DisplayCurrentGame_Tooltip1
    {
        get
        {
            return ResourceManager.GetString("Text_DisplayCurrentGame_Tooltip1", resourceCulture);
        }
    }


    public static string Text_DisplayCurrentGame_Tooltip2
    {
        get
        {
            return ResourceManager.GetString("Text_DisplayCurrentGame_Tooltip2", resourceCulture);
        }
    }


    public static string Text_DisplayCurrentGame_Tooltip3
    {
        get
        {
            return ResourceManager.GetString("Text_DisplayCurrentGame_Tooltip3", resourceCulture);
        }
    }


    public static string Text_Duration_Description1
    {
        get
        {
            return ResourceManager.GetString("Text_Duration_Description1", resourceCulture);
        }
    }


    public static string Text_Duration_Description2
    {
        get
        {
            return ResourceManager.GetString("Text_Duration_Description2", resourceCulture);
        }
    }


    public static string Text_Duration_Title
    {
        get
        {
            return ResourceManager.GetString("Text_Duration_Title", resourceCulture);
        }
    }


    public static string Text_Edit
    {
        get
        {
            return ResourceManager.GetString("Text_Edit", resourceCulture);
        }
    }


    public static string Text_GIF_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_GIF_Mode", resourceCulture);
        }
    }


    public static string Text_GIFLibrary
    {
        get
        {
            return ResourceManager.GetString("Text_GIFLibrary", resourceCulture);
        }
    }


    public static string Text_GIFLibrary_Description1
    {
        get
        {
            return ResourceManager.GetString("Text_GIFLibrary_Description1", resourceCulture);
        }
    }


    public static string Text_GIFLibrary_Description2
    {
        get
        {
            return ResourceManager.GetString("Text_GIFLibrary_Description2", resourceCulture);
        }
    }


    public static string Text_GpuUsage
    {
        get
        {
            return ResourceManager.GetString("Text_GpuUsage", resourceCulture);
        }
    }


    public static string Text_GradientScale
    {
        get
        {
            return ResourceManager.GetString("Text_GradientScale", resourceCulture);
        }
    }


    public static string Text_Image_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_Image_Mode", resourceCulture);
        }
    }


    public static string Text_ImageLibrary
    {
        get
        {
            return ResourceManager.GetString("Text_ImageLibrary", resourceCulture);
        }
    }


    public static string Text_LCDDisplay
    {
        get
        {
            return ResourceManager.GetString("Text_LCDDisplay", resourceCulture);
        }
    }


    public static string Text_LiveNow
    {
        get
        {
            return ResourceManager.GetString("Text_LiveNow", resourceCulture);
        }
    }


    public static string Text_Loading_Description1
    {
        get
        {
            return ResourceManager.GetString("Text_Loading_Description1", resourceCulture);
        }
    }


    public static string Text_Loading_Description2
    {
        get
        {
            return ResourceManager.GetString("Text_Loading_Description2", resourceCulture);
        }
    }


    public static string Text_Mode_Colon
    {
        get
        {
            return ResourceManager.GetString("Text_Mode_Colon", resourceCulture);
        }
    }


    public static string Text_New
    {
        get
        {
            return ResourceManager.GetString("Text_New", resourceCulture);
        }
    }


    public static string Text_NewConfiguration
    {
        get
        {
            return ResourceManager.GetString("Text_NewConfiguration", resourceCulture);
        }
    }


    public static string Text_Next
    {
        get
        {
            return ResourceManager.GetString("Text_Next", resourceCulture);
        }
    }


    public static string Text_OMENDigital
    {
        get
        {
            return ResourceManager.GetString("Text_OMENDigital", resourceCulture);
        }
    }


    public static string Text_PowerOnEffect
    {
        get
        {
            return ResourceManager.GetString("Text_PowerOnEffect", resourceCulture);
        }
    }


    public static string Text_Preview
    {
        get
        {
            return ResourceManager.GetString("Text_Preview", resourceCulture);
        }
    }


    public static string Text_RAMUTILIZATION
    {
        get
        {
            return ResourceManager.GetString("Text_RAMUTILIZATION", resourceCulture);
        }
    }


    public static string Text_Reset
    {
        get
        {
            return ResourceManager.GetString("Text_Reset", resourceCulture);
        }
    }


    public static string Text_sec
    {
        get
        {
            return ResourceManager.GetString("Text_sec", resourceCulture);
        }
    }


    public static string Text_SelectedGIF
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedGIF", resourceCulture);
        }
    }


    public static string Text_SelectedImages_Tooltip1
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedImages_Tooltip1", resourceCulture);
        }
    }


    public static string Text_SelectedImages_Tooltip2
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedImages_Tooltip2", resourceCulture);
        }
    }


    public static string Text_SelectedImages1
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedImages1", resourceCulture);
        }
    }


    public static string Text_SelectedImages2
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedImages2", resourceCulture);
        }
    }


    public static string Text_SelectedVideo
    {
        get
        {
            return ResourceManager.GetString("Text_SelectedVideo", resourceCulture);
        }
    }


    public static string Text_Settings
    {
        get
        {
            return ResourceManager.GetString("Text_Settings", resourceCulture);
        }
    }


    public static string Text_Settings_Title
    {
        get
        {
            return ResourceManager.GetString("Text_Settings_Title", resourceCulture);
        }
    }


    public static string Text_ShowOGHEvents
    {
        get
        {
            return ResourceManager.GetString("Text_ShowOGHEvents", resourceCulture);
        }
    }


    public static string Text_ShowOGHEvents_Tooltip
    {
        get
        {
            return ResourceManager.GetString("Text_ShowOGHEvents_Tooltip", resourceCulture);
        }
    }


    public static string Text_ShowOnce
    {
        get
        {
            return ResourceManager.GetString("Text_ShowOnce", resourceCulture);
        }
    }


    public static string Text_ShowWhile
    {
        get
        {
            return ResourceManager.GetString("Text_ShowWhile", resourceCulture);
        }
    }


    public static string Text_SimpleAnalog
    {
        get
        {
            return ResourceManager.GetString("Text_SimpleAnalog", resourceCulture);
        }
    }


    public static string Text_StartSelectMode
    {
        get
        {
            return ResourceManager.GetString("Text_StartSelectMode", resourceCulture);
        }
    }


    public static string Text_Storage
    {
        get
        {
            return ResourceManager.GetString("Text_Storage", resourceCulture);
        }
    }


    public static string Text_System_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_System_Mode", resourceCulture);
        }
    }


    public static string Text_SystemMode_Description
    {
        get
        {
            return ResourceManager.GetString("Text_SystemMode_Description", resourceCulture);
        }
    }


    public static string Text_SystemMode_Title
    {
        get
        {
            return ResourceManager.GetString("Text_SystemMode_Title", resourceCulture);
        }
    }


    public static string Text_Theme_Description
    {
        get
        {
            return ResourceManager.GetString("Text_Theme_Description", resourceCulture);
        }
    }


    public static string Text_Theme_Title
    {
        get
        {
            return ResourceManager.GetString("Text_Theme_Title", resourceCulture);
        }
    }


    public static string Text_Upload
    {
        get
        {
            return ResourceManager.GetString("Text_Upload", resourceCulture);
        }
    }


    public static string Text_Uploadfailed
    {
        get
        {
            return ResourceManager.GetString("Text_Uploadfailed", resourceCulture);
        }
    }


    public static string Text_UploadfailedContent1
    {
        get
        {
            return ResourceManager.GetString("Text_UploadfailedContent1", resourceCulture);
        }
    }


    public static string Text_UploadfailedContent2
    {
        get
        {
            return ResourceManager.GetString("Text_UploadfailedContent2", resourceCulture);
        }
    }


    public static string Text_UploadfailedContent3
    {
        get
        {
            return ResourceManager.GetString("Text_UploadfailedContent3", resourceCulture);
        }
    }


    public static string Text_UploadfailedContent4
    {
        get
        {
            return ResourceManager.GetString("Text_UploadfailedContent4", resourceCulture);
        }
    }


    public static string Text_UploadImage
    {
        get
        {
            return ResourceManager.GetString("Text_UploadImage", resourceCulture);
        }
    }


    public static string Text_Video_Mode
    {
        get
        {
            return ResourceManager.GetString("Text_Video_Mode", resourceCulture);
        }
    }


    public static string Text_VideoLibrary
    {
        get
        {
            return ResourceManager.GetString("Text_VideoLibrary", resourceCulture);
        }
    }


    public static string Text_VideoLibrary_Description1
    {
        get
        {
            return ResourceManager.GetString("Text_VideoLibrary_Description1", resourceCulture);
        }
    }


    public static string Text_VideoLibrary_Description2
    {
        get
        {
            return ResourceManager.GetString("Text_VideoLibrary_Description2", resourceCulture);
        }
    }
}
