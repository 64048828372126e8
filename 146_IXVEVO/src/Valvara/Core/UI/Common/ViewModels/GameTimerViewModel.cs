/*
 * Holds two bindable visibility flags for a game timer view: one for the timer itself and one for
 * its countdown settings. It has no logic of its own; the flags start false and raise change
 * notifications through BindableBase.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class GameTimerViewModel : BindableBase
    {
        public GameTimerViewModel()
        {

        }

        private bool _gameTimerVisible;
        private bool _countdownSettingVisible;

        public bool GameTimerVisible
        {
            get
            {
                return _gameTimerVisible;
            }
            set
            {
                SetProperty(ref _gameTimerVisible, value);
            }
        }

        public bool CountdownSettingVisible
        {
            get
            {
                return _countdownSettingVisible;
            }
            set
            {
                // As with the other flag, SetProperty notifies bound views only when the value
                // differs from the stored one.
                SetProperty(ref _countdownSettingVisible, value);
            }
        }
    }
}
