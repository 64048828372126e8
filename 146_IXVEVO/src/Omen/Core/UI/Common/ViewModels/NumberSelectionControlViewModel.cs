/*
 * A menu item that edits an integer through increase and decrease buttons or by direct typing,
 * keeping it within a range set by SetValue and mirroring it as two-digit text. Both buttons share
 * NumberChange, which steps by the tick and either wraps or clamps; typed text goes through
 * OnTextChanged, which clamps. User-driven changes report the new value to the constructor's
 * callback, but SetValue does not. The ignoreTextEventTrigger flag stops the text and the number
 * from updating each other in a loop.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System;
using System.Windows.Controls;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class NumberSelectionControlViewModel : MenuItem
    {
        #region Control Behavior
        /// <summary>
        /// Both buttons run NumberChange; the command parameter, matching IncreaseParameter or
        /// DecreaseParameter, selects the direction.
        /// </summary>
        public DelegateCommand<string> IncreaseCommand => _increaseCommand ?? (_increaseCommand = new DelegateCommand<string>(NumberChange));
        private DelegateCommand<string> _increaseCommand;
        public DelegateCommand<string> DecreaseCommand => _decreaseCommand ?? (_decreaseCommand = new DelegateCommand<string>(NumberChange));
        private DelegateCommand<string> _decreaseCommand;
        public DelegateCommand<TextChangedEventArgs> TextChangedCammand => _textChangedCammand ?? (_textChangedCammand = new DelegateCommand<TextChangedEventArgs>(OnTextChanged));

        private DelegateCommand<TextChangedEventArgs> _textChangedCammand;
        #endregion
        public delegate void ValueChangeEvent(int value);
        private ValueChangeEvent _valueChangeHandler;
        #region Data
        private int _min;
        /// <summary>
        /// The range defaults to 0 to 100 until SetValue replaces it.
        /// </summary>
        private int _max = 100;
        private int _number;
        public string IncreaseParameter { get => _increaseParameter; set => SetProperty(ref _increaseParameter, value); }
        public string DecreaseParameter { get => _decreaseParameter; set => SetProperty(ref _decreaseParameter, value); }
        /// <summary>
        /// Each set rewrites NumberStr with format "00" (5 becomes "05", 123 stays "123") while the
        /// flag is raised. Any TextChanged that the new text causes is therefore ignored instead of
        /// being clamped again.
        /// </summary>
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                SetProperty(ref _number, value);
                ignoreTextEventTrigger = true;
                NumberStr = value.ToString("00");
                ignoreTextEventTrigger = false;
            }
        }
        private string _increaseParameter = parameter.INCREASE.ToString();
        private string _decreaseParameter = parameter.DECREASE.ToString();
        private int _tick = 1;
        private bool _cycleNumber = true;
        private bool ignoreTextEventTrigger = false;

        private string _numberStr;
        public string NumberStr { get => _numberStr; set => SetProperty(ref _numberStr, value); }
        #endregion
        #region Construction
        public NumberSelectionControlViewModel(ValueChangeEvent callback)
        {
            if (callback != null)
                _valueChangeHandler += callback;
        }
        #endregion
        #region Method
        /// <summary>
        /// Text that does not parse becomes the minimum, and the value is then clamped: with a
        /// range of 0 to 59, "75" becomes 59 and "abc" becomes 0. The flag is raised before the box
        /// is rewritten, so the TextChanged caused by that rewrite returns early; the Number setter
        /// lowers the flag again. The caret is moved to the end of the rewritten text.
        /// </summary>
        private void OnTextChanged(TextChangedEventArgs obj)
        {
            if (ignoreTextEventTrigger)
            {
                return;
            }
            var textObj = obj.Source as TextBox;
            if (!int.TryParse(textObj.Text, out var number))
                number = _min;
            if (number >= _max)
                number = _max;
            if (number <= _min)
                number = _min;

            ignoreTextEventTrigger = true;
            textObj.Text = number.ToString("00");
            textObj.Select(textObj.Text.Length, 0);
            Number = number;
            _valueChangeHandler?.Invoke(Number);
        }
        /// <summary>
        /// Sets the value before the range and does not clamp it, so a number outside min..max is
        /// shown as given; the change callback is not called.
        /// </summary>
        public void SetValue(int number, int min = 0, int max = 100, int tick = 1, bool cycleNumber = true)
        {
            Number = number;
            NumberStr = number.ToString("00");
            _max = max;
            _min = min;
            _tick = tick;
            _cycleNumber = cycleNumber;
        }
        /// <summary>
        /// Enum.Parse throws if the parameter is not a parameter name. With cycling on, a range of
        /// 0 to 59 and a tick of 1, 59 plus one wraps to 0 and 0 minus one wraps to 59. With a tick
        /// of 5, 57 becomes 62 and wraps to 0, not 2. With cycling off, the result is clamped to
        /// the bounds.
        /// </summary>
        private void NumberChange(string obj)
        {
            parameter param = (parameter)Enum.Parse(typeof(parameter), obj);
            var num = Number;
            switch (param)
            {
                case parameter.INCREASE:
                    num += _tick;
                    break;
                case parameter.DECREASE:
                    num -= _tick;
                    break;
                default:
                    break;
            }
            if (_cycleNumber == false)
            {
                if (num >= _max)
                    num = _max;
                if (num <= _min)
                    num = _min;
            }
            else
            {
                if (num > _max)
                    num = _min;
                else if (num < _min)
                    num = _max;
            }
            Number = num;
            _valueChangeHandler?.Invoke(Number);
        }
        #endregion

    }
}
