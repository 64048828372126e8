/*
 * Bindable view-model items for a performance panel, both derived from MenuItem. Every property
 * except the two auto-property commands is written through the base SetProperty. DataMenuItem is
 * one entry: an ID, a command string, a numeric value, up to three text lines each with its own
 * visibility flag, a unit and an automation id, plus a string-parameter command.
 * SystemPerformanceMenuItem is the panel itself: a percentage held as text and as a number, a
 * brush, two descriptions with font sizes, a style, a hyperlink command, and four collections
 * holding DataMenuItem entries and the AppMenuItem rows defined alongside AppPerfItem.
 */
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Models.Homepage
{
    public class DataMenuItem : MenuItem
    {
        #region Variables
        /// <summary>
        /// String fields start as string.Empty rather than null, so reading one before it is
        /// assigned gives an empty string.
        /// </summary>
        private string _id = string.Empty;
        private string _command = string.Empty;
        private double _value = 0.0f;
        private string _valueText = string.Empty;
        private string _valueText2 = string.Empty;
        private string _valueText3 = string.Empty;
        /// <summary>
        /// All three flags start false, and each is set independently, so assigning a ValueText
        /// line leaves its matching flag unchanged.
        /// </summary>
        private bool _valueVisibility = false;
        private bool _valueVisibility_2 = false;
        private bool _valueVisibility_3 = false;
        private string _unit = string.Empty;
        private string _automationIDButton = string.Empty;
        #endregion

        #region Properties
        public string ID
        {
            get { return this._id; }
            set { this.SetProperty(ref this._id, value); }
        }

        public string Command
        {
            get { return this._command; }
            set { this.SetProperty(ref this._command, value); }
        }

        /// <summary>
        /// Value is numeric and kept apart from the ValueText strings; setting one never updates
        /// the others, so callers must keep them in step.
        /// </summary>
        public double Value
        {
            get { return this._value; }
            set { this.SetProperty(ref this._value, value); }
        }

        public string ValueText
        {
            get { return this._valueText; }
            set { this.SetProperty(ref this._valueText, value); }
        }

        public string ValueText_2
        {
            get { return this._valueText2; }
            set { this.SetProperty(ref this._valueText2, value); }
        }

        public string ValueText_3
        {
            get { return this._valueText3; }
            set { this.SetProperty(ref this._valueText3, value); }
        }

        public bool ValueVisibility
        {
            get { return this._valueVisibility; }
            set { this.SetProperty(ref this._valueVisibility, value); }
        }

        public bool ValueVisibility_2
        {
            get { return this._valueVisibility_2; }
            set { this.SetProperty(ref this._valueVisibility_2, value); }
        }

        public bool ValueVisibility_3
        {
            get { return this._valueVisibility_3; }
            set { this.SetProperty(ref this._valueVisibility_3, value); }
        }

        public string Unit
        {
            get { return this._unit; }
            set { this.SetProperty(ref this._unit, value); }
        }

        public string AutomationIDButton
        {
            get { return this._automationIDButton; }
            set { this.SetProperty(ref this._automationIDButton, value); }
        }

        #endregion

        #region commands
        /// <summary>
        /// A plain auto-property, unlike the rest: assigning a new command does not go through
        /// SetProperty, and it stays null until set.
        /// </summary>
        public virtual DelegateCommand<string> DataCommand { get; set; }
        #endregion

    }

    public class SystemPerformanceMenuItem : MenuItem
    {
        #region Variables
        /// <summary>
        /// The percentage is held twice, as text here and as a number in _menuCircularPercentage;
        /// nothing links them, so both must be set for the two to agree.
        /// </summary>
        private string _menuPercentage;
        private double _menuCircularPercentage;
        private SolidColorBrush _menuForeground;
        private string _description1;
        /// <summary>
        /// Starts at 14, while _menuFontSize and _menuFontSize2 start at 0 until assigned.
        /// </summary>
        private double _menuDescriptionFontSize = 14;
        private string _description2;
        private double _menuFontSize;
        private double _menuFontSize2;
        /// <summary>
        /// The four collections are created here, so callers can add items at once without first
        /// assigning a list.
        /// </summary>
        private ObservableCollection<DataMenuItem> _dataItemList = new ObservableCollection<DataMenuItem>();
        private ObservableCollection<DataMenuItem> _shortcutItemList = new ObservableCollection<DataMenuItem>();
        private ObservableCollection<AppMenuItem> _appHeaderItemList = new ObservableCollection<AppMenuItem>();
        private ObservableCollection<AppMenuItem> _appDataItemList = new ObservableCollection<AppMenuItem>();
        private Style _menuStyleRegular;
        private DelegateCommand _hyperLinkCommand;
        #endregion

        #region Properties
        public string MenuPercentage
        {
            get { return this._menuPercentage; }
            set { this.SetProperty(ref this._menuPercentage, value); }
        }

        public double MenuCircularPercentage
        {
            get { return this._menuCircularPercentage; }
            set { this.SetProperty(ref this._menuCircularPercentage, value); }
        }

        public SolidColorBrush MenuForeground
        {
            get { return this._menuForeground; }
            set { this.SetProperty(ref this._menuForeground, value); }
        }

        public string MenuDescription1
        {
            get { return this._description1; }
            set { this.SetProperty(ref this._description1, value); }
        }

        public double MenuDescriptionFontSize
        {
            get { return this._menuDescriptionFontSize; }
            set { this.SetProperty(ref this._menuDescriptionFontSize, value); }
        }

        public string MenuDescription2
        {
            get { return this._description2; }
            set { this.SetProperty(ref this._description2, value); }
        }

        public double MenuFontSize
        {
            get { return this._menuFontSize; }
            set { this.SetProperty(ref this._menuFontSize, value); }
        }

        public double MenuFontSize2
        {
            get { return this._menuFontSize2; }
            set { this.SetProperty(ref this._menuFontSize2, value); }
        }

        public ObservableCollection<DataMenuItem> DataItemList
        {
            get { return this._dataItemList; }
            // Assigning a new collection goes through SetProperty; adding or removing items on the
            // existing collection never calls this setter.
            set { this.SetProperty(ref this._dataItemList, value); }
        }

        public ObservableCollection<DataMenuItem> ShortcutItemList
        {
            get { return this._shortcutItemList; }
            set { this.SetProperty(ref this._shortcutItemList, value); }
        }

        public ObservableCollection<AppMenuItem> AppHeaderItemList
        {
            get { return this._appHeaderItemList; }
            set { this.SetProperty(ref this._appHeaderItemList, value); }
        }

        public ObservableCollection<AppMenuItem> AppDataItemList
        {
            get { return this._appDataItemList; }
            set { this.SetProperty(ref this._appDataItemList, value); }
        }

        /// <summary>
        /// Virtual, so a derived class may override it; the style starts null until assigned.
        /// </summary>
        public virtual Style MenuStyleRegular
        {
            get { return this._menuStyleRegular; }
            set { this.SetProperty(ref this._menuStyleRegular, value); }
        }

        /// <summary>
        /// Starts null; unlike DataCommand, assigning it goes through SetProperty.
        /// </summary>
        public DelegateCommand HyperLinkCommand
        {
            get { return this._hyperLinkCommand; }
            set { this.SetProperty(ref this._hyperLinkCommand, value); }
        }

        #endregion
    }
}
