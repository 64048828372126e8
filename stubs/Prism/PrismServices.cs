// Stand-in for Prism 7.2 (Prism.Wpf): the framework's own lookups through CommonServiceLocator.
using System;
using CommonServiceLocator;

namespace Prism
{
    internal static class PrismServices
    {
        public static T TryResolve<T>() where T : class
        {
            if (!ServiceLocator.IsLocationProviderSet) return null;
            try
            {
                return ServiceLocator.Current.GetInstance<T>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
