/*
 * Implements a bindable menu item that carries a label, images, string data, a string-parameter
 * command, a style, and enabled, checked and visible flags. Properties with backing fields go
 * through Prism's SetProperty, which raises PropertyChanged only when the new value differs from
 * the stored one. The remaining auto-properties raise nothing, so changing one after the view has
 * bound leaves the screen unchanged.
 */
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    public class OCIntelMenuItem : BindableBase, IMenuItem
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
        private string _menuAutomationId;

        /// <summary>
        /// Each of these setters compares the old and new values by default equality, so assigning
        /// the same string or reference again raises no notification.
        /// </summary>
        public string MenuName
        {
            get { return menuname; }
            set
            {
                SetProperty(ref menuname, value);
            }
        }

        public string MenuImage
        {
            get { return menuimage; }
            set
            {
                SetProperty(ref menuimage, value);
            }
        }

        public string ChevronImage { get; set; }
        public Visibility IsChevronEnabled { get; set; }
        public Visibility IsSubMenuEnabled { get; set; }
        public string MenuImagePressed
        {
            get { return menuimagepressed; }
            set
            {
                SetProperty(ref menuimagepressed, value);
            }
        }

        public string MenuData
        {
            get { return menudata; }
            set
            {
                SetProperty(ref menudata, value);
            }
        }

        public DelegateCommand<string> MenuCommand
        {
            get { return menucommand; }
            set
            {
                SetProperty(ref menucommand, value);
            }
        }

        public Style MenuStyle
        {
            get { return menustyle; }
            set
            {
                SetProperty(ref menustyle, value);
            }
        }

        public bool MenuEnabled
        {
            get { return menuenabled; }
            set
            {
                SetProperty(ref menuenabled, value);
            }
        }

        public bool MenuChecked
        {
            get { return menuchecked; }
            set
            {
                SetProperty(ref menuchecked, value);
            }
        }

        /// <summary>
        /// This is a bool, not a Visibility like IsChevronEnabled and IsSubMenuEnabled, so a
        /// binding to a Visibility target needs a converter. The slider view model flips it on its
        /// info tip and tutorial tooltip items to show and hide them.
        /// </summary>
        public bool MenuVisibility
        {
            get { return menuvisibility; }
            set
            {
                SetProperty(ref menuvisibility, value);
            }
        }

        public string MenuAutomationId
        {
            get { return _menuAutomationId; }
            set { SetProperty(ref _menuAutomationId, value); }
        }


        /// <summary>
        /// Every member from here on is an auto-property with no notification, so it only suits
        /// values that are fixed before the view binds.
        /// </summary>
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
