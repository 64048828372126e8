/*
 * A plain implementation of IOMENDataControlModel that pairs a name item with collections of
 * indicator and hover items, plus an untyped DataObject carried with the entry.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class OMENDataControlModel : IOMENDataControlModel
    {
        public IMenuItem DataName
        { get; set; }

        public ObservableCollection<IMenuItem> DataIndicatorCollection
        { get; set; }

        public ObservableCollection<IMenuItem> DataHoverCollection
        { get; set; }

        public object DataObject
        { get; set; }
    }
}
