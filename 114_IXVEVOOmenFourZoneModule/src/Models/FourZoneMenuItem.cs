using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// Bindable menu entry; only the enabled, checked, visibility, group, brush and shadow members
    /// raise change notification.
    /// </summary>
    public class FourZoneMenuItem : BindableBase, IMenuItem
    {
        /// <summary>
        /// menu name
        /// </summary>
        public string MenuName { get; set; }

        /// <summary>
        /// menu icon image
        /// </summary>
        public string MenuImage { get; set; }

        /// <summary>
        /// menu chevron image
        /// </summary>
        public string ChevronImage { get; set; }

        /// <summary>
        /// Whether chevron should be shown
        /// </summary>
        public Visibility IsChevronEnabled { get; set; }

        public Visibility IsSubMenuEnabled { get; set; }

        /// <summary>
        /// menu icon image when user presses it
        /// </summary>
        public string MenuImagePressed { get; set; }

        /// <summary>
        /// menu data
        /// </summary>
        public string MenuData { get; set; }

        /// <summary>
        /// the command to be executed when user clicks the menu item
        /// </summary>
        public DelegateCommand<string> MenuCommand { get; set; }

        /// <summary>
        /// the command to update lighting
        /// </summary>
        public DelegateCommand<object> MenuLightingCommand { get; set; }

        /// <summary>
        /// menu style
        /// </summary>
        public Style MenuStyle { get; set; }

        private bool _menuEnabled;
        /// <summary>
        /// indicate whether the menu item is enabled
        /// </summary>
        public bool MenuEnabled
        {
            get => _menuEnabled;
            set
            {
                SetProperty(ref _menuEnabled, value);
            }
        }

        /// <summary>
        /// Public field; writing it directly skips PropertyChanged, so bound views only refresh
        /// through MenuChecked.
        /// </summary>
        public bool _menuChecked = false;
        /// <summary>
        /// indicate whether the menu item is checked
        /// </summary>
        public bool MenuChecked
        {
            get => _menuChecked;
            set
            {
                SetProperty(ref _menuChecked, value);
            }
        }

        private bool _menuVisibility;
        /// <summary>
        /// Menu item visibility
        /// </summary>
        public bool MenuVisibility
        {
            get => _menuVisibility;
            set
            {
                SetProperty(ref _menuVisibility, value);
            }
        }

        private string _menuGroupName;
        /// <summary>
        /// Menu Group Name for Multiple Selection
        /// Menu buttons with same Group must be one of the options in the same Option Sets.
        /// </summary>
        public string MenuGroupName
        {
            get => _menuGroupName;
            set
            {
                SetProperty(ref _menuGroupName, value);
            }
        }

        /// <summary>
        /// Menu item left offset(px)
        /// </summary>
        public double MenuLeft { get; set; }

        /// <summary>
        /// Menu item top offset(px)
        /// </summary>
        public double MenuTop { get; set; }

        /// <summary>
        /// Menu item width(px)
        /// </summary>
        public double MenuWidth { get; set; }

        /// <summary>
        /// Menu item height(px)
        /// </summary>
        public double MenuHeight { get; set; }

        /// <summary>
        /// Menu item mouse hand style
        /// </summary>
        public Cursor MenuHand { get; set; }

        private SolidColorBrush _menuBrush;
        /// <summary>
        /// Menu item brush
        /// </summary>
        public SolidColorBrush MenuBrush
        {
            get => _menuBrush;
            set
            {
                // The brush is stored before the shadow colour is derived from its "#AARRGGBB"
                // text, e.g. #FF00FF00 gives opaque green. A null value is stored first, then the
                // conversion throws.
                SetProperty(ref _menuBrush, value);
                MenuDropShadowEffectColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(MenuBrush.ToString());
            }
        }

        private SolidColorBrush _menuBorderBrush;
        /// <summary>
        /// Menu item border brush
        /// </summary>
        public SolidColorBrush MenuBorderBrush
        {
            get => _menuBorderBrush;
            set
            {
                SetProperty(ref _menuBorderBrush, value);
                // Also overwrites the shadow colour, so whichever brush was assigned last sets it.
                MenuDropShadowEffectColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(_menuBorderBrush.ToString());
            }
        }

        private Color _menuDropShadowEffectColor;

        /// <summary>
        /// Changed only by the two brush setters unless assigned directly.
        /// </summary>
        public Color MenuDropShadowEffectColor
        {
            get => _menuDropShadowEffectColor;
            set => SetProperty(ref _menuDropShadowEffectColor, value);
        }

        /// <summary>
        /// menu automation id for automation test
        /// </summary>
        public string MenuAutomationId { get; set; }

        /// <summary>
        /// These members raise no change notification, so later changes do not reach bound views.
        /// </summary>
        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public string MenuDescription { get; set; }
    }
}
