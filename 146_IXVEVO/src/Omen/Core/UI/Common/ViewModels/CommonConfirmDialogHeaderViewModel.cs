/*
 * A confirm-dialog header item: a MenuItem that also exposes a bindable HeaderBackgroundType for
 * the header's background.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class CommonConfirmDialogHeaderViewModel : MenuItem
    {
        private HeaderBackgroundTypes _headerBackgroundType;
        public HeaderBackgroundTypes HeaderBackgroundType
        {
            get => _headerBackgroundType;
            set => SetProperty(ref _headerBackgroundType, value);
        }
    }
}
