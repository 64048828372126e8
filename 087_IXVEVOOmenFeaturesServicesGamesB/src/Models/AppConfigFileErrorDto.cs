/*
 * Carries one failed attempt to read an app configuration file in a JSON-ready shape: the path
 * template, the paths it matched, the error kind and optional exception details. One constructor
 * takes these parts directly. The other copies an AppConfigFileReadError. Both use
 * AppConfigFileResultDto.SanitizePath to hide the current user's name in paths.
 */
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class AppConfigFileErrorDto
    {
        [JsonProperty("pathTemplate")]
        public string PathTemplate { get; }

        [JsonProperty("matchedPaths")]
        public IReadOnlyList<string> MatchedPaths { get; }

        /// <summary>
        /// StringEnumConverter writes the error as its enum member name, not its number.
        /// </summary>
        [JsonProperty("error")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AppConfigFileError Error { get; }

        [JsonProperty("exceptionType")]
        public string ExceptionType { get; }
        
        [JsonProperty("exceptionMessage")]
        public string ExceptionMessage { get; }

        public AppConfigFileErrorDto(
            string pathTemplate,
            IReadOnlyList<string> matchedPaths,
            AppConfigFileError error,
            Exception exception = null)
        {
            PathTemplate = pathTemplate;
            MatchedPaths = matchedPaths;
            Error = error;
            // With no exception, both exception fields end up null, because SanitizePath passes
            // null through.
            ExceptionType = exception?.GetType().Name;
            ExceptionMessage = AppConfigFileResultDto.SanitizePath(exception?.Message);
        }

        public AppConfigFileErrorDto(AppConfigFileReadError appConfigFileReadError)
        {
            PathTemplate = appConfigFileReadError.PathTemplate;
            // Each matched path is sanitized and copied into a new array here, while the exception
            // fields are taken as the read error already holds them.
            MatchedPaths = appConfigFileReadError.MatchedPaths
                .Select(x => AppConfigFileResultDto.SanitizePath(x))
                .ToArray();
            Error = appConfigFileReadError.Error;
            ExceptionType = appConfigFileReadError.ExceptionType;
            ExceptionMessage = appConfigFileReadError.ExceptionMessage;
        }
    }
}
