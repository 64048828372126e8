/*
 * Lets the user remap a chosen key to one other key. While this view is current and the
 * application has focus, a key-down hook reports each pressed key, which is accepted only if
 * MacroTable has an entry for its code. A key chosen elsewhere arrives through
 * KeySelectionChangeHandler, which shows the key's name and, if the key already has a single-key
 * remap link, the remap target. An accepted key press publishes its macro item on the shared event
 * bus.
 */
using System;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using MacroItem = IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros.MacroItem;
using IXVEVO.Omen.KeyboardRemapModule.Structure.Macros;
using System.Windows.Automation.Peers;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using Prism.Commands;
using System.Windows;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView
{
    public class SingleKeyViewModel : BaseViewModel
    {
        #region UI Properties
        private TestInputViewModel _testInputVM;
        public TestInputViewModel TestInputVM
        {
            get { return _testInputVM; }
            set { SetProperty(ref _testInputVM, value); }
        }

        private DelegateCommand<RoutedEventArgs> _gotFocusCammand;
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

        private string _targetKeyStr;
        public string TargetKeyStr
        {
            get { return _targetKeyStr; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _targetKeyStr, value);
            }
        }

        private string _remapKeyStr;
        public string RemapKeyStr
        {
            get { return _remapKeyStr; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _remapKeyStr, value);
            }
        }

        /// <summary>
        /// -1 means no target key is set; otherwise this holds the virtual-key code of the pressed
        /// or already linked target.
        /// </summary>
        private int _remapKeyVCode;

        public int RemapKeyVCode
        {
            get { return _remapKeyVCode; }
            set { SetProperty(ref _remapKeyVCode, value); }
        }

        #endregion
        public SingleKeyViewModel(IKeyboardRemapModel model)
            : base(model, MacroItemType.SINGLE_KEY_REMAP)
        {
            TestInputVM = new TestInputViewModel();
            KeySelectEvents<KeyAssignedItem>.Instance.Subscribe(KeySelectionChangeHandler);
        }

        public override void ResetView()
        {
            RemapKeyVCode = -1;
            RemapKeyStr = "";
        }

        public override void RegisterEvent()
        {
            // The hook is added here and removed in UnRegisterEvent; the focus handlers below call
            // these only while this view is current.
            OmenHwndSourceHook.Instance.RegisterKeyDownEvent(KeyDownEventHandler);
        }
        public override void UnRegisterEvent()
        {
            OmenHwndSourceHook.Instance.UnRegisterKeyDownEvent(KeyDownEventHandler);
        }

        public override void OGHGotFocus()
        {
            // Key capture stops when the application loses focus and resumes when it regains it,
            // but only for the view being shown.
            if (IsCurrentView)
            {
                RegisterEvent();
            }
        }

        public override void OGHLostFocus()
        {
            if (IsCurrentView)
            {
                UnRegisterEvent();
            }
        }

        #region key action
        public void KeyDownEventHandler(KeyDownEventObject obj)
        {
            // The payload is cast to KeyboardHookEventArgs; MacroTable keys are the code as a
            // decimal string, so code 65 is looked up as "65".
            var args = (KeyboardHookEventArgs)obj.Payload.Object;
            string key = args.VKCode.ToString();

            if (!Model.MacroTable.ContainsKey(key))
            {
                OMENEventSource.Log.Info($"KBREMAP Single Key KeyDownEventHandler {key} didnt exist in our define macro table, not assign");
                return;
            }
            var targetMacroItem = Model.MacroTable[key];

            RemapKeyVCode = args.VKCode;
            RemapKeyStr = targetMacroItem.Name;
            // The state becomes ConfigureKey before the macro is published.
            StateManager.Instance.SetState(UIState.ConfigureKey);
            KeySelectEvents<MacroItem>.Instance.Publish(targetMacroItem);
        }
        #endregion

        #region event handler

        private void KeySelectionChangeHandler(KeyAssignedItem current)
        {
            // Old remap values are cleared first, so a null key leaves an empty panel.
            RemapKeyVCode = -1;
            RemapKeyStr = "";
            TargetKeyStr = "";

            if (current == null)
            {
                return;
            }
            TargetKeyStr = current.MenuData;

            if (!Model.LinkTable.ContainsKey(current.VKeyCode))
            {
                ResetView();
                return;
            }

            MacroItem linkItem = Model.LinkTable[current.VKeyCode];

            // A key linked to any other macro type is shown as not remapped.
            if (linkItem.TYPE != MacroItemType.SINGLE_KEY_REMAP)
            {
                ResetView();
                return;
            }

            // The link stores the target code; the target's own MacroTable entry supplies both the
            // code and the name shown.
            var targetMacroItem = Model.MacroTable[linkItem.RemapSingleKeyCode.ToString()];

            RemapKeyVCode = targetMacroItem.RemapSingleKeyCode;
            RemapKeyStr = targetMacroItem.Name;
        }

        private void GotFocusHandler(RoutedEventArgs args)
        {
            // Focusing an input in this view puts the shared UI state into key configuration.
            StateManager.Instance.SetState(UIState.ConfigureKey);
        }
        #endregion
    }
}
