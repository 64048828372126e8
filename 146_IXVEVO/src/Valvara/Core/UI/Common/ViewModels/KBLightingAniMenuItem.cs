/*
 * Describes one color-slot button in the lighting animation editor. It adds a second image, add
 * and delete commands taking a string parameter, and two visibility flags to SelectedZoneMenuItem.
 * Each setter raises change notification so that bindings follow the values.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class KBLightingAniMenuItem : SelectedZoneMenuItem
    {
        public string MenuImage2
        {
            get
            {
                return _menuImage2;
            }
            set
            {
                SetProperty(ref _menuImage2, value, "MenuImage2");
            }
        }

        public DelegateCommand<string> MenuAddCommand
        {
            get
            {
                return _menuAddCommand;
            }
            set
            {
                SetProperty(ref _menuAddCommand, value, "MenuAddCommand");
            }
        }

        public DelegateCommand<string> MenuDeleteCommand
        {
            get
            {
                return _menuDeleteCommand;
            }
            set
            {
                SetProperty(ref _menuDeleteCommand, value, "MenuDeleteCommand");
            }
        }

        /// <summary>
        /// Set by UpdateDeleteBtnVisibility in the base view model. It is true only on the selected
        /// slot, and only while the effect has more than one color.
        /// </summary>
        public bool MenuDeleteBtnVisibility
        {
            get
            {
                return _menuDeleteBtnVisibility;
            }
            set
            {
                SetProperty(ref _menuDeleteBtnVisibility, value, "MenuDeleteBtnVisibility");
            }
        }

        public bool MenuAniAddDelButtonVisibility
        {
            get 
            {
                return _menuAniAddDelButtonVisibility;
            }
            set
            {
                SetProperty(ref _menuAniAddDelButtonVisibility, value, "MenuAniAddDelButtonVisibility");
            }
        }

        private string _menuImage2;

        private DelegateCommand<string> _menuAddCommand;

        private DelegateCommand<string> _menuDeleteCommand;

        private bool _menuDeleteBtnVisibility;

        /// <summary>
        /// Starts true, so the add/delete buttons show until a caller turns them off.
        /// </summary>
        private bool _menuAniAddDelButtonVisibility = true;
    }
}
