/*
 * Holds the state of a value slider: its value, range, tick step, type, font size, arrow and
 * display items, tooltip item, and how it last changed. Nearly every property writes through the
 * base class's SetProperty.
 */
using System.Diagnostics.CodeAnalysis;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class SliderMenuItem : OCAMDMenuItem
    {
        public double Value { get => _value; set => SetProperty(ref _value, value); }

        public double Min { get => _min; set => SetProperty(ref _min, value); }

        public double Max { get => _max; set => SetProperty(ref _max, value); }

        public UIType UIType { get => _type; set => SetProperty(ref _type, value); }

        public double DisplayFontSize { get => _displayFontSize; set => SetProperty(ref _displayFontSize, value); }

        public double TickFrequency { get => _tickFrequency; set => SetProperty(ref _tickFrequency, value); }

        public IMenuItem LeftArrowButton { get => _leftArrowButton; set => SetProperty(ref _leftArrowButton, value); }

        public IMenuItem RightArrowButton { get => _rightArrowButton; set => SetProperty(ref _rightArrowButton, value); }

        public IMenuItem DisplayValueItem { get => _displayValueItem; set => SetProperty(ref _displayValueItem, value); }

        /// <summary>
        /// Unlike its neighbours, this is a plain auto-property, so assigning it does not go
        /// through SetProperty.
        /// </summary>
        public IMenuItem InfoButtonMenuItem { get; set; }

        public IMenuItem InfoToolTipMenuItem { get => _infoToolTip; set => SetProperty(ref _infoToolTip, value); }

        /// <summary>
        /// Records whether the last change came from the slider, an arrow button or a bar. It
        /// starts at None.
        /// </summary>
        public LastChangeActionType ActionType { get => _action; set => SetProperty(ref _action, value); }

        /// <summary>
        /// Value, Min and Max all start at double.MaxValue rather than 0. A slider that has not
        /// been set up therefore reads as that value, not as an empty range.
        /// </summary>
        private double _value = double.MaxValue;
        private double _min = double.MaxValue;
        private double _max = double.MaxValue;
        /// <summary>
        /// Defaults to steps of 1 until a caller sets it.
        /// </summary>
        private double _tickFrequency = 1;
        private UIType _type = UIType.None;
        private double _displayFontSize;
        private IMenuItem _leftArrowButton;
        private IMenuItem _rightArrowButton;
        private IMenuItem _displayValueItem;
        private IMenuItem _infoToolTip;
        private LastChangeActionType _action = LastChangeActionType.None;
    }
}
