// IXVEVO.Omen.SDKs.OmenProfilesToolbar: the event data the profiles toolbar sends when the user picks a profile
// (ProfilesToolbarControl.ProfileSelectedFromUi); a namespace root that no part holds.
using System;
using Ixvevo.Omen.SDKs.OmenProfileInterfaces.DataStructures;

namespace IXVEVO.Omen.SDKs.OmenProfilesToolbar.Events
{
    public class ProfileMetadataEventArgs : EventArgs
    {
        public ProfileMetadataEventArgs(IProfileMetadata profileMetadata)
        {
            ProfileMetadata = profileMetadata;
        }

        public IProfileMetadata ProfileMetadata { get; }
    }
}
