/*
 * Describes one privacy choice with Text, Description and Icon and holds its current Value. Each
 * change of Value raises a bubbling routed event, so one handler on a container higher in the
 * element tree can catch changes from every option instead of subscribing to each.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Controls
{
    public sealed class PrivacyOnboardingConfigurationOption : ContentControl
    {
        internal static readonly DependencyProperty DescriptionProperty;
        internal static readonly DependencyProperty IconProperty;
        internal static readonly RoutedEvent PrivacyOnboardingConfigurationOptionValueChangeEvent;
        internal static readonly DependencyProperty TextProperty;
        internal static readonly DependencyProperty ValueProperty;

        static PrivacyOnboardingConfigurationOption()
        {
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(PrivacyOnboardingConfigurationOption));
            IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(PrivacyOnboardingConfigurationOption));
            // Bubble routing sends the event from the option up through its ancestors; the
            // RoutedEventHandler signature carries no old or new value, so handlers read Value
            // from the event source.
            PrivacyOnboardingConfigurationOptionValueChangeEvent = EventManager.RegisterRoutedEvent("PrivacyOnboardingConfigurationOptionValueChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PrivacyOnboardingConfigurationOption));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(PrivacyOnboardingConfigurationOption));
            // Value starts as Unset, and its callback is the only place the routed event is
            // raised; the property system calls it only when the new value differs from the old,
            // so assigning the same value raises nothing.
            ValueProperty = DependencyProperty.Register("Value", typeof(PrivacyOnboardingConfigurationOptionValue), typeof(PrivacyOnboardingConfigurationOption), new PropertyMetadata(PrivacyOnboardingConfigurationOptionValue.Unset, OnPrivacyOnboardingConfigurationOptionValueChanged));
        }

        /// <summary>
        /// Wraps AddHandler and RemoveHandler so code can subscribe with += on this instance;
        /// handlers attached on ancestors receive the bubbled event as well.
        /// </summary>
        internal event RoutedEventHandler PrivacyOnboardingConfigurationOptionValueChange
        {
            add { AddHandler(PrivacyOnboardingConfigurationOptionValueChangeEvent, value); }
            remove { RemoveHandler(PrivacyOnboardingConfigurationOptionValueChangeEvent, value); }
        }

        internal string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        internal ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        internal string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        internal PrivacyOnboardingConfigurationOptionValue Value
        {
            get { return (PrivacyOnboardingConfigurationOptionValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnPrivacyOnboardingConfigurationOptionValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is not PrivacyOnboardingConfigurationOption privacyOnboardingConfigurationOption)
            {
                return;
            }

            // The args carry only the routed event; RaiseEvent fills in this option as the source.
            var routedEventArgs = new RoutedEventArgs(PrivacyOnboardingConfigurationOptionValueChangeEvent);
            privacyOnboardingConfigurationOption.RaiseEvent(routedEventArgs);
        }
    }
}
