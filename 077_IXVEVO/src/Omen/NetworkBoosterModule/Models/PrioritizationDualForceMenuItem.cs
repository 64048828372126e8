/*
 * Menu item for a dual-force toggle that reports state changes by publishing on the shared
 * NetworkBoosterControlEvent of DualForceState. It derives from BindableBase, but most members are
 * plain auto-properties. Only MenuTipVisibility, MenuDualForceState and MenuDualForceStateQuo
 * notify a bound view when reassigned. The two state properties differ in their input: one takes a
 * bool and maps it to ON or OFF, the other takes the DualForceState directly. Both store the value
 * first and then publish it.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class PrioritizationDualForceMenuItem : BindableBase, IMenuItem
    {
        #region [Properties]
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public string ChevronImage { get; set; }
        public System.Windows.Visibility IsChevronEnabled { get; set; }
        public System.Windows.Visibility IsSubMenuEnabled { get; set; }
        public string MenuImagePressed { get; set; }
        public string MenuData { get; set; }
        public Style MenuStyle { get; set; }
        public bool MenuEnabled { get; set; }
        public bool MenuChecked { get; set; }
        public bool MenuVisibility { get; set; }
        public string MenuToggleText { get; set; }
        public string MenuToggleText2 { get; set; }
		public string MenuDescription { get; set; }
        public string MenuTipDescription { get; set; }

        private bool _tipVisibility = false;
        /// <summary>
        /// Notifies only when the new value differs from the stored one, so repeated assignments
        /// leave bound tip visuals untouched.
        /// </summary>
        public bool MenuTipVisibility 
		{ 
			get => _tipVisibility;
			set
			{
				if (_tipVisibility != value)
				{
				    SetProperty(ref _tipVisibility, value);
				}
			} 
		}
		public TooltipControlViewModel InfoTooltip { get; set; }
        public TooltipControlViewModel WarningTooltip { get; set; }
        public DelegateCommand<string> MenuTipCommand { get; set; }
        public DelegateCommand<string> MenuTipCloseCommand { get; set; }

        public bool MenuWarningButtonVisibility { get; set; }
        public string MenuWarningDescription { get; set; }
        public bool MenuWarningVisibility { get; set; }
        public DelegateCommand<string> MenuWarningCommand { get; set; }
        public DelegateCommand<string> MenuWarningCloseCommand { get; set; }
        #endregion
        /// <summary>
        /// Dual-force info record set by whoever builds this item; nothing in this class reads it.
        /// </summary>
        public NetworkBoosterEnums.NetworkDualForceInfo MenuDualForceInfo { get; set; }
        #region [State Update Control]
        private bool _dualForce;
        /// <summary>
        /// Publishes on every assignment, even one that repeats the current value, because the
        /// publish does not depend on whether SetProperty changed anything; true becomes ON and
        /// false becomes OFF, so assigning true twice sends ON twice.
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

        private NetworkBoosterEnums.DualForceState _menuDualForceStateQuo;

        /// <summary>
        /// Same publish as MenuDualForceState, but the caller supplies the enum value, so it is
        /// forwarded unchanged on each set, repeated values included.
        /// </summary>
        public NetworkBoosterEnums.DualForceState MenuDualForceStateQuo
        {
            get => _menuDualForceStateQuo;
            set
            {
                SetProperty(ref _menuDualForceStateQuo, value);
                NetworkBoosterControlEvent<NetworkBoosterEnums.DualForceState>.Instance.Publish(value);
            }
        }

        #endregion
        public DelegateCommand<string> MenuCommand { get; set; }

        #region automation
        public string MenuAutomationId { get; set; }
        #endregion

        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public double MenuWidth { get; set; }
    }
}
