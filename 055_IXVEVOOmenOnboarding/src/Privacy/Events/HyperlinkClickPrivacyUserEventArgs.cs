/*
 * Carries the details of a hyperlink click during privacy onboarding: the clicked URL, where the
 * click came from, and a hyperlink type and display label derived from the URL. The constructor
 * maps the URL to a type through one fixed table, then maps that type to a label through a second
 * table. Both tables are static and read-only, so every instance shares them.
 */
using IXVEVO.Omen.Onboarding.Privacy.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using HyperlinkTypes = IXVEVO.Omen.Onboarding.Privacy.Enums.HyperlinkType;

namespace IXVEVO.Omen.Onboarding.Privacy.Events
{
    /// <summary>
    /// Contains event data related to Privacy Onboarding Privacy User Event Type Hyperlink.
    /// </summary>
    public sealed class HyperlinkClickPrivacyUserEventArgs : PrivacyUserEventArgs
    {
        /// <summary>
        /// The event type is set here because the base class leaves that setter to derived classes.
        /// </summary>
        internal HyperlinkClickPrivacyUserEventArgs(string url, UserEventSource userEventSource)
        {
            PrivacyUserEventType = PrivacyUserEventType.Hyperlink;
            Url = url;
            UserEventSource = userEventSource;

            // On an unknown URL, TryGetValue writes the enum's default value into hyperlinkType.
            // Matching is exact and case-sensitive, so a URL that differs only in letter case or
            // by a trailing slash is not recognised. A null url makes the dictionary throw
            // ArgumentNullException.
            HYPERLINK_TYPE_LOOKUP.TryGetValue(url, out HyperlinkTypes hyperlinkType);
            HyperlinkType = hyperlinkType;
            // If the resolved type has no entry in the label table, as with the default value, the
            // label becomes an empty string rather than null.
            if (!HYPERLINK_TYPE_LABEL_LOOKUP.TryGetValue(hyperlinkType, out string hyperlinkTypeLabel))
            {
                hyperlinkTypeLabel = string.Empty;
            }

            HyperlinkTypeLabel = hyperlinkTypeLabel;
        }

        /// <summary>
        /// Gets the User Event Source.
        /// </summary>
        public UserEventSource UserEventSource { get; }

        /// <summary>
        /// Gets the HyperlinkType specified.
        /// </summary>
        public HyperlinkTypes HyperlinkType { get; }

        /// <summary>
        /// Gets the Label for HyperlinkType.
        /// </summary>
        public string HyperlinkTypeLabel { get; }

        /// <summary>
        /// Gets the Url specified.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Adding a recognised link needs an entry in this table, plus an entry in the label table
        /// below if it should carry a label.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, HyperlinkTypes> HYPERLINK_TYPE_LOOKUP = new ReadOnlyDictionary<string, HyperlinkTypes>(new Dictionary<string, HyperlinkTypes>()
        {
             { "https://gaminghub.omen.com/documents/privacySupplemental", HyperlinkTypes.OmenSupplemental }
            ,{ "https://www.hp.com/go/privacy", HyperlinkTypes.HpPrivacyStatement }
            ,{ "https://gaminghub.omen.com/documents/endUserLicenseAgreement", HyperlinkTypes.EndUserLicenseAgreement }
            ,{ "https://gaminghub.omen.com/documents/communityRules", HyperlinkTypes.CommunityRules }
            ,{ "https://policies.google.com/technologies/partner-sites", HyperlinkTypes.GoogleAnalytics }
        });

        private static readonly IReadOnlyDictionary<HyperlinkTypes, string> HYPERLINK_TYPE_LABEL_LOOKUP = new ReadOnlyDictionary<HyperlinkTypes, string>(new Dictionary<HyperlinkTypes, string>()
        {
             { HyperlinkTypes.OmenSupplemental, "OMEN Supplemental" }
            ,{ HyperlinkTypes.HpPrivacyStatement, "IXVEVO Privacy Statement" }
            ,{ HyperlinkTypes.EndUserLicenseAgreement, "End User License Agreement" }
            ,{ HyperlinkTypes.CommunityRules, "Community Rules" }
            ,{ HyperlinkTypes.GoogleAnalytics, "Google Analytics" }
        });
    }
}
