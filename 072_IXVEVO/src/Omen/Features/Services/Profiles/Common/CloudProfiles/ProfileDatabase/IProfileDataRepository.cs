using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase
{
    public interface IProfileDataRepository
    {
        void AddProfileEntry(string entry, long timeStamp);

        long GetTimestamp(string entry);

        long GetGreatestTimestampForProfile(string entry);

        List<Tuple<string, long>> GetDeletedValues();

        bool DeleteProfile(string entry);

        bool DeleteValue(string entry);
    }
}
