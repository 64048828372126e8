/*
 * Holds the three R, G and B text-box items of a colour input and turns valid typed values into a
 * Color that is passed to a callback. Events arrive through RGBTextBoxCommand as
 * ColorInputEventData and go to OnRGBTextBoxEvent, which compares each box's text with the last
 * accepted value in _rgbValue. Text that changes while no box has focus is only recorded. Typed
 * text is clamped or reverted and then reported. UpdateRGBTextBox works the other way, pushing a
 * brush's colour into the boxes and refreshing their automation names.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class ColorInputControlViewModel : BindableBase
    {
        #region Delegate

        public delegate void InputColorEvent(Color color);

        #endregion

        #region Constructors and destructor

        public ColorInputControlViewModel(InputColorEvent colorChangedCallback, Orientation orientation)
        {
            _rgbRegEx = new Regex(@"[^0-9]");
            // _rgbValue must be filled before GetRGBTextBoxCollection runs, because the items copy
            // their initial text "0" from it.
            _rgbValue = new string[3] { 0.ToString(), 0.ToString(), 0.ToString() };
            _orientation = Orientation.Vertical;

            // Init
            RGBTextBoxCollection = GetRGBTextBoxCollection();
            Orientation = orientation;
            switch (orientation)
            {
                case Orientation.Horizontal:
                    RGBLabelMargin = new Thickness(0, 0, 12, 7);
                    break;
                case Orientation.Vertical:
                    RGBLabelMargin = new Thickness(0, 0, 12, 14);
                    break;
            }

            // A null callback is allowed; typed colours are then still validated but reported to
            // no one.
            if (colorChangedCallback != null) _inputColorEventHandler += colorChangedCallback;
        }

        #endregion

        #region Fields and properties

        public bool IsRGBTextBoxVisible
        {
            get => _isRGBTextBoxVisible;
            set => SetProperty(ref _isRGBTextBoxVisible, value);
        }

        public ObservableCollection<ColorInputTextBoxMenuItem> RGBTextBoxCollection
        {
            get => _rgbTextBoxCollection;
            set => SetProperty(ref _rgbTextBoxCollection, value);
        }

        public Orientation Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }

        public Thickness RGBLabelMargin
        {
            get => _rGBLabelMargin;
            set => SetProperty(ref _rGBLabelMargin, value);
        }

        public DelegateCommand<object> RGBTextBoxCommand => _rgbTextBoxCommand ?? (_rgbTextBoxCommand = new DelegateCommand<object>(OnRGBTextBoxEvent));

        #endregion

        #region Methods

        /// <summary>
        /// The chained assignment runs right to left, so each channel's value is stored in
        /// _rgbValue before MenuName changes. A TextChanged raised by this update therefore finds
        /// the text equal to the stored value and sends nothing back to the callback. Example: a
        /// brush of (255, 128, 0) gives the boxes "255", "128" and "0". Needs a non-null brush and
        /// the three items built by the constructor.
        /// </summary>
        public void UpdateRGBTextBox(SolidColorBrush brush)
        {
            RGBTextBoxCollection[0].MenuName = _rgbValue[0] = brush.Color.R.ToString();
            RGBTextBoxCollection[1].MenuName = _rgbValue[1] = brush.Color.G.ToString();
            RGBTextBoxCollection[2].MenuName = _rgbValue[2] = brush.Color.B.ToString();
            RGBTextBoxCollection[0].AutomationPropertyName = $"R {Resources.Text_Color}{brush.Color.R.ToString()}";
            RGBTextBoxCollection[1].AutomationPropertyName = $"G {Resources.Text_Color}{brush.Color.G.ToString()}";
            RGBTextBoxCollection[2].AutomationPropertyName = $"B {Resources.Text_Color}{brush.Color.B.ToString()}";
        }

        /// <summary>
        /// Builds one item per channel at indexes 0 to 2, matching the _rgbValue slots. Reading
        /// RGBTextBoxCommand here creates it lazily, so all three items share one command instance.
        /// Indexing Application.Current.Resources needs a running WPF Application.
        /// </summary>
        private ObservableCollection<ColorInputTextBoxMenuItem> GetRGBTextBoxCollection()
        {
            return new ObservableCollection<ColorInputTextBoxMenuItem>
            {
                new ColorInputTextBoxMenuItem
                {
                    MenuIndex = 0,
                    MenuName = _rgbValue[0],
                    MenuAdvancedCommand = RGBTextBoxCommand,
                    MenuStyle = Application.Current.Resources["ColorPickerRGBTextBoxStyle"] as Style,
                    MenuVisibility = false
                },
                new ColorInputTextBoxMenuItem
                {
                    MenuIndex = 1,
                    MenuName = _rgbValue[1],
                    MenuAdvancedCommand = RGBTextBoxCommand,
                    MenuStyle = Application.Current.Resources["ColorPickerRGBTextBoxStyle"] as Style,
                    MenuVisibility = false
                },
                new ColorInputTextBoxMenuItem
                {
                    MenuIndex = 2,
                    MenuName = _rgbValue[2],
                    MenuAdvancedCommand = RGBTextBoxCommand,
                    MenuStyle = Application.Current.Resources["ColorPickerRGBTextBoxStyle"] as Style,
                    MenuVisibility = false
                }
            };
        }

        /// <summary>
        /// Any event other than TextChanged only updates the focus flag. The flag becomes true on
        /// GotFocus and false on any other event, so a text change counts as typed only between a
        /// GotFocus and the next non-TextChanged event.
        /// </summary>
        private void OnRGBTextBoxEvent(object param)
        {
            var eventData = (ColorInputEventData) param;
            if (eventData.EventName.Equals(TextBoxBase.TextChangedEvent.Name))
            {
                // RGBIndex selects both the item and the _rgbValue slot, so it must be 0, 1 or 2.
                int index = eventData.RGBIndex;
                if (!RGBTextBoxCollection[index].MenuName.Equals(_rgbValue[index]))
                {
                    // From framework side
                    if (!_isRGBTextboxGotFocus)
                    {
                        _rgbValue[index] = RGBTextBoxCollection[index].MenuName;
                        return;
                    }

                    // From user side
                    if (IsNumericText(RGBTextBoxCollection[index].MenuName)) // number
                    {
                        if (RGBTextBoxCollection[index].MenuName.Equals(string.Empty)) // empty
                            RGBTextBoxCollection[index].MenuName = 0.ToString();
                        else if (!IsRGBText(RGBTextBoxCollection[index].MenuName)) // out of range
                            RGBTextBoxCollection[index].MenuName = 255.ToString();
                        _rgbValue[index] = RGBTextBoxCollection[index].MenuName;
                        // The full colour is rebuilt from all three stored slots, so editing one
                        // channel still reports a complete Color.
                        byte r = byte.Parse(_rgbValue[0]);
                        byte g = byte.Parse(_rgbValue[1]);
                        byte b = byte.Parse(_rgbValue[2]);
                        _inputColorEventHandler?.Invoke(Color.FromRgb(r, g, b));
                    }
                    else // not a number
                        RGBTextBoxCollection[index].MenuName = _rgbValue[index];
                }
            }
            else
                _isRGBTextboxGotFocus = eventData.EventName.Equals(UIElement.GotFocusEvent.Name);
        }

        /// <summary>
        /// True when the text contains no character outside 0-9, which includes the empty string.
        /// </summary>
        private bool IsNumericText(string text)
        {
            return !_rgbRegEx.IsMatch(text);
        }

        /// <summary>
        /// Range check for 0 to 255. Text that int.Parse rejects, such as an overflowing run of
        /// digits, is logged and counted as out of range.
        /// </summary>
        private bool IsRGBText(string text)
        {
            try
            {
                int value = int.Parse(text);
                if (value >= 0 && value <= 255)
                    return true;
            }
            catch (Exception e)
            {
                this.LogInfo($"IsRGBText: Exception={e.Message}");
            }

            return false;
        }

        #endregion

        #region Fields and properties

        /// <summary>
        /// Matches any single non-digit character.
        /// </summary>
        private readonly Regex _rgbRegEx;
        private bool _isRGBTextBoxVisible;
        /// <summary>
        /// Decides whether a TextChanged counts as user input; true from GotFocus until the next
        /// non-TextChanged event.
        /// </summary>
        private bool _isRGBTextboxGotFocus;
        private InputColorEvent _inputColorEventHandler;
        /// <summary>
        /// Last accepted text for R, G and B. It is compared against the boxes' current text to
        /// detect real changes.
        /// </summary>
        private string[] _rgbValue;
        private ObservableCollection<ColorInputTextBoxMenuItem> _rgbTextBoxCollection;
        private Orientation _orientation;
        private DelegateCommand<object> _rgbTextBoxCommand;
        private Thickness _rGBLabelMargin;

        #endregion
    }
}
