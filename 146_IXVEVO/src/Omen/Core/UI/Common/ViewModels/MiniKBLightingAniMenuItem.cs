/*
 * Extends the keyboard lighting animation menu item with a second group name and a second style;
 * only the style raises change notifications.
 */
namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    using System.Windows;
    using Prism.Commands;
    using Prism.Mvvm;
    using IXVEVO.Omen.Core.UI.Common.Models;

    public class MiniKBLightingAniMenuItem : KBLightingAniMenuItem
    {
        public string Menu2ndGroupName { get; set; }

        private Style _menu2ndStyle;

        public Style Menu2ndStyle
        {
            get { return _menu2ndStyle; }
            set { SetProperty(ref _menu2ndStyle, value); }
        }
    }
}
