/*
 * Code-behind for a colour picker that, once loaded, can swap the item style of its effect combo
 * box. The swap happens only when its data context is the memory lighting view model and the
 * device reports ADATA lighting support.
 */
using IXVEVO.Omen.ArticunoLightingModule.ViewModels;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for AnimationColorPicker.xaml
    /// </summary>
    public partial class AnimationColorPicker : UserControl
    {
        public AnimationColorPicker()
        {
            InitializeComponent();
            Loaded += AnimationColorPicker_Loaded;
        }

        private void AnimationColorPicker_Loaded(object sender, RoutedEventArgs e)
        {
            // The check runs in Loaded rather than the constructor because the DataContext is
            // normally only inherited by then; it repeats each time the control is loaded.
            if (DataContext is MemoryLightingControlViewModel
                && DeviceModel.IsAdataLightingSupport)
            {
                effectComboBox.ItemContainerStyle = (Style)Application.Current.Resources["ComboBoxItemWithVisibilityStyle2"];
            }
        }
    }
}
