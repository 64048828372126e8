using System.Windows;

namespace IXVEVO.Omen.MacrosModule.Models
{
    class MacroAttachProperty : DependencyObject
    {
        /// <summary>
        /// Attached property; elements that never set it read Record.
        /// </summary>
        public static readonly DependencyProperty RecordBtnStatusProperty =
            DependencyProperty.RegisterAttached("RecordBtnStatus", typeof(RecordStatus), typeof(MacroAttachProperty), new UIPropertyMetadata(RecordStatus.Record));

        public RecordStatus RecordBtnStatus
        {
            get { return (RecordStatus)GetValue(RecordBtnStatusProperty); }
            set { SetValue(RecordBtnStatusProperty, value); }
        }
        public static readonly DependencyProperty InputPanelFocusedProperty =
         DependencyProperty.RegisterAttached("InputPanelFocused", typeof(bool), typeof(MacroAttachProperty), new UIPropertyMetadata(false, OnInputPanlePropertyChanged));

        public bool InputPanelFocused
        {
            get { return (bool)GetValue(InputPanelFocusedProperty); }
            set { SetValue(InputPanelFocusedProperty, value); }
        }

        /// <summary>
        /// Only a change to true moves focus. Setting false does nothing, and setting true while it
        /// is already true raises no change. A target that is not a UIElement has nothing to focus.
        /// </summary>
        static void OnInputPanlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement control = d as UIElement;
            if (control != null && (bool)e.NewValue)
            {
                control.Focus();
            }
        }
    }
}
