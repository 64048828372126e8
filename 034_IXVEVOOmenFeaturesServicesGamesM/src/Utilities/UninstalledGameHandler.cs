/*
 * Marks platform data as stale whenever a platform is linked, unlinked, resynced or auto-linked
 * after login. Subscriptions are made in the constructor, so the flag tracks events from the
 * moment the handler is built.
 */
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    /// <summary>
    /// This service class is constructed as soon as linked/unlinked occurs to automatically subscribe to events.
    /// </summary>
    public sealed class UninstalledGameHandler : IUninstalledGameHandler
    {
        /// <summary>
        /// Only ever set to true here; consumers must clear it through the setter after reloading
        /// platform data.
        /// </summary>
        public bool IsPlatformDataDirty { get; set; }
        private IEventAggregator EventAggregator { get; }

        public UninstalledGameHandler(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;

            EventAggregator.Subscribe<LinkedGamePlatformEvent, string>(OnGamePlatformEvent);
            EventAggregator.Subscribe<UnlinkedGamePlatformEvent, string>(OnGamePlatformEvent);
            EventAggregator.Subscribe<ResyncedGamePlatformEvent, string>(OnGamePlatformEvent);
            EventAggregator.Subscribe<AutoLinkedGamePlatformAfterLoginEvent, string>(OnGamePlatformEvent);
        }

        private void OnGamePlatformEvent(string platformName)
        {
            IsPlatformDataDirty = true;
        }
    }
}
