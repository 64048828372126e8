/*
 * Holds the settings of keyboard lighting animation effects for a view. It keeps a list of
 * effects, with description and preview-image lists read at the same index, and tracks which
 * effect is current. It exposes bindable labels, visibility flags, button collections and speed,
 * size and direction values. Choosing an effect through EffectChange or SetCurrentEffect fixes the
 * index that CurrentEffect reads, and the edit handlers and setters write into that effect and
 * enable the Apply button through UpdateCommonButtonEnable. UpdateSelectedEditColor lays out the
 * color-slot buttons and records the selected slot through UpdateDeleteBtnVisibility, so
 * UpdateColors knows which entry of the effect's color array to replace. The HPA_ methods send
 * usage events for some of these actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
/// <summary>
/// effectInfos, effectDescriptionList and effectGifList are protected and are not assigned in this
/// class. Whatever sets them must keep them index-aligned, because SetCurrentEffect and
/// CurrentEffect read all three at the same index.
/// </summary>
public class KBLightingAniBaseViewModel : KBLightingBaseViewModel
{
    /// <summary>
    /// A _currentEffect that has been set directly takes priority over the index. Otherwise the
    /// effect at _currentEffectIndex is returned, or null while the index is negative or the list
    /// is unset. An index past the list's end is not checked, and the List indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public KBLightingAniEffectInfo CurrentEffect
    {
        get
        {
            if (_currentEffect != null)
            {
                return _currentEffect;
            }
            if (_currentEffectIndex < 0 || effectInfos is null)
            {
                return null;
            }
            return effectInfos[_currentEffectIndex];
        }
    }

    /// <summary>
    /// Falls back to the first entry of the base's CommonButtonCollection when no _applyButton is
    /// set. When that collection is null or empty, a new item is built on every read, so writes
    /// such as MenuEnabled are not kept from one read to the next.
    /// </summary>
    public virtual KBLightingMenuItem ApplyButton
    {
        get
        {
            if (_applyButton != null)
            {
                return _applyButton;
            }
            if (CommonButtonCollection != null && CommonButtonCollection.Count > 0)
            {
                return CommonButtonCollection[0] as KBLightingMenuItem;
            }
            else
            {
                return new KBLightingMenuItem();
            }
        }
    }

    public KBLightingMenuItem DiscardButton
    {
        get
        {
            return _discardButton;
        }
        set
        {
            SetProperty(ref _discardButton, value, "DiscardButton");
        }
    }

    public KBLightingMenuItem ResetDefaultButton
    {
        get
        {
            return _resetDefaultButton;
        }
        set
        {
            SetProperty(ref _resetDefaultButton, value, "ResetDefaultButton");
        }
    }

    public string EffectMenuLabel
    {
        get
        {
            return _effectMenuLabel;
        }
        set
        {
            SetProperty(ref _effectMenuLabel, value, "EffectMenuLabel");
        }
    }

    public IMenuItem EffectComboBox
    {
        get
        {
            return _effectComboBox;
        }
        set
        {
            SetProperty(ref _effectComboBox, value, "EffectComboBox");
        }
    }

    public string EffectDescription
    {
        get
        {
            return _effectDescription;
        }
        set
        {
            SetProperty(ref _effectDescription, value, "EffectDescription");
        }
    }

    public string PreviewMenuLabel
    {
        get
        {
            return _previewMenuLabel;
        }
        set
        {
            SetProperty(ref _previewMenuLabel, value, "PreviewMenuLabel");
        }
    }

    public ImageSource PreviewImgSource
    {
        get
        {
            return _previewImgSource;
        }
        set
        {
            SetProperty(ref _previewImgSource, value, "PreviewImgSource");
        }
    }

    /// <summary>
    /// Notification uses the name SelectionButtonCollection, while the value is stored in
    /// _bassTrebleButtonCollection.
    /// </summary>
    public ObservableCollection<KBLightingInfoValue> SelectionButtonCollection
    {
        get
        {
            return _bassTrebleButtonCollection;
        }
        set
        {
            SetProperty(ref _bassTrebleButtonCollection, value, "SelectionButtonCollection");
        }
    }

    public GifPlayStatus? PreviewGifPlayStatus
    {
        get
        {
            return _previewGifPlayStatus;
        }
        set
        {
            SetProperty(ref _previewGifPlayStatus, value, "PreviewGifPlayStatus");
        }
    }

    public bool SchemePickerVisible
    {
        get
        {
            return _schemePickerVisible;
        }
        set
        {
            SetProperty(ref _schemePickerVisible, value, "SchemePickerVisible");
        }
    }

    public string ColorPickerDesMenuLabel
    {
        get
        {
            return _colorPickerDesMenuLabel;
        }
        set
        {
            SetProperty(ref _colorPickerDesMenuLabel, value, "ColorPickerDesMenuLabel");
        }
    }

    public string ColorPickerMenuLabel
    {
        get
        {
            return _colorPickerMenuLabel;
        }
        set
        {
            SetProperty(ref _colorPickerMenuLabel, value, "ColorPickerMenuLabel");
        }
    }

    public ObservableCollection<IMenuItem> SchemeButtonCollection
    {
        get
        {
            return _schemeButtonCollection;
        }
        set
        {
            SetProperty(ref _schemeButtonCollection, value, "SchemeButtonCollection");
        }
    }

    public ObservableCollection<IMenuItem> ThemeButtonCollection
    {
        get
        {
            return _themeButtonCollection;
        }
        set
        {
            SetProperty(ref _themeButtonCollection, value, "ThemeButtonCollection");
        }
    }

    public bool SchemeButtonsVisible
    {
        get
        {
            return _schemeButtonsVisible;
        }
        set
        {
            SetProperty(ref _schemeButtonsVisible, value, "SchemeButtonsVisible");
        }
    }

    public bool ThemeButtonsVisible
    {
        get
        {
            return _themeButtonsVisible;
        }
        set
        {
            SetProperty(ref _themeButtonsVisible, value, "ThemeButtonsVisible");
        }
    }

    public bool SizeSettingVisible
    {
        get
        {
            return _sizeSettingVisible;
        }
        set
        {
            SetProperty(ref _sizeSettingVisible, value, "SizeSettingVisible");
        }
    }

    public bool OtherSettingVisible
    {
        get
        {
            return _otherSettingVisible;
        }
        set
        {
            SetProperty(ref _otherSettingVisible, value, "OtherSettingVisible");
        }
    }

    public bool DirectionSettingVisible
    {
        get
        {
            return _directionSettingVisible;
        }
        set
        {
            SetProperty(ref _directionSettingVisible, value, "DirectionSettingVisible");
        }
    }

    public bool AddDelColorButtonsVisible
    {
        get
        {
            return _addDelColorButtonsVisible;
        }
        set
        {
            SetProperty(ref _addDelColorButtonsVisible, value, "AddDelColorButtonsVisible");
        }
    }

    /// <summary>
    /// The order of steps matters. The value is copied into the current effect first. The Apply
    /// button is enabled only when the value differs from the stored one, compared before
    /// SetProperty overwrites it. Then the change is raised. The speed analytics event is sent on
    /// every assignment, including one that repeats the current value.
    /// </summary>
    public virtual LedRunSpeed Speed
    {
        get
        {
            return _speed;
        }
        set
        {
            if (CurrentEffect != null)
            {
                CurrentEffect.Speed = value;
            }
            if (Speed != value)
            {
                UpdateCommonButtonEnable(enable: true);
            }
            SetProperty(ref _speed, value, "Speed");
            HPA_SpeedSelected();
        }
    }

    /// <summary>
    /// Follows the same sequence as Speed: it writes Size into the current effect, enables Apply
    /// only on a real change, and sends the ripple-size event on every assignment.
    /// </summary>
    public Intensities Size
    {
        get
        {
            return _size;
        }
        set
        {
            if (CurrentEffect != null)
            {
                CurrentEffect.Size = value;
            }
            if (Size != value)
            {
                UpdateCommonButtonEnable(enable: true);
            }
            SetProperty(ref _size, value, "Size");
            HPA_RippleSizeSelected();
        }
    }

    /// <summary>
    /// Follows the same sequence as Speed but sends no analytics event. The direction event comes
    /// from DirectionButtonClick(string) instead.
    /// </summary>
    public Directions Direction
    {
        get
        {
            return _direction;
        }
        set
        {
            if (CurrentEffect != null)
            {
                CurrentEffect.Direction = value;
            }
            if (Direction != value)
            {
                UpdateCommonButtonEnable(enable: true);
            }
            SetProperty(ref _direction, value, "Direction");
        }
    }

    public string SpeedMenuLabel
    {
        get
        {
            return _speedMenuLabel;
        }
        set
        {
            SetProperty(ref _speedMenuLabel, value, "SpeedMenuLabel");
        }
    }

    public string SlowMenuLabel
    {
        get
        {
            return _slowMenuLabel;
        }
        set
        {
            SetProperty(ref _slowMenuLabel, value, "SlowMenuLabel");
        }
    }

    public string MediumMenuLabel
    {
        get
        {
            return _mediumMenuLabel;
        }
        set
        {
            SetProperty(ref _mediumMenuLabel, value, "MediumMenuLabel");
        }
    }

    public string FastMenuLabel
    {
        get
        {
            return _fastMenuLabel;
        }
        set
        {
            SetProperty(ref _fastMenuLabel, value, "FastMenuLabel");
        }
    }

    public string SizeMenuLabel
    {
        get
        {
            return _sizeMenuLabel;
        }
        set
        {
            SetProperty(ref _sizeMenuLabel, value, "SizeMenuLabel");
        }
    }

    public string SmallMenuLabel
    {
        get
        {
            return _smallMenuLabel;
        }
        set
        {
            SetProperty(ref _smallMenuLabel, value, "SmallMenuLabel");
        }
    }

    public string BigMenuLabel
    {
        get
        {
            return _bigMenuLabel;
        }
        set
        {
            SetProperty(ref _bigMenuLabel, value, "BigMenuLabel");
        }
    }

    public string DirectionMenuLabel
    {
        get
        {
            return _directionMenuLabel;
        }
        set
        {
            SetProperty(ref _directionMenuLabel, value, "DirectionMenuLabel");
        }
    }

    public ObservableCollection<IMenuItem> DirectionButtonCollection
    {
        get
        {
            return _directionButtonCollection;
        }
        set
        {
            SetProperty(ref _directionButtonCollection, value, "DirectionButtonCollection");
        }
    }

    public ObservableCollection<IMenuItem> AddDelColorButtonCollection
    {
        get
        {
            return _addDelColorButtonCollection;
        }
        set
        {
            SetProperty(ref _addDelColorButtonCollection, value, "AddDelColorButtonCollection");
        }
    }

    public Visibility ColorPickerVisible
    {
        get
        {
            return _colorPickerVisible;
        }
        set
        {
            SetProperty(ref _colorPickerVisible, value, "ColorPickerVisible");
        }
    }

    /// <summary>
    /// Each HPA_ method makes a fresh GUID as the track id and sends that same id to both the
    /// analytics module and the logger, so the two records of one action can be matched. Nothing is
    /// sent unless hpa_SetBasicDimensionsForCommonUI is non-null after
    /// HPA_TryToSetBasicDimensionsForCommonUI has run, which is why that call comes before the
    /// check.
    /// </summary>
    protected void HPA_CustomClickedAndPickedColor()
    {
        string text = Guid.NewGuid().ToString();
        HPA_TryToSetBasicDimensionsForCommonUI();
        if (hpa_SetBasicDimensionsForCommonUI != null)
        {
            ModuleAnalyticsBase.TrackEvent(text, Category, "CustomClicked", "/lighting_keyboard", 1L, false);
            // The logger event packs the track id, category and action into one text field,
            // followed by a source file path and this method's name.
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + text + ", Category=" + Category + ", Action=CustomClicked", "C:\\agent\\_work\\1\\s\\win-app-valvara\\Source\\Core\\UI\\Common\\ViewModels\\KBLightingAniBaseViewModel.cs", "HPA_CustomClickedAndPickedColor");
        }
    }

    /// <summary>
    /// Follows the same pattern as HPA_CustomClickedAndPickedColor, with the action TrebleClicked.
    /// </summary>
    protected void HPA_TrebleClicked()
    {
        string text = Guid.NewGuid().ToString();
        HPA_TryToSetBasicDimensionsForCommonUI();
        if (hpa_SetBasicDimensionsForCommonUI != null)
        {
            ModuleAnalyticsBase.TrackEvent(text, Category, "TrebleClicked", "/lighting_keyboard", 1L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + text + ", Category=" + Category + ", Action=TrebleClicked", "C:\\agent\\_work\\1\\s\\win-app-valvara\\Source\\Core\\UI\\Common\\ViewModels\\KBLightingAniBaseViewModel.cs", "HPA_TrebleClicked");
        }
    }

    /// <summary>
    /// Called from the Speed setter on every assignment, not only when the speed changes.
    /// </summary>
    protected void HPA_SpeedSelected()
    {
        string text = Guid.NewGuid().ToString();
        HPA_TryToSetBasicDimensionsForCommonUI();
        if (hpa_SetBasicDimensionsForCommonUI != null)
        {
            ModuleAnalyticsBase.TrackEvent(text, Category, "SpeedSelected", "/lighting_keyboard", 1L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + text + ", Category=" + Category + ", Action=SpeedSelected", "C:\\agent\\_work\\1\\s\\win-app-valvara\\Source\\Core\\UI\\Common\\ViewModels\\KBLightingAniBaseViewModel.cs", "HPA_SpeedSelected");
        }
    }

    /// <summary>
    /// Called from the Size setter on every assignment. The action text is RippleSizeSelected.
    /// </summary>
    protected void HPA_RippleSizeSelected()
    {
        string text = Guid.NewGuid().ToString();
        HPA_TryToSetBasicDimensionsForCommonUI();
        if (hpa_SetBasicDimensionsForCommonUI != null)
        {
            ModuleAnalyticsBase.TrackEvent(text, Category, "RippleSizeSelected", "/lighting_keyboard", 1L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + text + ", Category=" + Category + ", Action=RippleSizeSelected", "C:\\agent\\_work\\1\\s\\win-app-valvara\\Source\\Core\\UI\\Common\\ViewModels\\KBLightingAniBaseViewModel.cs", "HPA_RippleSizeSelected");
        }
    }

    /// <summary>
    /// Called by DirectionButtonClick(string) after the effect has been updated. The action text
    /// sent is DirectionClicked.
    /// </summary>
    protected void HPA_DirectionSelected()
    {
        string text = Guid.NewGuid().ToString();
        HPA_TryToSetBasicDimensionsForCommonUI();
        if (hpa_SetBasicDimensionsForCommonUI != null)
        {
            ModuleAnalyticsBase.TrackEvent(text, Category, "DirectionClicked", "/lighting_keyboard", 1L, false);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + text + ", Category=" + Category + ", Action=DirectionClicked", "C:\\agent\\_work\\1\\s\\win-app-valvara\\Source\\Core\\UI\\Common\\ViewModels\\KBLightingAniBaseViewModel.cs", "HPA_DirectionSelected");
        }
    }

    /// <summary>
    /// Passes a vertical orientation to the base. All other state keeps its field defaults until a
    /// derived class or caller sets it.
    /// </summary>
    public KBLightingAniBaseViewModel(IAnalyticsService analyticsService) : base(analyticsService, Orientation.Vertical)
    {
    }

    /// <summary>
    /// Stores the index first so that CurrentEffect reads the new effect. For a non-negative index,
    /// the description and preview image come from the same position in their lists, so those lists
    /// must be at least as long as the effect list. A negative index leaves the previous
    /// description and image in place. The scheme picker is hidden when no effect results, but it
    /// is not shown again here when one does.
    /// </summary>
    protected virtual void SetCurrentEffect(int index)
    {
        _currentEffectIndex = index;
        if (_currentEffectIndex >= 0)
        {
            EffectDescription = effectDescriptionList[_currentEffectIndex];
            PreviewImgSource = effectGifList[_currentEffectIndex];
        }
        // CurrentEffect can still be non-null for a negative index when _currentEffect has been
        // set directly.
        if (CurrentEffect == null)
        {
            SchemePickerVisible = false;
        }
    }

    /// <summary>
    /// Enum.Parse here is case-sensitive and throws ArgumentException for a name that is not a
    /// KbThemes member. A numeric string parses even when no member has that value.
    /// </summary>
    protected void ThemesButtonClick(string themeString)
    {
        KbThemes obj = (KbThemes)Enum.Parse(typeof(KbThemes), themeString);
        ThemesButtonClick(obj);
    }

    /// <summary>
    /// Expects a current effect, since CurrentEffect is dereferenced without a null check. Apply is
    /// enabled even when the theme is unchanged.
    /// </summary>
    protected void ThemesButtonClick(KbThemes obj)
    {
        CurrentEffect.Themes = obj;
        UpdateCommonButtonEnable(enable: true);
    }

    protected void SchemeButtonClick(string schemeString)
    {
        KbColorScheme obj = (KbColorScheme)Enum.Parse(typeof(KbColorScheme), schemeString);
        SchemeButtonClick(obj);
    }

    /// <summary>
    /// Theme buttons are shown only for COLOR_SCHEME_SINGLE, so picking any other scheme hides them
    /// before the scheme is stored on the current effect. The method is virtual, so derived models
    /// may override it.
    /// </summary>
    protected virtual void SchemeButtonClick(KbColorScheme obj)
    {
        ThemeButtonsVisible = ((obj == KbColorScheme.COLOR_SCHEME_SINGLE) ? true : false);
        CurrentEffect.Scheme = obj;
        UpdateCommonButtonEnable(enable: true);
    }

    /// <summary>
    /// Parses the name the same way ThemesButtonClick(string) does and applies it, then sends the
    /// direction event. Because the analytics call comes last, a parse failure sends nothing.
    /// </summary>
    protected void DirectionButtonClick(string directionString)
    {
        Directions obj = (Directions)Enum.Parse(typeof(Directions), directionString);
        DirectionButtonClick(obj);
        HPA_DirectionSelected();
    }

    /// <summary>
    /// Writes the effect's Direction directly rather than through the Direction property. As a
    /// result, the bound Direction value and its change notification are not updated here.
    /// </summary>
    protected void DirectionButtonClick(Directions obj)
    {
        CurrentEffect.Direction = obj;
        UpdateCommonButtonEnable(enable: true);
    }

    /// <summary>
    /// The combo item's MenuSelectedIndex picks the effect. Apply is enabled even when the same
    /// index is chosen again.
    /// </summary>
    protected virtual void EffectChange(ComboBoxMenuItem obj)
    {
        SetCurrentEffect(obj.MenuSelectedIndex);
        UpdateCommonButtonEnable(enable: true);
    }

    /// <summary>
    /// Matches the color-slot buttons to the current effect's colors, inside a checked block so
    /// that arithmetic overflow throws. With 3 colors and 5 buttons, buttons 0–2 are shown with
    /// colors 0–2, button 3 stays enabled but hidden, and button 4 is hidden and disabled. Every
    /// entry must be a KBLightingAniMenuItem or the cast throws. An empty collection gives num =
    /// -1, so the loop does not run.
    /// </summary>
    protected void UpdateSelectedEditColor(int selectedIdx)
    {
        checked
        {
            int num = AddDelColorButtonCollection.Count - 1;
            for (int i = 0; i <= num; i++)
            {
                KBLightingAniMenuItem kBLightingAniMenuItem = (KBLightingAniMenuItem)AddDelColorButtonCollection[i];
                kBLightingAniMenuItem.MenuEnabled = true;
                kBLightingAniMenuItem.MenuVisibility = true;
                if (i < CurrentEffect.ColorArray.Count)
                {
                    kBLightingAniMenuItem.MenuBackgroundBrush = CurrentEffect.ColorArray[i];
                }
                else if (i == CurrentEffect.ColorArray.Count)
                {
                    kBLightingAniMenuItem.MenuVisibility = false;
                }
                else
                {
                    kBLightingAniMenuItem.MenuVisibility = false;
                    kBLightingAniMenuItem.MenuEnabled = false;
                }
                // Only the button at selectedIdx is checked here, and the MenuChecked state of the
                // other buttons is left as it was. A selectedIdx outside the collection selects
                // nothing and leaves the recorded selection and the delete buttons unchanged.
                if (i == selectedIdx)
                {
                    kBLightingAniMenuItem.MenuChecked = true;
                    UpdateDeleteBtnVisibility(kBLightingAniMenuItem, i);
                }
            }
        }
    }

    /// <summary>
    /// Records the selected button and its index, which UpdateColors later uses as its target slot.
    /// The delete button is cleared on every item and shown only on the selected one, and only
    /// while the effect has more than one color, so the last remaining color never shows a delete
    /// button. Items are compared by reference.
    /// </summary>
    protected void UpdateDeleteBtnVisibility(KBLightingAniMenuItem selectedItem, int index)
    {
        selectedZoneItem = selectedItem;
        selectedZoneItemIndex = index;
        foreach (KBLightingAniMenuItem item in AddDelColorButtonCollection)
        {
            item.MenuDeleteBtnVisibility = false;
            if (item == selectedItem && CurrentEffect.ColorArray.Count > 1)
            {
                item.MenuDeleteBtnVisibility = true;
            }
        }
        // Called last, once the new selection has been stored.
        UpdateColorPickerValue();
    }

    /// <summary>
    /// Writes the brush to the selected button and to the matching entry of the effect's
    /// ColorArray, keeping the shown swatch and the stored color in step. It depends on
    /// UpdateDeleteBtnVisibility having recorded a selection, because with the initial index -1
    /// there is no slot to write.
    /// </summary>
    protected void UpdateColors(SolidColorBrush brush)
    {
        selectedZoneItem.MenuBackgroundBrush = brush;
        CurrentEffect.ColorArray[selectedZoneItemIndex] = brush;
        UpdateCommonButtonEnable(enable: true);
    }

    /// <summary>
    /// Virtual. The base only toggles the Apply button, following the fallback rules of the
    /// ApplyButton getter.
    /// </summary>
    protected virtual void UpdateCommonButtonEnable(bool enable)
    {
        ApplyButton.MenuEnabled = enable;
    }

    private IMenuItem _effectComboBox;

    private string _effectDescription;

    /// <summary>
    /// Read by SetCurrentEffect at the same index as effectInfos.
    /// </summary>
    protected List<string> effectDescriptionList;

    /// <summary>
    /// The list that CurrentEffect indexes into when _currentEffect is null.
    /// </summary>
    protected List<KBLightingAniEffectInfo> effectInfos;

    /// <summary>
    /// Read by SetCurrentEffect at the same index as effectInfos, to set PreviewImgSource.
    /// </summary>
    protected List<ImageSource> effectGifList;

    private ImageSource _previewImgSource;

    private string _effectMenuLabel;

    private string _previewMenuLabel;

    private string _colorPickerDesMenuLabel;

    private string _colorPickerMenuLabel;

    private ObservableCollection<IMenuItem> _schemeButtonCollection;

    private ObservableCollection<IMenuItem> _themeButtonCollection;

    private bool _schemePickerVisible;

    private bool _themeButtonsVisible;

    private bool _schemeButtonsVisible;

    private bool _sizeSettingVisible;

    private bool _otherSettingVisible;

    private LedRunSpeed _speed;

    private Intensities _size;

    private Directions _direction;

    private string _speedMenuLabel;

    private string _fastMenuLabel;

    private string _mediumMenuLabel;

    private string _slowMenuLabel;

    private string _sizeMenuLabel;

    private string _smallMenuLabel;

    private string _bigMenuLabel;

    private bool _directionSettingVisible;

    private string _directionMenuLabel;

    private ObservableCollection<IMenuItem> _directionButtonCollection;

    private ObservableCollection<IMenuItem> _addDelColorButtonCollection;

    private bool _addDelColorButtonsVisible;

    private Visibility _colorPickerVisible;

    /// <summary>
    /// When non-null, this overrides the index-based lookup in CurrentEffect.
    /// </summary>
    protected KBLightingAniEffectInfo _currentEffect;

    /// <summary>
    /// When non-null, ApplyButton returns this instead of the first common button.
    /// </summary>
    protected KBLightingMenuItem _applyButton;

    private KBLightingMenuItem _discardButton;

    private KBLightingMenuItem _resetDefaultButton;

    private ObservableCollection<KBLightingInfoValue> _bassTrebleButtonCollection;

    private GifPlayStatus? _previewGifPlayStatus;

    /// <summary>
    /// -1 means no effect is selected. CurrentEffect returns null for it unless _currentEffect is
    /// set.
    /// </summary>
    protected int _currentEffectIndex = -1;

    /// <summary>
    /// The slot in the current effect's ColorArray that UpdateColors writes. It stays -1 until
    /// UpdateDeleteBtnVisibility records a selection.
    /// </summary>
    protected int selectedZoneItemIndex = -1;

    /// <summary>
    /// A protected lookup from each theme to a text. The single-color and multi-color modes map to
    /// empty strings.
    /// </summary>
    protected Dictionary<KbThemes, string> ThemeDic = new Dictionary<KbThemes, string>
    {
        { KbThemes.SHOW_MODE_SINGLE_COLOR, string.Empty },
        { KbThemes.SHOW_MODE_MULTI_COLOR, string.Empty },
        { KbThemes.SHOW_MODE_PRESET_VOLCANO, "Valvara Volcano" },
        { KbThemes.SHOW_MODE_PRESET_JUNGLE, "VALVARA Jungle" },
        { KbThemes.SHOW_MODE_PRESET_OCEAN, "VALVARA Ocean" },
        { KbThemes.SHOW_MODE_PRESET_RAINBOW, "VALVARA Galaxy" }
    };

    /// <summary>
    /// A protected lookup with one text for each of the three speed entries.
    /// </summary>
    protected Dictionary<LedRunSpeed, string> SpeedDic = new Dictionary<LedRunSpeed, string>
    {
        { LedRunSpeed.LED_RUN_SPEED_SLOW, "Slow" },
        { LedRunSpeed.LED_RUN_SPEED_MEDIUM, "Medium" },
        { LedRunSpeed.LED_RUN_SPEED_FAST, "Fast" }
    };

    /// <summary>
    /// A protected lookup with one text for each of the three ripple-size entries.
    /// </summary>
    protected Dictionary<Intensities, string> RippleSizeDic = new Dictionary<Intensities, string>
    {
        { Intensities.INTENSITY_SMALL, "Small" },
        { Intensities.INTENSITY_MEDIUM, "Medium" },
        { Intensities.INTENSITY_BIG, "Big" }
    };

    /// <summary>
    /// A protected lookup with one text for each of the six direction entries.
    /// </summary>
    protected Dictionary<Directions, string> DirectionDic = new Dictionary<Directions, string>
    {
        { Directions.DIRECTION_OUTWARD, "Outward" },
        { Directions.DIRECTION_INWARD, "Inward" },
        { Directions.DIRECTION_RIGHT_TO_LEFT, "Right-Left" },
        { Directions.DIRECTION_LEFT_TO_RIGHT, "Left-Right" },
        { Directions.DIRECTION_UP, "Up" },
        { Directions.DIRECTION_DOWN, "Down" }
    };
}
}
