/*
 * Menu entry model for data binding through IMenuItem. The first ten properties are set through
 * BindableBase.SetProperty, so bound views are notified only when one of them changes to a
 * different value. The properties from MenuAutomationId on are plain auto-properties that raise no
 * change notification, so a later change to them is not pushed to a view that is already bound.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class OCAMDMenuItem : BindableBase, IMenuItem
    {
        private string _menuName;
        /// <summary>
        /// Starts as an empty string rather than null, so a binding shows nothing until a unit is
        /// assigned.
        /// </summary>
        private string _displayUnit = string.Empty;

        private string _menuImage;
        private string _menuimagepressed;

        private string _menudata;
        private bool _menuchecked;
        private bool _menuenabled;

        private DelegateCommand<string> _menucommand;

        private bool _menuvisibility;

        private Style _menustyle;

        public string MenuName { get => _menuName; set => SetProperty(ref _menuName, value); }
        public string MenuImage { get => _menuImage; set => SetProperty(ref _menuImage, value); }
        public string MenuImagePressed { get => _menuimagepressed; set => SetProperty(ref _menuimagepressed, value); }
        public string MenuData { get => _menudata; set => SetProperty(ref _menudata, value); }
        /// <summary>
        /// The command receives a string parameter from the binding that invokes it.
        /// </summary>
        public DelegateCommand<string> MenuCommand { get => _menucommand; set => SetProperty(ref _menucommand, value); }

        public Style MenuStyle { get => _menustyle; set => SetProperty(ref _menustyle, value); }

        public bool MenuEnabled { get => _menuenabled; set => SetProperty(ref _menuenabled, value); }
        public bool MenuChecked { get => _menuchecked; set => SetProperty(ref _menuchecked, value); }
        public bool MenuVisibility { get => _menuvisibility; set => SetProperty(ref _menuvisibility, value); }
        public string DisplayUnit { get => _displayUnit; set => SetProperty(ref _displayUnit, value); }
        public string MenuAutomationId { get; set; }
        public string ChevronImage { get; set; }
        /// <summary>
        /// These two are WPF Visibility values, not bools, so they can bind to a Visibility
        /// property without a converter.
        /// </summary>
        public Visibility IsChevronEnabled { get; set; }
        public Visibility IsSubMenuEnabled { get; set; }
        public string BadgeImage { get; set; }
        public bool NewVisibility { get; set; }
        public string CriticalImage { get; set; }
        public bool CriticalVisibility { get; set; }
        public bool IsPrime { get; set; }
        public string HomeImage { get; set; }
        public bool LoginRequired { get; set; }
        public string MenuDescription { get; set; }
        public double MenuWidth { get; set; }
    }
}
