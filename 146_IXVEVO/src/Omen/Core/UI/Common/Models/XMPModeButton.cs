/*
 * Plain holder for the menu items, image items and click command that make up one mode button; it
 * has no logic of its own.
 */
using Prism.Commands;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class XMPModeButton
    {
        public IMenuItem ModeBorder { get; set; }

        public IMenuItem ModeName { get; set; }

        public ObservableCollection<IMenuItem> ModeInfoCollection { get; set; }

        public IMenuItem ModeImg { get; set; }

        public IMenuItem XMPRam { get; set; }

        public IMenuItem ModeHoverImg { get; set; }

        public DelegateCommand<object> ModeClick { get; set; }
    }
}
