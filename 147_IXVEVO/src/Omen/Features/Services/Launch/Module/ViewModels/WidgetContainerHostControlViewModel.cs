/*
 * Lays out the registered widgets in a grid in two phases. LoadSkeletonWidgets first fills the
 * collection with one 1-by-1 placeholder view per registration, which gives the grid a size.
 * PopulateWidgets then swaps each placeholder's view model and content for the real widget from
 * the factory, matching registrations to views by index. Population runs once both the skeletons
 * are loaded and the main window has rendered, whichever happens second, and it runs through the
 * dispatcher. Both phases end in CalculateWidgetPosition, which places each view first-fit and
 * then trims empty rows.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;
using Castle.Core.Internal;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Factories.Widgets;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Launch.Module.Views;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;

public class WidgetContainerHostControlViewModel : BindableBase, IWidgetContainerHost
{
    /// <summary>
    /// Placeholder widget that always reports 1 by 1, so each skeleton adds exactly one row to
    /// MaxRows.
    /// </summary>
    private sealed class SkeletonWidget : IWidget
    {
        public SkeletonWidget(string name)
        {
            Name = name;
        }
        public int Height => 1;
        public int Id { get; set; }
        public string Name { get; }
        public int Width => 1;
    }

    /// <summary>
    /// Both flags are static, so every instance of this view model shares them.
    /// </summary>
    private static bool _loaded;
    private static bool _mainWindowContentRendered;
    private int _columnCount;
    private int _rowCount;
    /// <summary>
    /// This flag gates both commands; PopulateWidgets sets it to false once it has views to fill.
    /// </summary>
    private bool CanPopulateWidgets { get; set; }
    /// <summary>
    /// Running sum of every view's Y. A grid this tall could hold all views even if each one took
    /// its own rows.
    /// </summary>
    private int MaxRows { get; set; }
    private IWidgetFactory WidgetFactory { get; }
    private IWidgetRegistry WidgetRegistry { get; }
    public WidgetContainerHostControlViewModel(IWidgetFactory widgetFactory, IWidgetRegistry widgetRegistry)
    {
        WidgetFactory = widgetFactory;
        WidgetRegistry = widgetRegistry;
        CanPopulateWidgets = true;
        PopulateWidgetsCommand = new DelegateCommand(PopulateWidgets, () => { return CanPopulateWidgets; });
        LoadSkeletonWidgetsCommand = new DelegateCommand(LoadSkeletonWidgets, () => { return CanPopulateWidgets; });
        WidgetContainerControlViews = new ObservableCollection<WidgetContainerControlView>();
        // Subscribes to the static render event; PopulateWidgets removes this handler once it has
        // filled the views.
        MainWindowContentRenderedEventHandler.EventHandler += OnMainWindowContentRendered;
    }

    public System.Windows.Input.ICommand AddWidgetCommand => throw new System.NotSupportedException();

    public int ColumnCount
    {
        get { return _columnCount; }
        set { SetProperty(ref _columnCount, value); }
    }

    public int GridColumnWidth => 417;
    public int GridRowHeight => 215;

    public System.Windows.Input.ICommand LoadSkeletonWidgetsCommand { get; }

    public System.Windows.Input.ICommand PopulateWidgetsCommand { get; }

    public System.Windows.Input.ICommand RemoveWidgetCommand => throw new System.NotSupportedException();

    public int RowCount
    {
        get { return _rowCount; }
        set { SetProperty(ref _rowCount, value); }
    }

    public ObservableCollection<WidgetContainerControlView> WidgetContainerControlViews { get; }
    /// <summary>
    /// Places views in collection order using first-fit. For each view it scans rows top to bottom
    /// and columns left to right, and takes the first cell where CheckAvailableSpace accepts the
    /// view's X-by-Y block, marking that block in a fresh occupancy grid. A view that fits nowhere
    /// keeps its previous indices. RowCount starts at MaxRows and RemoveUnusedRowCount then lowers
    /// it. With ColumnCount at 0, nothing is placed.
    /// </summary>
    internal void CalculateWidgetPosition()
    {
        var grid = new int[MaxRows, ColumnCount];
        RowCount = MaxRows;
        foreach (WidgetContainerControlView cvm in WidgetContainerControlViews)
        {
            bool exitloop = false;
            // The cast requires every view's DataContext to be a WidgetContainerControlViewModel,
            // which both load paths set.
            WidgetContainerControlViewModel vw = (WidgetContainerControlViewModel)cvm.DataContext;
            for (int startingRowPosition = 0; startingRowPosition < RowCount; startingRowPosition++)
            {
                for (int startingColumnPosition = 0; startingColumnPosition < ColumnCount; startingColumnPosition++)
                {
                    if (CheckAvailableSpace(ref grid, startingRowPosition, startingColumnPosition, vw.X, vw.Y))
                    {
                        vw.RowIndex = startingRowPosition;
                        vw.ColumnIndex = startingColumnPosition;
                        vw.ColumnSpan = vw.X;
                        vw.RowSpan = vw.Y;
                        // The flag also ends the outer row loop once the view is placed.
                        exitloop = true;
                        break;
                    }
                }
                if (exitloop)
                {
                    break;
                }
            }
        }
        RemoveUnusedRowCount(grid);
    }

    /// <summary>
    /// Walks x cells to the right along the starting row and y cells down the starting column,
    /// rejecting the spot if it leaves the grid or meets a 1. If both walks pass, it marks the
    /// whole block. Example: with 3 columns, x = 2 at column index 2 fails because column index 3
    /// is past the edge; at index 1 it checks columns 1 and 2 and marks them.
    /// </summary>
    private bool CheckAvailableSpace(ref int[,] grid, int startingRowPosition, int startingColumnPosition, int x, int y)
    {
        int newColumnCount = startingColumnPosition;
        int newRowCount = startingRowPosition;
        for (int c = 1; c <= x; c++)
        {
            if (newColumnCount < ColumnCount && grid[startingRowPosition, newColumnCount] == 0)
            {
                newColumnCount++;
            }
            else
            {
                return false;
            }
        }

        for (int r = 1; r <= y; r++)
        {
            if (newRowCount < RowCount && grid[newRowCount, startingColumnPosition] == 0)
            {
                newRowCount++;
            }
            else
            {
                return false;
            }
        }
        // Marking happens only after both walks pass, so a rejected spot leaves the grid
        // unchanged.
        for (int row = startingRowPosition; row < newRowCount; row++)
        {
            for (int column = startingColumnPosition; column < newColumnCount; column++)
            {
                grid[row, column] = 1;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the collection and adds one skeleton view per registration, with MaxRows growing by 1
    /// for each, then computes the layout.
    /// </summary>
    private void LoadSkeletonWidgets()
    {
        OMENEventSource.Log.LogInfo("Entry: LoadSkeletonWidgets", "LoadSkeletonWidgets");
        // The collection is filled after this flag is set, which is why the render handler also
        // checks that the collection is non-empty.
        _loaded = true;

        WidgetContainerControlViews.Clear();
        // load skeleton view to get row count
        for (int i = 0; i < WidgetRegistry.RegistrationCount; i++)
        {
            var viewModel = new WidgetContainerControlViewModel(new SkeletonWidget(string.Empty));
            var view = new WidgetContainerControlView { DataContext = viewModel };
            WidgetContainerControlViews.Add(view);
            MaxRows += viewModel.Y;
        }

        CalculateWidgetPosition();

        // if content rendered, create actual widgets in view
        if (_mainWindowContentRendered)
        {
            // Dispatcher.Invoke runs the work on the UI thread and blocks until it finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                PopulateWidgets();
            });
        }
    }

    /// <summary>
    /// Records rendering in the shared static flag; this covers the case where rendering finishes
    /// after the skeletons are loaded.
    /// </summary>
    private void OnMainWindowContentRendered(object? sender, EventArgs e)
    {
        _mainWindowContentRendered = true;
        // after MainWindow content rendered, populate widgets if we already finished loading skeleton views
        if (_loaded && !WidgetContainerControlViews.IsNullOrEmpty())
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                PopulateWidgets();
            });
        }
    }

    /// <summary>
    /// Builds the factory, then for each registration index i creates that widget and puts it into
    /// view i. A view must therefore exist at every index of WidgetRegistrations.
    /// </summary>
    private void PopulateWidgets()
    {
        OMENEventSource.Log.LogInfo("Entry: PopulateWidgets", "PopulateWidgets");
        WidgetFactory.BuildFactory();
        if (!WidgetContainerControlViews.IsNullOrEmpty())
        {
            // Unsubscribing here stops a later render event from populating a second time.
            MainWindowContentRenderedEventHandler.EventHandler -= OnMainWindowContentRendered;
            CanPopulateWidgets = false;
            for (int i = 0; i < WidgetRegistry.WidgetRegistrations.Count; i++)
            {
                (FrameworkElement content, IWidget widget) = WidgetFactory.CreateWidget(WidgetRegistry.WidgetRegistrations[i].Key);
                var viewModel = new WidgetContainerControlViewModel(widget);
                // MaxRows is adjusted by the height difference: replacing a skeleton with Y = 1 by
                // a widget with Y = 2 adds 1.
                MaxRows += viewModel.Y - ((WidgetContainerControlViewModel)WidgetContainerControlViews[i].DataContext).Y;
                WidgetContainerControlViews[i].DataContext = viewModel;
                WidgetContainerControlViews[i].WidgetContentControl.Content = content;
                // Initialize runs only after the widget's content is attached to its view.
                if (widget is IInitializableWidget iwidget)
                {
                    iwidget.Initialize();
                }
            }
        }
        // This also runs when the collection is empty; in that case MaxRows is unchanged.
        CalculateWidgetPosition();
    }

    /// <summary>
    /// Walks the rows from the bottom and lowers RowCount once for every row with no occupied cell,
    /// wherever that row is. The check is inside the column loop, but hollowCount reaches
    /// ColumnCount only after the last column of an all-empty row. Example: with 4 rows where rows
    /// 1 and 3 are empty, RowCount goes from 4 to 2.
    /// </summary>
    private void RemoveUnusedRowCount(int[,] grid)
    {
        for (int i = grid.GetLength(0) - 1; i >= 0; i--)
        {
            int hollowCount = 0;
            for (int j = grid.GetLength(1) - 1; j >= 0; j--)
            {
                if (grid[i, j] == 0)
                {
                    hollowCount++;

                }
                if (hollowCount == ColumnCount)
                {
                    RowCount--;
                }
            }
        }
    }
}
