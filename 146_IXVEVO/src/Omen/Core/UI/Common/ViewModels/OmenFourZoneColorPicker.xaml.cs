/*
 * Contract for a four-zone color picker: labels, a common button collection, a visibility event, a
 * hook for when the control has loaded, and an animation flag. The visibility event uses
 * ColorPickerEventHandler, the delegate declared with the chassis picker.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void FourZoneColorPickerEventHandler(Object o);
    public interface IFourZoneColorPickerViewModel
    {
        string ColorPickerMenuLabel { get; set; }
        string ColorPickerDesMenuLabel { get; set; }
        ObservableCollection<IMenuItem> CommonButtonCollection { get; set; }
        event ColorPickerEventHandler ColorPickerVisibilityEvent;
        void ColorPickerControlLoaded();
        bool IsAnimation { get; set; }
    }
}
