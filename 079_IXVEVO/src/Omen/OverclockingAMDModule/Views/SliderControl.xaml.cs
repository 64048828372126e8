/*
 * Wraps a WPF slider named sliderValue with left and right arrow commands, and records in the
 * ChangeAction dependency property how the user last changed its value. Each arrow command moves
 * the value by one TickFrequency and clamps it to Minimum or Maximum, then sets ChangeAction to
 * ArrowButton. Finishing a thumb drag sets ChangeAction to Slider. Bindings to ChangeAction can
 * therefore tell which input produced the current value.
 */
using IXVEVO.Omen.OverclockingAMDModule.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    /// <summary>
    /// SliderControl.xaml 的互動邏輯
    /// </summary>
    public partial class SliderControl : UserControl
    {
        /// <summary>
        /// Defaults to None, and is registered with a callback that writes the new value back onto
        /// the property.
        /// </summary>
        public static readonly DependencyProperty ChangeActionProperty = DependencyProperty.Register(nameof(ChangeAction), typeof(LastChangeActionType), typeof(SliderControl), new PropertyMetadata(LastChangeActionType.None, OnChangeActionChanged));
        public LastChangeActionType ChangeAction
        {
            get { return (LastChangeActionType)GetValue(ChangeActionProperty); }
            set { SetValue(ChangeActionProperty, value); }
        }

        private static void OnChangeActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Returns early if the callback fires for an object that is not a SliderControl.
            var control = d as SliderControl;
            if (control == null)
            {
                return;
            }
            control.ChangeAction = (LastChangeActionType)e.NewValue;
        }

        private Prism.Commands.DelegateCommand<object> _leftArrowButtonCommand;
        public Prism.Commands.DelegateCommand<object> LeftArrowButtonCommand
        {
            get
            {
                // The command is built on the first get and cached, so every binding reuses one
                // instance.
                if (_leftArrowButtonCommand == null)
                {
                    lock (this)
                    {
                        _leftArrowButtonCommand = new Prism.Commands.DelegateCommand<object>((obj) =>
                        {
                            // Steps down by one tick. For example, Value 5 with TickFrequency 1
                            // gives 4, while Value 0.5 gives -0.5, which is clamped to a Minimum
                            // of 0.
                            var leftValue = this.sliderValue.Value - this.sliderValue.TickFrequency;
                            if (leftValue < this.sliderValue.Minimum)
                            {
                                this.sliderValue.Value = this.sliderValue.Minimum;
                            }
                            else
                            {
                                this.sliderValue.Value = leftValue;
                            }
                            // This is set even when the value was already at Minimum and did not
                            // move.
                            this.ChangeAction = LastChangeActionType.ArrowButton;
                        });
                    }
                }
                return _leftArrowButtonCommand;
            }
        }

        private Prism.Commands.DelegateCommand<object> _rightArrowButtonCommand;
        public Prism.Commands.DelegateCommand<object> RightArrowButtonCommand
        {
            get
            {
                if (_rightArrowButtonCommand == null)
                {
                    lock (this)
                    {
                        _rightArrowButtonCommand = new Prism.Commands.DelegateCommand<object>((obj) =>
                        {
                            // Mirrors the left step. Value 9.5 with TickFrequency 1 gives 10.5,
                            // which is clamped to a Maximum of 10.
                            var rightValue = this.sliderValue.Value + this.sliderValue.TickFrequency;
                            if (rightValue > this.sliderValue.Maximum)
                            {
                                this.sliderValue.Value = this.sliderValue.Maximum;
                            }
                            else
                            {
                                this.sliderValue.Value = rightValue;
                            }
                            this.ChangeAction = LastChangeActionType.ArrowButton;
                        });
                    }
                }
                return _rightArrowButtonCommand;
            }
        }

        public SliderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the end of a thumb drag marks Slider; track clicks and key presses do not set
        /// ChangeAction in this code.
        /// </summary>
        private void sliderValue_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            ChangeAction = LastChangeActionType.Slider;
        }
    }
}
