/*
 * Works out the top-left point for a pointer-style dialog next to an anchor rectangle. The point
 * depends on which side the pointer sits, the anchor's bounds, the dialog size, a scale factor, a
 * pixels-per-DIP divisor and fixed offsets. All inputs are set once in the constructor.
 * CalculateDialogLocation picks one of four private placement methods; the Top and Bottom
 * placements share a scaled horizontal anchor centre.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public class DialogPlacement
    {
        /// <summary>
        /// The constructor assigns every one of these fields, so the initial values below are never
        /// what the placement methods read.
        /// </summary>
        private Rect _anchor;
        private double _pixelsPerDip = 1;
        private double _scale = 1;
        private double _dialogWidth = 2;
        private double _dialogHeight = 2;
        private double _leftOffset = 8;
        private double _topOffset = 8;

        public DialogPlacement(double PixelsPerDip, double Scale, Rect Anchor, double DialogWidth, double DialogHeight, double LeftOffset = 8, double TopOffset = 8)
        {
            _pixelsPerDip = PixelsPerDip;
            _scale = Scale;
            _anchor = Anchor;
            _dialogWidth = DialogWidth;
            _dialogHeight = DialogHeight;
            _leftOffset = LeftOffset;
            _topOffset = TopOffset;
        }

        public Point CalculateDialogLocation(InfoTipPointerLocation pointerLocation)
        {
            Point location = new Point();

            // A pointer location not handled here falls through and returns the default point
            // (0,0).
            switch (pointerLocation)
            {
                case InfoTipPointerLocation.Left:
                    location = GetLeftPlacement();
                    break;
                case InfoTipPointerLocation.Right:
                    location = GetRightPlacement();
                    break;
                case InfoTipPointerLocation.Top:
                    location = GetTopPlacement();
                    break;
                case InfoTipPointerLocation.Bottom:
                    location = GetBottomPlacement();
                    break;
            }

            return location;
        }

        private Point GetLeftPlacement()
        {
            Point point = new Point();

            // The dialog's and the anchor's half-heights are scaled so that their midpoints line
            // up vertically. Example: dialog height 100, anchor height 20 and scale 1.5 give 75 -
            // 15, so deltaY is 60 and the dialog starts 60 above the anchor's top.
            double dialogHalfHeight = _dialogHeight / 2 * _scale;
            double anchorHalfHeight = _anchor.Height / 2 * _scale;
            double deltaY = dialogHalfHeight - anchorHalfHeight;

            // The dialog sits to the right of the anchor's left edge, shifted by the unscaled left
            // offset.
            point.X = _anchor.X / _pixelsPerDip + _leftOffset;
            point.Y = _anchor.Y / _pixelsPerDip - deltaY;

            return point;
        }

        private Point GetRightPlacement()
        {
            Point point = new Point();

            double dialogHalfHeight = _dialogHeight / 2 * _scale;
            double anchorHalfHeight = _anchor.Height / 2 * _scale;
            double dialogWidthInPx = _dialogWidth * _scale;
            double leftOffsetInPx = (double)_anchor.Height / 2 * _scale;
            double deltaY = dialogHalfHeight - anchorHalfHeight;

            // Moves left by the scaled dialog width plus half the scaled anchor height.
            point.X = _anchor.X / _pixelsPerDip - (dialogWidthInPx + leftOffsetInPx);
            point.Y = _anchor.Y / _pixelsPerDip - deltaY;

            return point;
        }

        private Point GetTopPlacement()
        {
            Point point = new Point();

            var dialogHalfWidth = _dialogWidth / 2;
            point.X = GetHorizontalAnchorCenter() - dialogHalfWidth;
            // Places the dialog below the anchor: its bottom edge plus the top offset, converted
            // through pixels-per-DIP.
            point.Y = (_anchor.Y + _anchor.Height + _topOffset) / _pixelsPerDip;

            return point;
        }

        private Point GetBottomPlacement()
        {
            Point point = new Point();

            var dialogHalfWidth = _dialogWidth / 2;
            // Centres the dialog on the anchor, then shifts it left by the scaled left offset.
            point.X = GetHorizontalAnchorCenter() - (dialogHalfWidth + (_leftOffset * _scale));
            // Places the dialog above the anchor: dialog height and scaled offset are subtracted
            // from the scaled top. Example: anchor Y 200, scale 1, height 50, offset 8 gives Y =
            // 142.
            point.Y = (_anchor.Y * _scale) - _dialogHeight - (_topOffset * _scale);

            return point;
        }

        private double GetHorizontalAnchorCenter()
        {
            var anchorHalfWidth = _anchor.Width / 2;
            // Example: anchor X 100, width 40 and scale 1.25 give (100 + 20) * 1.25 = 150.
            return (_anchor.X + anchorHalfWidth) * _scale;
        }
    }
}
