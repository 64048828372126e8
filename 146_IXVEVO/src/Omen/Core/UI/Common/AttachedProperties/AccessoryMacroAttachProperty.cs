/*
 * Registers two attached properties with this class as owner. RecordBtnStatus holds a RecordStatus
 * that defaults to Record. InputPanelFocused is a flag that gives an element keyboard focus when
 * the flag is set to true. The instance wrappers below read and write both values on an object of
 * this class.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    class AccessoryMacroAttachProperty : DependencyObject
    {
        #region -Attached Property-
        public static readonly DependencyProperty RecordBtnStatusProperty
            = DependencyProperty.RegisterAttached("RecordBtnStatus",
                typeof(RecordStatus), typeof(AccessoryMacroAttachProperty), new UIPropertyMetadata(RecordStatus.Record));

        /// <summary>
        /// Defaults to false. WPF runs the change callback only when the effective value changes,
        /// so setting true again while the flag is already true does not refocus.
        /// </summary>
        public static readonly DependencyProperty InputPanelFocusedProperty =
            DependencyProperty.RegisterAttached("InputPanelFocused", typeof(bool), typeof(AccessoryMacroAttachProperty), new UIPropertyMetadata(false, OnInputPanlePropertyChanged));

        public RecordStatus RecordBtnStatus
        {
            get { return (RecordStatus)GetValue(RecordBtnStatusProperty); }
            set { SetValue(RecordBtnStatusProperty, value); }
        }

        public bool InputPanelFocused
        {
            get { return (bool)GetValue(InputPanelFocusedProperty); }
            set { SetValue(InputPanelFocusedProperty, value); }
        }
        #endregion //Attached Property

        #region PropertyChangeCallBack
        static void OnInputPanlePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Owners that are not UIElements have nothing to focus.
            var uie = d as UIElement;
            // Focus is requested only on the change to true. A change to false leaves focus where
            // it is.
            if (uie != null && (bool)e.NewValue)
            {
                uie.Focus();
            }
        }
        #endregion
    }
}
