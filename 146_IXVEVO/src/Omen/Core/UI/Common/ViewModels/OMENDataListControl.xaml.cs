/*
 * Contract for a list of data rows with top and bottom button collections. It exposes the selected
 * index and item, and a command for WPF selection changes. Because WPF preview events tunnel, the
 * other two commands see a left mouse-button press and text input before the list's own handlers
 * do.
 */
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface IOMENDataListControlViewModel
    {
        int OMENSelectedIndex { get; set; }

        IXVEVO.Omen.Core.UI.Common.Models.IOMENDataControlModel OMENSelectedItem { get; set; }

        System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.IMenuItem> DataListTopButtonCollection { get; set; }

        System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.IMenuItem> DataListBottomButtonCollection { get; set; }

        System.Collections.ObjectModel.ObservableCollection<IXVEVO.Omen.Core.UI.Common.Models.IOMENDataControlModel> OMENDataCollection { get; set; }

        DelegateCommand<SelectionChangedEventArgs> OnListItemSelectionChangedEvent { get; set; }

        DelegateCommand<System.Windows.Input.MouseButtonEventArgs> OnPreviewMouseLeftButtonDownEvent { get; set; }

        DelegateCommand<System.Windows.Input.TextCompositionEventArgs> OnPreViewTextInputEvent { get; set; }
    }

}
