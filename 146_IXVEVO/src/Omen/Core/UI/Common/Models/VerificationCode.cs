/*
 * Holds a numeric verification code with a flag for whether it is valid.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public sealed class VerificationCode
    {
        public bool IsValid { get; set; }
        public long Number { get; set; }
    }
}
