using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Controls.Models.Widgets
{
    /// <summary>
    /// Hosts the widget grid: its size in cells and the commands that fill it.
    /// </summary>
    public interface IWidgetContainerHost
    {
        ICommand AddWidgetCommand { get; }

        int ColumnCount { get; set; }

        int GridColumnWidth { get; }

        int GridRowHeight { get; }

        ICommand LoadSkeletonWidgetsCommand { get; }

        ICommand PopulateWidgetsCommand { get; }

        ICommand RemoveWidgetCommand { get; }

        int RowCount { get; set; }
    }
}
