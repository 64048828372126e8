using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

using static IXVEVO.Omen.Core.UI.Common.Models.ChassisLightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Model behind the chassis lighting page. It supplies the labels, menu items and controls for
    /// the mode, colour, brightness and phase views, and it applies colour and brightness settings.
    /// Each getter returns a collection the view binds to, so the view picks up items that are
    /// added or removed later.
    /// </summary>
    public interface IChassisLightingModel
    {
        /// <summary>
        /// menu container selected item
        /// </summary>
        ChassisModeSetting CurrentChassisModeSetting { get; set; }

        /// <summary>
        /// background image url
        /// </summary>
        string BackgroundImage { get; }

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
        /// zone button image resource collection;
        /// </summary>
        /// <returns></returns>
        ObservableCollection<ChassisLightingInfoValue> GetZoneButtonCollection();

        /// <summary>
        /// background button image resource collection;
        /// </summary>
        /// <returns></returns>
        ObservableCollection<IMenuItem> GetLightingBackgroundImageCollection();

        /// <summary>
        /// mode setting with control list
        /// </summary>
        /// <returns></returns>
        Dictionary<ChassisModeSetting, UIElement> GetChassisLightingSettingControlList();

        #region Color page
        /// <summary>
        /// color menu button label;
        /// </summary>
        /// <returns></returns>
        string GetColorPickerMenuLabel();

        /// <summary>
        /// color description menu button label;
        /// </summary>
        /// <returns></returns>
        string GetColorPickerDesMenuLabel();

        /// <summary>
        /// color apply all button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetColorPickerApplyAllButton();

        /// <summary>
        /// color apply button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetColorPickerApplyButton();

        /// <summary>
        /// color cancel button
        /// </summary>
        /// <returns></returns>
        IMenuItem GetColorPickerCancelButton();

        /// <summary>
        /// color button collection;
        /// </summary>
        ObservableCollection<IMenuItem> GetColorButtonCollection();

        #endregion

        #region Brightness page
        /// <summary>
        /// brightness menu button label;
        /// </summary>
        /// <returns></returns>
        string GetBrightnessMenuLabel();

        /// <summary>
        /// bright menu button label;
        /// </summary>
        /// <returns></returns>
        string GetBrightMenuLabel();

        /// <summary>
        /// dim menu button label;
        /// </summary>
        /// <returns></returns>
        string GetDimMenuLabel();
        #endregion

        /// <summary>
        /// set chassis color
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="brush"></param>
        void SetColor(ChassisModeSetting mode, SolidColorBrush[] brush);


        /// <summary>
        /// set chassis color loop
        /// </summary>
        /// <param name="brushList"></param>
        /// <param name="duration"></param>
        void SetColorLoop(List<SolidColorBrush[]> brushList, DurationSetting duration);


        /// <summary>
        /// set chassis brightness
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="value"></param>
        void SetBrightness(ChassisModeSetting mode, BrightnessSetting value);

        #region Phase page

        /// <summary>
        /// phase button collection
        /// </summary>
        /// <returns></returns>
        ObservableCollection<ChassisPhaseMenuItem> GetPhaseButtonCollection();

        /// <summary>
        /// phase card label
        /// </summary>
        /// <returns></returns>
        string GetPhaseLabel();

        /// <summary>
        /// duration menu button label
        /// </summary>
        /// <returns></returns>
        string GetDurationMenuLabel();


        /// <summary>
        /// short menu button label
        /// </summary>
        /// <returns></returns>
        string GetShortMenuLabel();

        /// <summary>
        /// medium menu button label
        /// </summary>
        /// <returns></returns>
        string GetMediumMenuLabel();

        /// <summary>
        /// long menu button label
        /// </summary>
        /// <returns></returns>
        string GetLongMenuLabel();

        #endregion


    }
}
