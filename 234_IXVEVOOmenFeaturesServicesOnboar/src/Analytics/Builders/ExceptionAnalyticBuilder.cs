/*
 * Builds an exception analytic that holds a description and a fatal flag; the private constructor
 * sets the type to the exception value. Fatal is the default and is represented by the flag's key
 * being absent, so only a non-fatal exception stores a flag entry.
 */
using IXVEVO.Omen.Core.Utilities.Extensions;
using IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Parameters;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Analytics.Builders {
    internal sealed class ExceptionAnalyticBuilder : AbstractAnalyticBuilder, IExceptionAnalyticBuilder {
        public string Description {
            get => GetValueOrEmptyString(ExceptionAnalyticParameterKey.Description);
            private set => SetOrClearValue(ExceptionAnalyticParameterKey.Description, value);
        }

        public bool IsFatal {
            // Reads true when the entry is missing, so a new builder reports fatal.
            get => GetValueOrEmptyString(ExceptionAnalyticParameterKey.IsFatal).IsNullOrWhiteSpace();
            // True maps to an empty string, which SetOrClearValue treats as blank and removes;
            // false stores "0".
            private set => SetOrClearValue(ExceptionAnalyticParameterKey.IsFatal, value == true ? string.Empty : "0");
        }

        public IExceptionAnalyticBuilder UseDescription(string description) {
            Description = description;
            return this;
        }

        public IExceptionAnalyticBuilder UseIsFatal(bool isFatal) {
            IsFatal = isFatal;
            return this;
        }

        private ExceptionAnalyticBuilder() : base(AnalyticTypeParameterValue.Exception) {
        }

        internal static IExceptionAnalyticBuilder Create(string description, bool isFatal = true) {
            ExceptionAnalyticBuilder builder = new ExceptionAnalyticBuilder();
            if (description.IsNotNullOrWhiteSpace()) {
                builder.UseDescription(description);
            }
            if (isFatal == false) {
                builder.UseIsFatal(isFatal);
            }
            return builder;
        }
    }
}
