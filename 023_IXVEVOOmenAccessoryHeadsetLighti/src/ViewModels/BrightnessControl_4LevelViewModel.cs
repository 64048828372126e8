/*
 * View model for a four-level LED brightness control. It offers visibility and enable flags for
 * binding, and a level property that raises OnBrightnessLevelChange when the level actually
 * changes.
 */
using Prism.Mvvm;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.ViewModels
{
    public class BrightnessControl_4LevelViewModel : BindableBase
    {
        bool _brightnessVisible;
        bool _brightnessChangeEnable;
        LEDBrightnessLevel _brightnessLevel;
        public bool BrightnessVisible
        {
            get => _brightnessVisible;
            set => SetProperty(ref _brightnessVisible, value);
        }
        public bool BrightnessChangeEnable
        {
            get => _brightnessChangeEnable;
            set => SetProperty(ref _brightnessChangeEnable, value);
        }

        public delegate void BrightnessLevelChange(LEDBrightnessLevel level);
        public event BrightnessLevelChange OnBrightnessLevelChange;
        public LEDBrightnessLevel BrightnessLevel
        {
            get => _brightnessLevel;
            set
            {
                // The event fires before SetProperty stores the value, so handlers get the new
                // level as an argument while BrightnessLevel still returns the old one; setting
                // the same level raises nothing.
                if (_brightnessLevel != value)
                {
                    OnBrightnessLevelChange?.Invoke(value);
                }
                SetProperty(ref _brightnessLevel, value);
            }
        }

        public BrightnessControl_4LevelViewModel()
        {

        }
    }
}
