/*
 * Decides whether diagnostics are available by negating the globally-disabled handler's answer for
 * DIAGNOSTICS_FEATURE on a thread-pool task started in the constructor.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
	public class DiagnosticsFeatureToggle : IIsFeatureEnabled
	{
		private readonly IIsGloballyDisabledFeatureHandler _isGloballyDisabledFeatureHandler;
		private readonly IConfigAccess _configAccess;
		public Task<bool> IsEnabledTask { get; }
		public DiagnosticsFeatureToggle(IIsGloballyDisabledFeatureHandler isGloballyDisabledFeatureHandler, IConfigAccess configAccess)
		{
            // configAccess is validated before the handler, so it is the one named when both are
            // null.
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _isGloballyDisabledFeatureHandler = isGloballyDisabledFeatureHandler
				?? throw new ArgumentNullException(nameof(isGloballyDisabledFeatureHandler));
			IsEnabledTask = RunInitializeIsEnabledAsync();
		}

		private Task<bool> RunInitializeIsEnabledAsync()
		{
			return Task.Run(() =>
			{
				return !_isGloballyDisabledFeatureHandler.GetIsGloballyDisabledFeatureOrDefault(Constants.DIAGNOSTICS_FEATURE, isDisabledDefault, isDisabledForProduction);
			});
		}
		private bool isDisabledDefault = false;
		/// <summary>
		/// The production default is true and the plain default is false, and both go to the
		/// handler with the key.
		/// </summary>
		private bool isDisabledForProduction = true;
	}
}
