using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Newtonsoft.Json;
using Prism.Events;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    /// <summary>
    /// AccessoryKBLightingStyles.xaml 的交互逻辑
    /// </summary>
    public partial class AccessoryKeyboardLightingControlModel : ResourceDictionary, IAccessoryKeyboardLightingControlModel
    {
        /// <summary>
        /// The LightStudio helper
        /// </summary>
        LightStudioHelper lightStudioHelper;
        /// <summary>
        /// Gets a value indicating whether this instance is managed by the ASA(LightStudio).
        /// </summary>
        public bool IsLightStudioItem
        {
            // Built on the first read and reused afterwards, so the first Set call below creates
            // the helper. "Woodstock" is passed as it stands.
            get
            {
                if (lightStudioHelper == null)
                {
                    lightStudioHelper = new LightStudioHelper("Woodstock", null);
                }
                return lightStudioHelper.IsLightStudioItem;
            }
        }
        /// <summary>
        /// Gets the default layout from JSON by the keyboard language.
        /// </summary>
        /// <param name="keyboardLang">The keyboard language.</param>
        /// <returns></returns>
        public List<string[]> GetKeyLayout(AccessoryKeyboardLightingConsts.KeyboardLang keyboardLang)
        {
            // The enum name fills the file name. For example, German looks up
            // "IXVEVO.Omen.AccessoryKeyboardLightingModule.JSON.KBKeysGermanData.json", so
            // renaming a KeyboardLang member changes which resource is found.
            var jsonFile = string.Format(AccessoryKeyboardLightingConsts.KeyboardCustomLayoutJsonFile, keyboardLang.ToString());
            var fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(jsonFile);
            // GetManifestResourceStream returns null when no embedded resource has that name.
            // Languages without their own layout then use the global one.
            if (fileStream == null)
            {
                fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(AccessoryKeyboardLightingConsts.KeyboardGlobalLayoutJsonFile);
            }
            var textStream = new StreamReader(fileStream);
            // A layout file without KeysBasicInfo leaves that field null, and the null is returned
            // to the caller.
            var defaultInfoKey = JsonConvert.DeserializeObject<AccessoryKeyboardLightingConsts.KBDefaultData>(textStream.ReadToEnd());
            // Disposing the reader closes the same stream again, which has no further effect.
            fileStream.Dispose();
            textStream.Dispose();
            return defaultInfoKey.KeysBasicInfo;
        }
        /// <summary>
        /// Initializes the keyboard data.
        /// </summary>
        public void InitializeKeyboardData()
        {
            KBLightingHSAHelper.Initialize();

        }
        /// <summary>
        /// Resets the keyboard data to the saved settings.
        /// </summary>
       public void ResetKeyboardData()
        {
            KBLightingHSAHelper.ResetSettings();
        }
        /// <summary>
        /// Gets the current keyboard mode from the CurrentKbApplyMode value of the helper.
        /// </summary>
        /// <returns></returns>
        public AccessoryKeyboardLightingConsts.KeyboardMode GetKeyboardMode()
        {
            return KBLightingHelper.CurrentKbApplyMode;
        }
        /// <summary>
        /// Sets the mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void SetMode(AccessoryKeyboardLightingConsts.KeyboardMode mode)
        {
            // The in-memory mode is set before it is written. The stored value is the enum's
            // position (Animation 0, Static 1, Off 2), so reordering KeyboardMode changes what
            // gets written.
            KBLightingHelper.CurrentKbApplyMode = mode;
            KBLightingHSAHelper.WriteModeReg((int)mode);
        }
        /// <summary>
        /// Sets the animation effect.
        /// </summary>
        /// <param name="currentEffect">The current effect.</param>
        public void SetAnimationEffect(KBLightingAniEffectInfo currentEffect)
        {
            // A null effect is ignored without writing anything.
            if (currentEffect == null)
            {
                return;
            }
            // While LightStudio manages the keyboard, effects are not sent from here.
            if (!IsLightStudioItem)
            {
                KBLightingHSAHelper.SetEffect(currentEffect);
            }
        }
        /// <summary>
        /// Sets the key color.
        /// </summary>
        /// <param name="keysCollection">The keys collection.</param>
        /// <param name="isSetLightingOn">if set to <c>true</c> [is set lighting on].</param>
        public void SetKeyColor(ObservableCollection<KBLightingInfoValue> keysCollection, bool isSetLightingOn = true, bool doWriteHardware = true)
        {
            if (!IsLightStudioItem)
            {
                KBLightingHSAHelper.SetKeyColor(keysCollection, isSetLightingOn, false, doWriteHardware);
            }
        }
        /// <summary>
        /// Sets the key color.
        /// </summary>
        /// <param name="colorData">The color data.</param>
        /// <param name="keysCollection">The keys collection.</param>
        /// <param name="isSetLightingOn">if set to <c>true</c> [is set lighting on].</param>
        public void SetKeyColor(KBStaticModeColorData colorData, ObservableCollection<KBLightingInfoValue> keysCollection, bool isSetLightingOn = true)
        {
            // colorData must not be null, because colorData.Mode is read below whatever this check
            // decides.
            if (!IsLightStudioItem)
            {
                KBLightingHSAHelper.SetKeyColor(keysCollection, isSetLightingOn, true, true);
            }
            // Unlike the key colours above, the template mode and colour data are written even
            // when IsLightStudioItem is true.
            KBLightingHSAHelper.WriteStaticModeReg(colorData.Mode);
            KBLightingHSAHelper.WriteKeyColor(colorData);
        }
        /// <summary>
        /// Sets the key off.
        /// </summary>
        public void SetKeyOff()
        {
            // This does not change CurrentKbApplyMode. SetMode is what records Off.
            if (!IsLightStudioItem)
            {
                KBLightingHSAHelper.SetKeyOff();
            }
        }
        /// <summary>
        /// The tutorial finished.
        /// </summary>
        public void FinishTutorial()
        {
            // The tutorial flag is written whether or not LightStudio manages the keyboard.
            KBLightingHSAHelper.WriteTutorialFinish();
        }
        /// <summary>
        /// Gets a value indicating whether this instance is tutorial finish.
        /// </summary>
        public bool IsTutorialFinish => KBLightingHSAHelper.IsTutorialFinish();

        /// <summary>
        /// Gets the current animation mode.
        /// </summary>
        /// <value>
        /// The current animation mode.
        /// </value>
        public int AnimationMode => KBLightingHSAHelper.GetCurrentAnimationMode();

        /// <summary>
        /// Key_s the mouse event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        void Key_MouseEvent(object sender, MouseEventArgs e)
        {
            // Stays Unknown for any event name not listed below, and is still published.
            AccessoryKeyboardLightingConsts.MouseEventType mouseEventType = AccessoryKeyboardLightingConsts.MouseEventType.Unknown;
            // These names must match the events wired to this handler in
            // AccessoryKBLightingStyles.xaml, or they fall through to Unknown.
            string str = e.RoutedEvent.Name;
            switch (str)
            {
                case AccessoryKeyboardLightingConsts.Mouse_Evnet_Down:
                // The preview press from KBKeyPreviewStyle is reported the same as a normal press,
                // so listeners cannot tell them apart.
                case AccessoryKeyboardLightingConsts.Mouse_Evnet_Preview_Down:
                    mouseEventType = AccessoryKeyboardLightingConsts.MouseEventType.MouseDown;
                    break;
                case AccessoryKeyboardLightingConsts.Mouse_Evnet_Up:
                    mouseEventType = AccessoryKeyboardLightingConsts.MouseEventType.MouseUp;
                    break;
                case AccessoryKeyboardLightingConsts.Mouse_Evnet_Move:
                    mouseEventType = AccessoryKeyboardLightingConsts.MouseEventType.MouseMove;
                    break;
                default:
                    break;
            }
            // Every event is published, Unknown included, so subscribers filter on Type.
            AccessoryKeyboardLightingEvents<KbMouseEventObject>.Instance.Publish(new KbMouseEventObject { Type = mouseEventType, Sender = sender, EventArgs = e });
        }
        /// <summary>
        /// Zones the button key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        void ZoneButton_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key press in a zone button's TextBox is published unfiltered.
            AccessoryKeyboardLightingEvents<KbKeyEventObject>.Instance.Publish(new KbKeyEventObject { Sender = sender, EventArgs = e });
        }
    }

    /// <summary>
    /// Each payload type gets its own event, so mouse and key subscribers never receive each
    /// other's payloads.
    /// </summary>
    internal sealed class AccessoryKeyboardLightingEvents<TPayload> : OmenPubSubEventBase<AccessoryKeyboardLightingEvents<TPayload>, TPayload>
    {

    }
}
