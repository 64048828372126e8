/*
 * Static events raised by internal methods, always with a null sender, plus an args type carrying
 * the names of the previous and the selected property page. Because the Raise methods are
 * internal, only this assembly can fire the events, while any code can subscribe to them.
 */
using System;

namespace IXVEVO.Omen.SharedSettings.Events
{
    public class PropertyPageTabChangedEventArgs : EventArgs
    {
        public string PrevPropertyPageName { get; set; }

        public string SelectedPropertyPageName { get; set; }
    }

    public static class SharedSettingsEvents
    {
        /// <summary>
        /// Handlers stay referenced by these static events until they are removed.
        /// </summary>
        public static event EventHandler<string> PropertyPageScreenViewChangeEvent;

        public static event EventHandler<string> PropertyPageGaNavigationEvent;

        public static event EventHandler SettingsDialogGaOpenedEvent;

        public static event EventHandler SettingsDialogOpenedScreenViewEvent;

        public static event EventHandler DisplayReleaseNotesLinkClickEvent;

        public static event EventHandler<PropertyPageTabChangedEventArgs> OpenLoginDialogClickEvent;

        internal static void RaisePropertyPageScreenViewChangeEvent(string propertyPage)
        {
            // The null-conditional call makes each Raise method a no-op when nothing is
            // subscribed.
            PropertyPageScreenViewChangeEvent?.Invoke(null, propertyPage);
        }

        internal static void RaisePropertyPageGaNavigationEvent(string propertyPage)
        {
            PropertyPageGaNavigationEvent?.Invoke(null, propertyPage);
        }

        internal static void RaiseSettingsDialogOpenedEvent()
        {
            SettingsDialogGaOpenedEvent?.Invoke(null, EventArgs.Empty);
        }

        internal static void RaiseSettingsDialogOpenedScreenViewEvent()
        {
            SettingsDialogOpenedScreenViewEvent?.Invoke(null, EventArgs.Empty);
        }

        internal static void RaiseDisplayReleaseNotesLinkClickEvent()
        {
            DisplayReleaseNotesLinkClickEvent?.Invoke(null, EventArgs.Empty);
        }

        internal static void RaiseOpenLoginDialogClickEvent(PropertyPageTabChangedEventArgs args)
        {
            OpenLoginDialogClickEvent?.Invoke(null, args);
        }
    }
}
