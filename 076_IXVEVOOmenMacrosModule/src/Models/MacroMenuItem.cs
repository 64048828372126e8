/*
 * Represents one bindable menu or button entry in the macros UI, carrying its label, images,
 * command, style, state flags and border brush. Properties with backing fields raise change
 * notification through Prism's SetProperty, which fires only when the new value differs from the
 * stored one. The auto-properties declared near the end do not notify, so a bound view won't
 * refresh if they change after binding. Clone builds a new entry from a subset of these values.
 */
using System;
using Prism.Commands;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.Models
{
    public class MacroMenuItem : BindableBase, IMenuItem, ICloneable
    {

		private string menuname;
        private string menuimage;
        private string menuimagepressed;
        private string menudata;
        private DelegateCommand<string> menucommand;
        private Style menustyle;
        private bool menuenabled;
		private bool menuchecked;
		private bool menuvisibility;
        private SolidColorBrush menuBorderBrush;
		private RecordStatus menuRecordStatus;

        public string MenuName
        {
            get => menuname;
            set => SetProperty(ref menuname, value);
        }
        public string MenuImage
        {
            get => menuimage;
            set => SetProperty(ref menuimage, value);
        }
        public string MenuImagePressed
        {
            get => menuimagepressed;
            set => SetProperty(ref menuimagepressed, value);
        }

        public string MenuData
        {
            get => menudata;
            set => SetProperty(ref menudata, value);
        }

       
        public DelegateCommand<string> MenuCommand
        {
            get => menucommand;
            set => SetProperty(ref menucommand, value);
        }

        public Style MenuStyle
        {
            get => menustyle;
            set => SetProperty(ref menustyle, value);
        }

        public bool MenuEnabled
        {
            get => menuenabled;
            set => SetProperty(ref menuenabled, value);
        }

        public bool MenuChecked
		{
			get => menuchecked;
			set => SetProperty(ref menuchecked, value);
		}

		public bool MenuVisibility
		{
			get => menuvisibility;
			set => SetProperty(ref menuvisibility, value);
		}

		public SolidColorBrush MenuBorderBrush
		{
			get => menuBorderBrush;
			set => SetProperty(ref menuBorderBrush, value);
		}

        public RecordStatus MenuRecordStatus
        {
            get => menuRecordStatus;
            set => SetProperty(ref menuRecordStatus, value);
        }


        /// <summary>
        /// Unlike MenuCommand, this is a plain auto-property, so assigning it after binding sends
        /// no change notification.
        /// </summary>
        public DelegateCommand<RoutedEventArgs> CmdButtonClickEvent { get; set; }

        /// <summary>
        /// Copies display and state values only. MenuCommand, CmdButtonClickEvent,
        /// MenuRecordStatus, MenuAutomationId, the chevron and submenu visibilities, ChevronImage,
        /// HomeImage, LoginRequired, MenuDescription and MenuWidth keep their defaults in the copy.
        /// Style and SolidColorBrush are reference types, so the copy points at the same instances
        /// as the source rather than new ones.
        /// </summary>
        public object Clone()
        {
            return new MacroMenuItem()
            {
                MenuName = MenuName,
                MenuImage = MenuImage,
                MenuImagePressed = MenuImagePressed,
                MenuData = MenuData,
                MenuStyle = MenuStyle,
                MenuEnabled = MenuEnabled,
                MenuChecked = MenuChecked,
                MenuVisibility = MenuVisibility,
                MenuBorderBrush = MenuBorderBrush,
                BadgeImage = BadgeImage,
                NewVisibility = NewVisibility,
                CriticalImage = CriticalImage,
                CriticalVisibility = CriticalVisibility,
                IsPrime = IsPrime
            };
        }
        private string _menuAutomationId;
        public string MenuAutomationId { get => _menuAutomationId; set => SetProperty(ref _menuAutomationId, value); }
        public string ChevronImage { get; set; }
        /// <summary>
        /// An unset Visibility holds its default value of 0, which is Visible, so the chevron and
        /// submenu show unless they are set otherwise.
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
