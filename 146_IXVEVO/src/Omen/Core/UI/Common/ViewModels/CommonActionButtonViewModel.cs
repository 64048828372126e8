/*
 * Provides the Reset, Discard and Apply button items for a settings view and forwards a click on
 * any of them to one asynchronous callback. All three items share ButtonClickCommand, and each
 * carries its CommonButtonAction name in MenuData so the receiver can tell them apart. Every
 * button starts disabled, so callers must enable them. With onlyReset, Discard and Apply are
 * hidden and Reset moves to the right edge.
 */
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Resources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class CommonActionButtonViewModel : BindableBase
    {
        #region Delegate

        public delegate Task ButtonClickEvent(object obj);

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// The callback may be null, and clicks are then ignored. By default Reset keeps the
        /// default Left alignment with a left margin of 40. onlyReset switches it to Right
        /// alignment with a right margin of 40.
        /// </summary>
        public CommonActionButtonViewModel(ButtonClickEvent callback = null, bool onlyReset = false)
        {
            // Reading ButtonClickCommand here creates the command lazily, so every item gets the
            // same instance.
            ResetButton = new MenuItem
            {
                MenuCommand = ButtonClickCommand,
                MenuName = Resources.Text_ResetToDefault_Capital,
                MenuData = CommonButtonAction.Restore.ToString(),
                MenuVisibility = true,
                MenuEnabled = false,
                AutomationPropertyName = Resources.Text_ResetToDefault,
                MenuAutomationId = "ResetButton"
            };
            DiscardButton = new MenuItem
            {
                MenuCommand = ButtonClickCommand,
                MenuName = Resources.Text_DiscardChanges_Capital,
                MenuData = CommonButtonAction.Discard.ToString(),
                MenuVisibility = !onlyReset,
                MenuEnabled = false,
                AutomationPropertyName = Resources.Text_DiscardChanges,
                MenuAutomationId = "DiscardButton"
            };
            // Apply uses the same resource for its caption and its automation name.
            ApplyButton = new MenuItem
            {
                MenuCommand = ButtonClickCommand,
                MenuName = Resources.Text_Apply,
                MenuData = CommonButtonAction.Apply.ToString(),
                MenuVisibility = !onlyReset,
                MenuEnabled = false,
                AutomationPropertyName = Resources.Text_Apply,
                MenuAutomationId = "ApplyButton"
            };

            if (onlyReset)
            {
                ResetButtonHorizontalAlignment = HorizontalAlignment.Right;
                ResetButtonMargin = new Thickness(0, 0, 40, 0);
            }

            if (callback != null) _buttonClickHandler += callback;
        }

        #endregion

        #region Fields and properties

        public IMenuItem ResetButton
        {
            get => _resetButton;
            set => SetProperty(ref _resetButton, value);
        }

        public IMenuItem DiscardButton
        {
            get => _discardButton;
            set => SetProperty(ref _discardButton, value);
        }

        public IMenuItem ApplyButton
        {
            get => _applyButton;
            set => SetProperty(ref _applyButton, value);
        }

        public HorizontalAlignment ResetButtonHorizontalAlignment
        {
            get => _resetButtonHorizontalAlignment;
            set => SetProperty(ref _resetButtonHorizontalAlignment, value);
        }

        public Thickness ResetButtonMargin
        {
            get => _resetButtonMargin;
            set => SetProperty(ref _resetButtonMargin, value);
        }

        public DelegateCommand<string> ButtonClickCommand =>
            _buttonClickCommand ?? (_buttonClickCommand = new DelegateCommand<string>(OnButtonClick));

        #endregion

        #region Methods

        /// <summary>
        /// The callback's Task is not awaited. This method returns once the callback reaches its
        /// first await, and any exception raised after that stays in the Task.
        /// </summary>
        private void OnButtonClick(string obj)
        {
            if (_buttonClickHandler != null) _buttonClickHandler(obj);
        }

        #endregion

        #region Fields and properties

        private IMenuItem _resetButton;
        private IMenuItem _discardButton;
        private IMenuItem _applyButton;
        private HorizontalAlignment _resetButtonHorizontalAlignment;
        private DelegateCommand<string> _buttonClickCommand;
        private ButtonClickEvent _buttonClickHandler;
        /// <summary>
        /// Left margin used while Reset sits beside the other buttons; the constructor replaces it
        /// when onlyReset is set.
        /// </summary>
        private Thickness _resetButtonMargin = new Thickness(40, 0, 0, 0);

        #endregion
    }
}
