/*
 * Describes a successful app configuration file read for JSON: the template, the one path that
 * matched, the content length and the file name it is saved under. The second constructor takes
 * these from an AppConfigFileReadSuccess and keeps only the Length of its Contents.
 */
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class AppConfigFileSuccessDto
    {
        [JsonProperty("length")]
        public int Length { get; }

        [JsonProperty("pathTemplate")]
        public string PathTemplate { get; }

        /// <summary>
        /// This property is serialized under the key matchedPaths, although it holds a single
        /// string.
        /// </summary>
        [JsonProperty("matchedPaths")]
        public string MatchedPath { get; }
        
        [JsonProperty("saveFileName")]
        public string SaveFileName { get; }

        public AppConfigFileSuccessDto(string pathTemplate, string matchedPath, int length, string saveFileName)
        {
            Length = length;
            PathTemplate = pathTemplate;
            MatchedPath = AppConfigFileResultDto.SanitizePath(matchedPath);
            SaveFileName = saveFileName;
        }

        public AppConfigFileSuccessDto(AppConfigFileReadSuccess appConfigFileReadSuccess, string saveFileName) : this(
            appConfigFileReadSuccess.PathTemplate,
            AppConfigFileResultDto.SanitizePath(appConfigFileReadSuccess.MatchedPath),
            appConfigFileReadSuccess.Contents.Length,
            saveFileName)
        { }
    }
}
