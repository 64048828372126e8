/*
 * Forwards loaded module names to the analytics service held by AnalyticsLocator.
 */
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.Core.Common.Analytics
{
	public sealed  class AnalyticsProvider : IAnalyticsProvider
	{
		public void AddLoadedModule(string moduleName)
		{
			AnalyticsLocator.AnalyticsService.AddToLoadedModules(moduleName);
		}
	}
}
