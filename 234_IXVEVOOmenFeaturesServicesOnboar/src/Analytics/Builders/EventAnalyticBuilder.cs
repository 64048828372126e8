/*
 * Builds an event analytic whose category, action, label and value are stored in the base
 * dictionary under the event keys; the private constructor fixes the type to the event value.
 * Create is the only way to get an instance. It applies only the non-blank strings and a non-zero
 * value, and each Use method returns the same builder so calls can be chained.
 */
using System;
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Builders {
    internal sealed class EventAnalyticBuilder : AbstractAnalyticBuilder, IEventAnalyticBuilder {
        public string Action {
            get => GetValueOrEmptyString(EventAnalyticParameterKey.Action);
            private set => SetOrClearValue(EventAnalyticParameterKey.Action, value);
        }

        public string Category {
            get => GetValueOrEmptyString(EventAnalyticParameterKey.Category);
            private set => SetOrClearValue(EventAnalyticParameterKey.Category, value);
        }

        public string Label {
            get => GetValueOrEmptyString(EventAnalyticParameterKey.Label);
            private set => SetOrClearValue(EventAnalyticParameterKey.Label, value);
        }

        public long Value {
            // The value is kept as text and parsed back on each read, so a missing entry yields 0.
            get => Int64.TryParse(GetValueOrEmptyString(EventAnalyticParameterKey.Value), out var result) ? result : 0;
            // Interpolation turns 42 into "42"; because the text is never blank, UseValue(0)
            // stores "0" rather than clearing the entry.
            private set => SetOrClearValue(EventAnalyticParameterKey.Value, $"{value}");
        }

        public IEventAnalyticBuilder UseAction(string action) {
            Action = action;
            return this;
        }

        public IEventAnalyticBuilder UseCategory(string category) {
            Category = category;
            return this;
        }

        public IEventAnalyticBuilder UseLabel(string label) {
            Label = label;
            return this;
        }

        public IEventAnalyticBuilder UseValue(long value) {
            Value = value;
            return this;
        }

        private EventAnalyticBuilder() : base(AnalyticTypeParameterValue.Event) {
        }

        internal static IEventAnalyticBuilder Create(string category, string action, string label = "", long value = 0) {
            IEventAnalyticBuilder builder = new EventAnalyticBuilder();
            if (category.IsNotNullOrWhiteSpace()) {
                builder.UseCategory(category);
            }
            if (action.IsNotNullOrWhiteSpace()) {
                builder.UseAction(action);
            }
            if (label.IsNotNullOrWhiteSpace()) {
                builder.UseLabel(label);
            }
            // Zero is skipped, so an event created with value 0 has no value entry at all, while
            // Value still reads 0.
            if (value != 0) {
                builder.UseValue(value);
            }
            return builder;
        }
    }
}
