/*
 * Defines the bindable view model for one system-performance tile: a percentage shown both as text
 * and as a ring value, colors and font sizes, description lines, and four lists of nested items
 * for data, shortcuts, app headers and app rows. Every property routes through SetProperty, which
 * MenuItem supplies. A collection of these objects is what SystemPerformanceEvent is parameterized
 * with.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows.Media;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class SystemPerformanceMenuItem : MenuItem
    {
        /// <summary>
        /// Holds the percentage as display text. It is kept apart from _menuCircularPercentage, and
        /// nothing here keeps the two in step, so callers must update both.
        /// </summary>
        string _menuPercentage;
        double _menuCircularPercentage;
        /// <summary>
        /// The ring size defaults to 180 and the description font size to 14. The other two font
        /// sizes start at 0, so they need explicit values before they render at a visible size.
        /// </summary>
        double _menuCircleSize = 180;
        /// <summary>
        /// Starts as null until a brush is assigned.
        /// </summary>
        SolidColorBrush _menuForeground;
        string _description1;
        string _description2;
        double _menuFontSize;
        double _menuDescriptionFontSize = 14;
        double _menuFontSize2;
        /// <summary>
        /// All four lists are created up front, so callers can add items at once without assigning
        /// a collection. Adding to an existing list relies on ObservableCollection's own change
        /// events, while replacing the list goes through SetProperty like every other property.
        /// </summary>
        ObservableCollection<DataMenuItem> _dataItemList = new ObservableCollection<DataMenuItem>();
        ObservableCollection<DataMenuItem> _shortcutItemList = new ObservableCollection<DataMenuItem>();
        ObservableCollection<AppMenuItem> _appHeaderItemList = new ObservableCollection<AppMenuItem>();
        ObservableCollection<AppMenuItem> _appDataItemList = new ObservableCollection<AppMenuItem>();
        Style _menuStyleRegular;
        DelegateCommand _hyperLinkCommand;
        public string MenuPercentage
        {
            get => _menuPercentage;
            set => SetProperty(ref _menuPercentage, value);
        }
        public double MenuCircularPercentage
        {
            get => _menuCircularPercentage;
            set => SetProperty(ref _menuCircularPercentage, value);
        }
        public double MenuCircleSize
        {
            get => _menuCircleSize;
            set => SetProperty(ref _menuCircleSize, value);
        }
        public SolidColorBrush MenuForeground
        {
            get => _menuForeground;
            set => SetProperty(ref _menuForeground, value);
        }

        #region Float MorningStar
        public string MenuDescription1
        {
            get => _description1;
            set => SetProperty(ref _description1, value);
        }


        public double MenuDescriptionFontSize
        {
            get => _menuDescriptionFontSize;
            set => SetProperty(ref _menuDescriptionFontSize, value);
        }

        public string MenuDescription2
        {
            get => _description2;
            set => SetProperty(ref _description2, value);
        }


        public double MenuFontSize
        {
            get => _menuFontSize;
            set => SetProperty(ref _menuFontSize, value);
        }
        
        public double MenuFontSize2
        {
            get => _menuFontSize2;
            set => SetProperty(ref _menuFontSize2, value);
        }
        #endregion

        public ObservableCollection<DataMenuItem> DataItemList
        {
            get => _dataItemList;
            set => SetProperty(ref _dataItemList, value);
        }

        public ObservableCollection<DataMenuItem> ShortcutItemList
        {
            get => _shortcutItemList;
            set => SetProperty(ref _shortcutItemList, value);
        }

        public ObservableCollection<AppMenuItem> AppHeaderItemList
        {
            get => _appHeaderItemList;
            set => SetProperty(ref _appHeaderItemList, value);
        }
        public ObservableCollection<AppMenuItem> AppDataItemList
        {
            get => _appDataItemList;
            set => SetProperty(ref _appDataItemList, value);
        }

        /// <summary>
        /// Virtual, unlike the other properties, so a subclass can supply its own style.
        /// </summary>
        public virtual Style MenuStyleRegular
        {
            get => _menuStyleRegular;
            set => SetProperty(ref _menuStyleRegular, value);
        }

        /// <summary>
        /// Takes no parameter, unlike the string-typed DataCommand on DataMenuItem.
        /// </summary>
        public DelegateCommand HyperLinkCommand
        {
            get => _hyperLinkCommand;
            set => SetProperty(ref _hyperLinkCommand, value);
        }
    }
}
