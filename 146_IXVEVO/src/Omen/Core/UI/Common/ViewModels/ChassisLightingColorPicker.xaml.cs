/*
 * Contract for a chassis lighting color picker view model. It holds a label and a description
 * label, apply-to-all, apply and cancel buttons, a collection of color buttons, and an event about
 * the picker's visibility.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// The handler receives one untyped object, so a subscriber casts it to use any typed members.
    /// </summary>
    public delegate void ColorPickerEventHandler(Object o);

    public interface IChassisLightingColorPickerViewModel
    {
        string ColorPickerMenuLabel { get; set; }
        string ColorPickerDesMenuLabel { get; set; }
        IMenuItem ColorPickerApplyAllButton { get; set; }
        IMenuItem ColorPickerApplyButton { get; set; }
        IMenuItem ColorPickerCancelButton { get; set; }
        ObservableCollection<IMenuItem> ColorButtonCollection { get; set; }
        event ColorPickerEventHandler ColorPickerVisibilityEvent;
    }
}
