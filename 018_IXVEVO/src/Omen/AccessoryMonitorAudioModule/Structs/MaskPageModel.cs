/*
 * Content of a mask page: a message, an input field, a set of confirm buttons and a warning line,
 * all held as menu items for binding.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class MaskPageModel
    {
        public IMenuItem MaskText
        { get; set; }

        public IMenuItem MaskInputText
        { get; set; }

        public ObservableCollection<IMenuItem> ConfirmButtonCollection
        { get; set; }

        public IMenuItem MaskWarningText
        { get; set; }
    }
}
