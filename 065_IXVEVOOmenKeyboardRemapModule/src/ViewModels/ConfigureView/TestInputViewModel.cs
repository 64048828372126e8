/*
 * Backs the test-input box where the user types to try out a remapping. Typing switches from the
 * hint to the testing display, and an empty box switches back; focusing the box sets the shared UI
 * state to Testing, and leaving it sets Done. Published UI states also drive the display: Testing
 * shows the testing view, regaining application focus during a test restores the Testing state,
 * and every other state clears the text. ignoreTextEventTrigger keeps the text handler from
 * reacting to TestInput changes made by this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using Prism.Commands;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView
{
    public class TestInputViewModel : MenuItem
    {
        #region private properties
        private string _testInput;
        private bool _userIsTesting;
        private DelegateCommand<TextChangedEventArgs> _textChangedCammand;
        private bool _showHint;
        private DelegateCommand<RoutedEventArgs> _gotFocusCammand;
        private DelegateCommand<RoutedEventArgs> _lostFocusCammand;
        /// <summary>
        /// Set around writes to TestInput so that a TextChanged raised by those writes returns
        /// early in OnTextChanged.
        /// </summary>
        private bool ignoreTextEventTrigger;
        /// <summary>
        /// True between GotFocus and LostFocus of the box; lets UIStateHandler restore Testing
        /// after the application regains focus.
        /// </summary>
        private bool _isTesting;
        #endregion

        #region public properties
        public DelegateCommand<TextChangedEventArgs> TextChangedCammand
        {
            get
            {
                if (_textChangedCammand == null)
                {
                    _textChangedCammand = new DelegateCommand<TextChangedEventArgs>(OnTextChanged);
                }
                return _textChangedCammand;
            }
            set
            {
                SetProperty(ref _textChangedCammand, value);
            }
        }

        public DelegateCommand<RoutedEventArgs> GotFocusCammand
        {
            get
            {
                if (_gotFocusCammand == null)
                {
                    _gotFocusCammand = new DelegateCommand<RoutedEventArgs>(GotFocusHandler);
                }
                return _gotFocusCammand;
            }
            set
            {
                SetProperty(ref _gotFocusCammand, value);
            }
        }


        public DelegateCommand<RoutedEventArgs> LostFocusCammand
        {
            get
            {
                if (_lostFocusCammand == null)
                {
                    _lostFocusCammand = new DelegateCommand<RoutedEventArgs>(LostFocusHandler);
                }
                return _lostFocusCammand;
            }
            set
            {
                SetProperty(ref _lostFocusCammand, value);
            }
        }


        public string TestInput
        {
            get
            {
                return _testInput;
            }
            set
            {
                SetProperty(ref _testInput, value);
            }
        }

        public bool UserIsTesting
        {
            get
            {
                return _userIsTesting;
            }
            set
            {
                SetProperty(ref _userIsTesting, value);
            }
        }

        public bool ShowHint
        {
            set
            {
                SetProperty(ref _showHint, value);
            }
            get
            {
                return _showHint;
            }

        }
        #endregion

        #region constructor

        public TestInputViewModel()
        {
            // Starts in the default look: hint shown, testing display hidden.
            ChangeView();
            KeySelectEvents<UIState>.Instance.Subscribe(UIStateHandler);
        }

        #endregion

        #region event handler

        private void OnTextChanged(TextChangedEventArgs obj)
        {
            if (ignoreTextEventTrigger)
            {
                return;
            }
            var textbox = obj.Source as TextBox;
            ignoreTextEventTrigger = true;
            // The text is read from the TextBox that raised the event and copied into TestInput
            // under the guard.
            TestInput = textbox.Text;
            ignoreTextEventTrigger = false;

            // An empty box returns to the hint; any text shows the testing display.
            bool flag = string.IsNullOrEmpty(TestInput);
            ChangeView(flag);
        }

        #endregion

        #region private function

        private void ChangeView(bool toDefault = true)
        {
            // ChangeView keeps ShowHint and UserIsTesting opposite; toDefault true shows the hint.
            ShowHint = toDefault;
            UserIsTesting = !toDefault;
        }

        #endregion

        #region public function
        public void ResetView()
        {
            // Clearing TestInput is guarded the same way as in OnTextChanged, and then the hint
            // comes back.
            ignoreTextEventTrigger = true;
            TestInput = string.Empty;
            ignoreTextEventTrigger = false;
            ChangeView();
        }
        #endregion

        #region focus handler
        private void GotFocusHandler(RoutedEventArgs args)
        {
            StateManager.Instance.SetState(UIState.Testing);
            _isTesting = true;
            // Each focus of the box is counted as a test-macro button hit for analytics.
            KeyboardRemapAnalytics.ButtonClickAnalytics(KeyboardRemapAnalytics.ButtonHitLabel.TestMacro);
        }

        private void LostFocusHandler(RoutedEventArgs args)
        {
            StateManager.Instance.SetState(UIState.Done);
            _isTesting = false;
        }

        private void UIStateHandler(UIState state)
        {
            if (state == UIState.Testing)
            {
                ChangeView(false);
            }
            else if (state == UIState.OGHGetFocus && _isTesting)
            {
                // bring back OMEN CC testing state if focus changed
                StateManager.Instance.SetState(UIState.Testing);
            }
            else
            {
                // Any other state, including OGHGetFocus when no test was running, empties the box
                // and restores the hint.
                ResetView();
            }
        }
        #endregion
    }
}
