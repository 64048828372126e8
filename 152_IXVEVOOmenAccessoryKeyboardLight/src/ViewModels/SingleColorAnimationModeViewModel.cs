/*
 * View model for the animation lighting mode of a keyboard accessory. It keeps a combo box,
 * shortcut hint, speed and preview image in step with
 * `_model.Storage.CachedSettings.AnimationLighting`. User edits are written straight into the
 * cached settings, and an UpdateCommonButtonEnabledStatus event is published so shared buttons can
 * react. ApplyChanges, DiscardChanges and ResetToDefault pass the Animation slice to the storage,
 * and the last two then refresh the UI from the cache. SetAppliedLightingEffect sends only the
 * applied settings to the HID device, optionally followed by a flash write.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.UI.Common.Enums;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
    using Prism.Commands;
    using Prism.Mvvm;
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;

    /// <summary>
    /// SingleColorAnimationModeViewModel
    /// </summary>
    public class SingleColorAnimationModeViewModel : BindableBase, IBaseLightingModeViewModel
    {
        #region Private members

        /// <summary>
        /// Gates StartAnimation and PublishCommonButtonData, so a hidden mode swaps no preview
        /// image and raises no events.
        /// </summary>
        private bool _isControlVisible;
        /// <summary>
        /// Filled lazily by PreviewImgList, with one image per animation effect index.
        /// </summary>
        private List<ImageSource> _previewImgList;
        private ImageSource _previewImgSource;
        /// <summary>
        /// Stays null until IsControlVisible first changes value.
        /// </summary>
        private GifPlayStatus? _previewGifPlayStatus;

        #endregion

        #region Public members

        /// <summary>
        /// Gets or sets the visibility state of the control.
        /// </summary>
        public bool IsControlVisible
        {
            get => _isControlVisible;
            set
            {
                // Assigning the current value does nothing, so there is no UI refresh and no play
                // status change.
                if (value != _isControlVisible)
                {
                    SetProperty(ref _isControlVisible, value);
                    // Runs after the field is set, so the StartAnimation call inside sees the new
                    // visibility. When hiding, no new image is chosen, but the last
                    // PreviewImgSource is not cleared here.
                    UpdateUIByCached();
                    PreviewGifPlayStatus = value ? GifPlayStatus.Play : GifPlayStatus.Pause;
                    if (_model.SupportLightingPreview)
                    {
                    }
                }
            }
        }
        #endregion

        #region IBaseLightingModeViewModel methods
        /// <summary>
        /// Apply the cached settings to application settings, so user could feel the effects right away.
        /// </summary>
        public void ApplyChanges()
        {
            // Only the Animation slice of the storage is applied.
            _model.Storage.ApplyChanges(LightingMode.Animation);
        }

        /// <summary>
        /// Reset to default.
        /// </summary>
        public void ResetToDefault()
        {
            // The cache is reset first, so UpdateUIByCached then shows the default index and
            // speed.
            _model.Storage.ResetToDefault(LightingMode.Animation);
            UpdateUIByCached();
        }

        /// <summary>
        /// Discard user modification since last time service change
        /// </summary>
        public void DiscardChanges()
        {
            _model.Storage.DiscardChanges(LightingMode.Animation);
            UpdateUIByCached();
            if (_model.SupportLightingPreview)
            {
            }
        }

        /// <summary>
        /// Set the Applied Lighting Effect to Service
        /// </summary>
        /// <param name="storeToFlash">Control whether write to Flash memory</param>
        public async Task SetAppliedLightingEffect(bool storeToFlash)
        {
            // Applied settings are sent, not cached ones, so edits that were never applied do not
            // reach the device. The lighting call is awaited before any flash write starts.
            await _model.Hid.SetAnimationLighting(_model.Storage.AppliedSettings.AnimationLighting);
            // For accessory types flagged in AlwaysStoreToFlash, the flash write happens even when
            // storeToFlash is false.
            if (storeToFlash || LightingCapabilities.AlwaysStoreToFlash[_model.Type])
            {
                await _model.Hid.StoreLightingEffectDataToFlash();
            }
        }

        /// <summary>
        /// Update the UI by the data about CachedSettings
        /// </summary>
        public void UpdateUIByCached()
        {
            var animationSettings = _model.Storage.CachedSettings.AnimationLighting;
            // The selected index is written only when it differs from the cached effect index.
            if ((EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex != animationSettings.CurrentEffectIndex)
            {
                (EffectComboBox as ComboBoxMenuItem).MenuSelectedIndex = animationSettings.CurrentEffectIndex;
            }

            // Effects are stored as ints and cast to CommonAnimationEffect. CurrentEffectIndex
            // must be a valid index into EffectInfos.
            var effect = (CommonAnimationEffect)animationSettings.EffectInfos[animationSettings.CurrentEffectIndex].Effect;
            // A null shortcut list or a missing key leaves ShortcutText at its previous value.
            if (_model.AnimationEffectShortcutList?.ContainsKey(effect) == true)
            {
                ShortcutText = _model.AnimationEffectShortcutList[effect];
            }

            // This goes through the Speed setter. For example, if the last effect ran at Fast and
            // the new one is stored as Slow, the setter writes Slow back into the same cached
            // entry and publishes the button event when visible.
            Speed = animationSettings.EffectInfos[animationSettings.CurrentEffectIndex].Speed;
            StartAnimation();
        }

        /// <summary>
        /// Update keyboard VM to reset the keyboard layout as needed
        /// </summary>
        public void UpdateKeyboardLayout()
        {
        }

        /// <summary>
        /// Start the animation about preview gif
        /// </summary>
        public void StartAnimation()
        {
            // Hidden controls keep their current image. The lookup below relies on index
            // alignment: the preview list and the combo items are both built from
            // AnimationEffectList for this type, so index i means the same effect in each.
            if (IsControlVisible)
            {
                var animationSettings = _model.Storage.CachedSettings.AnimationLighting;
                // The first call here triggers loading of every preview image.
                PreviewImgSource = PreviewImgList[animationSettings.CurrentEffectIndex];
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Stop the animation about preview gif
        /// </summary>
        public void StopAnimation()
        {
            // Clears the bound image whether or not the control is visible.
            PreviewImgSource = null;
            System.GC.Collect();
        }
        #endregion

        #region private properties and CommandHandler methods

        private List<ImageSource> PreviewImgList
        {
            get
            {
                // Built only once per instance, so the preview files are read on first use only.
                if (_previewImgList == null)
                {
                    _previewImgList = new List<ImageSource>();
                    int count = LightingCapabilities.AnimationEffectList[_model.Type].Length;
                    for (int i = 0; i < count; i++)
                    {
                        BitmapImage imgSourceList = new BitmapImage();
                        imgSourceList.BeginInit();
                        // PreviewGifPath is a format string whose {0} receives the effect index,
                        // so index 2 loads the file whose name is formatted with 2.
                        imgSourceList.UriSource = new System.Uri(string.Format(_model.PreviewGifPath, i));
                        // OnLoad decodes the whole image during EndInit and caches it in memory.
                        imgSourceList.CacheOption = BitmapCacheOption.OnLoad;
                        imgSourceList.EndInit();
                        _previewImgList.Add(imgSourceList);
                    }
                }
                return _previewImgList;
            }
        }

        public ImageSource PreviewImgSource
        {
            get { return _previewImgSource; }
            set { SetProperty(ref _previewImgSource, value); }
        }

        /// <summary>
        /// Set to Play or Pause by IsControlVisible and bound by the view.
        /// </summary>
        public GifPlayStatus? PreviewGifPlayStatus
        {
            get => _previewGifPlayStatus;
            set => SetProperty(ref _previewGifPlayStatus, value);
        }

        #endregion

        #region Animation Effect

        private IMenuItem _effectComboBox;

        /// <summary>
        /// EffectComboBox ViewModel.
        /// </summary>
        public IMenuItem EffectComboBox
        {
            get
            {
                // Created on first access. Items follow AnimationEffectList order with titles from
                // AnimationEffectTitleList, so MenuSelectedIndex doubles as the EffectInfos index.
                if (_effectComboBox == null)
                {
                    _effectComboBox = new ComboBoxMenuItem
                    {
                        MenuName = string.Empty,
                        MenuStyle = Application.Current.Resources["MeiComboBoxStyle"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["MeiComboBoxItemStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(EffectChange),
                        MenuEnabled = true
                    };
                    (_effectComboBox as ComboBoxMenuItem).MenuItemsSource = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>();

                    foreach (var effect in LightingCapabilities.AnimationEffectList[_model.Type])
                    {
                        (_effectComboBox as ComboBoxMenuItem).MenuItemsSource.Add(new MenuItem()
                        {
                            MenuName = _model.AnimationEffectTitleList[effect],
                            MenuData = effect.ToString(),
                            MenuVisibility = true,
                        });
                    }
                }

                return _effectComboBox;
            }
            set { SetProperty(ref _effectComboBox, value); }
        }

        /// <summary>Handles the selection change of the effect combo box.</summary>
        private void EffectChange(ComboBoxMenuItem param)
        {
            // Both the applied and cached animation settings are needed: the effect being left is
            // reset from the applied copy before the index moves.
            var appliedSettings = _model.Storage.AppliedSettings.AnimationLighting;
            var cachedSettings = _model.Storage.CachedSettings.AnimationLighting;
            var currentIndex = cachedSettings.CurrentEffectIndex;

            // Replacing the old entry with a JsonClone of its applied entry discards unapplied
            // edits. For example, a changed speed on effect 0 reverts when effect 1 is picked.
            cachedSettings.EffectInfos[currentIndex] = appliedSettings.EffectInfos[currentIndex].JsonClone();
            // Updated before UpdateUIByCached, which reads the new index.
            cachedSettings.CurrentEffectIndex = param.MenuSelectedIndex;
            // Wave is forced to left-to-right and Spectrum to clockwise. Every other effect keeps
            // its stored direction.
            if (cachedSettings.EffectInfos[param.MenuSelectedIndex].Effect == (int)CommonAnimationEffect.Wave)
            {
                cachedSettings.EffectInfos[param.MenuSelectedIndex].Direction = KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT;
            }
            else if (cachedSettings.EffectInfos[param.MenuSelectedIndex].Effect == (int)CommonAnimationEffect.Spectrum)
            {
                cachedSettings.EffectInfos[param.MenuSelectedIndex].Direction = KeyboardLightingConsts.Directions.DIRECTION_CLOCKWISE;
            }

            // The UI is refreshed before the event, so listeners see the new cache state.
            UpdateUIByCached();
            PublishCommonButtonData();
            if (_model.SupportLightingPreview)
            {
            }
        }

        private string _shortcutText;

        /// <summary>
        /// Gets or sets the effect switch shortcut hint text.
        /// </summary>
        public string ShortcutText
        {
            get => _shortcutText;
            set => SetProperty(ref _shortcutText, value);
        }

        #region Speed

        /// <summary>
        /// Mirrors the Speed of the current cached effect entry.
        /// </summary>
        private KeyboardLightingConsts.LedRunSpeed _speed;

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        public KeyboardLightingConsts.LedRunSpeed Speed
        {
            get => _speed;
            set
            {
                // The guard stops repeat assignments of the same speed from publishing events.
                if (_speed != value)
                {
                    SetProperty(ref _speed, value);
                    var cachedSettings = _model.Storage.CachedSettings.AnimationLighting;
                    // Only the cached entry changes. The applied settings stay as they are until
                    // ApplyChanges.
                    cachedSettings.EffectInfos[cachedSettings.CurrentEffectIndex].Speed = this.Speed;
                    PublishCommonButtonData();
                }
            }
        }
        #endregion

        #endregion

        #region public methods

        #endregion

        #region initialize

        /// <summary>
        /// Saved animation settings from RegLoadAnimationSettings become both the applied and the
        /// cached state, so there are no pending edits at start.
        /// </summary>
        public SingleColorAnimationModeViewModel(IAccessoryKeyboardLightingV3ControlModel model)
        {
            _model = model;
            var savedSettings = _model.Storage.RegLoadAnimationSettings();
            _model.Storage.SetAppliedAndCachedSettingsTo(LightingMode.Animation, savedSettings);
        }

        #endregion

        #region private methods

        #endregion

        /// <summary>
        /// Publish the event of UpdateCommonButtonEnabledStatus
        /// </summary>
        private void PublishCommonButtonData()
        {
            // While hidden, edits update the cache silently.
            if (IsControlVisible)
            {
                var eventData = new EventData() { AccessoryType = _model.Type, EventType = Enums.EventType.UpdateCommonButtonEnabledStatus };
                OmenPubSubEventBase<AccessoryKeyboardLightingV3Event, EventData>.Instance.Publish(eventData);
            }
        }

        #region Private Filed
        /// <summary>
        /// Set once in the constructor and used for storage, HID and capability lookups throughout.
        /// </summary>
        private readonly IAccessoryKeyboardLightingV3ControlModel _model;
        #endregion
    }
}
