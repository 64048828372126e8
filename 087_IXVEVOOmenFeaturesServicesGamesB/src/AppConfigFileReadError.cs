/*
 * Records one failed attempt to read an app config file: the path template tried, the paths it
 * matched, an error code and, when an exception caused it, that exception's details.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class AppConfigFileReadError
    {
        public AppConfigFileReadError(string pathTemplate, IReadOnlyList<string> matchedPaths, AppConfigFileError error, Exception exception = null)
        {
            PathTemplate = pathTemplate;
            MatchedPaths = matchedPaths;
            Error = error;
            // Only the full type name and the message are kept, and both stay null when no
            // exception is passed.
            ExceptionType = exception?.GetType().FullName;
            ExceptionMessage = exception?.Message;
        }

        public string PathTemplate { get; }
        public IReadOnlyList<string> MatchedPaths { get; }
        public AppConfigFileError Error { get; }
        public string ExceptionType { get; }
        public string ExceptionMessage { get; }
    }
}
