/*
 * A content control tagged with a plain ViewState property, which PrivacyOnboardingControl matches
 * against its own ViewState to choose the displayed view; its template comes from the theme style
 * for this type.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Onboarding.Privacy.Enums;

namespace IXVEVO.Omen.Onboarding.Privacy.Controls
{
    internal sealed class PrivacyOnboardingViewContentControl : ContentControl
    {
        static PrivacyOnboardingViewContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PrivacyOnboardingViewContentControl), new FrameworkPropertyMetadata(typeof(PrivacyOnboardingViewContentControl)));
        }

        internal PrivacyOnboardingViewState ViewState { get; set; }
    }
}
