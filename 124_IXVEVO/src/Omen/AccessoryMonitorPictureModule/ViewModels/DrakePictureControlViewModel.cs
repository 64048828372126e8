/*
 * Empty subtype of RaidenPictureControlViewModel; its constructor just runs the base one.
 */
namespace IXVEVO.Omen.AccessoryMonitorPictureModule.ViewModels
{
    public class DrakePictureControlViewModel : RaidenPictureControlViewModel
    {
        public DrakePictureControlViewModel()
        {  }
    }
}
