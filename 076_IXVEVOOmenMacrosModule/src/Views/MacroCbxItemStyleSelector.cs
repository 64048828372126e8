/*
 * Gives the first item of a ComboBox the application's cbxCreateNewStyle and every other item an
 * empty Style. The item's position is found from its container through the owning ComboBox's
 * generator, so this selector only works for items shown in a ComboBox.
 */
using IXVEVO.Omen.MacrosModule.Models;
using IXVEVO.Omen.MacrosModule.Properties;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public class MacroCbxItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item,
                                        System.Windows.DependencyObject container)
        {
            Style style = new Style();
            int iIndex = (ItemsControl.ItemsControlFromItemContainer(container) as ComboBox).ItemContainerGenerator.IndexFromContainer(container);
            if (iIndex == 0)
            {
                style = System.Windows.Application.Current.Resources["cbxCreateNewStyle"] as Style;
            }
            return style;
        }
    }
}
