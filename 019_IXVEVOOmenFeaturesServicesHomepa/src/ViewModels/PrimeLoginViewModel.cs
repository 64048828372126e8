/*
 * Provides a login-status command for a Prime login view. Running the command with any string only
 * writes an informational log entry, and the argument is not used. The constructor creates the
 * command and gets the network status event from the shared mediator aggregator; the region
 * manager argument is not kept.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.ViewModels
{
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Common.Events;

    public class PrimeLoginViewModel : BindableBase
    {
        public static string HIDE_BACK_BUTTON_NAVIGATION_KEY = "HIDE_BACK_BUTTON_NAVIGATION_KEY";
        public static string FOR_SSO_KEY = "FOR_SSO_KEY";
        public DelegateCommand<string> LoginStatus { get; set; }
        protected bool _showBackVisibility = true;
        private readonly NetworkStatusChangedEvent _statusChangedEvent;

        public PrimeLoginViewModel(IRegionManager regionManager)
        {
            LoginStatus = new DelegateCommand<string>(LoginStatusExecute);
            _statusChangedEvent = Mediator.EventAggregator.GetEvent<NetworkStatusChangedEvent>();
        }

        /// <summary>
        /// The command's only action is this log line, so the argument passed from the view has no
        /// effect.
        /// </summary>
        public void LoginStatusExecute(string arg)
        {
            OMENEventSource.Log.Info("PrimeLoginViewModel: LoginStatusExecute");
        }
    }
}
