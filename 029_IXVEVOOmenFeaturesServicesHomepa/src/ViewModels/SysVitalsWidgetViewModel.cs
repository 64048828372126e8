/*
 * Builds a homepage widget view model with CPU, optional GPU and RAM panels, and places a tooltip
 * arrow according to how many panels are visible. The constructor always adds a CPU child and adds
 * a GPU child only when HardwareInfo.DiscreteGPUNumber is above zero. It then sets the panel
 * visibilities, counts the visible panels and derives the arrow offset from that count. Initialize
 * prepares all children and must run before the loaded and unloaded commands can switch updating
 * for the temperature and usage children; the RAM child is switched in every case.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Controls.Models.Widgets;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using IXVEVO.Omen.Features.Services.Homepage.Module.Properties;
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using IXVEVO.Omen.ReleaseNotes.Prism;
using Prism.Events;
using Resources = IXVEVO.Omen.Features.Services.Homepage.Module.Properties.Resources;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.ViewModels
{
    public class SysVitalsWidgetViewModel : BindableProperty,IWidget, IInitializableWidget
    {
        /// <summary>
        /// Offset used when all three panels show; any other count gets the two-panel offset.
        /// </summary>
        private const int THREE_PANEL_ARROW_OFFSET = 18;
        private const int TWO_PANEL_ARROW_OFFSET = -14;
        private Visibility _firstPanelVisibility;
        public int Height { get; } = 1;
        public ObservableCollection<TemperatureAndUsageViewModel> TemperatureAndUsageViewModels { get; set; } = new ObservableCollection<TemperatureAndUsageViewModel>();
        
        public int Width { get; } = 1;
        /// <summary>
        /// Set only by Initialize; it gates SetEnableUpdating for the temperature and usage
        /// children.
        /// </summary>
        private bool _isInitialized;
        private Visibility _secondPanelVisibility;
        private Visibility _thirdPanelVisibility;
        private double _tooltipArrowOffset;
        private int _visiblePanelCount;

        public SysVitalsWidgetViewModel(IEventAggregator eventAggregator, IHomeControlModel homeControlV2Model)
        {
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);

            TemperatureAndUsageViewModels.Add(new CpuWidgetViewModel(eventAggregator, homeControlV2Model));

            if (HardwareInfo.DiscreteGPUNumber > 0)
            {
                TemperatureAndUsageViewModels.Add(new GpuWidgetViewModel(eventAggregator, homeControlV2Model));
            }
            
            RamWidgetViewModel = new RamWidgetViewModel(eventAggregator, homeControlV2Model);
            FirstPanelVisibility = Visibility.Visible;
            // The collection holds two items only when the GPU child was added, so the second
            // panel follows GPU presence.
            SecondPanelVisibility= TemperatureAndUsageViewModels.Count == 2 ? Visibility.Visible : Visibility.Collapsed;
            ThirdPanelVisibility = Visibility.Visible;
            
            // The count must be set before the offset because SetTooltipArrowOffset reads
            // VisiblePanelCount. For example, with no GPU the panels are Visible, Collapsed and
            // Visible, so the count is 2 and the offset is -14.
            SetVisiblePanelCount();
            SetTooltipArrowOffset();
        }

        public Visibility FirstPanelVisibility
        {
            get => _firstPanelVisibility;
            set => SetProperty(ref _firstPanelVisibility, value);
        }

        public int Id { get; set; }

        public ICommand LoadedCommand { get; set; }

        public string Name => Resources.Text_MyPC;
        public RamWidgetViewModel RamWidgetViewModel { get; }

        public Visibility SecondPanelVisibility
        {
            get => _secondPanelVisibility;
            set => SetProperty(ref _secondPanelVisibility, value);
        }

        public Visibility ThirdPanelVisibility
        {
            get => _thirdPanelVisibility;
            set => SetProperty(ref _thirdPanelVisibility, value);
        }

        public double TooltipArrowOffset
        {
            get => _tooltipArrowOffset;
            set => SetProperty(ref _tooltipArrowOffset, value);
        }

        public ICommand UnloadedCommand { get; set; }

        public int VisiblePanelCount
        {
            get => _visiblePanelCount;
            set => SetProperty(ref _visiblePanelCount, value);
        }

        /// <summary>
        /// Initializes CPU and GPU children in collection order, then RAM, and only then marks the
        /// widget initialized.
        /// </summary>
        public void Initialize()
        {
            foreach (var viewModel in TemperatureAndUsageViewModels)
            {
                viewModel.Initialize();
            }
            RamWidgetViewModel.Initialize();
            _isInitialized = true;
        }

        private void LoadedExecute()
        {
            RamWidgetViewModel.LoadedExecute();
            // RAM handles its own load step first; updating is then enabled for all children if
            // initialized, otherwise for RAM alone.
            SetEnableUpdating(true);
        }

        private void SetTooltipArrowOffset()
        {
            TooltipArrowOffset = VisiblePanelCount == 3 ? THREE_PANEL_ARROW_OFFSET : TWO_PANEL_ARROW_OFFSET;
        }

        /// <summary>
        /// Only Visibility.Visible counts, so Hidden and Collapsed panels are both excluded; the
        /// result ranges from 0 to 3.
        /// </summary>
        private void SetVisiblePanelCount()
        {
            int visiblePanelCount = 0;

            if (FirstPanelVisibility == Visibility.Visible)
            {
                visiblePanelCount++;
            }

            if (SecondPanelVisibility == Visibility.Visible)
            {
                visiblePanelCount++;
            }

            if (ThirdPanelVisibility == Visibility.Visible)
            {
                visiblePanelCount++;
            }

            VisiblePanelCount = visiblePanelCount;
        }

        private void UnloadedExecute()
        {
            // The order is the reverse of LoadedExecute: updating stops before the RAM child runs
            // its unload step.
            SetEnableUpdating(false);
            RamWidgetViewModel.UnloadedExecute();
        }

        private void SetEnableUpdating(bool enable)
        {
            // Before Initialize has run, the temperature and usage children are left untouched.
            if (_isInitialized)
            {
                foreach (var viewModel in TemperatureAndUsageViewModels)
                { 
                    viewModel.SetEnableUpdating(enable);
                }
            }

            RamWidgetViewModel.SetEnableUpdating(enable);
        }
    }
}
