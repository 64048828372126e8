/*
 * Reports whether the My Games tutorial is on, based on the global disabled-features list.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    internal class MyGamesTutorialFeatureToggle : IIsFeatureEnabled
    {

        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;

        public Task<bool> IsEnabledTask { get; }

        public MyGamesTutorialFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler;
            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        /// <summary>
        /// Nothing here awaits an incomplete task, so the check runs synchronously inside the
        /// constructor and the task is already finished on return; any handler exception is stored
        /// in the task.
        /// </summary>
        private async Task<bool> RunInitializeIsEnabledAsync()
        {
            return await Task.FromResult(!_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.MY_GAMES_TUTORIAL_FEATURE,
                isDisabledDefault: true, isDisabledForProduction: false));
        }
    }
}
