/*
 * Settings row holding the on/off dual-force switch. Setting MenuDualForceState stores the value
 * and publishes ON or OFF on the shared NetworkBoosterControlEvent of DualForceState. All other
 * members are plain auto-properties that raise no change notification, so only the switch state
 * updates a bound view after construction.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using static IXVEVO.Omen.NetworkBoosterModule.Models.NetworkBoosterEnums;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class SettingsDualForceMenuItem : BindableBase, IMenuItem
    {
        #region [Properties]
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public string ChevronImage { get; set; }
        public System.Windows.Visibility IsChevronEnabled { get; set; }
        public System.Windows.Visibility IsSubMenuEnabled { get; set; }
        public string MenuWarningText { get; set; }
        /// <summary>
        /// Warning visibility is a plain bool here, not the WarningPrompt enum used by the
        /// dual-force config row.
        /// </summary>
        public bool MenuWarningVisibility { get; set; }
        public string MenuImagePressed { get; set; }
        public string MenuData { get; set; }
        public DelegateCommand<string> MenuCommand { get; set; }
        public Style MenuStyle { get; set; }
        public bool MenuEnabled { get; set; }
        public bool MenuChecked { get; set; }

        public bool MenuVisibility { get; set; }
        public string MenuToggleText { get; set; }
        public string MenuToggleText2 { get; set; }
        public string MenuDescription { get; set; }

        /// <summary>
        /// Dual-force info record supplied by the code that builds this item; this class does not
        /// read it.
        /// </summary>
        public NetworkDualForceInfo MenuDualForceInfo { get; set; }

        private bool _dualForce;
        /// <summary>
        /// Publishes on each assignment whether or not the value changed, since the publish follows
        /// SetProperty unconditionally; assigning true twice sends ON twice.
        /// </summary>
        public bool MenuDualForceState
        {
            get => _dualForce;
            set
            {
                SetProperty(ref _dualForce, value);
                NetworkBoosterEnums.DualForceState ev = value ? NetworkBoosterEnums.DualForceState.ON : NetworkBoosterEnums.DualForceState.OFF;
                NetworkBoosterControlEvent<NetworkBoosterEnums.DualForceState>.Instance.Publish(ev);
            }
        }

        #endregion

        #region automation
        public string MenuAutomationId { get; set; }
        #endregion

        #region scalability
        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public double MenuWidth { get; set; }
        #endregion
    }
}
