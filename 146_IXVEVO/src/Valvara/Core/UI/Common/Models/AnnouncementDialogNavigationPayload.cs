/*
 * Carries a dialog key, its hosted element and a hide flag for navigation.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class AnnouncementDialogNavigationPayload
    {
        public string Key { get; set; }

        public FrameworkElement Element { get; set; }

        public bool HideDialog { get; set; }
    }
}
