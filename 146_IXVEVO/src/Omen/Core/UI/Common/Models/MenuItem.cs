/*
 * A bindable base model for a menu entry. It holds the text, image strings, styles, commands and
 * visibility flags that views bind to. Each property setter goes through Prism's SetProperty,
 * which stores the value and raises PropertyChanged only when the new value differs from the
 * stored one. Most properties are virtual, so subclasses can wrap a setter with their own logic.
 * Setting MenuName also sets AutomationPropertyName, so the two start out equal.
 */
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Visibility = System.Windows.Visibility;
using Style = System.Windows.Style;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class MenuItem : BindableBase, IMenuItem
    {
        private string _badgeImage;
        private string _criticalImage;

        private string _chevronImage;
        /// <summary>
        /// Typed to IMenuItem, so its handler receives a menu entry as the command parameter.
        /// </summary>
        private DelegateCommand<IMenuItem> _chevronClick;
        /// <summary>
        /// Left at default(Visibility), which is Visible, whereas the submenu flag below starts as
        /// Collapsed.
        /// </summary>
        private Visibility _isChevronEnabled;
        private Visibility _isSubMenuEnabled = Visibility.Collapsed;

        private string _menuName;
        private string _homeImage;
        private string _menuImage;
        private string _menuImagePressed;
        private string _menuData;
        /// <summary>
        /// The string-typed commands receive their parameter as text, while MenuObjCommand below
        /// accepts any object.
        /// </summary>
        private DelegateCommand<string> _menuCommand;
        private DelegateCommand<string> _leftNavMenuCommand;

        private DelegateCommand<object> _menuObjCommand;
        private Style _menuStyle;
        /// <summary>
        /// These booleans start false, so a new entry is disabled, unchecked and hidden until they
        /// are set.
        /// </summary>
        private bool _menuEnabled;
        private bool _menuChecked;
        private bool _menuVisibility;
        private string _menuGroupName;
        private string _menuAutomationId;
        private string _menuAutomationId2;
        private string _menuAutomationId3;
        private bool _newVisibility;
        private bool _newUpdatesCountVisibility;
        private string _newUpdatesCount;
        private bool _criticalVisibility;
        private bool _isPrime;
        private bool _loginRequired;
        /// <summary>
        /// NaN is WPF's value for automatic size, so while the width is unset, layout sizes the
        /// entry.
        /// </summary>
        private double _menuWidth = double.NaN;
        private string _menuDescription;
        private string _automationPropertyName;

        public virtual string BadgeImage
        {
            get { return _badgeImage; }
            set { SetProperty(ref _badgeImage, value); }
        }

        public virtual string CriticalImage
        {
            get { return _criticalImage; }
            set { SetProperty(ref _criticalImage, value); }
        }

        public virtual string ChevronImage
        {
            get { return _chevronImage; }
            set { SetProperty(ref _chevronImage, value); }
        }

        public virtual DelegateCommand<IMenuItem> ChevronClick
        {
            get { return _chevronClick; }
            set { SetProperty(ref _chevronClick, value); }
        }

        public Visibility IsChevronEnabled
        {
            get { return _isChevronEnabled; }
            set { SetProperty(ref _isChevronEnabled, value); }
        }

        public Visibility IsSubMenuEnabled
        {
            get { return _isSubMenuEnabled; }
            set { SetProperty(ref _isSubMenuEnabled, value); }
        }

        /// <summary>
        /// Copies the name into AutomationPropertyName, so UI automation reports the visible name.
        /// If that property is later set to something else, the next MenuName assignment overwrites
        /// it again.
        /// </summary>
        public virtual string MenuName
        {
            get { return _menuName; }
            set
            {
                SetProperty(ref _menuName, value);
                // Goes through AutomationPropertyName's own SetProperty, so no event is raised
                // when the automation name already equals the new name.
                AutomationPropertyName = value;
            }
        }

        public virtual string HomeImage
        {
            get { return _homeImage; }
            set { SetProperty(ref _homeImage, value); }
        }

        public virtual string MenuImage
        {
            get { return _menuImage; }
            set { SetProperty(ref _menuImage, value); }
        }

        public virtual string MenuImagePressed
        {
            get { return _menuImagePressed; }
            set { SetProperty(ref _menuImagePressed, value); }
        }

        public virtual string MenuData
        {
            get { return _menuData; }
            set { SetProperty(ref _menuData, value); }
        }

        public virtual DelegateCommand<string> MenuCommand
        {
            get { return _menuCommand; }
            set { SetProperty(ref _menuCommand, value); }
        }

        public virtual DelegateCommand<string> LeftNavMenuCommand
        {
            get { return _leftNavMenuCommand; }
            set { SetProperty(ref _leftNavMenuCommand, value); }
        }

        /// <summary>
        /// An auto-property with no change notification, so a view that is already bound will not
        /// see later assignments.
        /// </summary>
        public ICommand MenuTabCommand { get; set; }

        public virtual DelegateCommand<object> MenuObjCommand
        {
            get { return _menuObjCommand; }
            set { SetProperty(ref _menuObjCommand, value); }
        }

        public virtual Style MenuStyle
        {
            get { return _menuStyle; }
            set { SetProperty(ref _menuStyle, value); }
        }

        public virtual bool MenuEnabled
        {
            get { return _menuEnabled; }
            set { SetProperty(ref _menuEnabled, value); }
        }

        public virtual bool MenuChecked
        {
            get { return _menuChecked; }
            set { SetProperty(ref _menuChecked, value); }
        }

        /// <summary>
        /// Virtual so that subclasses can add side effects. An override that uses its own field
        /// leaves _menuVisibility here untouched.
        /// </summary>
        public virtual bool MenuVisibility
        {
            get { return _menuVisibility; }
            set { SetProperty(ref _menuVisibility, value); }
        }

        public virtual string MenuGroupName
        {
            get { return _menuGroupName; }
            set { SetProperty(ref _menuGroupName, value); }
        }

        /// <summary>
        /// The three automation ids are not virtual, so subclasses cannot override them.
        /// </summary>
        public string MenuAutomationId
        {
            get { return _menuAutomationId; }
            set { SetProperty(ref _menuAutomationId, value); }
        }

        public string MenuAutomationId2
        {
            get { return _menuAutomationId2; }
            set { SetProperty(ref _menuAutomationId2, value); }
        }

        public string MenuAutomationId3
        {
            get { return _menuAutomationId3; }
            set { SetProperty(ref _menuAutomationId3, value); }
        }

        public virtual bool NewVisibility
        {
            get { return _newVisibility; }
            set { SetProperty(ref _newVisibility, value); }
        }

        public virtual bool NewUpdatesCountVisibility
        {
            get { return _newUpdatesCountVisibility; }
            set { SetProperty(ref _newUpdatesCountVisibility, value); }
        }

        /// <summary>
        /// Held as a string rather than a number, so whoever sets it supplies the text that is
        /// shown.
        /// </summary>
        public virtual string NewUpdatesCount
        {
            get { return _newUpdatesCount; }
            set { SetProperty(ref _newUpdatesCount, value); }
        }

        public virtual bool CriticalVisibility
        {
            get { return _criticalVisibility; }
            set { SetProperty(ref _criticalVisibility, value); }
        }

        public virtual bool IsPrime
        {
            get { return _isPrime; }
            set { SetProperty(ref _isPrime, value); }
        }

        public bool LoginRequired
        {
            get { return _loginRequired; }
            set { SetProperty(ref _loginRequired, value); }
        }

        /// <summary>
        /// Assign double.NaN to return the entry to automatic sizing.
        /// </summary>
        public virtual double MenuWidth
        {
            get { return _menuWidth; }
            set { SetProperty(ref _menuWidth, value); }
        }

        public virtual string MenuDescription
        {
            get { return _menuDescription; }
            set { SetProperty(ref _menuDescription, value); }
        }

        /// <summary>
        /// The MenuName setter also writes this property, so a direct assignment lasts only until
        /// MenuName is next set.
        /// </summary>
        public virtual string AutomationPropertyName
        {
            get { return _automationPropertyName; }
            set { SetProperty(ref _automationPropertyName, value); }
        }
    }
}
