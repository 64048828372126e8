/*
 * Hosts the keyboard lighting page. It copies the mode label, mode menu, description, background
 * image and three prebuilt mode panels from the injected IKBLightingModel, then listens on the
 * shared keyboard-mode pub-sub event. Each mode event swaps ModeDescription and
 * KBLightingSettingControl to the text and panel for that mode, so the view binds to one content
 * slot instead of holding all three panels. KBOffModeControlViewModel also handles the same
 * KeyboardMode event, so one mode selection reaches both this page and the Off panel. Bound
 * properties go through SetProperty, which raises change notification only when the value actually
 * changes.
 */
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.Events;
using Prism.Commands;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using System.Windows;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.DragonLightingModule.Properties;
using System;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Windows.Controls;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.Common;
using Prism.Mvvm;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    public class KBLightingControlViewModel : BindableBase, IViewModelBase
    {
        /// <summary>
        /// The three mode panels are fetched once in the constructor and reused, so returning to a
        /// mode shows the same element instance with whatever state it kept.
        /// </summary>
        private UIElement kbOffModeLightingControl;
        private UIElement kbStaticModeLightingControl;
        private UIElement kbAnimationModeLightingControl;
        private IMenuItem moduleHeader;
        private string _modeDescription;
        private ObservableCollection<IMenuItem> _topNavMenuCollection;
        private string _modeMenuLabel;
        private ObservableCollection<IMenuItem> _modeMenuCollection;
        protected IKBLightingModel _lightingModel;
        private UIElement _kbLightingSettingControl;
        protected LightingConsts.KeyboardMode kbMode;

        public string ModeDescription
        {
            get
            {
                return _modeDescription;
            }
            set
            {
                SetProperty(ref _modeDescription, value);
            }
        }
        public KBLightingControlViewModel(IKBLightingModel lightingModel)
        {
            _lightingModel = lightingModel;
            BackgroundImage = _lightingModel.BackgroundImage;
            ModeMenuLabel = _lightingModel.GetModeMenuLabel();
            ModeMenuCollection = _lightingModel.GetModeMenuCollection();
            kbOffModeLightingControl = _lightingModel.GetKBOffModeLightingControl();
            kbStaticModeLightingControl = _lightingModel.GetKBStaticModeLightingControl();
            kbAnimationModeLightingControl = _lightingModel.GetKBAnimationModeLightingControl();
            ModeDescription = _lightingModel.GetModeDescription();
            OmenPubSubEventBase<KBBaseLightingEvents<LightingConsts.KeyboardMode>, LightingConsts.KeyboardMode>.Instance
            .Subscribe(ModeButtonClick);
            // The subscription above comes first, so a mode event that InitialKeyboardData
            // publishes synchronously still reaches ModeButtonClick.
            _lightingModel.InitialKeyboardData();
        }

        /// <summary>
        /// While no panel has been shown yet, the incoming mode is also written to the model's
        /// CurrentKBModeSetting and the matching menu item is checked. Once Animation, Static or
        /// Off has set a panel, later events only swap the description and panel.
        /// </summary>
        private void ModeButtonClick(LightingConsts.KeyboardMode obj)
        {

            if (KBLightingSettingControl == null)
            {
                _lightingModel.CurrentKBModeSetting = obj;
                // Matching compares MenuData with the enum name, so Static matches an item whose
                // MenuData is "Static". Only the first match is checked, and if none matches no
                // item is checked.
                foreach (IMenuItem _m in ModeMenuCollection)
                {
                    if (_m.MenuData == _lightingModel.CurrentKBModeSetting.ToString())
                    {
                        _m.MenuChecked = true;
                        break;
                    }
                }
            }

            switch (obj)
            {
                case LightingConsts.KeyboardMode.Animation:
                    ModeDescription = Resources.Text_AniTXT;
                    KBLightingSettingControl = kbAnimationModeLightingControl;
                    break;
                case LightingConsts.KeyboardMode.Static:
                    ModeDescription = Resources.Text_StaTXT;
                    KBLightingSettingControl = kbStaticModeLightingControl;
                    break;
                case LightingConsts.KeyboardMode.Off:
                    ModeDescription = Resources.Text_OffDesc;
                    KBLightingSettingControl = kbOffModeLightingControl;
                    break;
                // Any other mode leaves the description and panel unchanged. Because the panel
                // then stays null, the next event still runs the initial menu sync above.
                default:
                    break;
            }
        }

        /// <summary>
        /// This is the content slot the view shows. It stays null until the first handled mode
        /// event, and ModeButtonClick tests that null to detect the initial selection.
        /// </summary>
        public UIElement KBLightingSettingControl
        {
            get { return _kbLightingSettingControl; }
            set
            {
                SetProperty(ref _kbLightingSettingControl, value);
            }
        }

        private string _backgroundImage;
        public string BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set
            {
                SetProperty(ref _backgroundImage, value);
            }
        }

        public IMenuItem ModuleHeader
        {
            get
            {
                return moduleHeader;
            }
            set
            {
                SetProperty(ref moduleHeader, value);
            }
        }
        public ObservableCollection<IMenuItem> TopNavMenuCollection
        {
            get
            {
                return _topNavMenuCollection;
            }
            set
            {
                SetProperty(ref _topNavMenuCollection, value);
            }
        }
        public string ModeMenuLabel
        {
            get
            {
                return _modeMenuLabel;
            }
            set
            {
                SetProperty(ref _modeMenuLabel, value);
            }
        }
        public ObservableCollection<IMenuItem> ModeMenuCollection
        {
            get
            {
                return _modeMenuCollection;
            }
            set
            {
                SetProperty(ref _modeMenuCollection, value);
            }
        }
    }
}
