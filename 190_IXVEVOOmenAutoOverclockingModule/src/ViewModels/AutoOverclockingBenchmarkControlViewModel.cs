/*
 * Drives the CPU benchmark panel. The constructor builds a menu entry whose run button is bound to
 * a command. That command starts the benchmark through the model, navigates the whole-window
 * region to the progress view, and then starts the model's background worker. The model and region
 * manager arrive through the constructor and serve both paths. The control's first Loaded event
 * loads a stored result from the registry, and later Loaded events are ignored.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingBenchmarkControlViewModel : BindableBase
    {
        #region Fields
        private IAutoOverclockingControlModel _model;
        private IRegionManager _regionManager;

        private BenchmarkMenuItem _benchmarkMenuItem;
        private DelegateCommand<string> _runBenchmarkButtonCommand;
        private bool _hasLoaded;

        private DelegateCommand<RoutedEventArgs> _benchmarkControlLoaded;
        #endregion

        #region Constructor
        public AutoOverclockingBenchmarkControlViewModel(IAutoOverclockingControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            // GetBtnRunbenchmark reads RunBenchmarkButtonCommand, which creates and caches the
            // command here, so the button and the public property share one instance.
            BenchmarkMenuItem = GetBenchmarkMenuItem();
        }
        #endregion

        #region Properties
        public BenchmarkMenuItem BenchmarkMenuItem
        {
            get { return _benchmarkMenuItem; }
            set { SetProperty(ref _benchmarkMenuItem, value); }
        }

        public BenchmarkMenuItem GetBenchmarkMenuItem()
        {
            return new BenchmarkMenuItem()
            {
                MenuName = Resources.Text_Benchmark_your_CPU,
                MenuButton = GetBtnRunbenchmark()
            };
        }
        public DelegateCommand<string> RunBenchmarkButtonCommand => _runBenchmarkButtonCommand ?? (_runBenchmarkButtonCommand = new DelegateCommand<string>(OnRunBenchmark));
        /// <summary>
        /// The style is looked up by key in the application resources; if the key is absent or
        /// holds something other than a Style, the as-cast leaves MenuStyle null.
        /// </summary>
        public IMenuItem GetBtnRunbenchmark()
        {
            return new MenuItem()
            {
                MenuName = Resources.Text_Run_benchmark,
                MenuStyle = Application.Current.Resources["AutoOcTutorialButtonStyle"] as Style,
                MenuCommand = RunBenchmarkButtonCommand,
                MenuVisibility = true,
                MenuEnabled = true,
            };
        }
        #endregion

        #region Private Methods

        private void OnRunBenchmark(string obj)
        {
            // begin intel benchmark
            _model.HPA_RunBenchmark();

            // progress
            NavigationParameters _navigationParameters = new NavigationParameters();
            // The progress view receives this same region manager under the RegionManager
            // navigation parameter.
            _navigationParameters.Add("RegionManager", _regionManager);
            // navigate
            _regionManager.RequestNavigate("EntireRegion", "AutoOverclockingBenchmarkProgress", _navigationParameters);

            _model.StartBenchmarkBackgroundWorker();
        }
        #endregion

        #region Benchmark Control Loaded

        public DelegateCommand<RoutedEventArgs> BenchmarkControlLoaded => _benchmarkControlLoaded ?? (_benchmarkControlLoaded = new DelegateCommand<RoutedEventArgs>(OnBenchmarkControlLoaded));

        private void OnBenchmarkControlLoaded(RoutedEventArgs obj)
        {
            // WPF can raise Loaded again when the control re-enters the visual tree; the flag
            // limits the registry read to one per view model instance.
            if (_hasLoaded)
            {
                return;
            }
            _hasLoaded = true;

            _model.ReadBenchmarkResultFromRegistry();
        }
        #endregion
    }
}
