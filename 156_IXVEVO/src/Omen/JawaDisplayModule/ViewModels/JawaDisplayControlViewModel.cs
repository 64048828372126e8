/*
 * Backs the display settings page by keeping two DisplayDataInfo snapshots: _currentDataInfo holds
 * the user's edits and _appliedDataInfo the last loaded or applied state. Setters, button commands
 * and preview callbacks change _currentDataInfo and push each edit to JawaDisplayControlModel at
 * once. ShowCommonButton then compares the snapshots to enable Apply, Discard and Reset.
 * RefreshSetting copies a snapshot into the bound properties and preview under _isRefreshing, so
 * those setters skip device writes. Leaving the page or closing the main window with unapplied
 * edits restores the applied snapshot on the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.JawaDisplayModule.Models;
using IXVEVO.Omen.JawaDisplayModule.Properties;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace IXVEVO.Omen.JawaDisplayModule.ViewModels
{
	public class JawaDisplayControlViewModel : BindableBase, INavigationAware, IActiveAware
	{
		/// <summary>
		/// Listens for messages from a background process; ReceiveMessage turns each message into
		/// showing or hiding the loading mask.
		/// </summary>
		private PipeServer _pipeServer;

		private IMenuItem _moduleHeader;

		private ObservableCollection<IMenuItem> _crosshairStyleButtonCollection;

		private ObservableCollection<IMenuItem> _crosshairColorButtonCollection;

		private MonitorOverlayPreviewControlViewModel _monitorOverlayPreviewVM;

		private TooltipControlViewModel _fpsCounterTooltipVM;

		private TooltipControlViewModel _CrosshairOverlayTooltipVM;

		private TooltipControlViewModel _responseTimeTooltipVM;

		private string _previewDescription;

		private bool _resetToDefaultEnable;

		private bool _discardEnable;

		private bool _applyEnable;

		/// <summary>
		/// True only while RefreshSetting runs, so the switch and response-time setters update
		/// state without sending values back to the device or recomputing button states.
		/// </summary>
		private bool _isRefreshing;

		private bool _maskVisible;

		private bool _isActive;

		private OnOffSwitch _fpsCounterSwitch;

		private OnOffSwitch _crosshairOverlaySwitch;

		private ResponseTime _responseTime;

		/// <summary>
		/// Working copy that every edit writes into; it is compared with _appliedDataInfo to decide
		/// whether Apply and Discard are enabled.
		/// </summary>
		private DisplayDataInfo _currentDataInfo;

		private DelegateCommand<string> _crosshairStyleClickCommand;

		private DelegateCommand<string> _crosshairColorClickCommand;

		private DelegateCommand<object> _commonButtonCommand;

		private DelegateCommand _crosshairResetCommand;

		private JawaDisplayControlModel _jawaDisplayControlModel = new JawaDisplayControlModel();

		/// <summary>
		/// Last configuration read from the model or applied by the user. It is always replaced by
		/// a clone, never shared with _currentDataInfo, so edits cannot leak into it.
		/// </summary>
		private DisplayDataInfo _appliedDataInfo = new DisplayDataInfo();

		public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

		public IMenuItem ModuleHeader
		{
			get
			{
				return _moduleHeader;
			}
			set
			{
				SetProperty(ref _moduleHeader, value, "ModuleHeader");
			}
		}

		/// <summary>
		/// Builds a new MenuItem on every read; the constructor reads it once into ModuleHeader.
		/// </summary>
		public IMenuItem ModuleHeaderItem => (IMenuItem)new MenuItem
		{
			MenuName = Resources.Text_Display,
			MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
		};

		public ObservableCollection<IMenuItem> CrosshairStyleButtonCollection
		{
			get
			{
				return _crosshairStyleButtonCollection;
			}
			set
			{
				SetProperty(ref _crosshairStyleButtonCollection, value, "CrosshairStyleButtonCollection");
			}
		}

		public ObservableCollection<IMenuItem> CrosshairColorButtonCollection
		{
			get
			{
				return _crosshairColorButtonCollection;
			}
			set
			{
				SetProperty(ref _crosshairColorButtonCollection, value, "CrosshairColorButtonCollection");
			}
		}

		public MonitorOverlayPreviewControlViewModel MonitorOverlayPreviewVM
		{
			get
			{
				return _monitorOverlayPreviewVM;
			}
			set
			{
				SetProperty(ref _monitorOverlayPreviewVM, value, "MonitorOverlayPreviewVM");
			}
		}

		public TooltipControlViewModel FPSCounterTooltipVM
		{
			get
			{
				return _fpsCounterTooltipVM;
			}
			set
			{
				SetProperty(ref _fpsCounterTooltipVM, value, "FPSCounterTooltipVM");
			}
		}

		public TooltipControlViewModel CrosshairOverlayTooltipVM
		{
			get
			{
				return _CrosshairOverlayTooltipVM;
			}
			set
			{
				SetProperty(ref _CrosshairOverlayTooltipVM, value, "CrosshairOverlayTooltipVM");
			}
		}

		public TooltipControlViewModel ResponseTimeTooltipVM
		{
			get
			{
				return _responseTimeTooltipVM;
			}
			set
			{
				SetProperty(ref _responseTimeTooltipVM, value, "ResponseTimeTooltipVM");
			}
		}

		public string PreviewDescription
		{
			get
			{
				return _previewDescription;
			}
			set
			{
				SetProperty(ref _previewDescription, value, "PreviewDescription");
			}
		}

		public bool ResetToDefaultEnable
		{
			get
			{
				return _resetToDefaultEnable;
			}
			set
			{
				SetProperty(ref _resetToDefaultEnable, value, "ResetToDefaultEnable");
			}
		}

		public bool DiscardEnable
		{
			get
			{
				return _discardEnable;
			}
			set
			{
				SetProperty(ref _discardEnable, value, "DiscardEnable");
			}
		}

		public bool ApplyEnable
		{
			get
			{
				return _applyEnable;
			}
			set
			{
				base.SetProperty(ref _applyEnable, value, "ApplyEnable");
			}
		}

		public bool MaskVisible
		{
			get
			{
				return _maskVisible;
			}
			set
			{
				base.SetProperty(ref _maskVisible, value, "MaskVisible");
			}
		}

		/// <summary>
		/// Raises IsActiveChanged only on a real change, which drives OnActiveChanged to subscribe
		/// to or unsubscribe from profile changes.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				if (_isActive != value)
				{
					_isActive = value;
					IsActiveChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public OnOffSwitch FPSCounterSwitch
		{
			get
			{
				return _fpsCounterSwitch;
			}
			// The steps after SetProperty run even when the value is unchanged, because
			// SetProperty's result is ignored. UpdateOverlayConfiguration reads the property, so
			// it must follow SetProperty.
			set
			{
				SetProperty(ref _fpsCounterSwitch, value, "FPSCounterSwitch");
				UpdateOverlayConfiguration();
				_currentDataInfo.FpsCounterStatus = value;
				// During a refresh the value came from a snapshot, so it is neither resent to the
				// device nor used to recompute the buttons.
				if (!_isRefreshing)
				{
					SetFPSCounterStatusAsync(value);
					ShowCommonButton();
				}
			}
		}

		/// <summary>
		/// Fire-and-forget wrapper so a property setter can start the async device call; the setter
		/// does not wait for it to finish.
		/// </summary>
		private async void SetFPSCounterStatusAsync(OnOffSwitch value)
		{
			await _jawaDisplayControlModel.SetFPSCounterStatus(value);
		}

		public OnOffSwitch CrosshairOverlaySwitch
		{
			get
			{
				return _crosshairOverlaySwitch;
			}
			set
			{
				SetProperty(ref _crosshairOverlaySwitch, value, "CrosshairOverlaySwitch");
				UpdateOverlayConfiguration();
				_currentDataInfo.CrosshairOverlayStatus = value;
				if (!_isRefreshing)
				{
					SetCrosshairStatusAsync(value);
					ShowCommonButton();
				}
			}
		}

		private async void SetCrosshairStatusAsync(OnOffSwitch value)
		{
			await _jawaDisplayControlModel.SetCrosshairStatus(value);
		}

		/// <summary>
		/// Unlike the two switches, this does not touch the overlay preview; it only records the
		/// value and sends it to the device.
		/// </summary>
		public ResponseTime ResponseTime
		{
			get
			{
				return _responseTime;
			}
			set
			{
				SetProperty(ref _responseTime, value, "ResponseTime");
				_currentDataInfo.ResponseTime = value;
				if (!_isRefreshing)
				{
					SetResponseTimeAsync(value);
					ShowCommonButton();
				}
			}
		}

		private async void SetResponseTimeAsync(ResponseTime value)
		{
			await _jawaDisplayControlModel.SetResponseTime(value);
		}

		/// <summary>
		/// Commands are created lazily on first read and cached, so the collections built in the
		/// constructor and the view share one instance.
		/// </summary>
		public DelegateCommand<string> CrosshairStyleClickCommand
		{
			get
			{
				return _crosshairStyleClickCommand ?? (_crosshairStyleClickCommand = new DelegateCommand<string>(StyleButtonClick));
			}
		}

		public DelegateCommand<string> CrosshairColorClickCommand
		{
			get
			{
				return _crosshairColorClickCommand ?? (_crosshairColorClickCommand = new DelegateCommand<string>(ColorButtonClick));
			}
		}

		public DelegateCommand<object> CommonButtonCommand
		{
			get
			{
				return _commonButtonCommand ?? (_commonButtonCommand = new DelegateCommand<object>(CommonButtonClick));
			}
		}

		public DelegateCommand CrosshairResetCommand
		{
			get
			{
				return _crosshairResetCommand ?? (_crosshairResetCommand = new DelegateCommand(CrosshairResetClicked));
			}
		}

		public event EventHandler IsActiveChanged;

		/// <summary>
		/// The order matters: the button collections read the command properties, and the preview
		/// view model receives FPSAreaClick and CrosshairPositionChanged as callbacks it invokes
		/// later.
		/// </summary>
		public JawaDisplayControlViewModel()
		{
			ModuleHeader = ModuleHeaderItem;
			CrosshairStyleButtonCollection = GetCrosshairStyleButtonCollection();
			CrosshairColorButtonCollection = GetCrosshairColorButtonCollection();
			MonitorOverlayPreviewVM = new MonitorOverlayPreviewControlViewModel(FPSAreaClick, true, JawaDisplayHelper.Dimension, CrosshairPositionChanged);
			FPSCounterTooltipVM = new TooltipControlViewModel(Resources.Text_FPSCounterTooltip);
			CrosshairOverlayTooltipVM = new TooltipControlViewModel(Resources.Text_CrosshairOverlayTooltip);
			ResponseTimeTooltipVM = new TooltipControlViewModel(Resources.Text_ResponseTimeTooltip);
			// Starts from a clone of an empty DisplayDataInfo; OnNavigatedTo replaces both
			// snapshots with the device's configuration.
			_currentDataInfo = (_appliedDataInfo.Clone() as DisplayDataInfo);
			// Lets OnClosed restore the applied configuration on the device when the app's main
			// window closes.
			Application.Current.MainWindow.Closed += OnClosed;
			IsActiveChanged += OnActiveChanged;
			// The server starts listening here, so ReceiveMessage may be invoked before the page
			// is ever shown.
			_pipeServer = new PipeServer("IXVEVO.Omen.Background.JawaDisplay", ReceiveMessage, false, 3);
			_pipeServer.StartServer();
		}

		/// <summary>
		/// Always returns true, so Prism reuses this instance. When the journal's current entry is
		/// already this view, it flags the navigation so OnNavigatedTo skips reloading from the
		/// model.
		/// </summary>
		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			string text = string.Empty;
			if (navigationContext.NavigationService.Journal.CurrentEntry != null)
			{
				text = navigationContext.NavigationService.Journal.CurrentEntry.Uri.ToString();
			}
			if (text == "JawaDisplayControl")
			{
				navigationContext.Parameters.Add("IsNavigate", true);
			}
			return true;
		}

		/// <summary>
		/// With unapplied edits present, it clones the applied snapshot back into the working copy.
		/// It then blocks until the device holds the applied configuration and refreshes the UI, so
		/// live preview changes do not persist after leaving the page.
		/// </summary>
		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
			if (DiscardEnable)
			{
				LoadingStyleChange(isLoading: true);
				_currentDataInfo = (_appliedDataInfo.Clone() as DisplayDataInfo);
				Task.Run(async () =>
				{
					await _jawaDisplayControlModel.SetDisplayConfiguration(_appliedDataInfo);
				}).Wait();
				RefreshSetting(_currentDataInfo);
				ShowCommonButton();
				LoadingStyleChange(isLoading: false);
			}
		}

		/// <summary>
		/// A flag that is missing or false means a fresh arrival: both snapshots are reloaded from
		/// the model. Otherwise the cached _currentDataInfo is shown again with its unapplied edits
		/// kept.
		/// </summary>
		public async void OnNavigatedTo(NavigationContext navigationContext)
		{
			bool? flag = (bool?)navigationContext.Parameters["IsNavigate"];
			LoadingStyleChange(isLoading: true);
			if (!flag.GetValueOrDefault())
			{
				_currentDataInfo = await _jawaDisplayControlModel.GetDisplayConfiguration();
				_appliedDataInfo = (_currentDataInfo.Clone() as DisplayDataInfo);
			}
			RefreshSetting(_currentDataInfo);
			ShowCommonButton();
			LoadingStyleChange(isLoading: false);
			// A new ID per view is shared by the analytics call and the log event so the two
			// records can be matched.
			string trackID = Guid.NewGuid().ToString();
			IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackView(trackID, "Display");
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackID + ", ViewData=Display", "C:\\agent\\_work\\1\\s\\win-app-omen\\JawaDisplayModule\\ViewModels\\JawaDisplayControlViewModel.cs", "OnNavigatedTo");
		}

		/// <summary>
		/// Each button's MenuData is a CrosshairStyle member name parsed in StyleButtonClick, and
		/// its position must equal that enum's integer value, because StyleButtonClick and
		/// RefreshSetting index this collection by the cast enum. The initial checked states are
		/// overwritten by RefreshSetting.
		/// </summary>
		private ObservableCollection<IMenuItem> GetCrosshairStyleButtonCollection()
		{
			return new ObservableCollection<IMenuItem>
			{
				new MenuItem
				{
					MenuCommand = CrosshairStyleClickCommand,
					MenuData = "Dot",
					MenuStyle = JawaDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-1.png",
					MenuChecked = true
				},
				new MenuItem
				{
					MenuCommand = CrosshairStyleClickCommand,
					MenuData = "Cross",
					MenuStyle = JawaDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-2.png",
					MenuChecked = true
				},
				new MenuItem
				{
					MenuCommand = CrosshairStyleClickCommand,
					MenuData = "Side",
					MenuStyle = JawaDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-3.png",
					MenuChecked = true
				},
				new MenuItem
				{
					MenuCommand = CrosshairStyleClickCommand,
					MenuData = "X",
					MenuStyle = JawaDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-4.png",
					MenuChecked = false
				},
				new MenuItem
				{
					MenuCommand = CrosshairStyleClickCommand,
					MenuData = "Circle",
					MenuStyle = JawaDisplayHelper.ResourceDictionary["StyleSelectionCheckBoxStyle"] as Style,
					MenuImage = "pack://application:,,,/IXVEVO.Omen.JawaDisplayModule;component/Assets/icon_crosshair-5.png",
					MenuChecked = true
				}
			};
		}

		/// <summary>
		/// Buttons share one group name so only one color is checked at a time. Each MenuData
		/// string is parsed as a color in ColorButtonClick and matched against Color.ToString() in
		/// RefreshSetting.
		/// </summary>
		private ObservableCollection<IMenuItem> GetCrosshairColorButtonCollection()
		{
			return new ObservableCollection<IMenuItem>
			{
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[0],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor",
					MenuChecked = true
				},
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[1],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor"
				},
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[2],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor"
				},
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[3],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor"
				},
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[4],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor"
				},
				new MenuItem
				{
					MenuCommand = CrosshairColorClickCommand,
					MenuData = JawaDisplayHelper.ColorList[5],
					MenuStyle = JawaDisplayHelper.ResourceDictionary["ColorSelectionRadioButtonStyle"] as Style,
					MenuGroupName = "crosshairColor"
				}
			};
		}

		/// <summary>
		/// Picks the preview hint by priority: with both overlays ON the crosshair text wins, with
		/// only the FPS counter ON the location text shows, and with both OFF the hint is empty.
		/// </summary>
		private void UpdateOverlayConfiguration()
		{
			MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = (FPSCounterSwitch == OnOffSwitch.ON);
			MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = (CrosshairOverlaySwitch == OnOffSwitch.ON);
			if (MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible)
			{
				PreviewDescription = Resources.Text_SelectAndMove;
			}
			else if (MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible)
			{
				PreviewDescription = Resources.Text_SelectLocation;
			}
			else
			{
				PreviewDescription = string.Empty;
			}
		}

		/// <summary>
		/// Each branch leaves the working and applied snapshots equal in value, so the refresh from
		/// _appliedDataInfo below also fits the working copy. Once it finishes, Apply and Discard
		/// end up disabled.
		/// </summary>
		private async void CommonButtonClick(object obj)
		{
			// Parses the command parameter's text as a CommonButtonAction member name; any other
			// text makes Enum.Parse throw.
			CommonButtonAction commonButtonAction = (CommonButtonAction)Enum.Parse(typeof(CommonButtonAction), obj.ToString());
			LoadingStyleChange(isLoading: true);
			string action = string.Empty;
			switch (commonButtonAction)
			{
			// Both snapshots get separate clones of the default, so later edits to one do not
			// change the other or the shared default.
			case CommonButtonAction.RESET:
				_currentDataInfo = (JawaDisplayHelper.DefaultConfiguration.Clone() as DisplayDataInfo);
				_appliedDataInfo = (JawaDisplayHelper.DefaultConfiguration.Clone() as DisplayDataInfo);
				await _jawaDisplayControlModel.ResetMonitorConfiguration();
				OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
				action = "ResetClicked";
				break;
			// Rolls the device and the working copy back to the last applied snapshot without
			// saving anything.
			case CommonButtonAction.DISCARD:
				_currentDataInfo = (_appliedDataInfo.Clone() as DisplayDataInfo);
				await _jawaDisplayControlModel.SetDisplayConfiguration(_appliedDataInfo);
				action = "DiscardClicked";
				break;
			// Only this branch saves through SaveDisplayInfo. The device already holds these
			// values, because each edit was sent as it happened.
			case CommonButtonAction.APPLY:
			{
				_appliedDataInfo = (_currentDataInfo.Clone() as DisplayDataInfo);
				_jawaDisplayControlModel.SaveDisplayInfo(_appliedDataInfo);
				OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
				action = "ApplyClicked";
				break;
			}
			}
			RefreshSetting(_appliedDataInfo);
			ShowCommonButton();
			LoadingStyleChange(isLoading: false);
			string trackID = Guid.NewGuid().ToString();
			IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.SetCustomDimension(trackID, 19, "D&A_OMEN_X_27", false);
			IXVEVO.Omen.Core.Analytics.AnalyticsLocator.AnalyticsService.TrackEvent(trackID, "Display", action, "N/A", 1L, false);
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackID + ", Category=Display, Action=" + action, "C:\\agent\\_work\\1\\s\\win-app-omen\\JawaDisplayModule\\ViewModels\\JawaDisplayControlViewModel.cs", "CommonButtonClick");
		}

		/// <summary>
		/// The checkbox's MenuChecked state is read as the new on/off value for that style. The
		/// model only receives the style, not the flag.
		/// </summary>
		private async void StyleButtonClick(string obj)
		{
			CrosshairStyle crosshairStyle = (CrosshairStyle)Enum.Parse(typeof(CrosshairStyle), obj.ToString());
			// Indexes the button collection by the enum's integer value, which relies on
			// GetCrosshairStyleButtonCollection listing styles in enum order.
			_currentDataInfo.CrosshairStyleTable[crosshairStyle] = CrosshairStyleButtonCollection[(int)crosshairStyle].MenuChecked;
			MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle(crosshairStyle, _currentDataInfo.CrosshairStyleTable[crosshairStyle]);
			await _jawaDisplayControlModel.SetCrosshairStyle(crosshairStyle);
			ShowCommonButton();
		}

		private async void ColorButtonClick(string obj)
		{
			// Converts the button's color string through the shared converter and keeps the
			// brush's Color. The cast throws if the converter returns anything but a
			// SolidColorBrush.
			_currentDataInfo.CrosshairColor = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj)).Color;
			MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(_currentDataInfo.CrosshairColor);
			await _jawaDisplayControlModel.SetCrosshairColor(_currentDataInfo.CrosshairColor);
			ShowCommonButton();
		}

		/// <summary>
		/// Invoked by the preview view model after the user picks an FPS counter area; it reads the
		/// selected area back from the preview.
		/// </summary>
		private async void FPSAreaClick()
		{
			_currentDataInfo.FpsCounterLocation = MonitorOverlayPreviewVM.FPSCounterLocationControl.GetCurrentFPSSelectArea();
			await _jawaDisplayControlModel.SetFPSCounterLocation(_currentDataInfo.FpsCounterLocation);
			ShowCommonButton();
		}

		/// <summary>
		/// Moves only the preview's crosshair; any resulting position change reaches the device
		/// through CrosshairPositionChanged.
		/// </summary>
		private void CrosshairResetClicked()
		{
			MonitorOverlayPreviewVM.CrosshairPreviewControl.ResetCrosshairLocation();
		}

		/// <summary>
		/// With _appliedDataInfo equal to the default, toggling the FPS counter makes current
		/// differ from applied: Apply and Discard become enabled while Reset stays disabled. Apply
		/// and Discard are always set together.
		/// </summary>
		private void ShowCommonButton()
		{
			// Reset is offered whenever the applied snapshot differs from the default, whatever
			// the unsaved edits are.
			bool resetToDefaultEnable = !_appliedDataInfo.Equals(JawaDisplayHelper.DefaultConfiguration);
			bool discardEnable = !_currentDataInfo.Equals(_appliedDataInfo);
			ApplyEnable = (DiscardEnable = discardEnable);
			ResetToDefaultEnable = resetToDefaultEnable;
		}

		/// <summary>
		/// Callback from the preview view model; it stores the new coordinates in the working copy.
		/// The three device calls are awaited in order so each finishes before the next starts, and
		/// the loading mask covers the whole sequence.
		/// </summary>
		private async void CrosshairPositionChanged(int position_X, int position_Y)
		{
			LoadingStyleChange(isLoading: true);
			_currentDataInfo.Position_X = position_X;
			_currentDataInfo.Position_Y = position_Y;
			await _jawaDisplayControlModel.SetCrosshairStatus(OnOffSwitch.OFF);
			await _jawaDisplayControlModel.SetCrosshairPosition(position_X, position_Y, CrosshairOverlaySwitch);
			await _jawaDisplayControlModel.SetCrosshairStatus(OnOffSwitch.ON);
			ShowCommonButton();
			LoadingStyleChange(isLoading: false);
		}

		/// <summary>
		/// The switch and ResponseTime setters still write into _currentDataInfo while refreshing.
		/// So when dataInfo is a different instance, its switch and response-time values are copied
		/// into the working copy.
		/// </summary>
		private void RefreshSetting(DisplayDataInfo dataInfo)
		{
			// Must be cleared at the end; if anything below throws, it stays true and later switch
			// edits are not sent to the device.
			_isRefreshing = true;
			FPSCounterSwitch = dataInfo.FpsCounterStatus;
			CrosshairOverlaySwitch = dataInfo.CrosshairOverlayStatus;
			// Clears all color buttons, then checks the one whose MenuData equals the color's
			// string form. First throws if no button matches, so snapshot colors must come from
			// the same color list.
			foreach (MenuItem item in CrosshairColorButtonCollection)
			{
				item.MenuChecked = false;
			}
			(CrosshairColorButtonCollection.First((IMenuItem i) => i.MenuData == dataInfo.CrosshairColor.ToString()) as MenuItem).MenuChecked = true;
			// The table is looked up with each button index cast to CrosshairStyle, so the table
			// needs an entry for every index up to the button count.
			for (int i = 0; i < CrosshairStyleButtonCollection.Count; i++)
			{
				CrosshairStyleButtonCollection[i].MenuChecked = dataInfo.CrosshairStyleTable[(CrosshairStyle)i];
			}
			ResponseTime = dataInfo.ResponseTime;
			// Sets preview visibility straight from the snapshot, as the switch setters already
			// did, then pushes the area, color, styles and position into the preview.
			MonitorOverlayPreviewVM.FPSCounterLocationControl.FPSCounterVisible = (dataInfo.FpsCounterStatus == OnOffSwitch.ON);
			MonitorOverlayPreviewVM.FPSCounterLocationControl.SetFPSSelectArea((int)dataInfo.FpsCounterLocation);
			MonitorOverlayPreviewVM.CrosshairPreviewControl.CrosshairVisible = (dataInfo.CrosshairOverlayStatus == OnOffSwitch.ON);
			MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairColor(dataInfo.CrosshairColor);
			for (int j = 0; j < CrosshairStyleButtonCollection.Count; j++)
			{
				MonitorOverlayPreviewVM.CrosshairPreviewControl.SetCrosshairStyle((CrosshairStyle)j, CrosshairStyleButtonCollection[j].MenuChecked);
			}
			MonitorOverlayPreviewVM.CrosshairPreviewControl.InitialCrosshairPosition(dataInfo.Position_X, dataInfo.Position_Y);
			_isRefreshing = false;
		}

		/// <summary>
		/// Shows the blocking mask and a wait cursor for the whole app while loading; setting the
		/// override cursor to null restores normal cursors.
		/// </summary>
		private void LoadingStyleChange(bool isLoading)
		{
			MaskVisible = isLoading;
			Mouse.OverrideCursor = (isLoading ? Cursors.Wait : null);
		}

		/// <summary>
		/// Blocks the closing thread until the device is back on the applied configuration, so
		/// unapplied preview edits do not outlive the app.
		/// </summary>
		private void OnClosed(object sender, EventArgs e)
		{
			if (DiscardEnable)
			{
				Task.Run(async () =>
				{
					await _jawaDisplayControlModel.SetDisplayConfiguration(_appliedDataInfo);
				}).Wait();
			}
		}

		/// <summary>
		/// Profile notifications are only received while this view is active, and the same method
		/// delegate is used for both subscribe and unsubscribe.
		/// </summary>
		private void OnActiveChanged(object sender, EventArgs e)
		{
			if (IsActive)
			{
				ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
			}
			else
			{
				ProfileManager.Instance.UnsubscribeProfileChanged(OnProfileChanged);
			}
		}

		/// <summary>
		/// A profile change replaces both snapshots with the device's configuration, dropping any
		/// unapplied edits.
		/// </summary>
		private void OnProfileChanged()
		{
			this.LogInfo("----------[JAWA_DISPLAY] OnProfileChanged----------");
			// BeginInvoke queues the reload on the UI thread's dispatcher, where the bound
			// properties and preview are updated; it returns at once.
			Application.Current.Dispatcher.BeginInvoke(new Action(async delegate
			{
				_currentDataInfo = await _jawaDisplayControlModel.GetDisplayConfiguration();
				_appliedDataInfo = (_currentDataInfo.Clone() as DisplayDataInfo);
				RefreshSetting(_appliedDataInfo);
				ShowCommonButton();
			}));
		}

		/// <summary>
		/// The message parameter's text is parsed as a boolean: true shows the mask and wait
		/// cursor, false hides them. bool.Parse throws on any other text, and a message that is not
		/// a PerseusRevMsg throws on the null result of the as cast.
		/// </summary>
		private void ReceiveMessage(object msg)
		{
			bool needBlock = bool.Parse((msg as PerseusRevMsg).SendParameter.ToString());
			// The UI change is queued on the UI thread's dispatcher because it touches bound
			// properties and the cursor.
			Application.Current.Dispatcher.BeginInvoke(new Action(delegate
			{
				LoadingStyleChange(needBlock);
			}));
		}
	}
}
