using Prism.Events;

namespace OmenFeedback.Events
{

    //This class acts as a way to have an Eventrouter globlaly available to Unit tests and Application methods. 
    public sealed class Mediator
    {
        /// <summary>
        /// Created once when the type initializes; the private constructor prevents other
        /// instances.
        /// </summary>
        private static readonly Mediator instance = new Mediator();

        private Mediator()
        {

        }

        public static Mediator Instance
        {
            get
            {
                return instance;
            }
        }

        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Created on first call and reused afterwards, so every caller shares the same
        /// subscribers.
        /// </summary>
        public IEventAggregator GetEventAggregator()
        {
            if (_eventAggregator == null)
            {
                _eventAggregator = new EventAggregator();
            }

            return _eventAggregator;
        }
    }
}
