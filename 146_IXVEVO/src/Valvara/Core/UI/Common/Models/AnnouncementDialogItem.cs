/*
 * Holds the settings for one announcement dialog: its key, type, text and cover image, the element
 * it hosts, and where and how large it appears, plus a hide flag. All members are plain
 * auto-properties with no change notification.
 */
using System;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class AnnouncementDialogItem
    {
        /// <summary>
        /// AnnouncementDialogNavigationPayload carries the same Key, Element and HideDialog trio.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The offset point
        /// </summary>
        public Point Offset { get; set; } = new Point(0, 0);

        /// <summary>
        /// The default dialog top value
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// The default dialog left value
        /// </summary>
        public double Left { get; set; }

        public AnnouncementDialogType Type { get; set; }

        public FrameworkElement Element { get; set; }

        public string Title { get; set; }

        public string Content { get; set; } 

        public string CoverImage { get; set; } 

        public string Source { get; set; }

        public AnnouncementDialogPosition Position { get; set; }

        public AnnouncementDialogSize Size { get; set; }

        public AnnouncementDialogButtons Buttons { get; set; }

        public bool HideDialog { get; set; }
    }
}
