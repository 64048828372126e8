using Prism.Commands;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    /// <summary>
    /// View model for a check box shown as a menu item: MenuName is its label, MenuChecked its state
    /// and MenuData the tag handed back to the callback (the scheduler passes a WeekDayEnum name).
    /// The view binds the check box to MenuChecked, so a click has already changed the state when
    /// MenuCommand runs; the callback then gets the new state.
    /// </summary>
    public class CheckBoxControlViewModel : MenuItem
    {
        private CheckBoxClickEvent _checkBoxClickHandler;
        private DelegateCommand<string> _checkBoxClickCommand;

        public DelegateCommand<string> CheckBoxClickCommand =>
            _checkBoxClickCommand ?? (_checkBoxClickCommand = new DelegateCommand<string>(CheckBoxClick));

        /// <summary>
        /// The callback may be null; clicks then only change MenuChecked.
        /// </summary>
        public CheckBoxControlViewModel(string text, CheckBoxClickEvent checkBoxCallback, string menuData = "")
        {
            MenuName = text;
            MenuData = menuData;
            MenuCommand = CheckBoxClickCommand;

            if (null != checkBoxCallback)
            {
                _checkBoxClickHandler += checkBoxCallback;
            }
        }

        public delegate void CheckBoxClickEvent(bool status, string menudata);

        /// <summary>
        /// Shows a stored value without notifying the callback.
        /// </summary>
        public void SetCheckedValue(bool isChecked)
        {
            MenuChecked = isChecked;
        }

        private void CheckBoxClick(string obj)
        {
            _checkBoxClickHandler?.Invoke(MenuChecked, MenuData);
        }
    }
}
