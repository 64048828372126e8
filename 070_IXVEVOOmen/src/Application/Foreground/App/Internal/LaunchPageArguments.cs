using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.Application.Foreground.App.Internal
{
    /// <summary>
    /// The pages that launch arguments ask for. ProcessArguments stores one flag per argument in the
    /// application properties, under the argument's own text; a later start hands its arguments over
    /// the activation pipe. Once the shell and the menu are up, each set flag opens its page.
    /// </summary>
    internal static class LaunchPageArguments
    {
        internal const string Privacy = "omencommandcenter:privacy";
        internal const string ImageGallery = "omencommandcenter:imagegallery";
        internal const string ImagePreview = "omencommandcenter:imagepreview";
        internal const string ProfileManager = "omencommandcenter:profilemanager";
        internal const string NewProfile = "omencommandcenter:newprofile";
        internal const string Notifications = "omencommandcenter://notifications/";

        /// <summary>
        /// The menu page (and second-level page) each flag navigates to. A null page is opened by
        /// other means: the privacy dialog, the gallery the country's toggle picks, the profile
        /// manager dialog, the Prime bar's notification panel.
        /// </summary>
        internal static readonly IReadOnlyDictionary<string, FeatureInitiatedNavigationEventArgs> Pages = new Dictionary<string, FeatureInitiatedNavigationEventArgs>
        {
            ["omencommandcenter:AutoOC"] = new FeatureInitiatedNavigationEventArgs("AutoOverclockingControl"),
            ["omencommandcenter:AutoUV"] = new FeatureInitiatedNavigationEventArgs("AutoUnderVoltageControl"),
            ["omencommandcenter:AutoOCCrashed"] = new FeatureInitiatedNavigationEventArgs("AutoOverclockingControl"),
            ["omencommandcenter:mygame"] = new FeatureInitiatedNavigationEventArgs("GameLauncherControl"),
            // The home page lists the devices (its gear list).
            ["omencommandcenter:device"] = new FeatureInitiatedNavigationEventArgs("LaunchView"),
            ["omencommandcenter:gamebooster"] = new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", "GameBoosterControl"),
            ["omencommandcenter:systemcleanerscan"] = new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", "SystemCleanerControl"),
            ["omencommandcenter:systemcleanerclean"] = new FeatureInitiatedNavigationEventArgs("OptimizerLauncherControl", "SystemCleanerControl"),
            ["omencommandcenter:performancecontrol"] = new FeatureInitiatedNavigationEventArgs("PerformanceControl"),
            ["omencommandcenter:omenbroadcastcontrol"] = new FeatureInitiatedNavigationEventArgs("VirtualCameraControl"),
            [Privacy] = null,
            [ImageGallery] = null,
            [ImagePreview] = null,
            [ProfileManager] = null,
            [NewProfile] = null,
            [Notifications] = null,
        };

        /// <summary>
        /// Flags that the opened page's view model reads and clears itself when it loads.
        /// </summary>
        private static readonly HashSet<string> _readByPage = new HashSet<string>
        {
            "omencommandcenter:AutoOCCrashed",
            "omencommandcenter:gamebooster",
            "omencommandcenter:systemcleanerscan",
            "omencommandcenter:systemcleanerclean",
        };

        /// <summary>
        /// Sets the flags of the page arguments among the given ones (the link forms of the profile
        /// arguments count as their short forms); other arguments are left alone.
        /// </summary>
        internal static void SetRequests(IDictionary properties, IEnumerable<string> arguments)
        {
            foreach (var argument in arguments)
            {
                var key = argument switch
                {
                    "omencommandcenter://profilemanager/" => ProfileManager,
                    "omencommandcenter://newprofile/" => NewProfile,
                    _ => argument,
                };
                if (key != null && Pages.ContainsKey(key))
                {
                    properties[key] = true;
                }
            }
        }

        /// <summary>
        /// The requested pages, in table order. Their flags are cleared, except those the page reads.
        /// </summary>
        internal static List<string> TakeRequests(IDictionary properties)
        {
            var requests = Pages.Keys.Where(key => properties[key] is true).ToList();
            foreach (var key in requests.Where(key => !_readByPage.Contains(key)))
            {
                properties[key] = false;
            }

            return requests;
        }
    }
}
