/*
 * This view model backs the keyboard "Off" lighting mode. It builds a one-image background and a
 * one-button command bar, and it turns the keyboard LEDs off through the lighting model. Pressing
 * Apply does not act directly. It publishes a KbApplyClickObject on a shared pub/sub event, and
 * ApplyButtonClick, subscribed in the constructor, acts only when the published mode is Off.
 * Mode-change events and the main window closing both run ModeChange, which may switch the keys
 * off and then resets the helper's current apply mode.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.ViewModels
{
    public class KBOffModeControlViewModel : KBLightingBaseViewModel
    {
        private const string LABEL_OFF = "Off";
        private const string LABEL_NA = "N/A";

        private IAccessoryKeyboardLightingControlModel _lightingModel;

        /// <summary>
        /// Set to Off in the constructor, then compared with published modes and helper state to
        /// decide whether an event concerns this view.
        /// </summary>
        private AccessoryKeyboardLightingConsts.KeyboardMode myKBMode;

        public KBOffModeControlViewModel(IAnalyticsService analyticsService, IAccessoryKeyboardLightingControlModel lightingModel)
            : base(analyticsService, System.Windows.Controls.Orientation.Vertical)
        {
            _lightingModel = lightingModel;
            this.myKBMode = AccessoryKeyboardLightingConsts.KeyboardMode.Off;

            LightingBackgroundImageCollection = GetBackgroundImageCollection();
            // The Apply button must be built here because ApplyButton reads index 0 of this
            // collection. Building it also creates the cached OnApplyCommand.
            CommonButtonCollection = GetKBOffModeCommonBtnCollection();

            // This needs Application.Current.MainWindow to exist at construction time. Closing
            // runs ModeChange so the keys can be turned off on exit.
            Application.Current.MainWindow.Closing += MainWindow_Closing;

            ///On Mode change we need to off Keyboard
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<AccessoryKeyboardLightingConsts.KeyboardMode>,
                AccessoryKeyboardLightingConsts.KeyboardMode>.Instance.Subscribe(ModeChange);
            OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Subscribe(ApplyButtonClick);
        }

      
        /// <summary>
        /// The obj argument is not read; the decision uses KBLightingHelper state only. Keys are
        /// switched off only when Off is the current apply mode and the previous edit mode was
        /// Static. CurrentKbApplyMode is reset by InitializeMode on every call, whichever branch
        /// runs.
        /// </summary>
        private void ModeChange(AccessoryKeyboardLightingConsts.KeyboardMode obj)
        {
            if (KBLightingHelper.CurrentKbApplyMode == myKBMode)
            {
                if (KBLightingHelper.PreviousEditMode == AccessoryKeyboardLightingConsts.KeyboardMode.Static)
                {
                    _lightingModel.SetKeyOff();
                }
             }
            KBLightingHelper.CurrentKbApplyMode = KBLightingHSAHelper.InitializeMode();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The current mode is passed only to fit the handler signature, since ModeChange
            // ignores its argument.
            ModeChange(KBLightingHelper.CurrentKbApplyMode);
        }

        public DelegateCommand<string> OnApplyCommand
        {
            get
            {
                // Created on first access and cached in _onApplyCommand, so every read returns the
                // same command instance.
                return _onApplyCommand ?? (_onApplyCommand = new DelegateCommand<string>(OnApplyButton));
            }
        }

        private void OnApplyButton(string obj)
        {
            // Enum.Parse throws if obj is not a member name; the button supplies "Apply" through
            // MenuData. Any other parsed action matches no case and does nothing.
            var action = (KeyboardLightingConsts.CommonButtonActions)Enum.Parse(typeof (KeyboardLightingConsts.CommonButtonActions), obj);
            switch (action)
            {
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    // Handling happens in ApplyButtonClick, which also receives Apply clicks that
                    // other views publish with their own modes.
                    OmenPubSubEventBase<AccessoryKeyboardLightingEvents<KbApplyClickObject>, KbApplyClickObject >.Instance.Publish(new KbApplyClickObject()
                                {
                                    Mode = AccessoryKeyboardLightingConsts.KeyboardMode.Off
                                }
                        );
                   break;
            }
        }

        private KBLightingMenuItem ApplyButton
        {
            // Index 0 holds the single Apply item; the cast yields null if that item is not a
            // KBLightingMenuItem.
            get { return CommonButtonCollection[0] as KBLightingMenuItem; }
        }

        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            // For example, an Off click disables this button, sets Off mode, turns the LEDs off,
            // logs and saves. A Static click from another view re-enables this button instead.
            if (obj.Mode == myKBMode)
            {
                ApplyButton.MenuEnabled = false; //this is to make the apply button grayed out

                _lightingModel.SetMode(myKBMode); //Changes to KB Apply Mode


                _lightingModel.SetKeyOff(); //Turn OFF KB LED

                //this is to update the analytics.
                HPA_ApplyButtonClicked();

                // Published only after the keys are off, signalling that the profile settings were
                // saved.
                OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
            }
            else
            {
                ApplyButton.MenuEnabled = true;
            }
        }

        private DelegateCommand<string> _onApplyCommand;

        private ObservableCollection<IMenuItem> GetBackgroundImageCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem()
                {
                    // Pack URI that resolves the image from the module assembly's Assets folder.
                    MenuImage =
                        "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule" +
                        ";component/Assets/keyboard-off.png",
                    MenuStyle = System.Windows.Application.Current.Resources["AccessoryBgImgStyle"] as Style
                }
            };
        }

        private ObservableCollection<IMenuItem> GetKBOffModeCommonBtnCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new KBLightingMenuItem() //apply
                    {
                        MenuName = IXVEVO.Omen.AccessoryKeyboardLightingModule.Properties.Resources.Text_Apply,
                        MenuStyle = System.Windows.Application.Current.Resources["StyleIntelOCButton"] as Style,
                        MenuCommand = OnApplyCommand,
                        MenuData = KeyboardLightingConsts.CommonButtonActions.Apply.ToString(),
                        MenuVisibility = true,
                        MenuEnabled = true
                    }
            };
        }

        #region Analytics

        private void HPA_SetBasicOffModeDimension(string inTrackID)
        {
            // Tags the given track id with the module name, so the following event carries it.
            AnalyticsLocator.AnalyticsService.SetCustomDimension(inTrackID, 19, GaConstants.AccessoryKeyboardLightingModuleName, false);
        }

        /// <summary>
        /// Same flow as HPA_ApplyButtonClicked, except that the tracked event label is "Off"
        /// instead of "N/A".
        /// </summary>
        private void HPA_ClickOffButton()
        {
            string trackID = Guid.NewGuid().ToString();

            //Set Dimensions
            HPA_SetBasicOffModeDimension(trackID);

            //send analytics
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.CategoryKeyboard, GaConstants.ActionApplyClicked, LABEL_OFF, 1L, false);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackID + ", Category=" + GaConstants.CategoryKeyboard + ", Action=" + GaConstants.ActionApplyClicked);
        }

        private void HPA_ApplyButtonClicked()
        {
            // A fresh GUID per click ties the dimension, the tracked event and the App Center log
            // line together.
            string trackID = Guid.NewGuid().ToString();

            //Set Dimensions
            HPA_SetBasicOffModeDimension(trackID);

            //send analytics
            AnalyticsLocator.AnalyticsService.TrackEvent(trackID, GaConstants.CategoryKeyboard, GaConstants.ActionApplyClicked, LABEL_NA, 1L, false);

            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackID + ", Category=" + GaConstants.CategoryKeyboard + ", Action=" + GaConstants.ActionApplyClicked);
        }

        #endregion
    }
}
