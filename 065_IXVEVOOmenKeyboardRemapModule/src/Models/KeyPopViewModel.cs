/*
 * Popup model with bindable vertical and horizontal offsets and two key labels, original and
 * target. Each label is flattened to a single line when set.
 */
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class KeyPopViewModel : MenuItem
    {
        #region CustomShortcut Properties
        private double _verticalOffset = 0;
        public double VerticalOffset
        {
            get { return _verticalOffset; }
            set { SetProperty(ref _verticalOffset, value, "VerticalOffset"); }
        }
        private double _horizontalOffset = 0;
        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
            set { SetProperty(ref _horizontalOffset, value, "HorizontalOffset"); }
        }
        private string _originalKey;
        public string OriginalKey
        {
            get { return _originalKey; }
            set 
            { 
                // Each line feed becomes a space, so a label set as "Num", line feed, "Lock" is
                // stored as "Num Lock". Null and empty values are stored unchanged, and carriage
                // returns are not touched.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _originalKey, value, "OriginalKey");
            }
        }
        private string _targetKey;
        public string TargetKey
        {
            get { return _targetKey; }
            set 
            { 
                // This uses the same line-feed flattening as OriginalKey.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("\n", " ");
                }
                SetProperty(ref _targetKey, value, "TargetKey"); 
            }
        }
        #endregion
    }
}
