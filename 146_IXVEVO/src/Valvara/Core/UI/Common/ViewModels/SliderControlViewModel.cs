using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class SliderControlViewModel : BindableBase
    {
        /// <summary>
        /// The member names are used as MenuData strings and parsed back in OnArrowBtnClick.
        /// Renaming a member changes both sides.
        /// </summary>
        private enum BtnConrtolEnum
        {
            Left,
            Right
        }

        #region Members

        /// <summary>
        /// This starts as an empty instance, so the CurrentValue setter can write through it before
        /// UpdateView supplies real data.
        /// </summary>
        private SliderData _sliderItem = new();

        private TooltipControlViewModel _tooltipVM;

        private string _displayFormat = string.Empty;

        private DelegateCommand<string> _valueControlBtnCommand;

        private string _currentValueStr = String.Empty;

        private MenuItem _btn_Left;

        private MenuItem _btn_Right;

        private double _sliderValue_Maximum;

        private double _sliderValue_Minimum;

        private double _tickFrequency;

        private double _currentValue;

        /// <summary>
        /// This is the baseline for IsDataChanged. Only UpdateView sets it.
        /// </summary>
        private double _originValue;

        private string _defaultStr = String.Empty;
        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a boolean value indicating whether the data has changed or not.
        /// If the current value of the slider changes and is not equal to the original value,
        /// then it is considered as data changed and IsDataChanged will be set to true.
        /// </summary>
        public bool IsDataChanged = false;

        /// <summary>
        /// Gets or sets the SliderData object associated with the SliderControlViewModel.
        /// </summary>
        /// <value>
        /// The SliderData object associated with the SliderControlViewModel.
        /// </value>
        public SliderData SliderData
        {
            get => _sliderItem;
            set => SetProperty(ref _sliderItem, value);
        }

        /// <summary>
        /// Gets or sets the tooltip view model.
        /// </summary>
        public TooltipControlViewModel TooltipVM
        {
            get => _tooltipVM;
            set => SetProperty(ref _tooltipVM, value);
        }

        /// <summary>
        /// Represents a delegate command that is bound to a string type parameter.
        /// </summary>
        private DelegateCommand<string> ValueControlBtnCommand => _valueControlBtnCommand ??= new DelegateCommand<string>(OnArrowBtnClick);

        /// <summary>
        /// Gets or sets the command to handle the SliderValueChanged event.
        /// </summary>
        public DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the left button menu item.
        /// </summary>
        /// <value>The left button menu item.</value>
        public MenuItem Btn_Left
        {
            get => _btn_Left;
            set => SetProperty(ref _btn_Left, value);
        }

        /// <summary>
        /// Gets or sets the right button menu item.
        /// </summary>
        /// <value>The right button menu item.</value>
        public MenuItem Btn_Right
        {
            get => _btn_Right;
            set => SetProperty(ref _btn_Right, value);
        }

        /// <summary>
        /// Gets or sets the maximum value for the slider.
        /// </summary>
        /// <value>
        /// The maximum value for the slider.
        /// </value>
        public double SliderValue_Maximum
        {
            get => _sliderValue_Maximum;
            set => SetProperty(ref _sliderValue_Maximum, value);
        }

        /// <summary>
        /// Gets or sets the minimum value of the slider.
        /// </summary>
        public double SliderValue_Minimum
        {
            get => _sliderValue_Minimum;
            set => SetProperty(ref _sliderValue_Minimum, value);
        }

        /// <summary>
        /// Gets or sets the tick frequency of the slider.
        /// </summary>
        public double TickFrequency
        {
            get => _tickFrequency;
            set => SetProperty(ref _tickFrequency, value);
        }

        /// <summary>
        /// Gets or sets the current value of the slider.
        /// </summary>
        /// <value>
        /// The current value of the slider.
        /// </value>
        public double CurrentValue
        {
            get => _currentValue;
            set
            {
                // This uses exact double equality with the value loaded by UpdateView.
                IsDataChanged = !value.Equals(_originValue);
                // This writes into the clone made in UpdateView, never into the object passed in.
                SliderData.CurrentValue = value;
                SetProperty(ref _currentValue, value);
                // The lines below run on every set, even when SetProperty saw no change.
                var currentValueStrTemp = _currentValue.ToString(_displayFormat);
                CurrentValueStr = currentValueStrTemp;
                AutomationPropertyName = Name + currentValueStrTemp;
                // Btn_Left and Btn_Right are created in the constructor, so they are non-null
                // here.
                Btn_Left.AutomationPropertyName = Name + currentValueStrTemp + Resources.Text_KeystrokeMinus;
                Btn_Right.AutomationPropertyName = Name + currentValueStrTemp + Resources.Text_KeystrokePlus;
            }
        }

        private bool _needShowDefaultStr;
        /// <summary>
        /// Gets or sets a boolean value indicating whether to need show default string.
        /// </summary>
        /// <value>
        /// if true show default string, otherwise show current value.
        /// </value>
        public bool NeedShowDefaultStr
        {
            get => _needShowDefaultStr;
            set
            {
                SetProperty(ref _needShowDefaultStr, value);
                // CaculateWidth reads CurrentValueUnit.Length and DefaultStr.Length. Set a
                // non-null unit through SetDisplayInfo before changing this flag or calling
                // UpdateView.
                CaculateWidth();
            }
        }

        

        /// <summary>
        /// Gets or sets the current value as a string.
        /// </summary>
        /// <value>
        /// The current value as a string.
        /// </value>
        public string CurrentValueStr
        {
            get => _currentValueStr;
            set => SetProperty(ref _currentValueStr, value);
        }

        /// <summary>
        /// Gets or sets the AutomationID of the current value string.
        /// </summary>
        /// <value>
        /// The AutomationID of the current value string.
        /// </value>
        public string CurrentValueStrAutoID { get; set; }

        private string _currentValueUnit;
        /// <summary>
        /// Gets or sets the unit of the current value.
        /// </summary>
        /// <value>
        /// The unit of the current value.
        /// </value>
        public string CurrentValueUnit
        {
            get => _currentValueUnit;
            set => SetProperty(ref _currentValueUnit, value);
        }

        /// <summary>
        /// Gets or sets the default string.
        /// </summary>
        /// <value>
        /// The default string .
        /// </value>
        public string DefaultStr
        {
            get => _defaultStr;
            set => SetProperty(ref _defaultStr, value);
        }

        private string _name;
        /// <summary>
        /// Gets or sets the name of the slider control.
        /// </summary>
        /// <value>
        /// The name of the slider control.
        /// </value>
        public string Name 
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                // This uses the CurrentValueStr of the moment. The CurrentValue setter rebuilds
                // the name again with the newer value.
                AutomationPropertyName = Name + CurrentValueStr;
            }
        }

        private int _infoAreaTextMaxWidth;
        /// <summary>
        /// Gets or sets the maximum width of the information text area.
        /// </summary>
        public int InfoArea_TextMaxWidth
        {
            get => _infoAreaTextMaxWidth;
            set => SetProperty(ref _infoAreaTextMaxWidth, value);
        }
        private int _valueArea_TextWidth;
        /// <summary>
        /// Gets or sets the width of the text area within the value area.
        /// </summary>
        public int ValueArea_TextWidth
        {
            get => _valueArea_TextWidth;
            set => SetProperty(ref _valueArea_TextWidth, value);
        }

        private int _valueAreaWidth;
        /// <summary>
        /// Gets or sets the width of the value area.
        /// </summary>
        public int ValueArea_Width
        {
            get => _valueAreaWidth;
            set => SetProperty(ref _valueAreaWidth, value);
        }

        private string _automationPropertyName;
        /// <summary>
        /// Gets or sets the name of the automation property used for automated testing purposes.
        /// </summary>
        public string AutomationPropertyName
        {
            get => _automationPropertyName;
            set => SetProperty(ref _automationPropertyName, value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the slider control view model.
        /// </summary>
        public SliderControlViewModel()
        {
            // Both buttons share the single lazily created ValueControlBtnCommand.
            Btn_Left = GetArrowBtn(BtnConrtolEnum.Left.ToString());

            Btn_Right = GetArrowBtn(BtnConrtolEnum.Right.ToString());
        }

        /// <summary>
        /// Sets the display information for the view.
        /// </summary>
        /// <param name="displayName">The name to be displayed.</param>
        /// <param name="valueUnit">The unit of the value.</param>
        /// <param name="displayFormat">The format in which the value should be displayed.</param>
        /// <param name="tooltipString">The text shown in the tooltip.</param>
        public void SetDisplayInfo(string displayName, string valueUnit, string displayFormat, string tooltipString)
        {
            Name = displayName;
            CurrentValueUnit = valueUnit;
            _displayFormat = displayFormat;
            // Each call replaces the tooltip view model with a new instance.
            TooltipVM = new TooltipControlViewModel(tooltipString, PopMsgType.Up, null, string.Empty, string.Empty, string.Empty);
        }

        private void CaculateWidth()
        {
            // Each character counts as 10, with a floor of 25. For example, max 100, format "0"
            // and unit "%" give (3+1)*10 = 40. Text width is 60, value area 90, info area
            // 320-90-28 = 202.
            int currentStrWidth = ((SliderValue_Maximum.ToString(_displayFormat).Length + CurrentValueUnit.Length) * 10);
            if (currentStrWidth < 25)
            {
                currentStrWidth = 25;
            }
            ValueArea_TextWidth = (currentStrWidth + 20);

            // When set, the default string's width replaces the value-based width above.
            if (_needShowDefaultStr)
            {
                var lengthPerString = 10;
                // The culture names are compared exactly and case-sensitively. Names like "ja-JP"
                // or "zh-HK" fall back to 10 per character.
                if (System.Globalization.CultureInfo.CurrentCulture.Name.Equals("zh-TW")
                    || System.Globalization.CultureInfo.CurrentCulture.Name.Equals("zh-CN")
                    || System.Globalization.CultureInfo.CurrentCulture.Name.Equals("ja")
                    || System.Globalization.CultureInfo.CurrentCulture.Name.Equals("ko"))
                {
                    lengthPerString = 23;
                }
                int defaultStrWidth = DefaultStr.Length * lengthPerString;
                // For example, a four-character default string gives 40, or 92 in the listed
                // cultures. Anything over 110 is capped.
                defaultStrWidth = defaultStrWidth > 110 ? 110 : defaultStrWidth;
                ValueArea_TextWidth = defaultStrWidth;
            }

            ValueArea_Width = (ValueArea_TextWidth + 30);
            // The info area gets what is left of 320 after the value area and another 28.
            InfoArea_TextMaxWidth = 320 - ValueArea_Width - 20 - 8;
        }

        /// <summary>
        /// Updates the view with the specified data.
        /// </summary>
        /// <param name="data">The slider data to be displayed in the view.</param>
        public void UpdateView(SliderData data)
        {
            // The origin is captured before CurrentValue is assigned, so the loaded value leaves
            // IsDataChanged false.
            _originValue = data.CurrentValue;
            // The clone is assigned before CurrentValue so the setter writes into it. Limits and
            // tick come before CurrentValue, and width comes last once the maximum is known.
            SliderData = data.Clone() as SliderData;
            SliderValue_Maximum = data.SliderValue_Maximum;
            SliderValue_Minimum = data.SliderValue_Minimum;
            TickFrequency = data.TickFrequency;
            CurrentValue = data.CurrentValue;

            CaculateWidth();
        }

        /// <summary>
        /// Gets the customized slider data.
        /// </summary>
        /// <returns>The customized slider data.</returns>
        public SliderData GetCustomizeData()
        {
            // This returns the internal instance itself, not a copy, so caller edits reach this
            // view model.
            _sliderItem.CurrentValue = CurrentValue;

            return _sliderItem; 
        }
        #endregion



        #region Arrow Button Methods

        /// <summary>
        /// Gets the arrow button menu item.
        /// </summary>
        /// <param name="menuData">The menu data.</param>
        /// <returns>The arrow button menu item.</returns>
        public MenuItem GetArrowBtn(string menuData)
        {
            // This needs Application.Current to exist. A missing or non-Style "ArrowButton"
            // resource yields a null MenuStyle.
            return new MenuItem
            {
                MenuStyle = Application.Current.Resources["ArrowButton"] as Style,
                MenuCommand = ValueControlBtnCommand,
                MenuData = menuData,
                MenuEnabled = true
            };
        }

        /// <summary>
        /// Called when an arrow button is clicked.
        /// </summary>
        /// <param name="obj">The object that triggered the event.</param>
        private void OnArrowBtnClick(string obj)
        {
            // Only "Left" and "Right" parse, and the match is case-sensitive. Any other string
            // makes Enum.Parse throw, and null fails on ToString.
            BtnConrtolEnum btn = (BtnConrtolEnum)Enum.Parse(typeof(BtnConrtolEnum), obj.ToString());
            // The 1000 factors cancel, so this is CurrentValue/TickFrequency, rounded only to drop
            // floating error. Each arrow moves to the next whole step: 0.52 with tick 0.1 gives
            // 5.2, Left then gives 0.5 and Right 0.6. A tick of 0 yields NaN or infinity, every
            // bound check below fails, and the value stays.
            double currentCount = Math.Round(CurrentValue * 1000 / (TickFrequency * 1000), 9);

            switch (btn)
            {
                case BtnConrtolEnum.Left:
                    // Steps that would cross a limit are skipped, not clamped. At 90 with max 95
                    // and tick 10, Right does nothing.
                    double decreaseValue = GetStepValue(Math.Ceiling(currentCount) - 1);
                    if (decreaseValue >= SliderValue_Minimum)
                    {
                        CurrentValue = decreaseValue;
                    }
                    break;

                case BtnConrtolEnum.Right:
                    double increaseValue = GetStepValue(Math.Floor(currentCount) + 1);
                    if (increaseValue <= SliderValue_Maximum)
                    {
                        CurrentValue = increaseValue;
                    }
                    break;
            }
        }

        private double GetStepValue(double count)
        {
            double value = count * TickFrequency;
            return double.IsFinite(value) ? (double)((decimal)count * (decimal)TickFrequency) : value;
        }
        #endregion
    }
}
