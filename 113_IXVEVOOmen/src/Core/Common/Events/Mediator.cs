using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Event aggregator which gets instantiated use cascading store.
    /// </summary>
    /// <remarks>
    /// Using a custom IEventAggregator implementation to resolve event instances gets around
    /// two caching layers in Prism's EventAggregator:
    /// - The cache of Event instances by type.
    /// - Strong references to Subscribers which were not disposed.
    /// </remarks>
    public static class Mediator
    {
        private static IEventAggregator _eventAggregator;
        private static readonly object _eventAggregatorLock = new object();

        public static IEventAggregator EventAggregator
        {
            get
            {
                // Double-checked lock: the outer test avoids locking once the aggregator exists,
                // and the inner test stops two racing first callers from each creating one.
                if (_eventAggregator == null)
                {
                    lock (_eventAggregatorLock)
                    {
                        if (_eventAggregator == null)
                        {
                            _eventAggregator = new OmenEventAggregator();
                        }
                    }
                }
                return _eventAggregator;
            }
        }
    }
}
