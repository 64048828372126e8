/*
 * Draws a small badge image showing a notification count. Counts below 1 give no image. A count up
 * to the maximum is drawn inside a circle. A larger count is drawn as the maximum followed by "+".
 * Prime modules use a smaller circle and 8-point text. Other modules use a 14-unit circle and
 * 12-point text, or a rounded pill when the count is over the maximum. The drawing is frozen
 * before it is returned.
 */
using IXVEVO.Omen.Core.Utilities;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class NotificationBadgeHelper
    {
        /// <summary>
        /// Shared by all calls. It supplies the DPI scale passed to each FormattedText as
        /// pixels-per-DIP.
        /// </summary>
        private static readonly OCCCommonStore store = new OCCCommonStore();

        public static DrawingImage GetNotificationBadge(int notificationsCount, int maxCount, Brush foreground, Brush background, Brush border, bool isPrimeModule = false)
        {
            DrawingImage drawingImage = null;
            CoreUtilitiesLogger.LogInfo("getNotificationsBadge: " + notificationsCount.ToString());
            // Zero and negative counts return null, so callers must handle a missing badge.
            if (notificationsCount < 1)
            {
                return drawingImage;
            }

            string countString = notificationsCount.ToString();
            string maxString = maxCount.ToString();

            var drawingGroup = new DrawingGroup();
            var drawingContext = drawingGroup.Open();
            // Example: count 5 with maximum 99 shows "5". Count 120 with maximum 99 uses one of
            // the overflow branches and shows "99+".
            if (notificationsCount <= maxCount)
            {
                if (isPrimeModule)
                {
                    // A circle of radius 6 centred at (6,7) spans 0–12 horizontally and 1–13
                    // vertically.
                    drawingContext.DrawEllipse(
                    background,
                    new Pen(border, 0),
                    new Point(6, 7),
                    6,
                    6);

                    var regularFormattedText = new FormattedText(
                    countString,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    CommonUIConsts.NotificationCountFont,
                    8,
                    foreground,
                    store.DPI_Scale);

                    regularFormattedText.SetFontWeight(FontWeights.Bold);
                    drawingContext.DrawText(
                    regularFormattedText,
                    new Point(4, 3));
                }
                else
                {
                    // A circle of radius 7 centred at (7,8) spans 0–14 horizontally and 1–15
                    // vertically.
                    drawingContext.DrawEllipse(
                    background,
                    new Pen(border, 0),
                    new Point(7, 8),
                    7,
                    7);

                    var regularFormattedText = new FormattedText(
                    countString,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    CommonUIConsts.NotificationCountFont,
                    12,
                    foreground,
                    store.DPI_Scale);

                    regularFormattedText.SetFontWeight(FontWeights.Bold);
                    drawingContext.DrawText(
                    regularFormattedText,
                    new Point(3, 1));
                }
            }
            else if (isPrimeModule)
            {
                drawingContext.DrawEllipse(
                    background,
                    new Pen(border, 0),
                    new Point(6, 7),
                     6,
                    6);
                // On prime modules the maximum and "+" are drawn as a single 8-point string,
                // fitted inside the same small circle.
                var regularFormattedText = new FormattedText(
                maxString + "+",
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                CommonUIConsts.NotificationCountFont,
                8,
                foreground,
                store.DPI_Scale);

                regularFormattedText.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(
                regularFormattedText,
                new Point(2, 3));
            }
            else
            {
                // A 19-by-14 rectangle whose corner radii of 7 equal half its height gives the
                // pill shape for the overflow text.
                drawingContext.DrawRoundedRectangle(
                background,
                new Pen(border, 0),
                new Rect(new Point(0, 0), new Point(19, 14)),
                7,
                7);

                var regularFormattedText = new FormattedText(
                maxString,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                CommonUIConsts.NotificationCountFont,
                12,
                foreground,
                store.DPI_Scale);

                regularFormattedText.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(
                regularFormattedText,
                new Point(3, 0));

                // The "+" is drawn as a separate, smaller 9-point text. It is placed at (10,2) so
                // that it follows the 12-point maximum drawn at (3,0).
                var smallFormattedText = new FormattedText(
                "+",
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                CommonUIConsts.NotificationCountFont,
                9,
                foreground,
                store.DPI_Scale);

                smallFormattedText.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(
                    smallFormattedText,
                    new Point(10, 2));
            }

            // The drawing context has to be closed before the group is wrapped; until then, the
            // group does not hold the drawn content.
            drawingContext.Close();
            drawingImage = new DrawingImage(drawingGroup);
            // Freezing makes the image unmodifiable. This also lets it be used from threads other
            // than the one that created it.
            drawingImage.Freeze();
            return drawingImage;
        }
    }
}
