using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Enums;
using IXVEVO.Omen.AccessoryHeadsetCoolingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.ViewModels
{
    public class CircularSliderControlViewModel : BindableBase
    {
        /// <summary>
        /// Tick angles are in degrees around the dial. Each mode occupies the span between two
        /// neighbouring ticks, and 360 closes the circle.
        /// </summary>
        private static readonly List<double> MyTicks = new List<double>()
                        {
                   0,  // Off
                90, // Min
                180, // Middle
                270, // Max
                360  // End
                        };

        public double SliderMaximum
        {
            get; private set;
        }

        public double SliderMinimum
        {
            get; private set;
        }
        private double _sliderValue;
        public double SliderValue
        {
            get => _sliderValue;
            set => SetProperty(ref _sliderValue, value);
        }

        public CoolingMode _currentMode; // Off, Min, Medium, Max(Default)
        public CoolingMode CurrentMode
        {
            get => _currentMode;
            set => SetProperty(ref _currentMode, value);
        }
        private string _coolingModeText;
        public string CoolingModeText
        {
            get => _coolingModeText;
            set => SetProperty(ref _coolingModeText, value);
        }

        private DelegateCommand<object> _mouseClickCommand;
        private DelegateCommand<object> _mouseClickOffCommand;
        private DelegateCommand<object> _mouseClickMaxCommand;
        public DelegateCommand<object> ValueChangedCommand;
        public DelegateCommand<object> MouseClickCommand => _mouseClickCommand ?? (_mouseClickCommand = new DelegateCommand<object>(ExecuteMouseClickCommand));
        public DelegateCommand<object> MouseClickOffCommand => _mouseClickOffCommand ?? (_mouseClickOffCommand = new DelegateCommand<object>(ExecuteMouseClickOffCommand));
        public DelegateCommand<object> MouseClickMaxCommand => _mouseClickMaxCommand ?? (_mouseClickMaxCommand = new DelegateCommand<object>(ExecuteMouseClickMaxCommand));

        public CircularSliderControlViewModel(DelegateCommand<object> valueChangedCommand, CoolingMode mode = CoolingMode.Max)
        {
            SliderMinimum = MyTicks[0];
            // This gives a range of 0 to 360, which maps one full turn of the dial.
            SliderMaximum = MyTicks[MyTicks.Count - 1];
            // The current mode and slider value are set before the command is stored. A mode set
            // at construction never raises ValueChangedCommand.
            SetCoolingMode(mode);
            ValueChangedCommand = valueChangedCommand;
        }

        /// <summary>
        /// Update slider position when clicking on the slider, and trigger the value change event.
        /// </summary>
        /// <param name="data"></param>
        private void ExecuteMouseClickCommand(object data)
        {
            // Position and mode are updated first, so the callback receives the mode that was just
            // clicked.
            UpdateValue((FrameworkElement)data);
            ValueChangedCommand?.Execute(CurrentMode);
        }

        /// <summary>
        /// Update slider position to pos 0 when clicking on the OFF, and trigger the value change event.
        /// </summary>
        /// <param name="data"></param>
        private void ExecuteMouseClickOffCommand(object data)
        {
            SetCoolingMode(CoolingMode.Off);
            ValueChangedCommand?.Execute(CurrentMode);
        }

        /// <summary>
        /// Update slider position to max position when clicking on the MAX, and trigger the value change event.
        /// </summary>
        /// <param name="data"></param>
        private void ExecuteMouseClickMaxCommand(object data)
        {
            SetCoolingMode(CoolingMode.Max);
            ValueChangedCommand?.Execute(CurrentMode);
        }

        /// <summary>
        /// Update the cooling level according to the position of slider.
        /// </summary>
        /// <param name="element"></param>
        private void UpdateValue(FrameworkElement element)
        {
            // The element is treated as a circle whose centre sits at half its width on both axes,
            // so a non-square element skews the angle.
            double r = element.Width / 2;
            Point posit = Mouse.GetPosition(element);

            var angleR = GetAngleR(posit, r);
            // One full turn maps onto the range. For example, an angle of π/2 gives 360 × (π/2) /
            // 2π = 90.
            SliderValue = (SliderMaximum - SliderMinimum) * angleR / (2 * Math.PI);

            for (int i = 0; i < MyTicks.Count; i++)
            {
                // The first tick above the value picks the mode index. A value of 100 stops at
                // index 2, the tick at 180. A value of exactly 360 matches no tick and leaves the
                // mode unchanged.
                if (SliderValue < MyTicks[i])
                {
                    SetCoolingMode((CoolingMode)i);
                    break;
                }
            }
        }

        /// <summary>
        /// Calculate the angle between the point and the slider center.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private double GetAngleR(Point pos, double radius)
        {
            Point center = new Point(radius, radius);

            double dx = center.X - pos.X;
            double dy = center.Y - pos.Y;

            double d = Math.Sqrt(dx * dx + dy * dy);
            // The angle is measured from straight up, since dy is positive above the centre.
            // Points left of centre are mirrored to 2π minus the angle, so it grows clockwise.
            var angle = Math.Acos((center.Y - pos.Y) / d);
            if (pos.X < radius)
            {
                angle = Math.PI * 2 - angle;
            }

            // A click exactly on the centre makes d zero and the angle NaN. That case is mapped to
            // 0.
            if (!double.IsNaN(angle))
            {
                return angle;
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Update the slider position and the text according to the specific mode.
        /// </summary>
        /// <param name="mode"></param>
        public void SetCoolingMode(CoolingMode mode)
        {
            CurrentMode = mode;
            switch (CurrentMode)
            {
                case CoolingMode.Off:
                    CoolingModeText = Resources.Text_Off;
                    break;
                case CoolingMode.Min:
                    CoolingModeText = Resources.Text_Min;
                    break;
                case CoolingMode.Max:
                    CoolingModeText = Resources.Text_Max;
                    break;
                case CoolingMode.Medium:
                    CoolingModeText = Resources.Text_Medium;
                    break;
            }
            var num = (int)CurrentMode;
            // The thumb sits midway between the tick for this index and the one before it. Index 2
            // gives (180 + 90) / 2 = 135. The mode's integer value must be between 1 and the last
            // tick index.
            SliderValue = (MyTicks[num] + MyTicks[num - 1]) / 2.0;
        }
    }
}
