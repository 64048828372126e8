/*
 * Wraps a Prism module so its two phases are timed. The constructor resolves TModule from the
 * container, and RegisterTypes and OnInitialized each delegate to it and log the elapsed time
 * under the inner type's name. A failed resolve is logged and rethrown.
 */
using System;
using System.Diagnostics;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Ioc;
using Prism.Modularity;

namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
    internal sealed class TimedModule<TModule> : IModule
        where TModule : class, IModule
    {
        private readonly IModule _moduleInstance;
        private readonly string _typeName = typeof(TModule).Name;
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public TimedModule(IContainerExtension containerExtension)
        {
            try
            {
                _moduleInstance = containerExtension.Resolve<TModule>();
            }
            catch (Exception ex)
            {
                this.LogException(ex, "Unable to resolve " + _typeName);
                // Rethrowing keeps the original exception, so loading fails rather than continuing
                // with no module.
                throw;
            }
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Restart zeroes the shared stopwatch, so each log shows one phase only.
            _stopwatch.Restart();
            _moduleInstance.RegisterTypes(containerRegistry);
            _stopwatch.Stop();
            _typeName.LogInfo("Finished in " + _stopwatch.Elapsed.ToString());
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _stopwatch.Restart();
            _moduleInstance.OnInitialized(containerProvider);
            _stopwatch.Stop();
            _typeName.LogInfo("Finished in " + _stopwatch.Elapsed.ToString());
        }
    }
}
