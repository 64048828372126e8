/*
 * Describes where a game's config files live as path templates, with optional per-platform
 * overrides. There are two parallel formats, a single template and a template list, and each has
 * its own override dictionary. GetPathTemplatesForPlatform merges them into one list. Both
 * override dictionaries start empty, never null, so lookups need no null check unless a setter
 * assigns null.
 */
using IXVEVO.Omen.Core.Model.AppIndexer.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList.Models
{
    [Serializable]
    public sealed class AppConfigFileInfo
    {
        /// <summary>
        /// Private, so code outside the class cannot create an instance without templates.
        /// </summary>
        private AppConfigFileInfo() { }

        [Obsolete("Use the constructor instead that accepts a LIST of path templates instead. This is only here for backwards compatibility until we migrate all apps' metadata to PathTemplates")]
        public AppConfigFileInfo(string pathTemplate, IDictionary<Platform, string> pathTemplatePlatformOverrides = null)
        {
            PathTemplate = pathTemplate;

            if (pathTemplatePlatformOverrides != null)
            {
                PathTemplatePlatformOverrides = pathTemplatePlatformOverrides;
            }
        }

        public AppConfigFileInfo(
            IReadOnlyList<string> pathTemplates,
            IDictionary<Platform, IReadOnlyList<string>> pathTemplatesPlatformOverrides = null
        )
        {
            // An empty list throws ArgumentException; a null list throws at the Count access
            // instead.
            if (pathTemplates.Count == 0)
            {
                throw new ArgumentException("Must have at least one path template", nameof(pathTemplates));
            }

            PathTemplates = pathTemplates;

            // A null argument leaves the default empty dictionary in place rather than storing
            // null.
            if (pathTemplatesPlatformOverrides != null)
            {
                PathTemplatesPlatformOverrides = pathTemplatesPlatformOverrides;
            }
        }

        /// <summary>
        /// DO NOT USE THIS. This is only here for backwards compatibility until we migrate all apps' metadata to PathTemplates
        /// </summary>
        [JsonProperty("pathTemplate", NullValueHandling = NullValueHandling.Ignore)]
        public string? PathTemplate { get; set; }

        [JsonProperty("pathTemplates", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> PathTemplates { get; set; } = Array.Empty<string>();

        [JsonProperty("pathTemplatePlatformOverrides", NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<Platform, string> PathTemplatePlatformOverrides { get; set; } =
            new Dictionary<Platform, string>();

        [JsonProperty("pathTemplatesPlatformOverrides", NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<Platform, IReadOnlyList<string>> PathTemplatesPlatformOverrides { get; set; } =
            new Dictionary<Platform, IReadOnlyList<string>>();

        /// <summary>
        /// Checks sources in a fixed order: the list override, then the single override wrapped in
        /// a one-element array, then PathTemplates if it has entries, and otherwise PathTemplate
        /// wrapped in an array. For example, with no overrides, PathTemplates empty and
        /// PathTemplate "x", the result is ["x"]. If PathTemplate is also null, the result is a
        /// one-element array holding null.
        /// </summary>
        public IReadOnlyList<string> GetPathTemplatesForPlatform(Platform platform)
        {
            if (PathTemplatesPlatformOverrides.TryGetValue(platform, out var pathTemplates))
            {
                return pathTemplates;
            }

            if (PathTemplatePlatformOverrides.TryGetValue(platform, out var pathTemplate))
            {
                return new[] { pathTemplate };
            }

            return PathTemplates.Count > 0 ? PathTemplates : new[] { PathTemplate };
        }
    }
}
