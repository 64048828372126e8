using System;
using System.Windows.Controls;
using Prism.Events;

namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Occurs when a Recommendation is displayed on a hover on recommendation logo.
    /// Action: Click, AdditionalAction: Hover, Location: Recommendation, NumericValue1: LogoName, NumericValue2: Custom/StarRating, Range: AppPositionnumericvalue
    /// </summary>
    public class RecommendationHoverAnalyticsEvent : PubSubEvent<AnalyticsParameters>
    {
    }
}
