using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using static IXVEVO.Omen.Core.UI.Common.Models.KeyboardLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Model behind the keyboard lighting page. It covers the Off, Animation and Static modes. Each
    /// mode has its own setting control, button collections and labels, and there is a shared
    /// colour picker. Collections are observable so that bound views stay in sync.
    /// </summary>
    public interface IKBLightingModel
    {
        /// <summary>
        /// menu container selected item
        /// </summary>
        LightingConsts.KeyboardMode CurrentKBModeSetting { get; set; }

        /// <summary>
        /// background image url
        /// </summary>
        string BackgroundImage { get; }

        /// <summary>
        /// current color picker
        /// </summary>
        ColorPicker CurrColorPicker { get; set; }

        /// <summary>
        /// mode menu button label;
        /// </summary>
        /// <returns></returns>
        string GetModeMenuLabel();

        /// <summary>
        /// mode menu button collection;
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetModeMenuCollection();
        
        /// <summary>
        /// mode description
        /// </summary>
        /// <returns></returns>
        string GetModeDescription();

        /// <summary>
        /// OFF mode setting control
        /// </summary>
        /// <returns></returns>
        UIElement GetKBOffModeLightingControl();

        /// <summary>
        /// animation mode setting control
        /// </summary>
        /// <returns></returns>
        UIElement GetKBAnimationModeLightingControl();

        /// <summary>
        /// static mode setting control
        /// </summary>
        /// <returns></returns>
        UIElement GetKBStaticModeLightingControl();


        /// <summary>
        /// kb off mode setting common button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetKBOffModeCommonBtnCollection();

        /// <summary>
        /// edit mode basic button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetEditModeBasicBtnCollection();

        /// <summary>
        /// kb static mode setting common button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetKBStaticModeCommonBtnCollection();

        /// <summary>
        /// kb off mode background image url list button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetKBOffModeBackgroundImageCollection();

        /// <summary>
        /// kb static mode background image url list button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetKBStaticModeBackgroundImageCollection();

        /// <summary>
        /// template menu button label
        /// </summary>
        /// <returns></returns>
        string GetTemplateMenuLabel();

        /// <summary>
        /// edit instruct menu button label
        /// </summary>
        /// <returns></returns>
        string GetEditInstructMenuLabel();

        /// <summary>
        /// edit button data
        /// </summary>
        /// <returns></returns>
        IMenuItem GetEditButton();

        /// <summary>
        /// custom instruction
        /// </summary>
        string GetCustomInstruction();

        /// <summary>
        /// welcome label
        /// </summary>
        /// <returns></returns>
        string GetWelcomeLabel();

        /// <summary>
        /// fore and back button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<KBLightingInfoValue> GetForeBackButtonCollection();

        /// <summary>
        /// all keys button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<KBLightingInfoValue> GetAllKeysCollection(LightingConsts.KeyboardLang keyboardLang);

        /// <summary>
        /// color button collection for color setting;
        /// </summary>
        ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName, bool enableNoColorButton = true);

        /// <summary>
        /// basic color picker button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetColorPickerBasicBtn(string groupName);

        /// <summary>
        /// advanced color picker button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetColorPickerAdvBtn(string groupName);

        /// <summary>
        /// basic color picker color label
        /// </summary>
        /// <returns></returns>
        string GetColorPickerBasicColorLabel();

        /// <summary>
        /// border width
        /// </summary>
        /// <returns></returns>
        double GetSaticModeBroderWidth();

        /// <summary>
        /// border height
        /// </summary>
        /// <returns></returns>
        double GetSaticModeBroderHeight();

        /// <summary>
        /// visibility basic 
        /// </summary>
        /// <returns></returns>
        Visibility GetVisibilityBasic();

        /// <summary>
        /// visibility of edit button 
        /// </summary>
        /// <returns></returns>
        Visibility GetEditBtnVisibility();

        /// <summary>
        /// visibility of custom instruction 
        /// </summary>
        /// <returns></returns>
        Visibility GetCustomInstructVisibility();

        /// <summary>
        /// hue thumb color 
        /// </summary>
        /// <returns></returns>
        SolidColorBrush GetHueThumbColor();

        /// <summary>
        /// hue slider path
        /// </summary>
        /// <returns></returns>
        string GetHueSliderImage();

        /// <summary>
        /// brightness thumb color 
        /// </summary>
        /// <returns></returns>
        SolidColorBrush GetBrightThumbColor();

        /// <summary>
        /// brightness slider path
        /// </summary>
        /// <returns></returns>
        string GetBrightSliderImage();

        /// <summary>
        /// animation mode -effect combo button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetEffectComboBox();

        /// <summary>
        /// static mode -template combo button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetTemplateComboBox();

        /// <summary>
        /// get animation mode effect description list
        /// </summary>
        /// <returns></returns>
        List<string> GetEffectDescriptionList();

        /// <summary>
        /// initial all key datas
        /// </summary>
        void InitialKeyboardData();

        /// <summary>
        /// set mode
        /// </summary>
        /// <param name="mode"></param>
        void SetMode(LightingConsts.KeyboardMode mode);

        /// <summary>
        /// set all key color
        /// </summary>
        /// <param name="modeData"></param>
        /// <param name="keyCollection"></param>
        void SetKeyColor(KBStaticModeColorData modeData, ObservableCollection<KBLightingInfoValue> keyCollection);

        /// <summary>
        /// get animation mode color des menu label
        /// </summary>
        /// <returns></returns>
        string GetAniColorPickerDesMenuLabel();

        /// <summary>
        /// get animation mode color menu label
        /// </summary>
        /// <returns></returns>
        string GetAniColorPickerMenuLabel();

        /// <summary>
        /// get scheme button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetSchemeButtonCollection();

        /// <summary>
        /// get theme button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetThemeButtonCollection();

        /// <summary>
        /// get speed menu label
        /// </summary>
        /// <returns></returns>
        string GetSpeedMenuLabel();

        /// <summary>
        /// get slow menu label
        /// </summary>
        /// <returns></returns>
        string GetSlowMenuLabel();

        /// <summary>
        /// get size menu label
        /// </summary>
        /// <returns></returns>
        string GetSizeMenuLabel();

        /// <summary>
        /// get medium menu label
        /// </summary>
        /// <returns></returns>
        string GetMediumMenuLabel();

        /// <summary>
        /// get small menu label
        /// </summary>
        /// <returns></returns>
        string GetSmallMenuLabel();

        /// <summary>
        /// get fast menu label
        /// </summary>
        /// <returns></returns>
        string GetFastMenuLabel();

        /// <summary>
        /// get big menu label
        /// </summary>
        /// <returns></returns>
        string GetBigMenuLabel();

        /// <summary>
        /// get direction menu label
        /// </summary>
        /// <returns></returns>
        string GetDirectionMenuLabel();

        /// <summary>
        /// direction button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetDirectionButtonCollection();

        /// <summary>
        /// animation mode common button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetKBAniModeCommonBtnCollection();

        /// <summary>
        /// some animation mode have add/del color function
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection();


        /// <summary>
        /// bass treble button
        /// </summary>
        ObservableCollection<KBLightingInfoValue> GetBassTrebleButtonCollection();

        /// <summary>
        /// animation mode border height
        /// </summary>
        double GetAnimationModeBorderHeight();

        /// <summary>
        /// set animation mode effect
        /// </summary>
        /// <param name="currentEffect"></param>
        void SetAnimationEffect(KBLightingAniEffectInfo currentEffect);

        /// <summary>
        /// get effect gif list
        /// </summary>
        /// <returns></returns>
        List<ImageSource> GetEffectGifList();

        /// <summary>
        /// get default preview img source
        /// </summary>
        /// <returns></returns>
        ImageSource GetDefaultPreviewImgSource();


        /// <summary>
        /// set Key off
        /// </summary>
        void SetKeyOff();

        /// <summary>
        /// effect memu button label
        /// </summary>
        /// <returns></returns>
        string GetEffectMenuLabel();

        /// <summary>
        /// preview memu button label
        /// </summary>
        /// <returns></returns>
        string GetPreviewMenuLabel();
    }
}
