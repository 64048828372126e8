/*
 * Reports the welcome feature as enabled unless the global-disable handler marks WELCOME_FEATURE
 * disabled. The lookup runs once on a thread-pool task started by the constructor.
 */
using System;
using System.Threading.Tasks;

using static IXVEVO.Omen.Core.Utilities.Constants;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public sealed class WelcomeFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _handler;

        public WelcomeFeatureToggle(IIsGloballyDisabledFeatureHandler handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));

            IsEnabledTask = RunInitializeEnableAsync();
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeEnableAsync()
        {
            return Task.Run(() => {
                // Falls back on the handler's default, since no isDisabledDefault is given.
                return !_handler.GetIsGloballyDisabledFeatureOrDefault(WELCOME_FEATURE);
            });
        }
    }
}
