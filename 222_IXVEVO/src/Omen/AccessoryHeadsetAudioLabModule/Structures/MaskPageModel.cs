/*
 * Holds the items of a mask page: message text, an input field, a collection of confirm buttons
 * and a warning text.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class MaskPageModel
    {
        public IMenuItem MaskText { get; set; }

        public IMenuItem MaskInputText { get; set; }

        public ObservableCollection<IMenuItem> ConfirmButtonCollection { get; set; }

        public IMenuItem MaskWarningText { get; set; }
    }
}
