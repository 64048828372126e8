/*
 * Holds the state of a load line slider menu item: its bounds, tick spacing, dot ticks and current
 * value, all as bindable properties. A view drives it through three lazily created commands, one
 * for value changes and two for the start and end of a drag. Value changes during a drag are held
 * back, and the callback fires once with the final value when the drag completes. The owner sets
 * SliderValueChangedCallback to receive values; when it is null, nothing is reported.
 */
using Prism.Commands;
using System.Windows.Media;
namespace IXVEVO.Omen.PerformanceControlModule.Models
{
	public class LoadLineSliderMenuItem : Core.UI.Common.Models.MenuItem
	{
		private double _sliderMinValue;
		private double _sliderMaxValue;
		private double _sliderTickFrequency;
		private DoubleCollection _dotTicks;
		private double _sliderValue;
		public bool _isDraggingSlider = false;
		private DelegateCommand _sliderValueChangedCommand;
		private DelegateCommand<object> _sliderDragStartedCommand;
		private DelegateCommand<object> _sliderDragCompletedCommand;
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

		/// <summary>
		/// Built once, on first read, from the bounds and spacing current at that moment, so later
		/// bound changes do not rebuild it; min 0, max 10 and frequency 2.5 give 0, 2.5, 5, 7.5,
		/// 10. Setting the property replaces the cached list.
		/// </summary>
		public DoubleCollection DotTicks {
			get
			{
				if (_dotTicks == null)
				{
					_dotTicks = new DoubleCollection();
					for (var i = SliderMinValue; i <= SliderMaxValue; i += SliderTickFrequency)
					{
						_dotTicks.Add(i);
					}
				}
				return _dotTicks;
			}
			set
			{
				SetProperty(ref _dotTicks, value);
			}
		}

		public double SliderValue
		{
			get { return _sliderValue; }
			set
			{ 
				SetProperty(ref _sliderValue, value); 
			}
		}
		public DelegateCommand SliderValueChangedCommand
		{
			get
			{
				return _sliderValueChangedCommand ?? (_sliderValueChangedCommand = new DelegateCommand(SliderValueChanged));
			}
		}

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
		/// The flag is cleared first, so the held-back final value gets through the check in
		/// SliderValueChanged.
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
