/*
 * Contract for the two buttons that switch a keyboard color picker between its basic and advanced
 * views, plus a delegate taking one untyped object.
 */
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public delegate void KBBasicAdvBtnEventHandler(Object o);
    public interface IKBBasicAdvBtnControlViewModel
    {
        IMenuItem ColorPickerBasicBtn { get; set; }

        IMenuItem ColorPickerAdvancedBtn { get; set; }
    }
}
