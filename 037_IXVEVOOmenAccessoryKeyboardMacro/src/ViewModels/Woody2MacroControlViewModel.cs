/*
 * Drives the Woody2 macro page the same way the Winston page is driven, on a
 * Woody2MacroControlModel and with a [Woody2Macro] log tag. The page creates one
 * OMENKeyControlViewModel over the shared model on first navigation. It loads that child's saved
 * option during module init, sends the OMEN key option to the device on apply only when the cached
 * choice differs from the applied one, and resets the OMEN key before delegating to the base
 * reset.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Regions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.ViewModels
{
    public class Woody2MacroControlViewModel : BaseMainViewModel
    {
        private OMENKeyControlViewModel _omenKeyControlDataContext;
        public OMENKeyControlViewModel OmenKeyControlDataContext
        {
            get { return _omenKeyControlDataContext; }
            set { SetProperty(ref _omenKeyControlDataContext, value); }
        }

        public Woody2MacroControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
            : base(analyticsService)
        {
            _regionManager = regionManager;

            _model = new Models.Woody2MacroControlModel();
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The flag is stored on the model, so the child view model is built once and survives
            // repeated navigations.
            if (!_model.IsInitialized)
            {
                Initialize();
                _model.IsInitialized = true;
            }
            this.LogInfo("[Woody2Macro] OnNavigatedTo: Entering module...");
            base.OnNavigatedTo(navigationContext);
        }

        public override void Initialize()
        {
            OmenKeyControlDataContext = new OMENKeyControlViewModel(_model);

            base.Initialize();
        }

        public override async Task ModuleOnNavigatedInit()
        {
            // This is skipped if Initialize has not yet created the child.
            if (OmenKeyControlDataContext != null)
            {
                OmenKeyControlDataContext.InitialOmenKeySettings();
            }
            await base.ModuleOnNavigatedInit().ConfigureAwait(false);
        }

        public override async Task DoApplyAction(bool storeFlash)
        {
            // A cached option equal to the applied one skips the device write entirely. Otherwise
            // the applied option is overwritten first and the device apply is then awaited.
            if (_model.AppliedOmenKeyOption != _model.CachedOmenKeyOption)
            {
                _model.AppliedOmenKeyOption = _model.CachedOmenKeyOption;
                await _model.DoOmenKeyApply(storeFlash);
            }

            await base.DoApplyAction(storeFlash);
        }

        public override async Task DoResetToDefaultAction(bool storeFlash)
        {
            // The OMEN key reset comes before the base page's own reset.
            _model.DoResetOmenKeyToDefault(storeFlash);
            await base.DoResetToDefaultAction(storeFlash);
        }
    }
}
