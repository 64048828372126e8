using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    /// <summary>
    /// Benchmark Menu Item
    /// </summary>
    public class BenchmarkMenuItem : MenuItem
    {
        /// <summary>
        /// Menu Button
        /// </summary>
        public IMenuItem MenuButton { get; set; } = null;
    }
}
