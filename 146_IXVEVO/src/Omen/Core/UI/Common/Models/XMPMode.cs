/*
 * Two modes for an XMP setting: Default (0) and Turbo (1).
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public enum XMPMode
    {
        Default,
        Turbo
    }
}
