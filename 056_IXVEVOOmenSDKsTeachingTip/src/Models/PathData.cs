/*
 * One pagination dot; CurrentPoint marks the page being shown.
 */
namespace IXVEVO.Omen.SDKs.TeachingTip.Models
{
    public class PathData
    {
        /// <summary> 目前索引的路徑資訊 </summary>
        public bool CurrentPoint { get; set; }
    }
}
