/*
 * Lists the GA4 dimensions by number, plus the three scopes a dimension can have. Each member's
 * number is the integer index that callers pass, and DimensionLookup uses the member's name as the
 * GA4 parameter name.
 */
namespace IXVEVO.Omen.Core.Analytics.Components.GA4.ProviderAdapter.Enums
{
    /// <summary>
    /// The numbers have gaps and must stay unique. DimensionLookup adds every member to a
    /// dictionary keyed by its number, so two members sharing a number would make its constructor
    /// throw.
    /// </summary>
    internal enum AllDimensions
    {
        system_id = 4,
        module_availability_tag = 5,
        module_loaded_tag = 6,
        country_from_registry = 7,
        language_from_registry = 8,
        sku = 9,
        localization_code = 10,
        hardware_type = 11,
        platform_code = 12,
        platform_number = 13,
        platform_name = 14,
        cycle = 15,
        product_segment = 16,
        country_from_ip = 17,
        country_from_os = 18,
        module_name = 19, // Shared dict keys for events and non event
        sub_module_name = 39,// Shared dict keys for events and non event
        platform_model = 46,
        system_vitals = 47, // event specific
        role =  60, // event specific params(ensure not to overlap)
        auto_sign_in = 61, // event specific params(ensure not to overlap)
        number_of_active_cores = 68,
        country_from_os_iso_code = 71,
        os_culture_info = 72,
        mode_availability_tag = 82,
        platform_manufacturer = 84,
        cpu_name = 85,
        cpu_manufacturer = 86,
        gpu_name = 87,
        gpu_manufacturer = 88,
        memory_available = 89,
        accessories_connected = 90,
        user_welvavel_is_loggedin = 91,
        born_on_date = 93,
        cloud_id = 94,
        third_party_devices_connected = 95,
        os_build_version = 98,
        gpu_memory_available = 99,
        bluetooth_peripherals = 100,
        ram_module_details = 101,
        requeue_count = 102, 
        requeue_cause = 103, 
    }
    
    /// <summary>
    /// User values go to the base provider with the user flag set, Event values go without it, and
    /// Item values go through SetLargeCustomDimension.
    /// </summary>
    public enum DimensionScope
    {
        User,
        Event,
        Item
    }

}
