/*
 * Contract for one pie-chart legend row, with percentage and color held as preformatted strings.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public interface IPieLegendItem
    {
        string AppName { get; set; }

        string AppIconPath { get; set; }

        string AppPercentage { get; set; }

        string AppColor { get; set; }
    }
}
