/*
 * Slider that rewrites its built-in auto tooltip during thumb drags, so it shows ValueTag as a
 * temperature followed by the slider's own text as a percent. The tooltip is read once by
 * reflection from the base Slider's non-public field and then cached. The base drag handlers run
 * first, so the tooltip already holds the value text when it is wrapped.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.PerformanceControlModule.Views
{
    //This class is just a code extension of slider to show customized tooltip(<temp>°<tempUnit> <RPM>%).
    //So please don't add a xaml for it
    internal class FormattedSlider : Slider
    {
        private ToolTip _autoToolTip;
        private ToolTip AutoToolTip
        {
            get
            {
                if (_autoToolTip == null)
                {
                    var _autoToolTipFieldInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The field stays null until the base slider has created its tooltip, so the
                    // lookup repeats on later drags until a tooltip is found.
                    _autoToolTip = _autoToolTipFieldInfo.GetValue(this) as ToolTip;
                }
                return _autoToolTip;
            }
        }
        #region Overrides

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);

            FormatAutoToolTipContent();
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);

            FormatAutoToolTipContent();
        }

        #endregion
        #region AutoToolTip Formatter
        public int ValueTag
        {
            get => (int)GetValue(ValueTagProperty);
            set => SetValue(ValueTagProperty, value);
        }

        /// <summary>
        /// Defaults to 0, so an unset ValueTag shows as 0°C.
        /// </summary>
        private static readonly DependencyProperty ValueTagProperty =
            DependencyProperty.Register("ValueTag", typeof(int), typeof(FormattedSlider), new FrameworkPropertyMetadata(0));
        private void FormatAutoToolTipContent()
        {
                if (AutoToolTip == null) return;
                // Example: ValueTag 60 and base content "45" give "60°C 45%".
                AutoToolTip.Content = string.Format("{0}°C {1}%",ValueTag, AutoToolTip.Content);
        }

        #endregion
    }
}
