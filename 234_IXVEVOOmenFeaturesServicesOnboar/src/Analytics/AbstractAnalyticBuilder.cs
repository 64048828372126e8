/*
 * Base for analytics builders that keep their parameters as string pairs in a private dictionary,
 * keyed by the parameter key's text. Subclass properties read through GetValueOrEmptyString, where
 * a missing key yields string.Empty, and write through SetOrClearValue. The constructor records
 * the type value under the type key, and each instance gets a new GUID string as its Id.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics {
    internal abstract class AbstractAnalyticBuilder : IAnalyticBuilder {
        public string Id { get; } = Guid.NewGuid().ToString();

        public string Type {
            get => GetValueOrEmptyString(AnalyticParameterKey.Type);
            private set => SetOrClearValue(AnalyticParameterKey.Type, value);
        }
        private IDictionary<string, string> Data { get; } = new Dictionary<string, string>();

        protected AbstractAnalyticBuilder(AnalyticTypeParameterValue analyticTypeParameterValue) {
            Type = analyticTypeParameterValue.Value;
        }

        protected string GetValueOrEmptyString(AbstractAnalyticParameterKey analyticParameterKey) {
            return GetValueOrEmptyString(analyticParameterKey.Key);
        }

        protected void SetOrClearValue(AbstractAnalyticParameterKey analyticKey, string value) {
            // A blank value removes the entry rather than storing it, so the getter then returns
            // string.Empty for that key.
            if (value.IsNullOrWhiteSpace()) {
                Data.Remove(analyticKey.Key);
                return;
            }
            Data[analyticKey.Key] = value;
        }

        private string GetValueOrEmptyString(string key) {
            return Data.TryGetValue(key, out var value) ? value : string.Empty;
        }
    }
}
