/*
 * Collects registered property pages in registration order and holds one event aggregator for
 * settings components to fetch.
 */
using Prism.Events;

namespace IXVEVO.Omen.SharedSettings.Registration
{
    using System.Collections.Generic;

    public class SettingsRegistry : ISettingsRegistry, ISettingsContainer
    {
        /// <summary>
        /// A read-only wrapper over the live list, so later registrations show up in it.
        /// </summary>
        public IReadOnlyList<PropertyPage> RegisteredPropertyPages => PropertyPages.AsReadOnly();

        private List<PropertyPage> PropertyPages { get; } = new List<PropertyPage>();

        private IEventAggregator EventAggregator { get; set; }

        public void RegisterPropertyPage<TView>(TView view) where TView : IPropertyPage
        {
            // Copies only Name and Content into a new PropertyPage, so duplicates are kept and
            // IsActive starts false.
            var page = new PropertyPage(view.Name, view.Content);
            PropertyPages.Add(page);
        }

        public IEventAggregator GetEventAggregator()
        {
            // Null until RegisterEventAggregator is called; each call replaces the previous
            // aggregator.
            return EventAggregator;
        }

        public void RegisterEventAggregator(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
        }
    }
}
