/*
 * Payload that wraps the string sent when a folder command fires.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class FolderDataInfo
    {
        public string DataInfo { get; set; }
    }
}
