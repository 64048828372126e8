/*
 * Backs a Prism dialog for adjusting the crop of one LCD effect item. When the dialog opens, it
 * reads IsDefaultSource, PowerOn, ID and Mode from the parameters and finds the matching image,
 * GIF or video setting in either the power-on or the regular effect collection held by
 * LCDEffectUtility. It then wraps that setting in a fresh CroppingMenuItem. Reset rewrites the
 * crop geometry in place, and Save and Cancel both close the dialog, handing back
 * CroppingMenuItem.
 */
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.LCDDisplayModule.Structure;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.LCDDisplayModule.ViewModels;

public class LCDCroppingControlViewModel : DialogAwareBindableBase
{

    #region Members
    protected IDialogService _dialogService;

    private DialogParameters _navParams;
    /// <summary>
    /// Filled from the dialog parameters on each open; it picks which of the two reset layouts
    /// ResetButtonClicked applies.
    /// </summary>
    private bool _isDefaultSource = false;

    private double _width;
    private double _height;
    private Visibility _controlVisibility;

    private DelegateCommand<object> _saveButtonClickedCommand;
    private DelegateCommand<object> _cancelButtonClickedCommand;
    private DelegateCommand<object> _resetButtonClickedCommand;

    private LCDConfiguredItem _croppingMenuItem;
    #endregion


    #region Constructor
    public LCDCroppingControlViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
    {
        _dialogService = dialogService;

        // Falls back to 0 when there is no application or main window; nothing in this class
        // updates these sizes after construction.
        Width = Application.Current?.MainWindow?.ActualWidth ?? 0;
        Height = Application.Current?.MainWindow?.ActualHeight ?? 0;

        // Gives bindings a non-null item before the dialog opens; OnDialogOpened replaces it.
        CroppingMenuItem = new LCDConfiguredItem();
    }
    #endregion


    #region Properties
    public double Width
    {
        get => _width;
        set => SetProperty(ref _width, value);
    }

    public double Height
    {
        get => _height;
        set => SetProperty(ref _height, value);
    }

    public Visibility ControlVisibility
    {
        get => _controlVisibility;
        set => SetProperty(ref _controlVisibility, value);
    }

    /// <summary>
    /// Each command is created on first access and then reused from its backing field.
    /// </summary>
    public DelegateCommand<object> SaveButtonClickedCommand => _saveButtonClickedCommand ?? (_saveButtonClickedCommand = new DelegateCommand<object>(SaveButtonClicked));

    public DelegateCommand<object> CancelButtonClickedCommand => _cancelButtonClickedCommand ?? (_cancelButtonClickedCommand = new DelegateCommand<object>(CancelButtonClicked));

    public DelegateCommand<object> ResetButtonClickedCommand => _resetButtonClickedCommand ?? (_resetButtonClickedCommand = new DelegateCommand<object>(ResetButtonClicked));

    public LCDConfiguredItem CroppingMenuItem
    {
        get => _croppingMenuItem;
        set => SetProperty(ref _croppingMenuItem, value);
    }
    #endregion


    #region Methods
    private void SaveButtonClicked(object obj)
    {
        DialogParameters navParams = new DialogParameters();
        navParams.Add("CroppingMenuItem", CroppingMenuItem);

        DialogResult dialogResult = new DialogResult(ButtonResult.OK, navParams);

        RaiseRequestCloseEvent(dialogResult);
    }

    private void CancelButtonClicked(object obj)
    {
        DialogParameters navParams = new DialogParameters();
        navParams.Add("CroppingMenuItem", CroppingMenuItem);

        // Cancel still returns the item, which may already have been edited or reset, so the
        // caller must check the ButtonResult before keeping it.
        DialogResult dialogResult = new DialogResult(ButtonResult.Cancel, navParams);

        RaiseRequestCloseEvent(dialogResult);
    }

    private void ResetButtonClicked(object obj)
    {
        if (_isDefaultSource == true)
        {
            // A default source resets to a full 480 by 480 crop at the origin, with no rotation.
            CroppingMenuItem.Configured_Width = 480;
            CroppingMenuItem.Configured_Height = 480;

            CroppingMenuItem.Configured_X = 0;
            CroppingMenuItem.Configured_Y = 0;
            CroppingMenuItem.Configured_Angle = 0;
        }
        else
        {
            CroppingMenuItem.Configured_Width = 240;
            // Other sources get a 240-wide box whose height keeps the original aspect ratio; with
            // a ratio of 0.5 the height is 120.
            CroppingMenuItem.Configured_Height = 240 * (CroppingMenuItem.OriginalHeight / CroppingMenuItem.OriginalWidth);

            // X of 120 centres the 240-wide box horizontally, since (480 - 240) / 2 = 120.
            CroppingMenuItem.Configured_X = 120;
            // Centres the box vertically in the 480 area; with a ratio of 0.5, Y = (480 - 120) / 2
            // = 180.
            CroppingMenuItem.Configured_Y = (480 - (240 * (CroppingMenuItem.OriginalHeight / CroppingMenuItem.OriginalWidth))) / 2;
            CroppingMenuItem.Configured_Angle = 0;
        }
    }
    #endregion

    #region Events
    public override void OnDialogOpened(IDialogParameters parameters)
    {
        _isDefaultSource = false;

        ControlVisibility = Visibility.Visible;

        _navParams = parameters as DialogParameters;
        // IsDefaultSource and PowerOn must be present as bool values, or these unboxing casts
        // fail.
        _isDefaultSource = (bool)_navParams["IsDefaultSource"];

        bool powerOn = (bool)_navParams["PowerOn"];
        string id = _navParams["ID"] as string;
        string mode = _navParams["Mode"] as string;
        // Stays as this empty setting if Mode matches none of the three modes, but becomes null
        // when a list has no entry with this ID.
        LCDEffectItemSetting item = new LCDEffectItemSetting();

        // PowerOn chooses between the power-on collection and the current effect-mode collection;
        // the same three mode branches follow either way.
        if (powerOn == false)
        {
            if (mode == LCDEffectMode.Image.ToString())
            {
                item = LCDEffectUtility.CurrentLCDEffectModeItem.ImageList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
            else if (mode == LCDEffectMode.GIF.ToString())
            {
                item = LCDEffectUtility.CurrentLCDEffectModeItem.GIFList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
            else if (mode == LCDEffectMode.Video.ToString())
            {
                item = LCDEffectUtility.CurrentLCDEffectModeItem.VideoList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
        }
        else
        {
            if (mode == LCDEffectMode.Image.ToString())
            {
                item = LCDEffectUtility.CurrentLCDPowerOnEffecItem.ImageList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
            else if (mode == LCDEffectMode.GIF.ToString())
            {
                item = LCDEffectUtility.CurrentLCDPowerOnEffecItem.GIFList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
            else if (mode == LCDEffectMode.Video.ToString())
            {
                item = LCDEffectUtility.CurrentLCDPowerOnEffecItem.VideoList.FirstOrDefault(x => x.LCDEffectItemSettingId == id);
            }
        }

        // ID and Mode are copied from the parameters whatever the lookup found.
        CroppingMenuItem = new LCDConfiguredItem(item, 1)
        {
            LCDEffectItemSettingId = id,
            LCDEffectMode = mode,
        };
    }
    #endregion
}
