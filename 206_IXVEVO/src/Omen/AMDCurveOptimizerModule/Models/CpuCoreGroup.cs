/*
 * Defines which setting the shared buttons target and a bindable collection of core sliders marked
 * as one or two groups.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AMDCurveOptimizerModule.Models
{
    public enum CommonButtonMode
    {
        CPUBoost,
        CPUCores
    }

    public enum CoreGroupMode
    {
        OneGroup,
        TwoGroups
    }

    public class CpuCoreGroup
    {
        public ObservableCollection<CPUCoreSlider> CPUCoreCollection { get; set; }
        public CoreGroupMode CPUCoreGroup { get; set; }
    }
}
