/*
 * Implements IPieLegendItem with plain auto-properties, so reassigning a value raises no change
 * notification.
 */
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.NetworkBoosterModule.Models
{
    public class PieLegendItem : IPieLegendItem
    {
        public string AppName { get; set; }

        public string AppIconPath { get; set; }

        public string AppPercentage { get; set; }

        public string AppColor { get; set; }
    }
}
