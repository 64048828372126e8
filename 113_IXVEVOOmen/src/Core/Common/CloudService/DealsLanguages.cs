/*
 * An empty serializable class with no members or data.
 */
namespace IXVEVO.Omen.Core.Common.CloudService
{
    [System.Serializable]
    public class DealsLanguages
    {
    }
}
