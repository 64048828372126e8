/*
 * Reports whether the social platform feature is on. The release-version comparison in the
 * constructor picks which branch of IsGloballyDisabled the background task takes.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    public class SocialPlatformFeatureToggle : IIsFeatureEnabled
    {
        private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
        
        public SocialPlatformFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler)
        {
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler ?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
            // At or above ReleaseInf the handler result is used; below it, the false argument
            // sends the check down the branch that returns false.
            if (FeatureToggle.TestReleaseVersion >= ReleaseVersion.ReleaseInf)
            {
                IsEnabledTask = RunInitializeIsEnabledAsync();
            }
            else
            {
                IsEnabledTask = RunInitializeIsEnabledAsync(false);
            }
        }

        public Task<bool> IsEnabledTask { get; }

        private Task<bool> RunInitializeIsEnabledAsync(bool isDisabled = true)
        {
            return Task.Run( () =>
            {

                // Despite the helper's name, its return value is the enabled flag.
                var isEnabled = IsGloballyDisabled(isDisabled);

                return isEnabled;
            });
        }
        private bool IsGloballyDisabled(bool isGloballyDisabled)
        {

            if (isGloballyDisabled)
            {
                // isDisabledForProduction is true, so the handler in
                // IsGloballyDisabledFeatureHandler returns true at once and this returns false.
                return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.SOCIALPLATFORM, isDisabledDefault: true, isDisabledForProduction: true);
         
            }
            else
            {
                // The handler is still called here, but its result is discarded and control falls
                // through to return false.
                _isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.SOCIALPLATFORM, isDisabledDefault: true, isDisabledForProduction: true);
            }

            return false;
        }
    }
}
