using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.CloudProfiles.ProfileDatabase
{
    /// <summary>
    /// Repository row of one profile entry: its timestamp and deletion flags (stored as 0/1).
    /// </summary>
    public class ProfileEntry : IEntry
    {
        public string ID { get; set; }
        public long Timestamp { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsValueDeleted { get; set; }

        public Dictionary<string, object> GetProperties()
        {
            return new Dictionary<string, object>
            {
                { nameof(ID), ID },
                { nameof(Timestamp), Timestamp },
                { nameof(IsDeleted), IsDeleted ? 1 : 0 },
                { nameof(IsValueDeleted), IsValueDeleted ? 1 : 0 }
            };
        }

        public void SetProperty(string propertyName, int value)
        {
            if (propertyName == nameof(IsDeleted))
            {
                IsDeleted = value != 0;
            }
            else if (propertyName == nameof(IsValueDeleted))
            {
                IsValueDeleted = value != 0;
            }
        }

        public void SetProperty(string propertyName, long value)
        {
            if (propertyName == nameof(Timestamp))
            {
                Timestamp = value;
            }
            else
            {
                SetProperty(propertyName, (int)value);
            }
        }

        public void SetProperty(string propertyName, string value)
        {
            if (propertyName == nameof(ID))
            {
                ID = value;
            }
        }

        public void SetProperty(string propertyName, byte[] value)
        {
        }
    }
}
