/*
 * Keeps the user's lighting mode, static colour and animation setting under a per-user registry
 * key. Values are read once in the constructor and written back each time a setter runs. If values
 * are missing or unreadable, the constructor falls back to the supplied default helper and writes
 * all three defaults to the registry.
 */
using IXVEVO.Omen.Background.TuringBg.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.TuringBg.RegistryOperator
{
    public class TuringUserSetttingLoadingHelper : ITuringSettingHelper
    {
        private const string keyPath = @"SOFTWARE\IXVEVO\OMEN Ally\TuringLighting";
        private const string keyLightingMode = "CurrentLightingMode";
        private const string animationPath = "Animation";
        private const string keyAnimationInfo = "AnimationInformation";
        private const string staticPath = "Static";
        private const string keyStaticBrush = "StaticBrush";

        private RegistryKey _regPath;
        private RegistryKey _regAnimationPath;
        private RegistryKey _regStaticPath;

        private TuringLightingModeEnum _lightingMode;
        private SolidColorBrush _staticColor;
        private TuringLightingAnimationInfo _animationData;

        public TuringUserSetttingLoadingHelper(ITuringSettingHelper theDefaultSetting)
        {
            try
            {
                // CreateSubKey opens the key with write access, or creates it when it is absent.
                _regPath = Registry.CurrentUser.CreateSubKey(keyPath, true);
                _regAnimationPath = _regPath.CreateSubKey(animationPath);
                _regStaticPath = _regPath.CreateSubKey(staticPath);
                // On first run the value is missing, so GetValue returns null and the enum cast
                // throws. Control then moves to the catch block, which writes the defaults.
                _lightingMode = (TuringLightingModeEnum)_regPath.GetValue(keyLightingMode);
                string animation = _regAnimationPath.GetValue(keyAnimationInfo) as string;
                if (animation == null)
                {
                    _animationData = theDefaultSetting.GetAnimationData();
                }
                else
                {
                    _animationData = JsonConvert.DeserializeObject<TuringLightingAnimationInfo>(animation);
                    TuringLightingAnimationInfo defaultData = theDefaultSetting.GetAnimationData();
                    // A saved list shorter than the default is padded with clones of the missing
                    // default entries, so indexing by AnimationType stays in range. For example, 4
                    // saved and 6 default entries add indexes 4 and 5. The padded list is not
                    // written back here.
                    if (defaultData.Animations.Count - _animationData.Animations.Count > 0)
                    {
                        for (int i = _animationData.Animations.Count; i < defaultData.Animations.Count; i++)
                        {
                            _animationData.Animations.Add((BasicAnimation)defaultData.Animations[i].Clone());
                        }
                    }
                }
                string staticColor = _regStaticPath.GetValue(keyStaticBrush) as string;
                // Any exception up to this point, from this conversion or earlier, moves control
                // to the catch block, which resets all three settings, including values already
                // read.
                _staticColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(staticColor);
            }
            catch
            {
                _regPath = Registry.CurrentUser.CreateSubKey(keyPath, true);
                _regAnimationPath = _regPath.CreateSubKey(animationPath);
                _regStaticPath = _regPath.CreateSubKey(staticPath);
                // The setters used here write each default to the registry as well as to the
                // field. The default animation object is stored by reference, not cloned.
                LightingMode = theDefaultSetting.LightingMode;
                _animationData = theDefaultSetting.GetAnimationData();
                SetAnimationData(AnimationData);
                StaticColorBrush = theDefaultSetting.StaticColorBrush;
            }
        }

        public TuringLightingModeEnum LightingMode
        {
            get => _lightingMode;
            set
            {
                _lightingMode = value;
                // Stored as an int, which the registry keeps as a DWORD.
                _regPath.SetValue(keyLightingMode, (int)_lightingMode);
            }
        }
        public SolidColorBrush StaticColorBrush
        {
            get => _staticColor;
            set
            {
                _staticColor = value;
                // Stored as the #AARRGGBB text from Color.ToString(), which the constructor reads
                // back through KBAdvColorConverter.
                _regStaticPath.SetValue(keyStaticBrush, _staticColor.Color.ToString());
            }
        }
        public TuringLightingAnimationInfo AnimationData
        {
            get
            {
                return _animationData;
            }
            set
            {
                _animationData = value;
                // Behaves like SetAnimationData: it replaces the object and rewrites the whole
                // JSON value.
                string json = JsonConvert.SerializeObject(_animationData);
                _regAnimationPath.SetValue(keyAnimationInfo, json);
            }
        }

        public TuringLightingAnimationInfo GetAnimationData()
        {
            return _animationData;
        }

        public void SetAnimationData(TuringLightingAnimationInfo animationData)
        {
            _animationData = animationData;
            string json = JsonConvert.SerializeObject(_animationData);
            _regAnimationPath.SetValue(keyAnimationInfo, json);
        }
    }
}
