using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Modularity;
using IXVEVO.Omen.Core.Common.Privacy;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Views;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module
{
    /// <summary>
    ///     A Module class for the Privacy Onboarding feature in OMEN.
    /// </summary>
    /// <remarks>
    ///     <see cref="PrivacyModule" /> module uses the following services:
    ///     <list type="bullet">
    ///         <item><description><see cref="IPrivacyConfiguration" />.</description></item>
    ///         <item><description><see cref="IRegionManager" />.</description></item>
    ///     </list>
    /// </remarks>
    /// <seealso cref="OmenModuleBase{PrivacyModule}" />
    public sealed class PrivacyModule : OmenModuleBase<PrivacyModule>
    {
        private readonly IPrivacyConfiguration _privacyConfiguration;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PrivacyModule"/> class.
        /// </summary>
        /// <param name="privacyConfiguration">The <see cref="IPrivacyConfiguration" /> instance to be used by Privacy.</param>
        /// <remarks>
        ///     The privacy configuration instance is Resolved by Prism and passed to this Module's constructor.
        /// </remarks>
        public PrivacyModule(IPrivacyConfiguration privacyConfiguration)
        {
            _privacyConfiguration = privacyConfiguration;
        }

        /// <summary>
        ///     Initializes the Privacy Module.
        /// </summary>
        /// <param name="containerProvider">The IContainerProvider instance to be used by Privacy.</param>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The onboarding page's and the dialog's view models take these; ShowPrivacyDialog opens "PrivacyDialog".
            containerRegistry.Register<Internal.IPrivacyEventWatcher, Internal.PrivacyEventWatcher>();
            containerRegistry.Register<Internal.IPrivacyAnalyticsHandler, Internal.PrivacyAnalyticsHandler>();
            containerRegistry.RegisterDialog<PrivacyDialog, ViewModels.PrivacyDialogViewModel>();
        }

        protected override void InitializeModule(IContainerProvider containerProvider)
        {
            // Registers the full-screen onboarding view only while consent is incomplete; once
            // complete, startup shows no privacy step.
            if (!_privacyConfiguration.IsComplete)
            {
                var regionManager = containerProvider.Resolve<IRegionManager>();
                // Uses view discovery, so the view is created when the entire region is shown
                // rather than at this point.
                regionManager.RegisterViewWithRegion(CommonRegionConsts.EntireRegion, typeof(PrivacyOnboardingView));
            }
        }      
    }
}
