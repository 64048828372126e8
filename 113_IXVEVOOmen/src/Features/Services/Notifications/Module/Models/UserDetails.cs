/*
 * Identifies a user in a notification by id with optional string properties. Both start null, and
 * the dictionary setter compares references, not contents.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Notifications.Module.Models
{
    public class UserDetails
    {
        private string _userId;
        private Dictionary<string, string> _additionalProps;

        public string UserId
        {
            get => _userId;
            set
            {
                if (value != _userId)
                {
                    _userId = value;
                }
            }
        }

        public Dictionary<string, string> AdditionalProps
        {
            get => _additionalProps;
            set
            {
                if (value != _additionalProps)
                {
                    _additionalProps = value;
                }
            }
        }
    }
}
