/*
 * Holds the outcome of reading one app config file. It is either a success with an empty error
 * list, or errors with Success null, which is how the mediator tells them apart.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class AppConfigFileReadResult
    {
        public AppConfigFileReadResult(AppConfigFileReadSuccess success)
        {
            Success = success;
            Errors = Array.Empty<AppConfigFileReadError>();
        }

        public AppConfigFileReadResult(IReadOnlyList<AppConfigFileReadError> errors)
        {
            Success = null;
            Errors = errors;
        }

        public AppConfigFileReadSuccess Success { get; }
        public IReadOnlyList<AppConfigFileReadError> Errors { get; }
    }
}
