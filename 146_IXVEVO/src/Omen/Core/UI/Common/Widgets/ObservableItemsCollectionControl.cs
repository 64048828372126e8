using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Widgets
{
    /// <summary>
    /// Items host used inside the drop-down templates of accessory combo boxes (042 AllStars share
    /// controls): it shows the combo box's ItemsSource with its ItemTemplate/ItemTemplateSelector and
    /// follows changes of an observable collection as any ItemsControl does.
    /// </summary>
    public class ObservableItemsCollectionControl : ItemsControl
    {
    }
}
