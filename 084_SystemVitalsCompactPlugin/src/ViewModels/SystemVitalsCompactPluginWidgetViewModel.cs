/*
 * Builds and refreshes a compact list of system vitals tiles (CPU, GPU when a discrete GPU exists,
 * RAM, FPS, upload and download) and republishes the list through SystemPerformanceEvent after
 * every change. The constructor loads the config, opens the shared named pipes and applies the
 * theme. StartMonitor, called through InitSystemMonitoring, builds the tiles once and starts a
 * loop that refreshes them about every 1.1 seconds on the UI thread. FPS text and CPU, GPU and
 * network samples arrive through pipe callbacks that write static fields, which the loop then
 * reads, while RAM comes from the model. Registration with the FPS helper and the performance
 * monitor follows the plugin's closed, activated and locked flags together with the per-tile flags
 * in configs[0], and UpdateConfig does nothing until the tiles exist.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.Enums;
using IXVEVO.Omen.Core.Common.Events;
using Microsoft.Win32;
using Prism.Mvvm;
using Newtonsoft.Json;
using log4net;
using SystemVitalsCompactPlugin.Models;
using System.Collections.ObjectModel;
using MenuItem = SystemVitalsCompactPlugin.Models.MenuItem;


namespace SystemVitalsCompactPlugin.ViewModels
{
	/// <summary>
	/// The view model of the widget plugin.<br/>
	/// Can implement this class for each widget if main view model is not required.
	/// </summary>
	public class SystemVitalsCompactPluginWidgetViewModel : BindableBase
    {
		//Logger
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		// --------------------- Properties ---------------------
		double _textTransparency = 1;
		/// <summary>
		/// Tiles take this value only when UpdateTextOpacity runs, so setting the property alone
		/// leaves existing tiles unchanged.
		/// </summary>
		public double TextTransparency
		{
			get { return _textTransparency; }
			set
			{
				if (_textTransparency != value)
				{
					SetProperty(ref _textTransparency, value);
				}
			}
		}
		 
		double _backgroundTransparency = 1;
		/// <summary>
		/// Copied into each tile by UpdateBGOpacity and also used there as the Opacity of the
		/// rebuilt InfoBackgroundColor brush.
		/// </summary>
		public double BackgroundTransparency 
		{ 
			get { return _backgroundTransparency; }
			set
			{
				if (_backgroundTransparency != value)
				{
					SetProperty(ref _backgroundTransparency, value);
				}
			}    
		}

		Brush _textColor = new SolidColorBrush{ Color = Color.FromRgb(0xEE, 0xEE, 0xEE) };
		/// <summary>
		/// Brushes compare by reference here, so a new brush with the same color still counts as a
		/// change. UpdateTextColor copies this brush into the tiles.
		/// </summary>
		public Brush TextColor 
		{ 
			get { return _textColor; }
			set
			{
				if (_textColor != value)
				{
					SetProperty(ref _textColor, value);
				}
			}    
		}

		Orientation _infoOrientation;
		/// <summary>
		/// Derived from configs[0].VERTICAL_ORIENTATION in InitSysPerfCollection and UpdateConfig:
		/// true gives Vertical and false gives Horizontal.
		/// </summary>
		public Orientation InfoOrientation
		{
			get { return _infoOrientation; }
			set
			{
				SetProperty(ref _infoOrientation, value);
			}
		}

		private ObservableCollection<MenuItem> _systemPerformanceCollection = new ObservableCollection<MenuItem>();
		/// <summary>
		/// InitSysPerfCollection fills this once. Other code finds a tile by its MenuName ("CPU",
		/// "GPU", "RAM", "FPS", "NET_UP", "NET_DOWN"), so those strings act as keys for the polling
		/// loop, UpdateConfig and UpdateTextColor.
		/// </summary>
		public ObservableCollection<MenuItem> SystemPerformanceCollection
		{
			get { return _systemPerformanceCollection; }
			set
			{
				SetProperty(ref _systemPerformanceCollection, value);
			}
		}

		private Brush _infoBackgroundColor =  new SolidColorBrush { Color = Color.FromRgb(0x21, 0x21, 0x21) };
		/// <summary>
		/// UpdateBGOpacity replaces this brush. It uses the system window color under a high
		/// contrast theme and the fixed dark color otherwise.
		/// </summary>
		public Brush InfoBackgroundColor
		{
			get { return _infoBackgroundColor; }
			set
			{
				SetProperty(ref _infoBackgroundColor, value);
			}
		}

		private Brush _infoBorderBrush_Hover = new SolidColorBrush { Color = Color.FromRgb(0x75, 0x75, 0x75) };
		/// <summary>
		/// Set to the system highlight brush under a high contrast theme and to the fixed grey
		/// otherwise. This is chosen in the constructor and again on accessibility preference
		/// changes.
		/// </summary>
		public Brush InfoBorderBrush_Hover
		{
			get { return _infoBorderBrush_Hover; }
			set
			{
				SetProperty(ref _infoBorderBrush_Hover, value);
			}
		}

		private Brush _infoBorderBrush = new SolidColorBrush { Color = Colors.Transparent };
		public Brush InfoBorderBrush
		{
			get { return _infoBorderBrush; }
			set
			{
				SetProperty(ref _infoBorderBrush, value);
			}
		}

		// ------------------------------------------------------


		// === Member ===
		private Brush _sysHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
		/// <summary>
		/// These are static, so the first instance constructed creates them and binds its own
		/// callbacks, and later instances reuse them. The callbacks write only static fields, so
		/// every instance reads the same samples.
		/// </summary>
		private static PipeServer _pipeServer = null;
		private static PipeClient _pipeOverlayHelperClient = null;
		private static PipeServer _pipeServer_PerformanceMonitor = null;
		private static string _pipeServer_PerformanceMonitorName = string.Empty;

		/// <summary>
		/// Holds the last FPS text received over the pipe. It reads "N/A" until the first non-empty
		/// message arrives.
		/// </summary>
		private static string _fps = "N/A";

		/// <summary>
		/// These hold the latest CPU, GPU and network samples. ReceiveMsg_PerformanceMonitor writes
		/// them on the UI thread and the polling loop reads them there.
		/// </summary>
		private static PerformanceMonitorData_Simple _gpu_Perf_Data;
		private static PerformanceMonitorData_Simple _cpu_Perf_Data;
		private static PerformanceMonitorData_Net _net_Perf_Data;

		/// <summary>
		/// Maps each of the four temperature states to the brush the polling loop uses for the CPU
		/// and GPU data text when no high contrast theme is active.
		/// </summary>
		public static readonly Dictionary<TemperatureState, SolidColorBrush> _temperatureColor = new Dictionary<TemperatureState, SolidColorBrush>()
		{
			{ TemperatureState.Unknown, new SolidColorBrush(Color.FromArgb(255, 0xEE, 0xEE, 0xEE)) },
			{ TemperatureState.Normal, new SolidColorBrush(Color.FromArgb(255, 0x0F, 0xFA, 0x84)) },
			{ TemperatureState.Warning, new SolidColorBrush(Color.FromArgb(255, 0xFF, 0xA3, 0x38)) },
			{ TemperatureState.Overheating, new SolidColorBrush(Color.FromArgb(255, 0xF9, 0x35, 0x0F)) }
		};

		FileHandler fh = new FileHandler();
		/// <summary>
		/// This list comes from LoadConfig, and only element 0 is ever read or written. It holds
		/// the tile flags and VERTICAL_ORIENTATION, and SaveConfig hands the same list to the
		/// model.
		/// </summary>
		List<FileHandler.Config> configs;

		private SystemVitalsCompactPluginWidgetModel _model = new SystemVitalsCompactPluginWidgetModel();
		private ThemeSelector _theme = new ThemeSelector();

		/// <summary>
		/// Stays null until StartMonitor runs and serves as its guard, so the tiles are built and
		/// the loop is started only once per instance.
		/// </summary>
		private Thread utilizationThread;
		/// <summary>
		/// Set only at the end of InitSysPerfCollection. UpdateConfig returns early until then.
		/// </summary>
		private bool _initFinished;

		private ResourceDictionary StyleResource;
		private Style Style_SysBasic;
		private Style Style_SysExtended;


		// === Method ===
		public SystemVitalsCompactPluginWidgetViewModel()
		{
			// InitSysPerfCollection later looks up each tile's style in this dictionary by key.
			StyleResource = new ResourceDictionary { Source = new Uri("/SystemVitalsCompactPlugin;component/Styles/SystemVitalsStyle.xaml", UriKind.RelativeOrAbsolute) };
			Style_SysBasic = StyleResource["SystemMenuButtonStyle_TwoText"] as Style;
			Style_SysExtended = StyleResource["SystemMenuButtonStyle_TwoText"] as Style;

			// read config from file
			configs = _model.LoadConfig();

			//-------------------------
			// inter-process comm
			if (_pipeServer == null)
			{
				// The name is a fixed prefix plus the current session ID, so each Windows session
				// gets its own endpoint. This server carries FPS text to ReceiveMsg.
				_pipeServer = new PipeServerV3("IXVEVO.Omen.Overlay.SystemVitalsCompactPlugin" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg);
				_pipeServer.StartServer();
			}
			if (_pipeOverlayHelperClient == null)
			{
				// RegisterForMonitoringFPS uses this client to ask the overlay helper to start or
				// stop sending FPS data.
				_pipeOverlayHelperClient = new PipeClientV3("IXVEVO.Omen.OverlayHelper.DesktopApp" + Process.GetCurrentProcess().SessionId.ToString());
			}

			// Every registration call passes this name, which tells the performance monitor which
			// pipe to send its samples to. The name uses the same session-ID suffix as the other
			// pipe names.
			_pipeServer_PerformanceMonitorName = "IXVEVO.Omen.Overlay.SystemVitalsCompactPlugin.PerformanceMonitor" + Process.GetCurrentProcess().SessionId.ToString();
			if (_pipeServer_PerformanceMonitor == null)
			{
				_pipeServer_PerformanceMonitor = new PipeServerV3(_pipeServer_PerformanceMonitorName, ReceiveMsg_PerformanceMonitor);
				_pipeServer_PerformanceMonitor.StartServer();
			}
			//-------------------------

			_theme.ApplyTheme();
			// SystemEvents is static, so this subscription keeps a reference to this instance.
			SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;

			_sysHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
			// Picks the same hover brush as the preference-change handler, so the starting state
			// matches the state after a later theme switch.
			if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
			{
				InfoBorderBrush_Hover = _sysHighLightColor;
			}
			else
			{
				InfoBorderBrush_Hover = new SolidColorBrush { Color = Color.FromRgb(0x75, 0x75, 0x75) };
			}
		}


        /// <summary>
        /// Builds the six tile objects with "--" placeholders and their checked state from
        /// configs[0], then adds them in the order CPU, GPU, RAM, FPS, upload, download. GPU is
        /// added only when a discrete GPU exists. If the widget is visible it registers for data,
        /// then applies orientation, opacity and color, and finally marks initialization finished.
        /// StartMonitor calls it once.
        /// </summary>
        private void InitSysPerfCollection()
		{
			MenuItem FPS = new MenuItem();
			FPS.MenuName = "FPS";
			FPS.MenuDescription = Properties.Resources.Text_Tooltip_FPS;
			FPS.MenuChecked = configs[0].FPS;
			FPS.MenuData = "--";
			FPS.MenuTextTransparency = TextTransparency;
			FPS.MenuBGTransparency = BackgroundTransparency;
			FPS.MenuAutomationId = FPS.MenuName;
			// FPS and RAM show one value and use the one-text style. CPU and GPU use the two-text
			// style for usage plus temperature.
			FPS.MenuStyle = StyleResource["SystemMenuButtonStyle_Basic_OneText"] as Style;
			MenuItem RAM = new MenuItem();
			RAM.MenuName = "RAM";
			RAM.MenuDescription = Properties.Resources.Text_Tooltip_RAM;
			RAM.MenuChecked = configs[0].RAM;
			RAM.MenuData = "--";
			RAM.MenuTextTransparency = TextTransparency;
			RAM.MenuBGTransparency = BackgroundTransparency;
			RAM.MenuAutomationId = RAM.MenuName;
			RAM.MenuStyle = StyleResource["SystemMenuButtonStyle_Basic_OneText"] as Style;

			// The GPU tile is always created, but it joins the collection only when HardwareInfo
			// reports at least one discrete GPU.
			MenuItem GPU = new MenuItem();
			GPU.MenuName = "GPU";
			GPU.MenuDescription = Properties.Resources.Text_Tooltip_GPU;
			GPU.MenuChecked = configs[0].GPU;
			GPU.MenuData = "--";
			GPU.MenuData2 = "--";
			GPU.MenuTextTransparency = TextTransparency;
			GPU.MenuBGTransparency = BackgroundTransparency;
			GPU.MenuAutomationId = GPU.MenuName;
			GPU.MenuStyle = StyleResource["SystemMenuButtonStyle_TwoText"] as Style;
			MenuItem CPU = new MenuItem();
			CPU.MenuName = "CPU";
			CPU.MenuDescription = Properties.Resources.Text_Tooltip_CPU;
			CPU.MenuChecked = configs[0].CPU;
			CPU.MenuData = "--";
			CPU.MenuData2 = "--";
			CPU.MenuTextTransparency = TextTransparency;
			CPU.MenuBGTransparency = BackgroundTransparency;
			CPU.MenuAutomationId = CPU.MenuName;
			CPU.MenuStyle = StyleResource["SystemMenuButtonStyle_TwoText"] as Style;

			// The polling loop writes only MenuData for the two network tiles, so their MenuData2
			// stays "--".
			MenuItem NET_UP = new MenuItem();
			NET_UP.MenuName = "NET_UP";
			NET_UP.MenuDescription = Properties.Resources.Text_Tooltip_NETWORK;
			NET_UP.MenuChecked = configs[0].NET_UP;
			NET_UP.MenuData = "--";
			NET_UP.MenuData2 = "--";
			NET_UP.MenuTextTransparency = TextTransparency;
			NET_UP.MenuBGTransparency = BackgroundTransparency;
			NET_UP.MenuImageSource = "/SystemVitalsCompactPlugin;component/Resources/Images/Icon_Upload.png";
			NET_UP.MenuStyle = StyleResource["SystemMenuButtonStyle_Basic_Network_Upload"] as Style;
			NET_UP.MenuAutomationId = NET_UP.MenuName;
			MenuItem NET_DOWN = new MenuItem();
			NET_DOWN.MenuName = "NET_DOWN";
			NET_DOWN.MenuDescription = Properties.Resources.Text_Tooltip_NETWORK;
			NET_DOWN.MenuChecked = configs[0].NET_DOWN;
			NET_DOWN.MenuData = "--";
			NET_DOWN.MenuData2 = "--";
			NET_DOWN.MenuTextTransparency = TextTransparency;
			NET_DOWN.MenuBGTransparency = BackgroundTransparency;
			NET_DOWN.MenuImageSource = "/SystemVitalsCompactPlugin;component/Resources/Images/Icon_Upload.png";
			NET_DOWN.MenuStyle = StyleResource["SystemMenuButtonStyle_Basic_Network_Download"] as Style;
			NET_DOWN.MenuAutomationId = NET_DOWN.MenuName;

			// Adding order sets display order, which differs from creation order.
			_systemPerformanceCollection.Add(CPU);
			if (HardwareInfo.DiscreteGPUNumber > 0)
			{
				_systemPerformanceCollection.Add(GPU);
			}
			_systemPerformanceCollection.Add(RAM);
			_systemPerformanceCollection.Add(FPS);
			_systemPerformanceCollection.Add(NET_UP);
			_systemPerformanceCollection.Add(NET_DOWN);

			// Visible means not closed and either activated or locked. The same test guards
			// registration in WidgetStatusChanged and UpdateConfig, and guards each pass of the
			// polling loop.
			if (SystemVitalsCompactPlugin._closed == false && (SystemVitalsCompactPlugin._activated == true || SystemVitalsCompactPlugin._locked == true))
			{
				RegisterForMonitoringFPS(configs[0].FPS);

				// The first argument is the tile's checked flag from configs[0].
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].CPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU);
				if (HardwareInfo.DiscreteGPUNumber > 0)
				{
					PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].GPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU);
				}
				// One network registration serves both directions. For example, NET_UP false and
				// NET_DOWN true gives true.
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].NET_UP || configs[0].NET_DOWN, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.NET);
			}

			InfoOrientation = configs[0].VERTICAL_ORIENTATION ? Orientation.Vertical : Orientation.Horizontal;

			// These run after the tiles are added so that every tile receives the current values,
			// and each one publishes the collection.
			UpdateTextOpacity();
			UpdateTextColor();
			UpdateBGOpacity();

			// Set last so UpdateConfig cannot change configs or tiles before both exist.
			_initFinished = true;
		}
		
		/// <summary>
		/// Stops the model and sends deregistration for FPS, CPU and network, plus GPU when a
		/// discrete GPU exists. The polling thread keeps running, and each pass checks the plugin
		/// flags.
		/// </summary>
		public void Close()
		{
			_model.Close();

			RegisterForMonitoringFPS(false);
			
			PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU);
			PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.NET);
			if (HardwareInfo.DiscreteGPUNumber > 0)
			{
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU);
			}
		}


        /// <summary>
        /// The value is stored first so UpdateBGOpacity reads the new transparency.
        /// </summary>
        public void BackgroundTransparencyChanged(double transparency)
		{
			BackgroundTransparency = transparency;
			UpdateBGOpacity();
		}

		public void TextTransparencyChanged(double transparency)
		{
			TextTransparency = transparency;
			UpdateTextOpacity();
		}

		/// <summary>
		/// Convert.ToByte throws OverflowException for any component outside 0 to 255, for example
		/// 256, before any state changes.
		/// </summary>
		public void TextColorChanged(int r, int g, int b)
		{
			TextColor = new SolidColorBrush { Color = Color.FromRgb(Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b)) };
			UpdateTextColor();
		}

		/// <summary>
		/// Copies TextTransparency into every tile and then publishes the collection once.
		/// </summary>
		private void UpdateTextOpacity()
        {
			foreach (var item in _systemPerformanceCollection)
            {
				item.MenuTextTransparency = TextTransparency;
			}
			SystemPerformanceEvent.Instance.Publish(_systemPerformanceCollection);
		}

		/// <summary>
		/// For each tile this rebuilds InfoBackgroundColor from the current theme with Opacity set
		/// to BackgroundTransparency, then assigns it to the tile. For example, transparency 0.5
		/// gives every tile a background brush at opacity 0.5. With an empty collection the brush
		/// is not rebuilt.
		/// </summary>
		private void UpdateBGOpacity()
        {
			foreach (var item in _systemPerformanceCollection)
			{
				item.MenuBGTransparency = BackgroundTransparency;

				if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
				{
					InfoBackgroundColor = new SolidColorBrush { Color = SystemColors.WindowColor, Opacity = BackgroundTransparency };
				}
				else
				{
					InfoBackgroundColor = new SolidColorBrush { Color = Color.FromRgb(0x21, 0x21, 0x21), Opacity = BackgroundTransparency };
				}

				item.MenuColorBackgroundEx = InfoBackgroundColor;
			}

			SystemPerformanceEvent.Instance.Publish(_systemPerformanceCollection);
		}

		[ExcludeFromCodeCoverage]
		private void UpdateTextColor()
        {
			// Update text color
			foreach (var item in _systemPerformanceCollection)
			{
				item.MenuColor = TextColor;

				// Text data color should be updated with temperature color
				if (!item.MenuName.Equals("GPU") && !item.MenuName.Equals("CPU"))
				{
					item.MenuColorEx = TextColor;
				}
			}

			SystemPerformanceEvent.Instance.Publish(_systemPerformanceCollection);
		}

		/// <summary>
		/// Public entry point that starts monitoring. It is a no-op on repeat calls because of the
		/// guard in StartMonitor.
		/// </summary>
		public void InitSystemMonitoring()
		{
			StartMonitor();
		}
		/// <summary>
		/// Call this after the plugin's closed, activated or locked flags change. A visible widget
		/// registers each source according to configs[0], and a hidden one deregisters them all.
		/// </summary>
		public void WidgetStatusChanged()
		{
			if (SystemVitalsCompactPlugin._closed == false && (SystemVitalsCompactPlugin._activated == true || SystemVitalsCompactPlugin._locked == true))
			{
				RegisterForMonitoringFPS(configs[0].FPS);
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].CPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU);
				if (HardwareInfo.DiscreteGPUNumber > 0)
				{
					PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].GPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU);
				}
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].NET_UP || configs[0].NET_DOWN, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.NET);
			}
			else
			{
				RegisterForMonitoringFPS(false);
				
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU);
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.NET);
				if (HardwareInfo.DiscreteGPUNumber > 0)
				{
					PerformanceMonitorHelper.RegisterPerformanceMonitoring(false, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU);
				}
			}
		}

		/// <summary>
		/// Reacts only to the Accessibility category. It re-evaluates the theme, resets the hover
		/// brush and then reruns UpdateBGOpacity so tile backgrounds switch between the system
		/// window color and the fixed color.
		/// </summary>
		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			if (e.Category == UserPreferenceCategory.Accessibility)
			{
				_theme.ApplyTheme();

				_sysHighLightColor = new SolidColorBrush { Color = SystemColors.HighlightColor };
				if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
				{
					InfoBorderBrush_Hover = _sysHighLightColor;
				}
				else
				{
					InfoBorderBrush_Hover = new SolidColorBrush { Color = Color.FromRgb(0x75, 0x75, 0x75) };
				}

				UpdateBGOpacity();
			}
		}

		/// <summary>
		/// Starts tracing in the model, builds the tiles and launches the polling loop. The loop
		/// runs as an async lambda, so the dedicated low-priority thread runs it only until the
		/// first await, and later passes continue wherever the awaits resume.
		/// </summary>
		[ExcludeFromCodeCoverage]
		public void StartMonitor()
		{
			if (utilizationThread == null)
			{
				_log.Info(@"StartMonitor() Start");

				_model.StartTrace();

				InitSysPerfCollection();

				utilizationThread = new Thread(async () =>
				{
					while (true)
					{
						try
						{
							// A hidden widget skips the update but still waits out the delay, so
							// polling resumes within about 1.1 seconds once it becomes visible.
							if (SystemVitalsCompactPlugin._closed == false && (SystemVitalsCompactPlugin._activated == true || SystemVitalsCompactPlugin._locked == true))
							{
								// Card is visible
								await await Application.Current.Dispatcher.InvokeAsync(async () =>
								{
									// Only the RAM value comes from this call. The other values
									// come from the static fields that the pipe callbacks fill.
									SystemPerformanceItem items = await _model.GetSystemPerformance();

									MenuItem FPS = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("FPS"));
									if (FPS != null)
									{
										FPS.MenuData = _fps;
										FPS.MenuAutomationId = FPS.MenuName + " " + FPS.MenuData;
									}

									MenuItem RAM = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("RAM"));
									if (RAM != null)
									{
										RAM.MenuData = items.ram_Percentage;
										RAM.MenuAutomationId = RAM.MenuName + " " + RAM.MenuData;
									}

									// Without a discrete GPU this lookup returns null, so the GPU
									// block is skipped.
									MenuItem GPU = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("GPU"));
									if (GPU != null)
									{
										GPU.MenuData = _gpu_Perf_Data.UsageString;
										GPU.MenuData2 = _gpu_Perf_Data.TemperatureString;
										GPU.MenuAutomationId = GPU.MenuName + " " + GPU.MenuData + " " + GPU.MenuData2;

										// Under high contrast the data text uses the system
										// highlight instead of the temperature color.
										if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
										{
											GPU.MenuColorEx = _sysHighLightColor;
										}
										else
										{
											GPU.MenuColorEx = _temperatureColor[_gpu_Perf_Data.TemperatureState];
										}
									}
						
									MenuItem CPU = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("CPU"));
									if (CPU != null)
									{
										CPU.MenuData = _cpu_Perf_Data.UsageString;
										CPU.MenuData2 = _cpu_Perf_Data.TemperatureString;
										CPU.MenuAutomationId = CPU.MenuName + " " + CPU.MenuData + " " + CPU.MenuData2;

										if (_theme.CurrentTheme == ThemesEnum.HighContrastDarkTheme || _theme.CurrentTheme == ThemesEnum.HighContrastLightTheme)
										{
											CPU.MenuColorEx = _sysHighLightColor;
										}
										else
										{
											CPU.MenuColorEx = _temperatureColor[_cpu_Perf_Data.TemperatureState];
										}
									}

									MenuItem NET_UP = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("NET_UP"));
									if (NET_UP != null)
									{
										// F1 formats one decimal place in the current culture. For
										// example, 12.345 becomes "12.3".
										NET_UP.MenuData = _net_Perf_Data.UploadDouble.ToString("F1");
										NET_UP.MenuAutomationId = NET_UP.MenuName + " " + NET_UP.MenuData;
									}
									MenuItem NET_DOWN = _systemPerformanceCollection.FirstOrDefault(x => x.MenuName.Equals("NET_DOWN"));
									if (NET_DOWN != null)
									{
										NET_DOWN.MenuData = _net_Perf_Data.DownloadDouble.ToString("F1");
										NET_DOWN.MenuAutomationId = NET_DOWN.MenuName + " " + NET_DOWN.MenuData;
									}

									SystemPerformanceEvent.Instance.Publish(_systemPerformanceCollection);
								});
							}
						}
						catch (Exception e)
						{
							// The exception message is logged and the loop carries on with the
							// next pass.
							_log.Info(@"StartMonitor() Exception: " + e.Message);
						}

						// The roughly 1.1-second interval applies after every pass, including
						// failed or skipped ones.
						await Task.Delay(1100);
					}
				})
				{
					// As a background thread it does not keep the process alive at shutdown.
					IsBackground = true,
					Priority = ThreadPriority.Lowest
				};
				utilizationThread.Start();
			}
		}

		/// <summary>
		/// Accepts only FPS data messages with non-empty text, so an empty message keeps the
		/// previous value. The write is marshalled synchronously to the UI thread, where the
		/// polling loop reads _fps.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private void ReceiveMsg(object obj)
		{
			PerseusRevMsg message = (PerseusRevMsg)obj;

			if (message.FuncType == (int)PerseusRevMsg.FuncTypeEnum.FuncType_FPSData)
			{
				if (message.SendParameter.ToString() != string.Empty)
				{
					Application.Current.Dispatcher.Invoke(() => {
						_fps = message.SendParameter.ToString();
					});
				}
			}
		}

		/// <summary>
		/// Routes each message by comparing FuncType with the register type values. The JSON is
		/// deserialized and copied into the matching static field on the UI thread, and any other
		/// FuncType is ignored.
		/// </summary>
		private void ReceiveMsg_PerformanceMonitor(object obj)
		{
			PerseusRevMsg message = (PerseusRevMsg)obj;

			if (message.FuncType == (int)PerformanceMonitorRegisterType.GPU)
			{
				Application.Current.Dispatcher.Invoke(() => {
					PerformanceMonitorData_Simple data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
					PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _gpu_Perf_Data, data);
				});
			}
			else if (message.FuncType == (int)PerformanceMonitorRegisterType.CPU)
			{
				Application.Current.Dispatcher.Invoke(() => {
					PerformanceMonitorData_Simple data = JsonConvert.DeserializeObject<PerformanceMonitorData_Simple>(message.SendParameter as string);
					PerformanceMonitorHelper.Copy_PerformanceMonitorData_Simple(ref _cpu_Perf_Data, data);
				});
			}
			else if (message.FuncType == (int)PerformanceMonitorRegisterType.NET)
			{
				Application.Current.Dispatcher.Invoke(() => {
					PerformanceMonitorData_Net data = JsonConvert.DeserializeObject<PerformanceMonitorData_Net>(message.SendParameter as string);
					PerformanceMonitorHelper.Copy_PerformanceMonitorData_Net(ref _net_Perf_Data, data);
				});
			}
		}

		private void RegisterForMonitoringFPS(bool register)
		{
			// keep in mind the other plugin - performance card
			bool? exist = _pipeOverlayHelperClient?.IsServerExist();

			// A message goes out only when the helper's server reports that it exists. Nothing is
			// queued, so a request made while the helper is absent is dropped.
			if (exist.Value == true)
			{
				// The FuncType alone carries register or deregister, and the parameter text is the
				// same fixed string in both cases.
				PerseusRevMsg msg = new PerseusRevMsg()
				{
					FuncType = (register == true) ? (int)PerseusRevMsg.FuncTypeEnum.FuncType_RegisteredForMonitoringFPS : (int)PerseusRevMsg.FuncTypeEnum.FuncType_DeRegisteredForMonitoringFPS,
					SendParameter = "RegisterForMonitoringFPS"
				};

				_pipeOverlayHelperClient.SendMsg(msg);
			}
		}

		/// <summary>
		/// Every key is optional, and each key present updates configs[0] and the matching tile's
		/// MenuChecked. For example, {"GPU": true} without a discrete GPU still sets
		/// configs[0].GPU, the missing tile makes First throw, the empty catch absorbs it, and GPU
		/// registration is skipped. If visible, the widget then re-registers all sources and
		/// recomputes orientation.
		/// </summary>
		public void UpdateConfig(Dictionary<string, bool> newConfig)
		{
			if (_initFinished == false)
            {
				return;
			}

			if (newConfig.ContainsKey("CPU"))
			{
				configs[0].CPU = newConfig["CPU"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "CPU").MenuChecked = newConfig["CPU"]; }
				catch { }
			}

			if (newConfig.ContainsKey("GPU"))
			{
				configs[0].GPU = newConfig["GPU"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "GPU").MenuChecked = newConfig["GPU"]; }
				catch { }
			}

			if (newConfig.ContainsKey("RAM"))
			{
				configs[0].RAM = newConfig["RAM"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "RAM").MenuChecked = newConfig["RAM"]; }
				catch { }
			}

			if (newConfig.ContainsKey("FPS"))
			{
				configs[0].FPS = newConfig["FPS"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "FPS").MenuChecked = newConfig["FPS"]; }
				catch { }
			}

			if (newConfig.ContainsKey("NET_UP"))
			{
				configs[0].NET_UP = newConfig["NET_UP"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "NET_UP").MenuChecked = newConfig["NET_UP"]; }
				catch { }
			}

			if (newConfig.ContainsKey("NET_DOWN"))
			{
				configs[0].NET_DOWN = newConfig["NET_DOWN"];
				try { _systemPerformanceCollection.First(x => x.MenuName == "NET_DOWN").MenuChecked = newConfig["NET_DOWN"]; }
				catch { }
			}

			if (SystemVitalsCompactPlugin._closed == false && (SystemVitalsCompactPlugin._activated == true || SystemVitalsCompactPlugin._locked == true))
			{
				RegisterForMonitoringFPS(configs[0].FPS);
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].CPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.CPU);
				if (HardwareInfo.DiscreteGPUNumber > 0)
				{
					PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].GPU, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.GPU);
				}
				PerformanceMonitorHelper.RegisterPerformanceMonitoring(configs[0].NET_UP || configs[0].NET_DOWN, _pipeServer_PerformanceMonitorName, PerformanceMonitorRegisterType.NET);
			}

			if (newConfig.ContainsKey("VERTICAL_ORIENTATION"))
			{
				configs[0].VERTICAL_ORIENTATION = newConfig["VERTICAL_ORIENTATION"];
			}

			// This runs even without the orientation key, so it reapplies the stored value.
			InfoOrientation = configs[0].VERTICAL_ORIENTATION ? Orientation.Vertical : Orientation.Horizontal;
		}

		/// <summary>
		/// Counts the checked tiles, and GPU counts only when a discrete GPU exists. For example,
		/// CPU, GPU and RAM checked with no discrete GPU gives 2. Orientation is not counted.
		/// </summary>
		public int FeatureSelectedCount()
        {
			int count = 0;
			if (configs[0].CPU == true)
			{
				count++;
			}
			if (configs[0].GPU == true && HardwareInfo.DiscreteGPUNumber > 0)
			{
				count++;
			}
			if (configs[0].RAM == true)
			{
				count++;
			}
			if (configs[0].FPS == true)
			{
				count++;
			}
			if (configs[0].NET_UP == true)
			{
				count++;
			}
			if (configs[0].NET_DOWN == true)
			{
				count++;
			}

			return count;
		}
		
		/// <summary>
		/// Fire and forget: this returns before the file is written, and nothing here observes a
		/// failure of the task.
		/// </summary>
		public void SaveConfig()
        {
			Task.Run(async () =>
			{
				await _model.SaveConfigFile(configs).ConfigureAwait(false);
			});
		}

        /// <summary>
        /// Returns the same keys UpdateConfig accepts and leaves out GPU when no discrete GPU
        /// exists. The local dictionary shadows the field, which is why the field is reached
        /// through this.configs.
        /// </summary>
        public Dictionary<string, bool> ReadConfig()
		{
			Dictionary<string, bool> configs = new Dictionary<string, bool>();

			// Visibility
			configs.Add("CPU", this.configs[0].CPU);
			if (HardwareInfo.DiscreteGPUNumber > 0)
			{
				configs.Add("GPU", this.configs[0].GPU);
			}
			configs.Add("RAM", this.configs[0].RAM);
			configs.Add("FPS", this.configs[0].FPS);
			configs.Add("NET_UP", this.configs[0].NET_UP);
			configs.Add("NET_DOWN", this.configs[0].NET_DOWN);

			// Orientation
			configs.Add("VERTICAL_ORIENTATION", this.configs[0].VERTICAL_ORIENTATION);

			return configs;
		}
	}
}
