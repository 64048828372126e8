/*
 * Settings row that lets a user choose dual-force speed tiers and per-tier connection types,
 * reporting each choice by publishing an int array on the shared NetworkBoosterControlEvent of
 * int[]. The first element of every array names a tier: 0 for high, 1 for medium, 2 for low. The
 * three tier radio properties send that index plus 1 when checked or 0 when cleared. The nine
 * sub-entry properties send the index plus a connection slot (0 Ethernet, 1 WiFi, 2 WWAN), and
 * only when checked. The remaining members are plain auto-properties for text, visibility and
 * enabled flags, and they raise no notifications.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Mvvm;
using System.Windows;
using static IXVEVO.Omen.NetworkBoosterModule.Models.NetworkBoosterEnums;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class SettingsDualForceConfigMenuItem : BindableBase, IMenuItem
    {
        #region [Properties]
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public string ChevronImage { get; set; }
        public Visibility IsChevronEnabled { get; set; }
        public Visibility IsSubMenuEnabled { get; set; }

        public string MenuWarningText { get; set; }
        /// <summary>
        /// Warning state here is a WarningPrompt enum value rather than a bool.
        /// </summary>
        public WarningPrompt MenuWarningVisibility { get; set; }
        
        public string MenuImagePressed { get; set; }
        public string MenuData { get; set; }
        public DelegateCommand<string> MenuCommand { get; set; }
        public Style MenuStyle { get; set; }
        public bool MenuEnabled { get; set; }
        public bool MenuChecked { get; set; }

        public bool MenuVisibility { get; set; }
        public string MenuText1 { get; set; }
        public string MenuText2 { get; set; }
        public string MenuText3 { get; set; }
        public string MenuAutomationId1 { get; set; }
        public string MenuAutomationId2 { get; set; }
        public string MenuAutomationId3 { get; set; }

        #region [dualForceInfo matrix]
        /// <summary>
        /// Dual-force info record attached to this row by its builder; nothing in this class reads
        /// it.
        /// </summary>
        public NetworkDualForceInfo MenuDualForceInfo { get; set; }
        #endregion

        #region [Dual Config radioButton]
        /// <summary>
        /// Checked state of the three tier radio buttons, indexed 0 high, 1 medium, 2 low.
        /// SetProperty can take a ref to an array element, so each property stores straight into
        /// its slot.
        /// </summary>
        private bool[] _dualConfigState = new bool[3] { false, false, false };
        /// <summary>
        /// Publishes only on a real change: going from false to true sends {0, 1}, and going back
        /// to false sends {0, 0}.
        /// </summary>
        public bool MenuDualConfigHigh
        {
            get => _dualConfigState[0];
            set
            {
                if(_dualConfigState[0] != value)
                {
	                SetProperty(ref _dualConfigState[0], value);
	                int[] ev = { 0, value ? 1 : 0 };
	                NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        /// <summary>
        /// Same pattern for index 1; for example, clearing a checked medium tier sends {1, 0}.
        /// </summary>
        public bool MenuDualConfigMedium
        {
            get => _dualConfigState[1];
            set
            {
                if(_dualConfigState[1] != value)
                {
	                SetProperty(ref _dualConfigState[1], value);
	                int[] ev = { 1, value ? 1 : 0 };
	                NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        /// <summary>
        /// Same pattern for index 2, publishing {2, 1} when checked and {2, 0} when cleared.
        /// </summary>
        public bool MenuDualConfigLow
        {
            get => _dualConfigState[2];
            set
            {
                if(_dualConfigState[2] != value)
                {
	                if(_dualConfigState[2] != value)
	                {
		                SetProperty(ref _dualConfigState[2], value);
		                int[] ev = { 2, value ? 1 : 0 };
		                NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
	                }
                }
            }
        }
        #endregion

        #region [Sub entries for Low Speed Product]
        /// <summary>
        /// Visibility and enabled flags for each connection option are plain auto-properties, so
        /// later changes to them are not announced to a bound view.
        /// </summary>
        public bool MenuDualConfigLowEthernetVisibility { get; set; }
        public bool MenuDualConfigLowEthernetEnabled { get; set; }

        private bool _menuDualConfigLowEthernetChecked = false;
        /// <summary>
        /// Stores and notifies on every set, but publishes only when checked, sending {2, 0} for
        /// the low tier with Ethernet. Unchecking sends nothing, so a subscriber sees only
        /// selections.
        /// </summary>
        public bool MenuDualConfigLowEthernetChecked
        {
            get => _menuDualConfigLowEthernetChecked;
            set
            {
                SetProperty(ref _menuDualConfigLowEthernetChecked, value);
                if (value)
                {
                    int[] ev = { 2, 0 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigLowWiFiVisibility { get; set; }
        public bool MenuDualConfigLowWiFiEnabled { get; set; }

        private bool _menuDualConfigLowWiFiChecked = false;
        /// <summary>
        /// Checked publishes {2, 1}, the low tier with the WiFi slot.
        /// </summary>
        public bool MenuDualConfigLowWiFiChecked
        {
            get => _menuDualConfigLowWiFiChecked;
            set
            {
                SetProperty(ref _menuDualConfigLowWiFiChecked, value);
                if (value)
                {
                    int[] ev = {2,1 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigLowWWANVisibility { get; set; }
        public bool MenuDualConfigLowWWANEnabled { get; set; }

        private bool _menuDualConfigLowWWANChecked = false;
        /// <summary>
        /// Checked publishes {2, 2}, the low tier with the WWAN slot.
        /// </summary>
        public bool MenuDualConfigLowWWANChecked
        {
            get => _menuDualConfigLowWWANChecked;
            set
            {
                SetProperty(ref _menuDualConfigLowWWANChecked, value);
                if (value)
                {
                    int[] ev = {2,2 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        #endregion

        #region [Sub entries for Mid Speed Product]
        public bool MenuDualConfigMidEthernetVisibility { get; set; }
        public bool MenuDualConfigMidEthernetEnabled { get; set; }

        private bool _menuDualConfigMidEthernetChecked = false;
        /// <summary>
        /// Mid-tier entries use index 1; checking Ethernet publishes {1, 0}.
        /// </summary>
        public bool MenuDualConfigMidEthernetChecked
        {
            get => _menuDualConfigMidEthernetChecked;
            set
            {
                SetProperty(ref _menuDualConfigMidEthernetChecked, value);
                if (value)
                {
                    int[] ev = { 1, 0 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigMidWiFiVisibility { get; set; }
        public bool MenuDualConfigMidWiFiEnabled { get; set; }

        private bool _menuDualConfigMidWiFiChecked = false;
        /// <summary>
        /// Checked publishes {1, 1}.
        /// </summary>
        public bool MenuDualConfigMidWiFiChecked
        {
            get => _menuDualConfigMidWiFiChecked;
            set
            {
                SetProperty(ref _menuDualConfigMidWiFiChecked, value);
                if (value)
                {
                    int[] ev = { 1, 1 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigMidWWANVisibility { get; set; }
        public bool MenuDualConfigMidWWANEnabled { get; set; }

        private bool _menuDualConfigMidWWANChecked = false;
        /// <summary>
        /// Checked publishes {1, 2}.
        /// </summary>
        public bool MenuDualConfigMidWWANChecked
        {
            get => _menuDualConfigMidWWANChecked;
            set
            {
                SetProperty(ref _menuDualConfigMidWWANChecked, value);
                if (value)
                {
                    int[] ev = { 1, 2 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        #endregion

        #region [Sub entries for High Speed Product]
        public bool MenuDualConfigHighEthernetVisibility { get; set; }
        public bool MenuDualConfigHighEthernetEnabled { get; set; }

        private bool _menuDualConfigHighEthernetChecked = false;
        /// <summary>
        /// new int[2] starts as {0, 0}, so checking this high-tier Ethernet entry publishes tier 0
        /// with slot 0.
        /// </summary>
        public bool MenuDualConfigHighEthernetChecked
        {
            get => _menuDualConfigHighEthernetChecked;
            set
            {
                SetProperty(ref _menuDualConfigHighEthernetChecked, value);
                if (value)
                {
                    int[] ev = new int[2];
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigHighWiFiVisibility { get; set; }
        public bool MenuDualConfigHighWiFiEnabled { get; set; }

        private bool _menuDualConfigHighWiFiChecked = false;
        /// <summary>
        /// Checked publishes {0, 1}.
        /// </summary>
        public bool MenuDualConfigHighWiFiChecked
        {
            get => _menuDualConfigHighWiFiChecked;
            set
            {
                SetProperty(ref _menuDualConfigHighWiFiChecked, value);
                if (value)
                {
                    int[] ev = { 0, 1 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        public bool MenuDualConfigHighWWANVisibility { get; set; }
        public bool MenuDualConfigHighWWANEnabled { get; set; }

        private bool _menuDualConfigHighWWANChecked = false;
        /// <summary>
        /// Checked publishes {0, 2}.
        /// </summary>
        public bool MenuDualConfigHighWWANChecked
        {
            get => _menuDualConfigHighWWANChecked;
            set
            {
                SetProperty(ref _menuDualConfigHighWWANChecked, value);
                if (value)
                {
                    int[] ev = { 0, 2 };
                    NetworkBoosterControlEvent<int[]>.Instance.Publish(ev);
                }
            }
        }
        #endregion

        /// <summary>
        /// Labels for the three connection slots, shared by all three tiers.
        /// </summary>
        public string MenuTextEthernet { get; set; }
        public string MenuTextWiFi { get; set; }
        public string MenuTextWWAN { get; set; }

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
        #endregion

        public string MenuDescription { get; set; }
        public double MenuWidth { get; set; }
    }
}
