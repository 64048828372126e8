/*
 * Defines one data entry with a name item, collections of indicator and hover items, and an
 * untyped payload. It also defines a name item that exposes commands for key-up and lost-focus
 * events.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class OMENDataControlModel : IOMENDataControlModel
    {
        public IMenuItem DataName { get; set; }

        public ObservableCollection<IMenuItem> DataIndicatorCollection { get; set; }

        public ObservableCollection<IMenuItem> DataHoverCollection { get; set; }

        /// <summary>
        /// Typed as object, so readers must cast it back to whatever type was stored.
        /// </summary>
        public object DataObject { get; set; }
    }

    public class OMENDataNameModel : MenuItem
    {
        public DelegateCommand<KeyEventArgs> OnDataItemKeyUp { get; set; }
        public DelegateCommand<RoutedEventArgs> OnDataItemLostFocus { get; set; }
    }
}
