using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.AutoOverclockingModule.Models.UnderVoltage
{
    /// <summary>
    /// <see cref="WhatIsUnderVoltingViewModel"/> is the wrapper class for business which will be used by view model of WhatIsUnderVolting
    /// </summary>
    public class WhatIsUnderVoltingViewModel : BindableBase
    {
        private bool _itemVisible;
        /// <summary>
        /// Shows or hides the explanation item; the setter raises change notification only on a
        /// real change.
        /// </summary>
        public bool ItemVisible
        {
            get { return _itemVisible; }
            set { SetProperty(ref _itemVisible, value); }
        }

        /// <summary>
        /// The enum item for close button text
        /// </summary>
        public IMenuItem ItemCloseButton {get;set;}
    }
}
