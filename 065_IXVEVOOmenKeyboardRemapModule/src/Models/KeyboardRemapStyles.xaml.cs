/*
 * Code-behind for a resource dictionary. A left-button press routed to TheMouseEvent, bubbling or
 * preview, clears key selection by setting NothingSelect; other events are ignored.
 */
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public partial class KeySelectModel : ResourceDictionary
    {
        private void TheMouseEvent(object sender, MouseEventArgs e)
        {
            switch (e.RoutedEvent.Name)
            {
                case "MouseLeftButtonDown":
                case "PreviewMouseLeftButtonDown":
                    // Both events may fire for one click, but StateManager publishes only on a
                    // change.
                    StateManager.Instance.SetState(UIState.NothingSelect);
                    break;
            }
        }
    }

}
