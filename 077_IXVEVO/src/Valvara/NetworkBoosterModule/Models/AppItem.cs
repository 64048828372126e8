/*
 * Holds the WPF view-model types for the application list: a value converter that turns a Priority
 * into a combo-item Style taken from the application's resources, a model for the list header, and
 * a model for each application row. The header and row models expose text, string-typed visibility
 * flags, Styles and Prism DelegateCommands for a view to bind. Only properties whose setters go
 * through SetProperty raise change notifications; the plain auto-properties notify no one, so
 * changing them after binding leaves the view showing the old value. The row's ComboPriority
 * setter is the one place with behaviour: when the selection moves between two non-null items with
 * different PriorityMenuData, it runs MenuComboSelecedChangeCommand with the row's MenuData.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class ComboboxItemStyleConverter : IValueConverter
    {
        /// <summary>
        /// Maps Low to ComboItemLowStyle, Medium to ComboItemMediumStyle, and High or any other
        /// value, including an undefined cast integer, to ComboItemHighStyle; for example
        /// (Priority)3 is Medium and yields the resource stored under ComboItemMediumStyle.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a Priority, null included, falls through to the final branch
            // and returns null, so the binding gets no style.
            if (value is NetworkBoosterEnums.Priority)
            {
                NetworkBoosterEnums.Priority Priority = (NetworkBoosterEnums.Priority)value;
                // This starting value is replaced on every path through the switch, whose default
                // branch also picks the High style.
                string resourceKey = "ComboItemHighStyle";

                switch (Priority)
                {
                    case NetworkBoosterEnums.Priority.Low:
                        resourceKey = "ComboItemLowStyle";
                        break;
                    case NetworkBoosterEnums.Priority.Medium:
                        resourceKey = "ComboItemMediumStyle";
                        break;
                    default:
                        resourceKey = "ComboItemHighStyle";
                        break;
                }
                // A key missing from the application-level resources yields null instead of a
                // style; Application.Current must exist when this runs.
                if (Application.Current.Resources.Contains(resourceKey) == false)
                    return null;

                return Application.Current.Resources[resourceKey];
            }
            else
                return null;
        }

        /// <summary>
        /// Turns combo text back into an integer: "HIGH" gives 0, "MEDIUM" gives 1, any other
        /// string (including "LOW" or an empty string) gives 2, and a non-string value gives -1.
        /// The comparison is exact and case-sensitive, so "High" gives 2.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is string)
            {
                if ((string)value == "HIGH")
                {
                    return 0;
                }
                else if ((string)value == "MEDIUM")
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            else
            {
                return -1;
            }
        }
    }
    /// <summary>
    /// Model for the column header row: column labels, sort direction, a warning tooltip,
    /// error-image paths and styles, and commands for sorting, blocking and the warning button.
    /// </summary>
    public class HeaderItem : MenuItem
    {
        //Item Tag
        public string _tagAppName;
        /// <summary>
        /// These public backing fields can be written directly, but that skips SetProperty and
        /// raises no change notification; assigning through the properties notifies the view.
        /// </summary>
        public string _isBlockImgShow;
        /// <summary>
        /// Starts as "Collapsed", the same text as NetworkBoosterConstants.Hide, until set to
        /// "Visible".
        /// </summary>
        private string _isPriorityImgShow = "Collapsed";
        public bool _showOrderDescending;
        public string _labelAppName;
        /// <summary>
        /// Default name-column width of 216, the same default AppItem uses for its rows.
        /// </summary>
        private double _appNameWidth = 216;
        public string _labelDownload;


        private Core.UI.Common.ViewModels.TooltipControlViewModel _warningTip;


        public string TagAppName
        {
            get { return this._tagAppName; }
            set { this.SetProperty(ref this._tagAppName, value); }
        }

        public string IsBlockImgShow
        {
            get { return this._isBlockImgShow; }
            set { this.SetProperty(ref this._isBlockImgShow, value); }
        }

        public string IsPriorityImgShow
        {
            get { return this._isPriorityImgShow; }
            set { this.SetProperty(ref this._isPriorityImgShow, value); }
        }

        public bool ShowOrderDescending
        {
            get { return this._showOrderDescending; }
            set { this.SetProperty(ref this._showOrderDescending, value); }
        }

        public string LabelAppName
        {
            get { return this._labelAppName; }
            set { this.SetProperty(ref this._labelAppName, value); }
        }

        public string LabelDownload
        {
            get { return this._labelDownload; }
            set { this.SetProperty(ref this._labelDownload, value); }
        }

        public Core.UI.Common.ViewModels.TooltipControlViewModel WarningTip
        {
            get => _warningTip;
            set { SetProperty(ref _warningTip, value); }
        }
        public DelegateCommand<string> ButtonWarningCommand { get; set; }
        public string ToolTipDescription { get; set; }

        /// <summary>
        /// Unlike the properties above, these auto-properties raise no change notification, so
        /// their values need to be in place before the view binds.
        /// </summary>
        public string LabelUpload { get; set; }
        public string LabelPriority { get; set; }
        public string LabelBlock { get; set; }
        public string ImgErrorPriority { get; set; }
        public string ImgErrorBlock { get; set; }
        public string ImgCrossIcon { get; set; }
        public string ImgCrossNoInternetIcon { get; set; }
        public Style ImgErrorPriorityStyle { get; set; }
        public Style ImgErrorBlockStyle { get; set; }
        public Style LabelHeaderStyle { get; set; }
        public DelegateCommand<string> MenuBlockCommand { get; set; }
        public DelegateCommand<string> SortClickCommand { get; set; }
        public double AppNameWidth       {
            get { return this._appNameWidth; }
            set { this.SetProperty(ref this._appNameWidth, value); }
        }
    }
    /// <summary>
    /// Model for one application row: executable and icon paths, raw speeds with their display
    /// strings, priority and block selections, string visibility flags, styles, menu commands and
    /// automation ids.
    /// </summary>
    public class AppItem : BindableBase, IMenuItem
    {
        /// <summary>
        /// Rows start visible; writing this public field directly skips SetProperty and its change
        /// notification.
        /// </summary>
        public bool _menuVisibility = true;
        private PriorityComboBoxItemMenuItem _comboPriority;
        /// <summary>
        /// BlockPriority has only Blocked = 0, so this starts as Blocked, the enum's default value.
        /// </summary>
        private NetworkBoosterEnums.BlockPriority _comboBlockPriority;
        private double _appNameWidth = 216;
        private uint _itemBlk;
        private Style _comboPriorityStyle;
        private Style _comboBlockPriorityStyley;
        private Style _blockStyle;
        private Style _sliderBlockStyle;
        private Style _appItemStyle;
        private Style _appItemFGStyle;

        private Brush _backgroundBrush;

        public string MenuAppExePath { get; set; }
        public string MenuAppIconPath { get; set; }
        public string MenuAppName { get; set; }
        public string ChevronImage { get; set; }
        public Visibility IsChevronEnabled { get; set; }
        public Visibility IsSubMenuEnabled { get; set; }
        public string MenuDisplayName { get; set; }
        /// <summary>
        /// Download and Upload hold raw numbers beside the MenuDownloadSpeed and MenuUploadSpeed
        /// display strings; they are separate properties and nothing here keeps them in step.
        /// </summary>
        public uint Download { get; set; }
        public string MenuDownloadSpeed { get; set; }
        public uint Upload { get; set; }
        public string MenuUploadSpeed { get; set; }
        public PriorityComboBoxItemMenuItem ComboPriority
        {
            get { return this._comboPriority; }
            set {
                // Captured before SetProperty stores the new value, so the old and new selections
                // can be compared afterwards.
                var pre = this._comboPriority;
                this.SetProperty(ref this._comboPriority, value);
                // No command runs on the first assignment from null, on clearing to null, or when
                // the new item carries PriorityMenuData equal under != to the old one.
                if (pre != null && value != null && pre.PriorityMenuData != value.PriorityMenuData)
                {
                    // Passes the row's MenuData, not the new priority; the new selection is
                    // already readable from ComboPriority because SetProperty ran first.
                    // MenuComboSelecedChangeCommand must be assigned before any such change, or
                    // this call throws a NullReferenceException.
                    MenuComboSelecedChangeCommand.Execute(MenuData);
                }
            }
        }
        public NetworkBoosterEnums.BlockPriority ComboBlockPriority
        {
            get { return this._comboBlockPriority; }
            set { this.SetProperty(ref this._comboBlockPriority, value); }
        }
        /// <summary>
        /// These visibility and enable flags are strings rather than Visibility or bool values;
        /// NetworkBoosterConstants holds the matching "Visible"/"Collapsed" and "True"/"False"
        /// texts.
        /// </summary>
        public string IsAppSliderShow { get; set; }
        public string IsBlockSliderActivate { get; set; }
        public string IsAppBlockSliderEnable { get; set; }
        public string IsComboBlockShow { get; set; }
        public string IsShow { get; set; }
        public string IsBlockShow { get; set; }
        public string IsOFFMode { get; set; }
        public string IsModeShow { get; set; }
        public uint ItemBlk
        {
            get { return this._itemBlk; }
            set { this.SetProperty(ref this._itemBlk, value); }
        }
        public string TxtBlockPriority { get; set; }

        public Style ComboPriorityStyle { get => _comboPriorityStyle; set => SetProperty(ref _comboPriorityStyle, value); }

        public Style ComboBlockPriorityStyle { get => _comboBlockPriorityStyley; set => SetProperty(ref _comboBlockPriorityStyley, value); }

        public Style BlockStyle { get => _blockStyle; set => SetProperty(ref _blockStyle, value); }
        public Style SliderBlockStyle { get => _sliderBlockStyle; set => SetProperty(ref _sliderBlockStyle, value); }
        public Style AppItemStyle { get => _appItemStyle; set => SetProperty(ref _appItemStyle, value); }

        public Style AppItemFGStyle { get => _appItemFGStyle; set => SetProperty(ref _appItemFGStyle, value); }
        public string MenuName { get; set; }
        public string MenuImage { get; set; }
        public string MenuImagePressed { get; set; }
        public string MenuData { get; set; }
        //invokes default command of menuitem
        public DelegateCommand<string> MenuCommand { get; set; }
        public DelegateCommand<string> MenuComboSelecedChangeCommand { get; set; }

        //used to activate button item state pressed
        public DelegateCommand<string> MenuClickDownCommand { get; set; }

        //used to activate stackpanel state pressed (submenu part of menuitem), comes in pair with mouse mouseenter/mouseup
        public DelegateCommand<string> MenuStackpanelClickDownCommand { get; set; }
        public DelegateCommand<string> MenuMouseEnterCommand { get; set; }
        public DelegateCommand<string> MenuMouseUpCommand { get; set; }
        public Style MenuStyle { get; set; }
        public bool MenuEnabled { get; set; }
        public bool MenuChecked { get; set; }
        public bool MenuVisibility { get => _menuVisibility; set => SetProperty(ref _menuVisibility, value); }


        public Brush BackgroundBrush { get => _backgroundBrush; set => SetProperty(ref _backgroundBrush, value); }
        public long MenuAppOrder { get; set; }

        public string MenuAutomationId { get; set; }
        public string PriorityMenuAutomationId { get; set; }
        public string BlockMenuAutomationId { get; set; }
        public string AppNameMenuAutomationId { get; set; }
        public string DownloadMenuAutomationId { get; set; }
        public string UploadMenuAutomationId { get; set; }

        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public string MenuDescription { get; set; }
        public double MenuWidth { get; set; }
        public double AppNameWidth
        {
            get { return this._appNameWidth; }
            set { this.SetProperty(ref this._appNameWidth, value); }
        }
        /// <summary>
        /// Backed by the field declared just below; replacing the whole collection notifies the
        /// view, while adds and removes are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<IMenuItem> PriorityMenuItemsSource
        {
            get { return this._priorityMenuItemsSource; }
            set { this.SetProperty(ref this._priorityMenuItemsSource, value); }
        }
        private ObservableCollection<IMenuItem> _priorityMenuItemsSource;
    }
}
