/*
 * Contract for a common dialog view model: its content and its collection of buttons, both as menu
 * items.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public interface ICommonDialog
    {
        ObservableCollection<IMenuItem> ButtonCollection { get; set; }
        IMenuItem DialogContent { get; set; }
    }
}
