/*
 * Sets up the shortcut view model base for media keys by passing MacroItemType.MEDIA with the
 * shared remap model.
 */
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView;
using IXVEVO.Omen.KeyboardRemapUtility;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels
{
    public class MediaKeyViewModel : ShortcutViewModel
    {
        public MediaKeyViewModel(IKeyboardRemapModel model) : base(model, MacroItemType.MEDIA)
        {
        }
    }
}
