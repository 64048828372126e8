/*
 * Decides from hardware alone whether game streaming is enabled. When ISystemInfoUtil.IsOmen is
 * false, the answer is always true. Otherwise the configured unsupported graphics cards are
 * intersected with the detected ones, ignoring case, and any overlap disables the feature. The
 * check runs on a thread-pool task started by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Utilities.Features
{
    /// <summary>
    /// Handles the feature toggle state for the Game Stream feature.
    /// </summary>
    public sealed class GameStreamFeatureToggle : IIsFeatureEnabled
    {
        private readonly IConfigAccess _configAccess;
        private readonly ISystemInfoUtil _systemInfoUtil;

        public Task<bool> IsEnabledTask { get; }

        public GameStreamFeatureToggle(IConfigAccess configAccess, ISystemInfoUtil systemInfoUtil)
        {
            _configAccess = configAccess ?? throw new ArgumentNullException(nameof(configAccess));
            _systemInfoUtil = systemInfoUtil ?? throw new ArgumentNullException(nameof(systemInfoUtil));

            IsEnabledTask = RunInitializeIsEnabledAsync();
        }

        private bool InitializeIsEnabled()
        {
            if (_systemInfoUtil.IsOmen)
            {
                // Make sure there are no graphics cards present that conflict with the config.
                var unsupportedCards = _configAccess.UnsupportedGraphicsCards
                    .Intersect(_systemInfoUtil.GetGraphicsCardDetails() ?? Array.Empty<string>(), _lazyGraphicsCardComparer.Value);

                return !unsupportedCards.Any();
            }
            else
            {
                return true;
            }
        }

        private Task<bool> RunInitializeIsEnabledAsync()
        {
            return Task.Run(() =>
            {
                return InitializeIsEnabled();
            });
        }

        /// <summary>
        /// The comparer is created once, on first use, and shared by every instance.
        /// </summary>
        private static readonly Lazy<IEqualityComparer<string>> _lazyGraphicsCardComparer = new Lazy<IEqualityComparer<string>>(() =>
        {
            return new GraphicsCardComparer();
        });

        private sealed class GraphicsCardComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return x?.Equals(y, StringComparison.InvariantCultureIgnoreCase) ?? false;
            }

            public int GetHashCode(string obj)
            {
                // Make sure the configs can be strict in case sensitivity.
                return obj.ToLowerInvariant().GetHashCode();
            }
        }
    }
}
