/*
 * Holds one bindable flag, IsAssigned, stored through the base class SetProperty so bound views
 * can follow it.
 */
using IXVEVO.Omen.ReleaseNotes.Prism;

namespace IXVEVO.Omen.KeyboardRemapModule.Controls
{
   public class AssignKeyStatus : BindableBase
    {
        private bool _isAssigned;

        public bool IsAssigned
        {
            get { return _isAssigned; }

            set { SetProperty(ref _isAssigned, value); }
        }
    }
} 
