/*
 * A menu item that also carries a header background type, which notifies bindings through
 * SetProperty whenever it is set to a different value.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class StartupSanityCheckHeader : MenuItem
    {
        private HeaderBackgroundTypes _headerBackgroundType;

        public HeaderBackgroundTypes HeaderBackgroundType
        {
            get { return _headerBackgroundType; }
            set { SetProperty(ref _headerBackgroundType, value); }
        }
    }
}
