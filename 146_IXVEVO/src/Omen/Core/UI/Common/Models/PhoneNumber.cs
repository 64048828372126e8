/*
 * Holds a parsed phone number with its country code and a validity flag.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public sealed class PhoneNumber
    {
        public bool IsValid { get; set; }
        public int CountryCode { get; set; }
        public long Number { get; set; }
    }
}
