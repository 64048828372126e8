/*
 * Drives the privacy onboarding screen: callers set CountryCode, DisplaySource, IsUnderAge and
 * ViewState, and the control derives read-only state for its template. The country code is first
 * classified into CountryCodeState. Every change of an input or of that state funnels into
 * UpdateState. UpdateState fills HeaderText and DescriptionText from string resources and picks,
 * from Views, the content control whose ViewState matches.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Onboarding.Privacy.Collections;
using IXVEVO.Omen.Onboarding.Privacy.Constants;
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using Resources = IXVEVO.Omen.Onboarding.Privacy.Resources;

namespace IXVEVO.Omen.Onboarding.Privacy.Controls
{
    internal sealed class PrivacyOnboardingControl : Control
    {
        /// <summary>
        /// Public identifiers of the properties; the read-only ones are assigned from their keys at
        /// the end of the static constructor.
        /// </summary>
        internal static readonly DependencyProperty CountryCodeProperty;
        internal static readonly DependencyProperty CountryCodeStateProperty;
        internal static readonly DependencyProperty DescriptionTextProperty;
        internal static readonly DependencyProperty DisplaySourceProperty;
        internal static readonly DependencyProperty HeaderTextProperty;
        internal static readonly DependencyProperty IsUnderAgeProperty;
        internal static readonly DependencyProperty SelectedViewProperty;
        internal static readonly DependencyProperty UnderAgeTextProperty;
        internal static readonly DependencyProperty ViewStateProperty;

        /// <summary>
        /// These keys grant write access to the read-only properties; keeping them private means
        /// only this class can set CountryCodeState, the texts and SelectedView.
        /// </summary>
        private static readonly DependencyPropertyKey CountryCodeStatePropertyKey;
        private static readonly DependencyPropertyKey DescriptionTextPropertyKey;
        private static readonly DependencyPropertyKey HeaderTextPropertyKey;
        private static readonly DependencyPropertyKey SelectedViewPropertyKey;
        private static readonly DependencyPropertyKey UnderAgeTextPropertyKey;

        /// <summary>
        /// Created once per control and exposed through getters with no setters, so callers add
        /// items to these instances rather than replacing them.
        /// </summary>
        private readonly PrivacyOnboardingConfigurationOptionCollection _configurationOptions = new PrivacyOnboardingConfigurationOptionCollection();
        private readonly PrivacyOnboardingViewContentControlCollection _views = new PrivacyOnboardingViewContentControlCollection();

        static PrivacyOnboardingControl()
        {
            // Empty by default, which corresponds to the Unknown state; the callback runs only
            // when the code changes.
            CountryCodeProperty = DependencyProperty.Register("CountryCode", typeof(string), typeof(PrivacyOnboardingControl), new PropertyMetadata(string.Empty, OnCountryCodeChanged));

            DisplaySourceProperty = DependencyProperty.Register("DisplaySource", typeof(DisplaySource), typeof(PrivacyOnboardingControl), new PropertyMetadata(DisplaySource.Onboarding, OnDisplaySourceChanged));

            IsUnderAgeProperty = DependencyProperty.Register("IsUnderAge", typeof(bool), typeof(PrivacyOnboardingControl), new PropertyMetadata(false, OnIsUnderAgeChanged));

            // ViewState defaults to Unknown, for which UpdateState sets no texts and selects only
            // a view tagged Unknown, if there is one.
            ViewStateProperty = DependencyProperty.Register("ViewState", typeof(PrivacyOnboardingViewState), typeof(PrivacyOnboardingControl), new PropertyMetadata(PrivacyOnboardingViewState.Unknown, OnViewStateChanged));

            // Its callback reruns UpdateState whenever the classification changes, for example
            // from Default to Restricted.
            CountryCodeStatePropertyKey = DependencyProperty.RegisterReadOnly("CountryCodeState", typeof(CountryCodeState), typeof(PrivacyOnboardingControl), new PropertyMetadata(CountryCodeState.Unknown, OnCountryCodeStateChanged));

            DescriptionTextPropertyKey = DependencyProperty.RegisterReadOnly("DescriptionText", typeof(string), typeof(PrivacyOnboardingControl), new PropertyMetadata(string.Empty));

            HeaderTextPropertyKey = DependencyProperty.RegisterReadOnly("HeaderText", typeof(string), typeof(PrivacyOnboardingControl), new PropertyMetadata(string.Empty));

            SelectedViewPropertyKey = DependencyProperty.RegisterReadOnly("SelectedView", typeof(PrivacyOnboardingViewContentControl), typeof(PrivacyOnboardingControl), new PropertyMetadata(null));

            UnderAgeTextPropertyKey = DependencyProperty.RegisterReadOnly("UnderAgeText", typeof(string), typeof(PrivacyOnboardingControl), new PropertyMetadata(string.Empty));

            // Points the default style key at this type, so WPF looks up the control's template in
            // the theme resources by type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PrivacyOnboardingControl), new FrameworkPropertyMetadata(typeof(PrivacyOnboardingControl)));

            // A read-only property's public DependencyProperty is taken from its key, so these
            // lines must follow the RegisterReadOnly calls.
            CountryCodeStateProperty = CountryCodeStatePropertyKey.DependencyProperty;
            DescriptionTextProperty = DescriptionTextPropertyKey.DependencyProperty;
            HeaderTextProperty = HeaderTextPropertyKey.DependencyProperty;
            SelectedViewProperty = SelectedViewPropertyKey.DependencyProperty;
            UnderAgeTextProperty = UnderAgeTextPropertyKey.DependencyProperty;
        }

        public PrivacyOnboardingConfigurationOptionCollection ConfigurationOptions => _configurationOptions;

        internal string CountryCode
        {
            get { return (string)GetValue(CountryCodeProperty); }
            set { SetValue(CountryCodeProperty, value); }
        }

        internal CountryCodeState CountryCodeState
        {
            get { return (CountryCodeState)GetValue(CountryCodeStateProperty); }
            // The private setter writes through the key; outside code can read and bind to the
            // value but cannot set it.
            private set { SetValue(CountryCodeStatePropertyKey, value); }
        }

        internal string DescriptionText
        {
            get { return (string)GetValue(DescriptionTextProperty); }
            private set { SetValue(DescriptionTextPropertyKey, value); }
        }

        internal DisplaySource DisplaySource
        {
            get { return (DisplaySource)GetValue(DisplaySourceProperty); }
            set { SetValue(DisplaySourceProperty, value); }
        }

        internal string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            private set { SetValue(HeaderTextPropertyKey, value); }
        }

        internal bool IsUnderAge
        {
            get { return (bool)GetValue(IsUnderAgeProperty); }
            set { SetValue(IsUnderAgeProperty, value); }
        }

        internal PrivacyOnboardingViewContentControl SelectedView
        {
            get { return (PrivacyOnboardingViewContentControl)GetValue(SelectedViewProperty); }
            private set { SetValue(SelectedViewPropertyKey, value); }
        }

        internal string UnderAgeText
        {
            get { return (string)GetValue(UnderAgeTextProperty); }
            private set { SetValue(UnderAgeTextPropertyKey, value); }
        }

        /// <summary>
        /// A plain list: adding or removing views calls nothing, so SelectedView reflects a new
        /// view only after the next change of a property that calls UpdateState.
        /// </summary>
        internal PrivacyOnboardingViewContentControlCollection Views => _views;

        internal PrivacyOnboardingViewState ViewState
        {
            get { return (PrivacyOnboardingViewState)GetValue(ViewStateProperty); }
            set { SetValue(ViewStateProperty, value); }
        }

        private static void OnCountryCodeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not PrivacyOnboardingControl privacyOnboardingControl)
            {
                return;
            }

            var countryCode = (string)dependencyPropertyChangedEventArgs.NewValue;
            // Anything that is not exactly two non-blank characters maps to Unknown. "US" in any
            // case maps to Default, "CN" in any case to Restricted, and every other two-letter
            // code maps to NonUs.
            if (string.IsNullOrEmpty(countryCode) || string.IsNullOrWhiteSpace(countryCode) || countryCode.Length != 2)
            {
                privacyOnboardingControl.CountryCodeState = CountryCodeState.Unknown;
            }
            else if (countryCode.Equals(CountryCodes.UNITED_STATES, StringComparison.InvariantCultureIgnoreCase))
            {
                privacyOnboardingControl.CountryCodeState = CountryCodeState.Default;
            }
            else if (countryCode.Equals(CountryCodes.CHINA, StringComparison.InvariantCultureIgnoreCase))
            {
                privacyOnboardingControl.CountryCodeState = CountryCodeState.Restricted;
            }
            else
            {
                privacyOnboardingControl.CountryCodeState = CountryCodeState.NonUs;
            }

            // Called directly because the state callback fires only when the classification
            // changes; switching from "DE" to "FR" keeps NonUs, yet UpdateState still runs. When
            // the state does change, UpdateState runs twice, which is harmless because it only
            // recomputes from current values.
            privacyOnboardingControl.UpdateState();
        }

        private static void OnCountryCodeStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateState(dependencyObject);
        }

        private static void OnDisplaySourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateState(dependencyObject);
        }

        private static void OnIsUnderAgeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateState(dependencyObject);
        }

        private static void OnViewStateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateState(dependencyObject);
        }

        /// <summary>
        /// Static adapter used by the four property callbacks; the null-conditional call ignores
        /// any object that is not this control.
        /// </summary>
        private static void UpdateState(DependencyObject dependencyObject)
        {
            (dependencyObject as PrivacyOnboardingControl)?.UpdateState();
        }

        /// <summary>
        /// Recomputes the derived properties from ViewState and CountryCodeState; it reads only
        /// current values, so running it more than once gives the same result.
        /// </summary>
        private void UpdateState()
        {
            // Information view: Restricted countries get only the fifth description part, while
            // every other state, Unknown included, gets parts one to five joined in order with no
            // separator added.
            if (ViewState == PrivacyOnboardingViewState.Information)
            {
                HeaderText = Privacy.Resources.Strings.PrivacyOnboardingViewHeaderText;
                DescriptionText = CountryCodeState == CountryCodeState.Restricted
                    ? Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_5
                    : Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_1 +
                      Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_2 +
                      Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_3 +
                      Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_4 +
                      Privacy.Resources.Strings.PrivacyOnboardingViewDescriptionText_5;
            }

            // The Configuration view uses the same texts for every country. For any other
            // ViewState neither branch runs, and the previous header and description stay in
            // place.
            if (ViewState == PrivacyOnboardingViewState.Configuration)
            {
                HeaderText = Privacy.Resources.Strings.PrivacyConfigurationViewHeaderText;
                DescriptionText = Privacy.Resources.Strings.PrivacyConfigurationViewDescriptionText_1 +
                                  Privacy.Resources.Strings.PrivacyConfigurationViewDescriptionText_2;
            }

            // Picks the first view whose ViewState matches; with no match, or no views at all,
            // SelectedView becomes null.
            SelectedView = Views.FirstOrDefault(view => view.ViewState == ViewState);
        }
    }
}
