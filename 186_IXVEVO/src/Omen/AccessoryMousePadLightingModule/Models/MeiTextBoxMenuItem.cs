/*
 * Extends the shared MenuItem with an index, stored through the base class's SetProperty, and a
 * settable command that takes an object parameter.
 */
using System;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    public class MeiTextBoxMenuItem : IXVEVO.Omen.Core.UI.Common.Models.MenuItem
    {
        int _menuIndex;
        public virtual int MenuIndex
        {
            get
            {
                return _menuIndex;
            }
            set
            {
                SetProperty(ref _menuIndex, value);
            }
        }

        public virtual Prism.Commands.DelegateCommand<Object> MenuAdvancedCommand { get; set; }
    }
}
