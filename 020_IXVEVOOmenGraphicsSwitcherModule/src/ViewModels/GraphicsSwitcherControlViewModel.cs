namespace IXVEVO.Omen.GraphicsSwitcherModule.ViewModels
{
	using IXVEVO.Omen.Core.Analytics;
	using IXVEVO.Omen.Core.Common;
	using IXVEVO.Omen.Core.Common.Extensions;
	using IXVEVO.Omen.Core.Common.Updater;
	using IXVEVO.Omen.Core.Common.Utilities;
	using IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums;
	using IXVEVO.Omen.Core.Model.Device.Models;
	using IXVEVO.Omen.Core.UI.Common.Enums;
	using IXVEVO.Omen.Core.UI.Common.Models;
	using IXVEVO.Omen.Core.UI.Common.Utilities;
	using IXVEVO.Omen.Core.UI.Common.ViewModels;
	using IXVEVO.Omen.GraphicsSwitcherModule.Models;
	using Microsoft.Win32;
	using Prism.Commands;
	using Prism.Mvvm;
	using Prism.Regions;
	using System;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using GraphicsSwitcherResource = IXVEVO.Omen.GraphicsSwitcherModule.Properties.Resources;

	/// <summary>
	/// This is the view model class that is used to init and retrieve all UI components for GraphicsSwitcher. 
	/// It also has method to perform specific task when the tasks are triggered by users from UI.
	/// </summary>
	public class GraphicsSwitcherControlViewModel : BindableBase, INavigationAware
	{
		#region Fields
		private IGraphicsSwitcherControlModel _model;
		private GraphicsSwitcherMode _selectedMode;
		protected IMenuItem _moduleHeader;
		protected bool _warningVisible;
		protected string _warningString;
		protected bool _nvDDSPlatform;
		protected ObservableCollection<IMenuItem> _graphicsModeCollection;
		protected ObservableCollection<IMenuItem> _warningPageButtonCollection;
		protected CommonActionButtonViewModel _commonButtonDataContext;
		private bool _isSupportUMA;
		private bool _isSupportDIS;
		private bool _isSupportHybrid;
		private DelegateCommand<object> _confirmDialogButtonClickCommand;
		private DelegateCommand<object> _closeWarningButtonClickCommand;
		private DelegateCommand<object> _rebootNowClickCommand;
		private bool _isWarningBannerShow;
		#endregion

		/// <summary>
		/// Constructor of GraphicsSwitcherControlViewModel.
		/// </summary>
		public GraphicsSwitcherControlViewModel()
		{
		}

		/// <summary>
		/// Constructor of GraphicsSwitcherControlViewModel.
		/// </summary>
		/// <param name="graphicsSwitcherControlModel">The graphics switcher control model.</param>
		public GraphicsSwitcherControlViewModel(IGraphicsSwitcherControlModel graphicsSwitcherControlModel)
		{
			// Any failure during setup is logged and swallowed. The object may then be left
			// half-built, for example with no model or a null GraphicsModeCollection, and later
			// calls assume both exist.
			try
			{
				this.SanityCheckVM = new StartupSanityCheckControlViewModel();
				// This is built before the mode collection. It reads
				// ConfirmDialogButtonClickCommand, which creates its command lazily.
				this.ConfirmDialogVM = this.InitConfirmDialogVM();
				this._model = graphicsSwitcherControlModel;
				this.ModuleHeader = this.ModuleHeaderItem;
				//Import the support modes
				this.IsSupportHybrid = (IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportedModes & IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportMode_Hybrid) != 0;
				this.IsSupportDIS = (IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportedModes & IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportMode_Discrete) != 0;
				this.IsSupportUMA = IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportedUMAmode;
				// NVDDS is a separate flag from the supported modes. When it is set,
				// GetGraphicsModeCollection offers Optimus in place of the Hybrid and Discrete
				// buttons.
				this.NVDDSPlatform = (IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportedModes & IXVEVO.Omen.Core.Model.Device.Models.GraphicsSwitcherHelper.SupportMode_DDS) != 0;
				// The support flags above must be set first, because the collection is filtered by
				// them.
				this.GraphicsModeCollection = this.GetGraphicsModeCollection();
				// Init Common button view model
				this.CommonButtonDataContext.ApplyButton.MenuVisibility = false;
				this.CommonButtonDataContext.DiscardButton.MenuVisibility = false;
				// This must come after NVDDSPlatform and IsSupportUMA are set, because it reads
				// both.
				this.UpdateResetButton();
				// Unsubscribing first keeps the handler from being attached twice to this static
				// event. SystemEvents holds a reference to this instance until the handler is
				// removed.
				SystemEvents.UserPreferenceChanged -= this.SystemEvents_UserPreferenceChanged;
				SystemEvents.UserPreferenceChanged += this.SystemEvents_UserPreferenceChanged;
			}
			catch (Exception ex)
			{
				this.LogError(nameof(GraphicsSwitcherControlViewModel), ex.Message);
				return;
			}
		}

		#region Properties
		/// <summary>
		/// Gets or sets the module header.
		/// </summary>
		public IMenuItem ModuleHeader
		{
			get
			{
				return this._moduleHeader;
			}
			set
			{
				SetProperty(ref this._moduleHeader, value);
			}
		}

		/// <summary>
		/// Gets a new module header item.
		/// </summary>
		public IMenuItem ModuleHeaderItem
		{
			get
			{
				var item = new MenuItem
				{
					MenuName = GraphicsSwitcherResource.Text_GraphicsSwitcher,
					MenuStyle = Application.Current.Resources["SystemMenuButtonStyle"] as Style
				};
				return item;
			}
		}

		/// <summary>
		/// Gets panel background color.
		/// </summary>
		public string BackgroundImage
		{
			get
			{
				return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
			}
		}

		/// <summary>
		/// Gets or sets warning string.
		/// </summary>
		public string WarningString
		{
			get
			{
				return this._warningString;
			}
			set
			{
				SetProperty(ref this._warningString, value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether NVDDS platform.
		/// </summary>
		public bool NVDDSPlatform
		{
			get
			{
				return this._nvDDSPlatform;
			}
			set
			{
				SetProperty(ref this._nvDDSPlatform, value);
			}
		}

		/// <summary>
		/// Gets the Graphics Mode Collection which waiting to bind to UI.
		/// </summary>
		public virtual ObservableCollection<IMenuItem> GraphicsModeCollection
		{
			get
			{
				return this._graphicsModeCollection;
			}
			set
			{
				SetProperty(ref this._graphicsModeCollection, value);
			}
		}

		/// <summary>
		/// Gets the Warning Page Button Collection which waiting to bind to UI.
		/// </summary>
		public ObservableCollection<IMenuItem> WarningPageButtonCollection
		{
			get
			{
				return this._warningPageButtonCollection;
			}
			set
			{
				SetProperty(ref this._warningPageButtonCollection, value);
			}
		}

		/// <summary>
		/// Gets the common button view model
		/// </summary>
		public CommonActionButtonViewModel CommonButtonDataContext
		{
			get
			{
				if (this._commonButtonDataContext == null)
				{
					this._commonButtonDataContext = new CommonActionButtonViewModel(this.ResetButtonClick, false);
				}

				return this._commonButtonDataContext;
			}
		}

		/// <summary>
		/// Gets or sets the UI-level part of the sanity check so that
		/// the module will be able to properly close down the works in
		/// progress after the model part of the sanity check has failed.
		/// </summary>
		public StartupSanityCheckControlViewModel SanityCheckVM { get; set; }

		/// <summary>
		/// Gets or sets the Graphics Mode
		/// </summary>
		public GraphicsSwitcherMode SelectedMode
		{
			get
			{
				return this._selectedMode;
			}

			set
			{
				SetProperty(ref this._selectedMode, value);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether supports UMA.
		/// </summary>
		public bool IsSupportUMA
		{
			get
			{
				return this._isSupportUMA;
			}

			set
			{
				SetProperty(ref this._isSupportUMA, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether Is Support DIS.
		/// </summary>
		public bool IsSupportDIS
		{
			get
			{
				return this._isSupportDIS;
			}

			set
			{
				SetProperty(ref this._isSupportDIS, value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether Is Support Hybrid.
		/// </summary>
		public bool IsSupportHybrid
		{
			get
			{
				return this._isSupportHybrid;
			}

			set
			{
				SetProperty(ref this._isSupportHybrid, value);
			}
		}
		#endregion

		#region ConfirmDialog
		/// <summary>
		/// ConfirmDialog view model
		/// </summary>
		public ConfirmDialogControlViewModel ConfirmDialogVM { get; set; }
		/// <summary>
		/// Confirm clicked action
		/// </summary>
		public DelegateCommand<object> ConfirmDialogButtonClickCommand
		{
			get
			{
				return this._confirmDialogButtonClickCommand ?? (this._confirmDialogButtonClickCommand = new DelegateCommand<object>(this.ConfirmDialogButtonClick));
			}
		}

		/// <summary>
		/// ConfirmDialog close clicked action
		/// </summary>
		public DelegateCommand<object> CloseWarningButtonClickCommand
		{
			get
			{
				return this._closeWarningButtonClickCommand ?? (this._closeWarningButtonClickCommand = new DelegateCommand<object>(this.CloseWarningButtonClick));
			}
		}

		/// <summary>
		/// Reboot Now button clicked action
		/// </summary>
		public DelegateCommand<object> RebootNowClickCommand
		{
			get
			{
				return this._rebootNowClickCommand ?? (this._rebootNowClickCommand = new DelegateCommand<object>(this.RebootNowClick));
			}
		}

		/// <summary>
		/// ConfirmDialog Window show
		/// </summary>
		public bool IsWarningBannerShow
		{
			get { return this._isWarningBannerShow; }
			set { SetProperty(ref this._isWarningBannerShow, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a reboot has been postponed.
		/// </summary>
		public bool RebootLater
		{
			get {
				// The getter asks the helper whether the "GraphicsSwitcherRebootLater" flag
				// exists, so the value lasts across sessions until the helper clears it.
				return SanityCheckRestartRequiredHelper.CheckRebootRegExist("GraphicsSwitcherRebootLater");
			}
			set
			{
				SanityCheckRestartRequiredHelper.WriteFlagtoRunOnce("GraphicsSwitcherRebootLater");
			}
		}
		#endregion ConfirmDialog

		#region Method

		/// <summary>
		/// Occurs when the navigation request has been initiated for the
		/// specified navigation context. This method is where you should 
		/// implement your scenario-specific processing, such as having the
		/// view model retrieve data.
		/// </summary>
		/// <param name="navigationContext">Object for passing context information for the navigation request</param>
		public void OnNavigatedTo(NavigationContext navigationContext)
		{
			// The sanity check runs before anything else, each time the page is shown.
			SanityCheckUtilities.RunSanityCheck(this.SanityCheckVM);
			// The banner is only ever turned on here. It stays hidden on later visits only if the
			// flag is gone or the user closed it with CloseWarningButtonClick.
			if (this.RebootLater)
			{
				IsWarningBannerShow = true;
			}
			var getMode = this._model.GetGraphicsMode();
			//Non-NVDDS platform behavior
			if (!this.NVDDSPlatform)
			{
				this.SelectedMode = getMode;
			}
			//NVDDS platform behavior
			else
			{
				//If actual mode is not UMA, our UX displays the Optimus selection
				if (getMode != GraphicsSwitcherMode.UMAMode)
				{
					this.SelectedMode = GraphicsSwitcherMode.Optimus;
				}
				else
				{
					this.SelectedMode = getMode;
				}
			}
			this.UpdateGraphicsModeSelection(this.SelectedMode);
			// One guid is shared by both analytics sinks so the two records of this view can be
			// matched up.
			var guid = Guid.NewGuid().ToString();
			AnalyticsLocator.AnalyticsService.TrackView(guid, "/graphicswitcher");
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + guid + ", ViewData=/graphicswitcher");
		}

		/// <summary>
		/// Check if target page is the specified page
		/// </summary>
		/// <param name="navigationContext">The navigation context</param>
		/// <returns>True if it is the target page</returns>
		public bool IsNavigationTarget(NavigationContext navigationContext)
		{
			return true;
		}

		/// <summary>
		/// Occurs when leaving the current view. This method is 
		/// where you should implement your scenario-specific processing,
		/// such as determining whether caching should occur.
		/// </summary>
		/// <param name="navigationContext">Object for passing context information for the navigation request</param>
		public void OnNavigatedFrom(NavigationContext navigationContext)
		{
			// Leaving the page acts like closing the dialog, with "Close" as the parameter. Any
			// mode the user picked but did not confirm is reverted to the model's current mode.
			this.ConfirmDialogButtonClickCommand.Execute(ConfirmDialogButtonType.Close.ToString());
		}

		/// <summary>
		/// Get the ICollectionView which have all of the items for current graphics switcher page.
		/// </summary>
		/// <returns>View Model of the GraphicsSwitcher View.</returns>
		public ObservableCollection<IMenuItem> GetGraphicsModeCollection()
		{
			var graphicsModeGroup = "graphicModeGroup";
			var optimusMenuItem = new PopupMenuItem
			{
				MenuName = GraphicsSwitcherResource.Text_Optimus,
				MenuData = GraphicsSwitcherMode.Optimus.ToString(),
				MenuStyle = IXVEVO.Omen.GraphicsSwitcherModule.Models.GraphicsSwitcherHelper.ResourceDictionary["GraphicsModeDDSButtonV3Style"] as Style,
				MenuGroupName = graphicsModeGroup,
				MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_UnSelected").ToString(),
				MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_Selected").ToString(),
				MenuDescription = GraphicsSwitcherResource.Text_OptimusDescription,
				MenuChecked = false,
				AutomationPropertyName = GraphicsSwitcherResource.Text_OptimusDescription,
				MenuCommand = new DelegateCommand<string>(this.GraphicsModeClick),
				MenuAutomationId = "GraphicsswitcherOptimusButton",
				MenuObjCommand = new DelegateCommand<object>(this.OpenNVButtonClick),
			};
			var hybridMenuItem = new PopupMenuItem
			{
				MenuName = GraphicsSwitcherResource.Text_Hybrid,
				MenuData = GraphicsSwitcherMode.Hybrid.ToString(),
				MenuStyle = IXVEVO.Omen.GraphicsSwitcherModule.Models.GraphicsSwitcherHelper.ResourceDictionary["GraphicsModeButtonV3Style"] as Style,
				MenuCommand = new DelegateCommand<string>(this.GraphicsModeClick),
				MenuGroupName = graphicsModeGroup,
				MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_UnSelected").ToString(),
				MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString(),
				MenuDescription = GraphicsSwitcherResource.Text_HybridDescription,
				MenuChecked = true,
				AutomationPropertyName = GraphicsSwitcherResource.Text_HybridDescription,
				MenuAutomationId = "GraphicsswitcherHybridButton"
			};
			var disMenuItem = new PopupMenuItem
			{
				MenuName = GraphicsSwitcherResource.Text_Discrete,
				MenuData = GraphicsSwitcherMode.Discrete.ToString(),
				MenuStyle = IXVEVO.Omen.GraphicsSwitcherModule.Models.GraphicsSwitcherHelper.ResourceDictionary["GraphicsModeButtonV3Style"] as Style,
				MenuCommand = new DelegateCommand<string>(this.GraphicsModeClick),
				MenuGroupName = graphicsModeGroup,
				MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_UnSelected").ToString(),
				MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString(),
				MenuDescription = GraphicsSwitcherResource.Text_DiscreteDescription,
				AutomationPropertyName = GraphicsSwitcherResource.Text_DiscreteDescription,
				MenuAutomationId = "GraphicsswitcherDiscreteButton"
			};
			var umapMenuItem = new PopupMenuItem
			{
				MenuName = GraphicsSwitcherResource.Text_UMA,
				MenuData = GraphicsSwitcherMode.UMAMode.ToString(),
				MenuStyle = IXVEVO.Omen.GraphicsSwitcherModule.Models.GraphicsSwitcherHelper.ResourceDictionary["GraphicsModeButtonV3Style"] as Style,
				MenuCommand = new DelegateCommand<string>(this.GraphicsModeClick),
				MenuGroupName = graphicsModeGroup,
				MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString(),
				MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString(),
				MenuDescription = GraphicsSwitcherResource.Text_UMADescription,
				AutomationPropertyName = GraphicsSwitcherResource.Text_UMADescription,
				MenuAutomationId = "GraphicsswitcherUMAModeButton"
			};
			var returnList = new ObservableCollection<IMenuItem>();
			if (this.IsSupportUMA)
			{
				returnList.Add(umapMenuItem);
			}
			if (this.NVDDSPlatform)
			{
				returnList.Add(optimusMenuItem);
			}
			else
			{
				if (this.IsSupportHybrid)
				{
					returnList.Add(hybridMenuItem);
				}
				if (this.IsSupportDIS)
				{
					returnList.Add(disMenuItem);
				}
			}
			return returnList;
		}

		/// <summary>
		/// Graphics Mode click
		/// </summary>
		/// <param name="commandParameter">command parameter</param>
		protected void GraphicsModeClick(string commandParameter)
		{
			// Enum.Parse throws if the parameter is not an exact GraphicsSwitcherMode name. The
			// values come from the MenuData strings set in GetGraphicsModeCollection.
			var selectMode = (GraphicsSwitcherMode)Enum.Parse(typeof(GraphicsSwitcherMode), commandParameter);
			// Clicking the mode that is already selected does nothing, so the dialog appears only
			// for a real change.
			if (selectMode != this.SelectedMode)
			{
				// Choosing UMA adds a second bold paragraph to the reboot dialog. The content has
				// to be built before the dialog is shown.
				this.UpdateConfirmDialogContent(selectMode == GraphicsSwitcherMode.UMAMode);
				this.SelectedMode = selectMode;
				this.UpdateGraphicsModeSelection(this.SelectedMode);
				this.ConfirmDialogVM.IsShowConfirmDialog = true;
			}
		}

		/// <summary>
		/// Get current GA Action
		/// </summary>
		/// <returns> GAAction </returns>
		public string GACurrentAction()
		{
			if (GraphicsSwitcherMode.Discrete == this.SelectedMode)
			{
				return "SelectDiscrete";
			}
			else if (this.SelectedMode == GraphicsSwitcherMode.Hybrid)
			{
				return "SelectHybrid";
			}
			else if (GraphicsSwitcherMode.UMAMode == this.SelectedMode)
			{
				return "SelectUMA";
			}
			// Optimus and any other mode fall through to "SelectDDS".
			return "SelectDDS";
		}

		/// <summary>
		/// Update Graphics Mode Selection
		/// </summary>
		/// <param name="mode">Graphics switcher mode.</param>
		public void UpdateGraphicsModeSelection(GraphicsSwitcherMode mode)
		{
			// Every item is cast to MenuItem without a null check. Items that are not MenuItem
			// instances would throw here.
			foreach (var item in this.GraphicsModeCollection)
			{
				var thePopupItem = item as MenuItem;
				thePopupItem.MenuChecked = false;
			}

			// An unmatched mode only clears every checkmark. Each case looks items up by MenuData
			// and skips any that the platform's collection left out.
			switch (mode)
			{
				default:
					break;
				// Each case sets image pairs for its own button and the other buttons, because the
				// image resources may resolve differently under high contrast.
				case GraphicsSwitcherMode.Hybrid:
				{
					var hybridMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Hybrid.ToString()) as MenuItem;
					var discreteMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Discrete.ToString()) as MenuItem;
					var umaMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.UMAMode.ToString()) as MenuItem;
					if (hybridMenuItem != null)
					{
						hybridMenuItem.MenuChecked = true;
						hybridMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
						hybridMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
					}
					if (discreteMenuItem != null)
					{
						discreteMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_UnSelected").ToString();
						discreteMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
					}
					if (umaMenuItem != null)
					{
						umaMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString();
						umaMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString();
					}
				}

				break;
				case GraphicsSwitcherMode.Discrete:
				{
					var hybridMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Hybrid.ToString()) as MenuItem;
					var discreteMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Discrete.ToString()) as MenuItem;
					var umaMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.UMAMode.ToString()) as MenuItem;
					if (discreteMenuItem != null)
					{
						discreteMenuItem.MenuChecked = true;
						discreteMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
						discreteMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
					}
					if (hybridMenuItem != null)
					{
						hybridMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_UnSelected").ToString();
						hybridMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
					}
					if (umaMenuItem != null)
					{
						umaMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString();
						umaMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString();
					}
				}

				break;
				case GraphicsSwitcherMode.Optimus:
				{
					var optimusMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Optimus.ToString()) as MenuItem;
					var umaMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.UMAMode.ToString()) as MenuItem;
					if (optimusMenuItem != null)
					{
						optimusMenuItem.MenuChecked = true;
						optimusMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_UnSelected").ToString();
						optimusMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_Selected").ToString();
					}
					if (umaMenuItem != null)
					{
						umaMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString();
						umaMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString();
					}
				}

				break;
				case GraphicsSwitcherMode.UMAMode:
				{
					var hybridMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Hybrid.ToString()) as MenuItem;
					var discreteMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Discrete.ToString()) as MenuItem;
					var umaMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.UMAMode.ToString()) as MenuItem;
					if (umaMenuItem != null)
					{
						umaMenuItem.MenuChecked = true;
						umaMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString();
						umaMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString();
					}
					if (hybridMenuItem != null)
					{
						hybridMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_UnSelected").ToString();
						hybridMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
					}
					if (discreteMenuItem != null)
					{
						discreteMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_UnSelected").ToString();
						discreteMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
					}
				}

				break;
			}
		}

		protected async Task ResetButtonClick(object obj)
		{
			// The factory default goes through the same NVDDS mapping as the displayed mode, so
			// comparing it with SelectedMode works.
			var selectedMode = this._model.GetDefaultGraphicsMode();
			if (this.NVDDSPlatform && selectedMode != GraphicsSwitcherMode.UMAMode)
			{
				selectedMode = GraphicsSwitcherMode.Optimus;
			}

			// A reset to the mode already selected neither changes anything nor opens the reboot
			// dialog.
			if (selectedMode != this.SelectedMode)
			{
				this.SelectedMode = selectedMode;
				this.UpdateGraphicsModeSelection(this.SelectedMode);
				// The dialog keeps whatever content it last held. UpdateConfirmDialogContent is
				// not called on this path.
				this.ConfirmDialogVM.IsShowConfirmDialog = true;
			}

			// This awaits an already finished task only so the method can match the async callback
			// that the common button view model expects.
			await Task.CompletedTask;
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			// Only accessibility changes, such as high contrast being switched, cause the button
			// images to be reloaded.
			if (e.Category == UserPreferenceCategory.Accessibility)
			{
				this.UpdateThemen(this.SelectedMode);
			}
		}

		/// <summary>
		/// Graphics Mode Selection update when High Contrast Mode changed
		/// </summary>
		/// <param name="mode">Graphics switcher mode.</param>
		public void UpdateThemen(GraphicsSwitcherMode mode)
		{
			// The Optimus and UMA lookups are not checked for null, so those buttons must be in the
			// collection. Optimus is present only on NVDDS platforms. Hybrid and Discrete are
			// checked, since each may be left out when unsupported.
			if (this._nvDDSPlatform)
			{
				var optimusMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Optimus.ToString()) as MenuItem;
				optimusMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_UnSelected").ToString();
				optimusMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Optimus_Selected").ToString();
			}
			else
			{
				var hybridMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Hybrid.ToString()) as MenuItem;
				var discreteMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.Discrete.ToString()) as MenuItem;
				// Modes other than Hybrid and Discrete leave these two images as they are.
				switch (mode)
				{
					case GraphicsSwitcherMode.Hybrid:
						if (hybridMenuItem != null)
						{
							hybridMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
							hybridMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
						}
						if (discreteMenuItem != null)
						{
							discreteMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_UnSelected").ToString();
							discreteMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
						}
						break;
					case GraphicsSwitcherMode.Discrete:
						if (discreteMenuItem != null)
						{
							discreteMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
							discreteMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Discrete_Selected").ToString();
						}
						if (hybridMenuItem != null)
						{
							hybridMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_UnSelected").ToString();
							hybridMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_Hybrid_Selected").ToString();
						}
						break;
				}
			}

			// IsSupportUMA is the same flag that decided whether the UMA item was added, so the
			// lookup finds it.
			if (this.IsSupportUMA)
			{
				var umaMenuItem = this.GraphicsModeCollection.FirstOrDefault(i => i.MenuData == GraphicsSwitcherMode.UMAMode.ToString()) as MenuItem;
				umaMenuItem.MenuImage = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_UnSelected").ToString();
				umaMenuItem.MenuImagePressed = Application.Current.FindResource("GraphicsSwitcher_Image_UMA_Selected").ToString();
			}
		}

		/// <summary>
		/// Update the resets button when the device plugged and no Drive,
		/// since all our devices are plugged in, only gaming station has "no driver" situation,
		/// use NVDDSPlatform and is not UMA to check this situation.
		/// </summary>
		public void UpdateResetButton()
		{
			// On NVDDS platforms without UMA there is only one mode to choose, so the reset button
			// is hidden instead of disabled.
			if (this.NVDDSPlatform && !this.IsSupportUMA)
			{
				this.CommonButtonDataContext.ResetButton.MenuVisibility = false;
			}
			else
			{
				this.CommonButtonDataContext.ResetButton.MenuEnabled = true;
				this.CommonButtonDataContext.ResetButton.MenuAutomationId = "GraphicsswitcherResestButton";
			}
		}

		private ConfirmDialogControlViewModel InitConfirmDialogVM()
		{
			var confirmDialogVM = new ConfirmDialogControlViewModel
			{
				TitleText = GraphicsSwitcherResource.Text_RebootRequiredTitle,
				ConfirmDialogWidth = 420,
				ButtonPadding = new Thickness(0, 0, 0, 0),
				IconImgPath = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon_alert_red.png",
				LeftButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_REBOOT_NOW_UPPER,
				CenterButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_REBOOT_LATER_UPPER,
				RightButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase,
				LeftButtonClickCommand = this.ConfirmDialogButtonClickCommand,
				RightButtonClickCommand = this.ConfirmDialogButtonClickCommand,
				CloseButtonClickCommand = this.ConfirmDialogButtonClickCommand,
				Layout2Button = true
			};
			var confirmDialogContentCollection = new ObservableCollection<MenuItem>();
			var confirmDialogContent = new MenuItem
			{
				MenuData = GraphicsSwitcherResource.Text_RebootRequiredContent1,
				MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
			};
			confirmDialogContentCollection.Add(confirmDialogContent);
			confirmDialogVM.ConfirmDialogContentCollection = confirmDialogContentCollection;
			return confirmDialogVM;
		}

		/// <summary>
		/// Update the ConfirmDialogVM content by device drive 
		/// </summary>
		/// <param name="isUMA">select mode is uma.</param>
		private void UpdateConfirmDialogContent(bool isUMA = false)
		{
			this.ConfirmDialogVM.TitleText = GraphicsSwitcherResource.Text_RebootRequiredTitle;
			this.ConfirmDialogVM.LeftButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_REBOOT_NOW_UPPER;
			this.ConfirmDialogVM.LeftButtonClickCommand = this.ConfirmDialogButtonClickCommand;
			this.ConfirmDialogVM.CloseButtonClickCommand = this.ConfirmDialogButtonClickCommand;
			this.ConfirmDialogVM.Layout2Button = true;
			this.ConfirmDialogVM.Layout1Button = false;
			// The old collection is cleared and then replaced by a new one, so views bound to
			// either instance end up empty or updated.
			this.ConfirmDialogVM.ConfirmDialogContentCollection.Clear();
			var confirmDialogContentCollection = new ObservableCollection<MenuItem>();
			var confirmDialogContent = new MenuItem
			{
				MenuData = GraphicsSwitcherResource.Text_RebootRequiredContent1,
				MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
			};
			confirmDialogContentCollection.Add(confirmDialogContent);
			// The bold second paragraph appears only when switching to UMA.
			if (isUMA)
			{
				confirmDialogContent = new MenuItem
				{
					MenuData = GraphicsSwitcherResource.Text_RebootRequiredContent2,
					MenuStyle = Application.Current.Resources["ConfirmDialogContentBoldTextBlockStyle"] as Style
				};
				confirmDialogContentCollection.Add(confirmDialogContent);
			}
			this.ConfirmDialogVM.ConfirmDialogContentCollection = confirmDialogContentCollection;
		}

		/// <summary>
		/// Update the ConfirmDialogVM content by NVDDS 
		/// </summary>
		private void UpdateConfirmDialogContentForDDS()
		{
			// This turns the shared dialog into a one-button alert with its own command.
			// UpdateConfirmDialogContent puts the reboot layout and commands back before the next
			// mode change.
			this.ConfirmDialogVM.TitleText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Alert_Uppercase;
			this.ConfirmDialogVM.LeftButtonText = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_OK;
			this.ConfirmDialogVM.LeftButtonClickCommand = new DelegateCommand<object>(this.DDSWarningPageButtonClick);
			this.ConfirmDialogVM.CloseButtonClickCommand = new DelegateCommand<object>(this.DDSWarningPageButtonClick);
			this.ConfirmDialogVM.Layout2Button = false;
			this.ConfirmDialogVM.Layout1Button = true;
			this.ConfirmDialogVM.ConfirmDialogContentCollection.Clear();
			var confirmDialogContentCollection = new ObservableCollection<MenuItem>();
			var confirmDialogContent = new MenuItem
			{
				MenuData = GraphicsSwitcherResource.Text_OptimusWarningDescription_2,
				MenuStyle = Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style
			};
			confirmDialogContentCollection.Add(confirmDialogContent);
			this.ConfirmDialogVM.ConfirmDialogContentCollection = confirmDialogContentCollection;
		}

		/// <summary>
		/// Confirm Dialog Button Click, confirm or cancel
		/// </summary>
		/// <param name="obj">commandParameter</param>
		private void ConfirmDialogButtonClick(object obj)
		{
			var commandParameter = obj as string;
			OMENEventSource.Log.Info("GraphicsSwitcherControlViewModel ConfirmDialogButtonClick");
			// The dialog is hidden before any branch runs, so every button closes it.
			this.ConfirmDialogVM.IsShowConfirmDialog = false;
			if (commandParameter == ConfirmDialogButtonType.Left.ToString())
			{
				// The mode is written on a background task, and the shutdown command is started
				// only after the write has finished.
				var modeToSet = this.SelectedMode;
				Task.Run(() =>
				{
					this._model.SetGraphicsMode(modeToSet);
				}).ContinueWith(t =>
				{
					// "/r /t 0" asks Windows to restart with a zero-second delay. The OK button
					// triggers it with no further prompt.
					Process.Start("shutdown", "/r /t 0");
				});
			}
			else if (commandParameter == ConfirmDialogButtonType.Right.ToString())
			{
				// The setter ignores the value it is given: assigning false still writes the
				// run-once flag. Whatever is assigned, the flag named
				// "GraphicsSwitcherRebootLater" is written.
				this.RebootLater = true;
				this.IsWarningBannerShow = true;
				// The mode is saved without a restart, so it takes effect at the next reboot. The
				// flag and banner above tell the user that one is still pending.
				Task.Run(() =>
				{
					this._model.SetGraphicsMode(this.SelectedMode);
				});
			}
			else
			{
				// Any parameter other than OK or Cancel lands here, including Close and a null or
				// non-string parameter. The selection is rolled back to the mode the model
				// reports, so a cancelled click leaves no pending change.
				var getMode = this._model.GetGraphicsMode();
				//Non-NVDDS platform behavior
				if (!this.NVDDSPlatform)
				{
					this.SelectedMode = getMode;
				}
				//NVDDS platform behavior
				else
				{
					// On NVDDS platforms every mode except UMA is shown as the single Optimus
					// choice. This must match the mapping in OnNavigatedTo and ResetButtonClick,
					// or the shown selection and the stored mode will drift apart.
					if (getMode != GraphicsSwitcherMode.UMAMode)
					{
						this.SelectedMode = GraphicsSwitcherMode.Optimus;
					}
					else
					{
						this.SelectedMode = getMode;
					}
				}
				this.UpdateGraphicsModeSelection(this.SelectedMode);
			}
		}

		/// <summary>
		/// Confirm page single button(DDS) Click
		/// </summary>
		/// <param name="obj">commandParameter</param>
		protected void DDSWarningPageButtonClick(object obj)
		{
			var commandParameter = obj as string;
			OMENEventSource.Log.Info("DDSWarningPageButtonClick");
			this.ConfirmDialogVM.IsShowConfirmDialog = false;
			// Analytics are recorded only when OK is clicked on the alert. Closing it records
			// nothing.
			if (commandParameter == ConfirmDialogButtonType.Left.ToString())
			{
				// Trigger the Analytics trace action in View. 
				string guid = Guid.NewGuid().ToString();
				AnalyticsLocator.AnalyticsService.TrackEvent(guid, "GraphicSwitcher", "SelectDDS", "ok", 0, false);
				VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + guid + ", Category=GraphicSwitcher, Action=SelectDDS");
			}
		}

		/// <summary>
		/// Close Warning Button Click
		/// </summary>
		/// <param name="obj">commandParameter</param>
		private void CloseWarningButtonClick(object obj)
		{
			this.IsWarningBannerShow = false;
		}

		/// <summary>
		/// Reboot Now Click
		/// </summary>
		/// <param name="obj">commandParameter</param>
		private void RebootNowClick(object obj)
		{
			Process.Start("shutdown", "/r /t 0");
		}
		#endregion Method

		/// <summary>
		/// Replace the old nvidia control panel
		/// </summary>
		/// <param name="obj">commandParameter</param>
		private void OpenNVButtonClick(object obj)
		{
			var result = this._model.LaunchNVDDS();
			// The alert is shown only when LaunchNVDDS reports failure. The analytics below are
			// sent either way.
			if (result == false)
			{
				this.UpdateConfirmDialogContentForDDS();
				this.ConfirmDialogVM.IsShowConfirmDialog = true;
			}

			// Trigger the Analytics trace action in View. 
			string guid = Guid.NewGuid().ToString();
			// "NA" marks a launch attempt. The "ok" label in DDSWarningPageButtonClick marks a
			// click on the alert.
			AnalyticsLocator.AnalyticsService.TrackEvent(guid, "GraphicSwitcher", "SelectDDS", "NA", 0, false);
			VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + guid + ", Category=GraphicSwitcher, Action=SelectDDS");
		}
	}
}
