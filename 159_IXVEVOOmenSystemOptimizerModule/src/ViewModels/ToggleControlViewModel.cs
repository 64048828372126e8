/*
 * Backs an on/off toggle that is shown as a menu item. The bound command passes a string argument,
 * ToggleClick turns it into a new ToggleStatus, and every status assignment swaps four Style
 * properties from the module's resource dictionary so the view redraws. Once the status is
 * settled, the callback given to the constructor, if any, receives the new value. Both labels
 * default to the localized on/off resource strings, and the command argument is compared against
 * them.
 */
using Prism.Commands;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public class ToggleControlViewModel : MenuItem
    {
        private Style _toggleBackground;
        private Style _toggleEllipse;
        private Style _textOff;
        private Style _textOn;
        /// <summary>
        /// Multicast delegate that stays null when the constructor gets no callback; the
        /// null-conditional invoke in ToggleClick relies on this.
        /// </summary>
        private ToggleClickEvent _toggleClickHandler;
        private bool _toggleStatus;
        private string _checkedText = string.Empty;
        private string _uncheckedText = string.Empty;
        private DelegateCommand<string> _toggleClickCommand;

        public Style ToggleBackground
        {
            get => _toggleBackground;
            set => SetProperty(ref _toggleBackground, value);
        }

        public Style ToggleEllipse
        {
            get => _toggleEllipse;
            set => SetProperty(ref _toggleEllipse, value);
        }

        public Style TextOff
        {
            get => _textOff;
            set => SetProperty(ref _textOff, value);
        }

        public Style TextOn
        {
            get => _textOn;
            set => SetProperty(ref _textOn, value);
        }

        /// <summary>
        /// The setter calls SetStyle on every assignment, even when the value is unchanged, so the
        /// styles match the status after any write.
        /// </summary>
        public bool ToggleStatus
        {
            get => _toggleStatus;
            set
            {
                SetProperty(ref _toggleStatus, value);
                SetStyle(value);
            }
        }

        public string CheckedText
        {
            get => _checkedText;
            set => SetProperty(ref _checkedText, value);
        }

        public string UncheckedText
        {
            get => _uncheckedText;
            set => SetProperty(ref _uncheckedText, value);
        }

        /// <summary>
        /// Created on first read and reused afterwards, so MenuCommand in the constructor and any
        /// later binding share one instance.
        /// </summary>
        public DelegateCommand<string> ToggleClickCommand =>
            _toggleClickCommand ?? (_toggleClickCommand = new DelegateCommand<string>(ToggleClick));

        public ToggleControlViewModel(ToggleClickEvent toggleCallback)
        {
            MenuCommand = ToggleClickCommand;
            CheckedText = Properties.Resources.Text_On;
            UncheckedText = Properties.Resources.Text_Off;

            if (null != toggleCallback)
            {
                _toggleClickHandler += toggleCallback;
            }
        }

        public delegate void ToggleClickEvent(bool status);

        #region Private Methods

        /// <summary>
        /// The two text styles swap roles. When checked, TextOn gets the checked style and TextOff
        /// the unchecked one; when unchecked, the same two keys are assigned the other way round.
        /// Any resource that is not a Style becomes null through the as cast.
        /// </summary>
        private void SetStyle(bool isChecked)
        {
            if (isChecked)
            {
                ToggleBackground = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleOn_Background"] as Style;
                ToggleEllipse = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleOn_Ellipse"] as Style;
                TextOn = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleChecked_Text"] as Style;
                TextOff = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleUnchecked_Text"] as Style;
            }
            else
            {
                ToggleBackground = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleOff_Background"] as Style;
                ToggleEllipse = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleOff_Ellipse"] as Style;
                TextOn = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleUnchecked_Text"] as Style;
                TextOff = Models.SystemOptimizerResourceHelper.ResourceDictionary["ToggleChecked_Text"] as Style;
            }
        }

        /// <summary>
        /// A null argument flips the status, an argument equal to the checked label sets it true,
        /// and one equal to the unchecked label sets it false; any other string leaves it
        /// unchanged. The callback runs in every case, including the unchanged one. Example: with
        /// the status true and the argument equal to UncheckedText, the status becomes false, the
        /// off styles are applied, and the callback receives false.
        /// </summary>
        private void ToggleClick(string obj)
        {
            if (null == obj) { ToggleStatus = !ToggleStatus; }
            else if (obj.Equals(_checkedText)) { ToggleStatus = true; }
            else if (obj.Equals(_uncheckedText)) { ToggleStatus = false; }

            _toggleClickHandler?.Invoke(ToggleStatus);
        }

        #endregion
    }

}
