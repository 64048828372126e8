using System;
using System.Windows.Controls;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Occurs when a Recommendation is displayed on a hover on recommendation logo. NoAds and Star rating
    /// Action: Click, AdditionalAction: List, Location: Recommendation, NumericValue1: LogoName, NumericValue2: false/01, Range: AppPositionnumericvalue
    /// </summary>
    public class RecommendationLoadedAnalyticsEvent : PubSubEvent<AnalyticsParameters>
    {
    }
}
