/*
 * Extends a menu item with vertical and horizontal offsets; each is kept in its own backing field
 * and is written only through the inherited SetProperty.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class DeletePopViewModel : MenuItem
    {
        /// <summary>
        /// Both offsets start at 0 until their setter is first called.
        /// </summary>
        private double _verticalOffset;
        private double _horizontalOffset;
        public double VerticalOffset
        {
            get
            {
                return this._verticalOffset;
            }
            set
            {
                this.SetProperty(ref this._verticalOffset, value);
            }
        }

        public double HorizontalOffset
        {
            get
            {
                return this._horizontalOffset;
            }
            set
            {
                this.SetProperty(ref this._horizontalOffset, value);
            }
        }
    }
}
