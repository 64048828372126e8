using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Games.Common.GameList
{
    /// <summary>
    /// Two apps are equal by friendly name, or by metadata id when the names differ and both ids
    /// are set.
    /// </summary>
    public class AppIdComparer : IEqualityComparer<App>
    {
        public bool Equals(App app1, App app2)
        {
            // Check whether the objects are equal
            if (app2 is null && app1 is null)
            {
                return true;
            }

            // Check whether any of the compared objects is null
            if (app1 is null || app2 is null)
            {
                return false;
            }

            // I have to bypass the friendly name comparison for UWP games. Unfortunately
            // these games don't have a friendly name in the database as of Horizon Release. 
            // Until the database query performance issue is resolved, this is the workaround.
            if (!app1.FriendlyName.Equals(app2.FriendlyName, StringComparison.Ordinal)
                && !string.IsNullOrEmpty(app1.MetadataId)
                && !string.IsNullOrEmpty(app2.MetadataId))
            {
                return app1.MetadataId.Equals(app2.MetadataId, StringComparison.Ordinal);
            }

            return app1.FriendlyName.Equals(app2.FriendlyName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Equal apps may match by friendly name or by metadata id, so no single field gives a
        /// hash consistent with Equals. All apps therefore share one hash bucket.
        /// </summary>
        public int GetHashCode(App appInfo)
        {
            return 0;
        }
    }
}
