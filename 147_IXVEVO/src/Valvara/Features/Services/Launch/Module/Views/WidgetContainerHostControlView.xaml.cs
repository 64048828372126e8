using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Defines the <see cref="WidgetContainerHostControlView" />.
    /// </summary>
    public partial class WidgetContainerHostControlView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetContainerHostControlView"/> class.
        /// </summary>
        public WidgetContainerHostControlView()
        {
            // The grid fields exist only after InitializeComponent, so subscribing must come after
            // it.
            InitializeComponent();
            // Subscribe to the SizeChanged event
            this.ContainerHost_Grid.SizeChanged += Main_grid_SizeChanged;
        }

        /// <summary>
        /// Main_grid_SizeChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">SizeChangedEventArgs</param>
        private void Main_grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizes are ignored while the DataContext is any other type, so no columns are
            // recalculated then.
            if (this.DataContext is WidgetContainerHostControlViewModel widgetContainerHostControlViewModel)
            {
                // Height-only changes are skipped because the column count depends on width alone.
                if (e.WidthChanged)
                {
                    // Handle the SizeChanged event here
                    int newColumnCount = (int)this.ContainerHost_Grid.ActualWidth / widgetContainerHostControlViewModel.GridColumnWidth;
                    Debug.WriteLine($"Grid width:{this.ContainerHost_Grid.ActualWidth} Column width: {widgetContainerHostControlViewModel.GridColumnWidth} Column count: {newColumnCount}");
                    // The width is truncated before integer division, so 1000.7 wide with 300-wide
                    // columns gives 3. Widths under one column give 0.
                    widgetContainerHostControlViewModel.ColumnCount = newColumnCount;
                    // Runs after ColumnCount is set so positions use the new count.
                    widgetContainerHostControlViewModel.CalculateWidgetPosition();
                }               
            }
        }
    }
}
