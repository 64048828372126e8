/*
 * Holds the current UI selection state in one shared instance and publishes each change through
 * KeySelectEvents<UIState>. The state starts as NothingSelect. SetState publishes only when the
 * new state differs, so repeated calls with the same state raise no event.
 */
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class StateManager
    {
        private static StateManager _instance;
        private static UIState _state;
        public static StateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StateManager();
                }
                return _instance;
            }
        }
        private StateManager()
        {
            _state = UIState.NothingSelect;
        }
        public UIState GetState()
        {
            return _state;
        }
        public void SetState(UIState action)
        {
            if (_state == action)
            {
                return;
            }
            _state = action;
            KeySelectEvents<UIState>.Instance.Publish(_state);
        }
    }
}
