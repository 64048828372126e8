/*
 * Builds the effect selection combo box for this animation view, offering only the Random and
 * Screen Glow effects. Each item's MenuData is the enum name as a string, so a selection reaches
 * ComboBoxSelectedChangeCommand as text. Styles come from the module's resource dictionary and the
 * application's resources, and the width is set only after the full item list exists.
 */
using IXVEVO.Omen.AccessoryMonitorLightingModule.Models;
using IXVEVO.Omen.AccessoryMonitorLightingModule.Properties;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels.Kimura
{
    public class KimuraAnimationLightingControlViewModel : AnimationLightingControlViewModel
    {
        protected override IMenuItem GetEffectComboBox()
        {
            var effect = new ComboBoxMenuItem()
            {
                MenuStyle = AccessoryMonitorLightingHelper.ResourceDictionary["TurbulenceComboBoxStyle"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem()
                    {
                        MenuName = Resources.Text_RandomColor,
                        MenuData = AnimationEffect.Random.ToString(),
                    },
                    new MenuItem()
                    {
                        MenuName = Resources.Text_ScreenGlow,
                        MenuData = AnimationEffect.ScreenGlow.ToString(),
                    },
                },
            };

            // This runs on the finished item list, before the width is read on the next line.
            CountingMaxLengthOfCombo(effect, 19);

            // _comboboxActualWidth is read only after CountingMaxLengthOfCombo has run, so keep
            // that order.
            effect.MenuWidth = _comboboxActualWidth;

            return effect;
        }
    }
}
