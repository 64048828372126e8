/*
 * Defines the contract for the keyboard lighting control model and the value types passed between
 * it, the lighting helper and event subscribers. KBStaticModeData and KBAnimationModeData are the
 * payloads published when settings load. MultiZoneData describes one named zone of keys. The event
 * structs pair a sender with WPF key or mouse arguments.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    public interface IAccessoryKeyboardLightingControlModel
    {
        void InitializeKeyboardData();
        void ResetKeyboardData();
        AccessoryKeyboardLightingConsts.KeyboardMode GetKeyboardMode();
        void SetMode(AccessoryKeyboardLightingConsts.KeyboardMode myKBMode);
        void SetAnimationEffect(KBLightingAniEffectInfo currentEffect);
        List<string[]> GetKeyLayout(AccessoryKeyboardLightingConsts.KeyboardLang keyboardLang);
        /// <summary>
        /// When callers omit the optional arguments, isSetLightingOn is false and doWriteHardware
        /// is true.
        /// </summary>
        void SetKeyColor(ObservableCollection<KBLightingInfoValue> keysCollection, bool isSetLightingOn = false, bool doWriteHardware = true);
        void SetKeyColor(KBStaticModeColorData colorData, ObservableCollection<KBLightingInfoValue> keysCollection, bool isSetLightingOn = false);
        void SetKeyOff();
        void FinishTutorial();
        bool IsTutorialFinish { get; }
        int AnimationMode { get;}
    }
    public struct KBStaticModeData
    {
        public int Mode;
        public AccessoryKeyboardLightingConsts.KeyboardLang Language;
        /// <summary>
        /// DefaultModeDataList comes from the embedded defaults. ModeDataList holds only the static
        /// modes found in storage and is empty when nothing has been stored.
        /// </summary>
        public List<KBStaticModeDefaultColorData> DefaultModeDataList;
        public List<KBStaticModeColorData> ModeDataList;        
    }
    public struct KBAnimationModeData
    {
        public int Effect;
        public List<KBLightingAniEffectInfo> EffectList;
    }
    public struct KbApplyClickObject
    {
        public AccessoryKeyboardLightingConsts.KeyboardMode Mode;
    }
    public struct KbKeyEventObject
    {
        public object Sender;
        public KeyEventArgs EventArgs;
    }
    public struct KbMouseEventObject
    {
        public AccessoryKeyboardLightingConsts.MouseEventType Type;
        public object Sender;
        public MouseEventArgs EventArgs;
    }
    public struct MultiZoneData
    {
        public string Name;
        /// <summary>
        /// Index is the zone's position when the zones are loaded, and it names the zone's storage
        /// subkey when they are saved. KeyList holds key numbers, not brushes.
        /// </summary>
        public int Index;
        public SolidColorBrush Color;
        public List<int> KeyList;
    }
}
