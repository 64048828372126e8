/*
 * Builds a table from dimension number to GA4 parameter name and scope, which GA4ProviderAdapter
 * queries for each integer index. The constructor walks every AllDimensions member and assigns a
 * scope from two fixed lists, defaulting to User. After construction, lookups only read the table.
 */
using IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter.Enums;

namespace IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter
{
    public class DimensionLookup 
    {
        private readonly System.Collections.Generic.IDictionary<int, GA4DimensionInfo> _dimensionLookup;

        /// <summary>
        /// Field initializers run before this body, so both scope lists below are filled when the
        /// loop reads them, even though they are declared later. The event list is checked first,
        /// so a member in both lists would get Event. For example, cloud_id becomes Event, gpu_name
        /// becomes Item, and country_from_ip, which is in neither list, becomes User.
        /// </summary>
        public DimensionLookup()
        {
            _dimensionLookup = new System.Collections.Generic.Dictionary<int, GA4DimensionInfo>();
            foreach (AllDimensions dimension in System.Enum.GetValues(typeof(AllDimensions)))
            {
                DimensionScope scope = DimensionScope.User;
                if (_eventDimensions.Contains(dimension))
                {
                    scope = DimensionScope.Event;
                }
                else if (_itemDimensions.Contains(dimension))
                {
                    scope = DimensionScope.Item;
                }
                AddDimension(dimension, scope);
            }
        }
        private readonly System.Collections.Generic.IList<AllDimensions> _eventDimensions = new System.Collections.Generic.List<AllDimensions>
        {
            AllDimensions.module_name,
            AllDimensions.sub_module_name,
            AllDimensions.system_vitals,
            AllDimensions.role,
            AllDimensions.auto_sign_in,
            AllDimensions.ram_module_details,
            AllDimensions.cloud_id
        };

        private readonly System.Collections.Generic.IList<AllDimensions> _itemDimensions = new System.Collections.Generic.List<AllDimensions>
        {
            AllDimensions.accessories_connected,
            AllDimensions.third_party_devices_connected,
            AllDimensions.bluetooth_peripherals,
            AllDimensions.module_availability_tag,
            AllDimensions.module_loaded_tag,
            AllDimensions.cpu_name,
            AllDimensions.system_id,
            AllDimensions.sku,
            AllDimensions.gpu_name,
            AllDimensions.gpu_manufacturer,
            AllDimensions.platform_manufacturer
        };

        private void AddDimension(AllDimensions dimension, DimensionScope scope)
        {
            // The enum member's name, such as os_culture_info, is stored as the parameter name
            // under its number, here 72.
            _dimensionLookup.Add((int)dimension, new GA4DimensionInfo(dimension.ToString(), scope));
        }

        /// <summary>
        /// Returns false, with info set to null, for any number not in AllDimensions, such as 20.
        /// </summary>
        public bool IsGA4Dimension(int index, out GA4DimensionInfo info)
        {
            return _dimensionLookup.TryGetValue(index, out info);
        }
    }

    /// <summary>
    /// Holds the name and scope of one dimension; both are fixed at construction because their
    /// setters are private.
    /// </summary>
    public class GA4DimensionInfo
    {
        public string Name { get; private set; }
        public DimensionScope Scope { get; private set; }

        public GA4DimensionInfo(string name, DimensionScope scope)
        {
            Name = name;
            Scope = scope;
        }
    }
}
