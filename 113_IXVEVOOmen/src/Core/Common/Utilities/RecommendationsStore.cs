/*
 * Keeps the ids of viewed recommendations as a JSON array in the Command Center settings store.
 * Reading returns them as a set. Adding keeps insertion order and trims the oldest entries so the
 * stored list never exceeds MaxViewed.
 */
using IXVEVO.Omen.Core.Utilities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    internal class RecommendationsStore : OCCCommonStore
    {
        private const string VIEWED_RECOMMENDATIONS_KEY = "ViewedRecommendations";
        public int MaxViewed { get; set; } = 1000;


        public HashSet<string> ViewedRecommendations
        {
            get
            {
                var strValue = this.OmenCommandCenterSettingsProvider.GetStringValue(VIEWED_RECOMMENDATIONS_KEY);
                // Duplicate ids in the stored array collapse into one entry in the set.
                var recommendations = Newtonsoft.Json.JsonConvert.DeserializeObject<HashSet<string>>(strValue);

                if (recommendations == null)
                {
                    recommendations = new HashSet<string>();
                }

                return recommendations;
            }
        }

        public void AddViewedRecommendation(string model)
        {
            var strValue = this.OmenCommandCenterSettingsProvider.GetStringValue(VIEWED_RECOMMENDATIONS_KEY);
            // The value is read as a list so that order is kept and the oldest entries can be
            // found at the front.
            var recommendations = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(strValue);
            if (recommendations == null)
            {
                recommendations = new List<string>();
            }
            if (recommendations.Count >= this.MaxViewed)
            {
                // This removes Count minus MaxViewed plus one entries from the front. With
                // MaxViewed 1000 and 1002 stored, indexes 2, 1 and 0 go, leaving 999, and the Add
                // restores 1000.
                for (int i = recommendations.Count - this.MaxViewed; i >= 0; i -= 1)
                {
                    recommendations.RemoveAt(i);
                }
            }
            // The id is appended without a duplicate check.
            recommendations.Add(model);

            this.OmenCommandCenterSettingsProvider.SetStringValue(VIEWED_RECOMMENDATIONS_KEY, Newtonsoft.Json.JsonConvert.SerializeObject(recommendations));
        }

        public void ClearViewedRecommendations()
        {
            this.OmenCommandCenterSettingsProvider.SetStringValue(VIEWED_RECOMMENDATIONS_KEY, Newtonsoft.Json.JsonConvert.SerializeObject(new HashSet<string>()));
        }
    }
}
