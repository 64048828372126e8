namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using IXVEVO.Omen.SharedSettings.Events;
    using IXVEVO.Omen.SharedSettings.Models;
    using IXVEVO.Omen.SharedSettings.Prism;
    using IXVEVO.Omen.SharedSettings.Registration;
    using global::Prism.Events;

    /// <summary>
    /// Default instance of a <see cref="DialogControlViewModel"/> for binding.
    /// </summary>
    public class DialogControlViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private UserControl _currentPropertyPage;
        private int _defaultIndex;

        /// <summary>
        /// Gets or sets the list of property page tabs.
        /// </summary>
        public List<PropertyPageTab> TabList { get; set; }

        /// <summary>
        /// Gets the property pages
        /// </summary>
        public IList<IPropertyPage> PropertyPages { get; set; } = new List<IPropertyPage>();

        /// <summary>
        /// Gets the Current Property Page
        /// </summary>
        public UserControl CurrentPropertyPage
        {
            get
            {
                return this._currentPropertyPage;
            }

            private set
            {
                this.SetProperty(ref _currentPropertyPage, value);
            }
        }

        /// <summary>
        /// Gets the default tab index.
        /// </summary>
        public int DefaultIndex
        {
            get
            {
                return this._defaultIndex;
            }
            private set
            {
                this.SetProperty(ref _defaultIndex, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DialogControlViewModel"/>.
        /// </summary>
        /// <param name="eventAggregator">An <see cref="IEventAggregator"/> instance.</param>
        public DialogControlViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Handles setting the active property page
        /// </summary>
        /// <param name="propertyPageTab">The name of the requested property page tab.</param>
        internal void NavigatePropertyPage(string propertyPageTab)
        {
            SharedSettingsEvents.RaisePropertyPageGaNavigationEvent(propertyPageTab);

            // Exactly one match is active afterwards; if several share the name, the last one
            // becomes the current page.
            foreach (IPropertyPage propertyPage in PropertyPages)
            {
                // The name match ignores case, so "General" and "general" select the same page.
                if (string.Compare(propertyPage.Name, propertyPageTab, true) == 0)
                {
                    propertyPage.IsActive = true;
                    // A page whose Content is not a UserControl makes the current page null while
                    // it is still marked active.
                    CurrentPropertyPage = propertyPage.Content as UserControl;
                }
                else
                {
                    propertyPage.IsActive = false;
                }
            }

            // The screen view event is raised even when no page matched, in which case every page
            // is inactive and the current page is unchanged.
            SharedSettingsEvents.RaisePropertyPageScreenViewChangeEvent(propertyPageTab);
        }
    }
}
