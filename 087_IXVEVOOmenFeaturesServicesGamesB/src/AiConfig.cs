/*
 * Holds data-collection and update settings deserialized from JSON with Newtonsoft.Json. These are
 * game lists to collect data for, to report collection errors for or to skip, allowed platforms
 * and countries, a minimum session duration and the minimum interval between config updates. The
 * optimize mediator reads MinConfigUpdateInterval as its wait between optimization rounds.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class AiConfig
    {
        /// <summary>
        /// Twelve hours. Used when no interval is supplied, and by the mediator when reading the
        /// config throws.
        /// </summary>
        public static readonly TimeSpan DefaultMinConfigUpdateInterval = TimeSpan.FromHours(12);

        /// <summary>
        /// Property initializers run before this body, so a null collection argument leaves that
        /// property at its empty array and no collection is null after construction.
        /// </summary>
        [JsonConstructor]
        public AiConfig(
            IReadOnlyCollection<string> collectDataForGames,
            IReadOnlyCollection<string> reportDataCollectionErrorForGames,
            IReadOnlyCollection<string> doNotCollect,
            IReadOnlyCollection<string> platformsAllowed,
            IReadOnlyCollection<string> countriesAllowed,
            int minAppSessionDurationMinutes = 0,
            TimeSpan? minConfigUpdateInterval = null)
        {
            CollectDataForGames = collectDataForGames ?? CollectDataForGames;
            ReportDataCollectionErrorForGames = reportDataCollectionErrorForGames ?? ReportDataCollectionErrorForGames;
            DoNotCollect = doNotCollect ?? DoNotCollect;
            PlatformsAllowed = platformsAllowed ?? PlatformsAllowed;
            CountriesAllowed = countriesAllowed ?? CountriesAllowed;
            // Whole minutes become a TimeSpan: 30 gives 00:30:00, and an omitted value gives zero.
            MinAppSessionDuration = TimeSpan.FromMinutes(minAppSessionDurationMinutes);
            MinConfigUpdateInterval = minConfigUpdateInterval ?? DefaultMinConfigUpdateInterval;
        }

        [JsonProperty("COLLECT_DATA_FOR_GAMES")]
        public IReadOnlyCollection<string> CollectDataForGames { get; } = Array.Empty<string>();

        [JsonProperty("REPORT_DATA_COLLECTION_ERROR_FOR_GAMES")]
        public IReadOnlyCollection<string> ReportDataCollectionErrorForGames { get; } = Array.Empty<string>();

        [JsonProperty("DO_NOT_COLLECT")]
        public IReadOnlyCollection<string> DoNotCollect { get; } = Array.Empty<string>();

        [JsonProperty("PLATFORMS_ALLOWED")]
        public IReadOnlyCollection<string> PlatformsAllowed { get; } = Array.Empty<string>();

        [JsonProperty("COUNTRIES_ALLOWED")]
        public IReadOnlyCollection<string> CountriesAllowed { get; } = Array.Empty<string>();

        [JsonProperty("MIN_REQUIRED_DURATION_MINS")]
        private int MinAppSessionDurationMinutes { get; }
        /// <summary>
        /// Set only from the constructor's minutes argument.
        /// </summary>
        public TimeSpan MinAppSessionDuration { get; private set; }

        [JsonProperty("MIN_CONFIG_UPDATE_INTERVAL")]
        public TimeSpan MinConfigUpdateInterval { get; }
    }
}
