using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static IXVEVO.Omen.FourZoneModule.Models.FourZoneConsts;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// Supplies the labels, buttons, zone layouts and picker values for the four zone lighting
    /// page, and applies zone colors and the FnF4 state.
    /// </summary>
    public interface IFourZoneModel
    {
        string BackgroundImage { get; }

        /// <summary>
        /// Get four zone module's menu header.
        /// </summary>
        /// <returns>IMenuItem.</returns>
        IMenuItem GetModuleHeader();

        /// <summary>
        /// Gets/sets the value of current setting mode.
        /// </summary>
        FourZoneModeSetting CurrentFourZoneModeSetting { get; set; }

        /// <summary>
        /// Get/set the last saved four zone mode from BIOS.
        /// </summary>
        FourZoneModeSetting LastFourZoneModeSetting { get; set; }

        /// <summary>
        /// Gets four zone mode menu label.
        /// </summary>
        /// <returns>string.</returns>
        string GetModeMenuLabel();

        /// <summary>
        /// Gets mode menu list.
        /// </summary>
        /// <returns>ObservableCollection(IMenuItem).</returns>
        ObservableCollection<IMenuItem> GetModeMenuCollection();

        /// <summary>
        /// Gets four zone mode setting control list.
        /// </summary>
        /// <returns>Dictionary(FourZoneModeSetting, UIElement).</returns>
        Dictionary<FourZoneModeSetting, UIElement> GetFourZoneSettingControlList();

        /// <summary>
        /// Gets ZoneButton Group Collection.
        /// </summary>
        /// <param name="mode">FourZoneModeSetting</param>
        /// <param name="customZoneList">List(List(List(width,height)))</param>
        /// <returns>ObservableCollection(FourZoneGroups)</returns>
        ObservableCollection<FourZoneGroups> GetZoneButtonGroupCollection(FourZoneModeSetting mode, List<List<List<double>>> customZoneList = null);

        /// <summary>
        /// Gets color picker menu label.
        /// </summary>
        /// <returns>string</returns>
        string GetColorPickerMenuLabel();
        /// <summary>
        /// Gets the descriptive label shown with the color picker, kept apart from the picker menu
        /// label returned by GetColorPickerMenuLabel.
        /// </summary>
        string GetColorPickerDesMenuLabel();

        /// <summary>
        /// Gets color picker button list collection.
        /// </summary>
        /// <returns>ObservableCollection(IMenuItem)</returns>
        ObservableCollection<IMenuItem> GetColorButtonCollection();

        /// <summary>
        /// Get when no color change restore button.
        /// </summary>
        /// <returns>IMenuItem</returns>
        IMenuItem GetColorPickerRestoreButton();

        /// <summary>
        /// Get when change color can discard button.
        /// </summary>
        /// <returns>IMenuItem</returns>
        IMenuItem GetColorPickerDiscardButton();

        /// <summary>
        /// Get when change color can apply button.
        /// </summary>
        /// <returns>IMenuItem</returns>
        IMenuItem GetColorPickerApplyButton();
        /// <summary>
        /// Gets the cancel button of the color picker.
        /// </summary>
        IMenuItem GetColorPickerCancelButton();

        /// <summary>
        /// Gets static mode button list collection.
        /// </summary>
        /// <returns>ObservableCollection(IMenuItem)</returns>
        ObservableCollection<IMenuItem> GetStaticModeButtonCollection();

        /// <summary>
        /// Gets off mode button list collection.
        /// </summary>
        /// <returns>ObservableCollection(IMenuItem)</returns>
        ObservableCollection<IMenuItem> GetOffModeButtonCollection();

        /// <summary>
        /// Get a blank image of keyboard.
        /// </summary>
        /// <returns>FourZoneKbMenuItem</returns>
        FourZoneKbMenuItem GetKeyboardBlankImage();

        /// <summary>
        /// Sets color to each zone.
        /// </summary>
        /// <param name="brush">4 zone colors brush for picker</param>
        void SetColor(SolidColorBrush[] brush);

        /// <summary>
        /// Set FnF4 state.
        /// </summary>
        /// <param name="enable">True if is true F1 F4</param>
        void SetFnF4Status(bool enable);

        /// <summary>
        /// Sets up the starting color picker state before the picker getters below are read.
        /// </summary>
        void InitialColorSettings();
        /// <summary>
        /// Reads the FnF4 state asynchronously and yields a Task of bool, so callers must await it
        /// before showing the lock state. SetFnF4Status, by contrast, is synchronous.
        /// </summary>
        Task<bool> GetFnF4Status();

        IMenuItem GetColorPickerBasicBtn();
        IMenuItem GetColorPickerAdvBtn();
        string GetColorPickerBasicColorLabel();
        string GetHueLabel();
        string GetBrightLabel();
        /// <summary>
        /// Gets the width of the static mode border. The member name keeps its spelling as
        /// declared, so callers must use it exactly.
        /// </summary>
        double GetSaticModeBroderWidth();
        double GetSaticModeBroderHeight();
        /// <summary>
        /// Gets the visibility of the basic color picker view, used together with
        /// GetColorPickerBasicBtn and GetColorPickerAdvBtn.
        /// </summary>
        Visibility GetVisibilityBasic();

        SolidColorBrush GetHueThumbColor();
        string GetHueSliderImage();
        SolidColorBrush GetBrightThumbColor();
        string GetBrightSliderImage();
        /// <summary>
        /// Gets the current brightness slider value, paired with GetBrightThumbColor and
        /// GetBrightSliderImage for the brightness slider.
        /// </summary>
        double GetBrightValue();
        /// <summary>
        /// Gets the current hue slider value, paired with GetHueThumbColor and GetHueSliderImage
        /// for the hue slider.
        /// </summary>
        double GetHueValue();
        /// <summary>
        /// Returns a string rather than a bool, so callers have to compare the text it returns.
        /// </summary>
        string IsAdvancedColor();
    }

}
