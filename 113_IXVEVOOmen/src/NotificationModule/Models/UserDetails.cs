/*
 * A user id plus a string-to-string property map; without JsonProperty attributes, JSON keys match
 * the property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVEVO.Omen.NotificationModule.Models 
{
    public class UserDetails
    {
        private string _userId;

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

        private Dictionary<string, string> _additionalProps;

        public Dictionary<string, string> AdditionalProps
        {
            get => _additionalProps;
            set
            {
                // Dictionaries compare by reference here, so only a different instance replaces
                // the field, whatever its contents.
                if (value != _additionalProps)
                {
                    _additionalProps = value;
                }
            }
        }
    }
}
