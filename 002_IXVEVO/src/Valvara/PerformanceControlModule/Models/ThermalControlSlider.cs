/*
 * Holds the bindable state of one fan slider in thermal control: its editable name, the
 * temperature it follows, its fan reading and speed, temperature figures, menu flags and custom
 * fan curve data. Each property with a backing field raises change notification through
 * SetProperty. Type, Index and the commands are plain auto-properties, so later changes to them
 * are not pushed to bound views. Handlers for renaming, fan clicks, reset and value or curve
 * changes are not built here; the owner assigns them. Setting ReferenceTemp also sets
 * TemperatureName, so the label follows the chosen source.
 */
using IXVEVO.Omen.Core.Common.PowerControl.Enum;
using IXVEVO.Omen.PerformanceControlModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.Omen.PerformanceControlModule.Models
{
	public class ThermalControlSlider : BindableBase
	{
		private string _name;
		private bool _isNameReadOnly = true;
		private string _temperatureName;
		private ReferenceTemp _referenceTemp;
		/// <summary>
		/// RPM and temperature readings are held as strings; this class does no number formatting
		/// or parsing.
		/// </summary>
		private string _fanRPM;
		/// <summary>
		/// Starts at 50 until a value is assigned.
		/// </summary>
		private int _fanSpeed = 50;
		private string _temperature;
		private string _temperatureLowest;
		private string _temperatureHighest;
		private bool _menuChecked;
		private bool _menuEnabled;
		private string _menuAutomationId;
		private string _menuAutomationId2;
		private bool _isCustomFanCurveEnable;
		private ObservableCollection<CustomFanCurveLineData> _customFanCurveLineDataCollection;
		private PointCollection _lineDataPoints;

		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}
		public bool IsNameReadOnly
		{
			get { return _isNameReadOnly; }
			set { SetProperty(ref _isNameReadOnly, value); }
		}
		public DelegateCommand<object> RenameClick { get; set; }
		public DelegateCommand<KeyEventArgs> RenameKeyUp { get; set; }
		public DelegateCommand<RoutedEventArgs> RenameLostFocus { get; set; }
		public string TemperatureName
		{
			get { return _temperatureName; }
			set { SetProperty(ref _temperatureName, value); }
		}

		public ReferenceTemp ReferenceTemp
		{
			get { return _referenceTemp; }
			set
			{
				SetProperty(ref _referenceTemp, value);
				// The field is stored first, then the label. CPU and GPU get fixed text and
				// Ambient gets a localized resource string. Any other value leaves the previous
				// TemperatureName in place.
				switch (value)
				{
					case ReferenceTemp.CPU:
						TemperatureName = "CPU";
						break;
					case ReferenceTemp.GPU:
						TemperatureName = "GPU";
						break;
					case ReferenceTemp.Ambient:
						TemperatureName = Resources.Text_Ambient;
						break;
					default:
						break;
				}
			}
		}

		public FanType Type { get; set; }
		public int Index { get; set; }

		public string FanRPM
		{
			get { return _fanRPM; }
			set { SetProperty(ref _fanRPM, value); }
		}

		public int FanSpeed
		{
			get { return _fanSpeed; }
			set { SetProperty(ref _fanSpeed, value); }
		}

		public string Temperature
		{
			get { return _temperature; }
			set { SetProperty(ref _temperature, value); }
		}

		public string TemperatureLowest
		{
			get { return _temperatureLowest; }
			set { SetProperty(ref _temperatureLowest, value); }
		}

		public string TemperatureHighest
		{
			get { return _temperatureHighest; }
			set { SetProperty(ref _temperatureHighest, value); }
		}

		public bool MenuChecked
		{
			get { return _menuChecked; }
			set { SetProperty(ref _menuChecked, value); }
		}

		public bool MenuEnabled
		{
			get { return _menuEnabled; }
			set { SetProperty(ref _menuEnabled, value); }
		}

		public string MenuAutomationId
		{
			get { return _menuAutomationId; }
			set { SetProperty(ref _menuAutomationId, value); }
		}

		public string MenuAutomationId2
		{
			get { return _menuAutomationId2; }
			set { SetProperty(ref _menuAutomationId2, value); }
		}

		public bool IsCustomFanCurveEnable
		{
			get { return _isCustomFanCurveEnable; }
			set { SetProperty(ref _isCustomFanCurveEnable, value); }
		}

		public ObservableCollection<CustomFanCurveLineData> CustomFanCurveLineDataCollection
		{
			get { return _customFanCurveLineDataCollection; }
			set { SetProperty(ref _customFanCurveLineDataCollection, value); }
		}

		/// <summary>
		/// Points for drawing the curve. They are set apart from CustomFanCurveLineDataCollection,
		/// and nothing here keeps the two in step.
		/// </summary>
		public PointCollection LineDataPoints
		{
			get { return _lineDataPoints; }
			set { SetProperty(ref _lineDataPoints, value); }
		}

		public DelegateCommand<object> FanClick { get; set; }

		public DelegateCommand<object> ResetButtonClick { get; set; }

		public DelegateCommand<object> OnValueChanged { get; set; }

		public DelegateCommand<object> OnCustomFanCurveEnableChange { get; set; }
	}
}
