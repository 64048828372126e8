/*
 * Holds the state of a power settings slider menu item: labels for both ends, the numeric range,
 * tick spacing, the current value and a unit name. The view drives it through three lazily created
 * commands, one for value changes and two marking the start and end of a drag. Value changes
 * during a drag are dropped. Ending the drag reports the current value once to
 * SliderValueChangedCallback, so the owner sees one update per drag rather than one per step.
 */
using Prism.Commands;
namespace IXVEVO.Omen.PerformanceControlModule.Models
{
	public class PowerSettingsSliderMenuItem : Core.UI.Common.Models.MenuItem
	{
		private string _sliderMinName;
		private string _sliderMaxName;
		private double _sliderMinValue;
		private double _sliderMaxValue;
		private double _sliderTickFrequency;
		private double _sliderValue;
		private string _sliderValueUnitName;
		/// <summary>
		/// Public, but within this class only the drag commands set it; while it is true,
		/// SliderValueChanged does nothing.
		/// </summary>
		public bool _isDraggingSlider = false;
		private DelegateCommand _sliderValueChangedCommand;
		private DelegateCommand<object> _sliderDragStartedCommand;
		private DelegateCommand<object> _sliderDragCompletedCommand;
		public string SliderMinName
		{
			get { return _sliderMinName; }
			set { SetProperty(ref _sliderMinName, value); }
		}
		public string SliderMaxName
		{
			get { return _sliderMaxName; }
			set { SetProperty(ref _sliderMaxName, value); }
		}
		public double SliderMinValue
		{
			get { return _sliderMinValue; }
			set { SetProperty(ref _sliderMinValue, value); }
		}
		public double SliderMaxValue
		{
			get { return _sliderMaxValue; }
			set { SetProperty(ref _sliderMaxValue, value); }
		}
		public double SliderTickFrequency
		{
			get { return _sliderTickFrequency; }
			set { SetProperty(ref _sliderTickFrequency, value); }
		}
		public double SliderValue
		{
			get { return _sliderValue; }
			set { SetProperty(ref _sliderValue, value); }
		}
		public string SliderValueUnitName
		{
			get { return _sliderValueUnitName; }
			set { SetProperty(ref _sliderValueUnitName, value); }
		}
		public DelegateCommand SliderValueChangedCommand
		{
			get
			{
				return _sliderValueChangedCommand ?? (_sliderValueChangedCommand = new DelegateCommand(SliderValueChanged));
			}
		}

		/// <summary>
		/// Passes the current value to the owner's callback, when one is set, unless a drag is
		/// under way.
		/// </summary>
		private void SliderValueChanged()
		{
			if (!_isDraggingSlider)
			{
				SliderValueChangedCallback?.Invoke(SliderValue);
			}
		}

		public DelegateCommand<object> SliderDragStartedCommand
		{
			get
			{
				return _sliderDragStartedCommand ?? (_sliderDragStartedCommand = new DelegateCommand<object>(SliderDragStarted));
			}
		}

		private void SliderDragStarted(object obj)
		{
			_isDraggingSlider = true;
		}

		public DelegateCommand<object> SliderDragCompletedCommand
		{
			get
			{
				return _sliderDragCompletedCommand ?? (_sliderDragCompletedCommand = new DelegateCommand<object>(SliderDragCompleted));
			}
		}

		/// <summary>
		/// Resets the flag before reporting; with the reverse order, the final value of the drag
		/// would be dropped.
		/// </summary>
		private void SliderDragCompleted(object obj)
		{
			_isDraggingSlider = false;
			SliderValueChanged();
		}

		public delegate void SliderValueChangedEventHandler(double value);

		public SliderValueChangedEventHandler SliderValueChangedCallback { get; set; }
	}
}
