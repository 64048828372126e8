/*
 * Groups the four menu items that make up one real-time reading: colour label, value, unit and
 * info.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class RealTimeStruct
    {
        public IMenuItem ColorLabel { get; set; }

        public IMenuItem ValueString { get; set; }

        public IMenuItem ValueUnit { get; set; }

        public IMenuItem ValueInfo { get; set; }
    }
}
