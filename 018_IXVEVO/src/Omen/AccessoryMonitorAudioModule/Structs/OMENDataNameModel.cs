/*
 * A menu item for a data name that adds commands for key-up and lost-focus events, so a view can
 * bind both events to handlers.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class OMENDataNameModel : MenuItem
    {
        public DelegateCommand<KeyEventArgs> OnDataItemKeyUp
        { get; set; }

        public DelegateCommand<RoutedEventArgs> OnDataItemLostFocus
        { get; set; }
    }
}
