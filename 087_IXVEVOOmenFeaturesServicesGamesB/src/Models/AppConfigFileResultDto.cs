/*
 * Wraps the outcome of an app configuration file read so that only one side is filled: either a
 * success with an empty error list, or a null success with a list of errors. The third constructor
 * converts a read result and picks the side by whether its Success is null.
 */
using IXVEVO.Omen.Features.Services.Games.Background.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Games.Background.Models
{
    [Serializable]
    public class AppConfigFileResultDto
    {
        [JsonProperty("success")]
        public AppConfigFileSuccessDto Success { get; set; }

        [JsonProperty("errors")]
        public IReadOnlyList<AppConfigFileErrorDto> Errors { get; set; }


        public AppConfigFileResultDto(AppConfigFileSuccessDto success)
        {
            Success = success;
            Errors = Array.Empty<AppConfigFileErrorDto>();
        }
        public AppConfigFileResultDto(IReadOnlyList<AppConfigFileErrorDto> errors)
        {
            Success = null;
            Errors = errors;
        }
        public AppConfigFileResultDto(AppConfigFileReadResult appConfigFileReadResult, string saveFileName)
        {
            // A null Success selects the error branch, even when the read result carries no
            // errors.
            if (appConfigFileReadResult.Success == null)
            {
                Success = null;
                Errors = appConfigFileReadResult.Errors.Select(x => new AppConfigFileErrorDto(x)).ToArray();
            }
            else
            {
                Success = new AppConfigFileSuccessDto(appConfigFileReadResult.Success, saveFileName);
                Errors = Array.Empty<AppConfigFileErrorDto>();
            }
        }

        public static string SanitizePath(string path)
        {
            return path?.Replace(
                $@"{Path.DirectorySeparatorChar}{Environment.UserName}{Path.DirectorySeparatorChar}",
                $@"{Path.DirectorySeparatorChar}username{Path.DirectorySeparatorChar}");
        }
    }
}
