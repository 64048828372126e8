/*
 * Two plain data holders for laying out macro key visuals. KeyPosition groups one key's anchor
 * points and popup top offsets, and KeyStyleData groups the shared sizes, the grid offsets and the
 * normal and hover brushes. Each constructor copies its arguments one-to-one into public fields
 * with no checks, so any value, including a negative or NaN double, is kept exactly as given.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Structure
{
    /// <summary>
    /// Point is a value type, so each stored point is a copy: changing a field later leaves the
    /// caller's variable untouched, and the reverse also holds.
    /// </summary>
    public class KeyPosition
    {
        public Point KeyButtonPos;
        public Point KeySettingPos;
        public Point KeyLineStartPos;
        public Point KeySettingEndPos;
        public Point KeyButtonEndPos;
        public double KeyPopupTop;
        public double WarningMessagePopupTop;

        public KeyPosition(Point keyButtonPos, Point keySettingPos, Point keyLineStartPos, Point keySettingEndPos, Point keyButtonEndPos,
                           double keyPopupTop, double warningMessagePopupTop)
        {
            KeyButtonPos = keyButtonPos;
            KeySettingPos = keySettingPos;
            KeyLineStartPos = keyLineStartPos;
            KeySettingEndPos = keySettingEndPos;
            KeyButtonEndPos = keyButtonEndPos;
            KeyPopupTop = keyPopupTop;
            WarningMessagePopupTop = warningMessagePopupTop;
        }
    }

    public class KeyStyleData
    {
        public double KeySettingWidth;
        public double KeySettingHeight;
        public double KeyAssignTextWidth;
        public double MainGridToMacroKeyLayoutGridLeftShift;
        public double MainGridToMacroKeyLayoutGridTopShift;
        /// <summary>
        /// SolidColorBrush is a reference type, so these two fields share the caller's brush
        /// objects rather than copying them, and a null brush is stored as null.
        /// </summary>
        public SolidColorBrush KeySettingNormalBrush;
        public SolidColorBrush KeySettingHoverBrush;

        public KeyStyleData(double keySettingWidth, double keySettingHeight, double keyAssignTextWidth,
                            double mainGridToMacroKeyLayoutGridLeftShift, double mainGridToMacroKeyLayoutGridTopShift,
                            SolidColorBrush keySettingNormalBrush, SolidColorBrush keySettingHoverBrush)
        {
            KeySettingWidth = keySettingWidth;
            KeySettingHeight = keySettingHeight;
            KeyAssignTextWidth = keyAssignTextWidth;
            MainGridToMacroKeyLayoutGridLeftShift = mainGridToMacroKeyLayoutGridLeftShift;
            MainGridToMacroKeyLayoutGridTopShift = mainGridToMacroKeyLayoutGridTopShift;
            KeySettingNormalBrush = keySettingNormalBrush;
            KeySettingHoverBrush = keySettingHoverBrush;
        }
    }
}
