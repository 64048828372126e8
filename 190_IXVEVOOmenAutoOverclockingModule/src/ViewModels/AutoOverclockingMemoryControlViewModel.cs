/*
 * Backs the memory overclocking page, where the user picks one of two XMP profiles, Default or
 * Turbo. The constructor first asks the injected model whether the WMI memory service is
 * available, and only then builds the description, the learn-more panel and its close button, the
 * two mode buttons and a restart warning dialog, and subscribes to the view-switch event. The mode
 * buttons take their speeds and the current profile index from the model. A click on the current
 * mode's button opens the dialog, and confirming it writes a mode back through the model. Panel
 * and dialog visibility live in MenuVisibility flags that clicks toggle and view switches reset.
 */
namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.AutoOverclockingModule.Enums;
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Linq;
using Properties = IXVEVO.Omen.AutoOverclockingModule.Properties;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

/// <summary>
/// Prism calls the INavigationAware members when the region navigates to or away from this view.
/// </summary>
public class AutoOverclockingMemoryControlViewModel : INavigationAware
{
    /// <summary>
    /// Every hardware read and write on this page goes through this model: availability, XMP
    /// speeds, current profile index and the profile to set.
    /// </summary>
    private IAutoOverclockingControlModel _autoOCModel;

    public AutoOverclockingMemoryControlViewModel(IAutoOverclockingControlModel autoOCModel)
    {
        _autoOCModel = autoOCModel;

        // When the service is unavailable, every bound property stays null and no event
        // subscription is made. Only the navigation members still work, because they touch just
        // the model.
        if (!_autoOCModel.GetMemoryServiceFromWMI())
            return;

        this.XMPDesc = this.GetFixedMenuItem((string)IXVEVO.Omen.AutoOverclockingModule.Properties.Resources.Text_XMP_Desc,
            (Style)this.GetBaseDescStyle(new Thickness(0, 80, 0, 0), ((Application)Application.Current).Resources[(object)"WhiteColor"] as SolidColorBrush, 24),
            true, true, true, "", "", "");
        // An empty, unstyled item used only as the learn-more panel's visibility flag; it starts
        // hidden.
        this.LearnMoreVisible = this.GetFixedMenuItem("", (Style)null, true, true, true, "", "", "");
        this.LearnMoreVisible.MenuVisibility = false;
        this.XMPBtnLearnMore = this.GetXMPBtnLearnMore();
        this.LearnMoreDescCollection = this.GetXMPLearnMoreDescs();
        this.LearnMoreButtonCollection = this.GetXMPLearnMoreButtons();
        // The mode buttons are built here, but their click handler depends on MemOCRebootDialog,
        // which is assigned on the next line; clicks only arrive after construction finishes.
        this.XMPModeCollection = this.GetXMPModeCollection();
        // The view-switch subscription that follows is made last, so OnModuleNavigateTo never sees
        // LearnMoreVisible or MemOCRebootDialog as null.
        this.MemOCRebootDialog = this.GetMemOCRebootDialog();
        ((PubSubEvent<SwitchViewEnum>)OmenPubSubEventBase<
            OverclockingIntelEvent<SwitchViewEnum>,
            SwitchViewEnum>.Instance).Subscribe(new Action<SwitchViewEnum>(this.OnModuleNavigateTo));
    }

    public IMenuItem XMPDesc { get; set; }

    public IMenuItem XMPBtnLearnMore { get; set; }

    public ObservableCollection<XMPModeButton> XMPModeCollection { get; set; }

    public IMenuItem LearnMoreVisible { get; set; }

    public ObservableCollection<IMenuItem> LearnMoreButtonCollection { get; set; }

    public ObservableCollection<IMenuItem> LearnMoreDescCollection { get; set; }

    /// <summary>
    /// Its DialogContent.MenuVisibility flag serves as the dialog's open/closed state for every
    /// handler in this class.
    /// </summary>
    public CommonConfirmDialogViewModel MemOCRebootDialog { get; set; }

    /// <summary>
    /// Builds a plain MenuItem from the arguments; every parameter has a default, so callers pass
    /// only what differs.
    /// </summary>
    private IMenuItem GetFixedMenuItem(string menuName = "", Style menuStyle = null, bool menuEnable = true, bool menuVisibility = true, bool menuChecked = true, string menuData = "", string menuImage = "", string menuImagePressed = "") => new MenuItem()
    {
        MenuName = menuName,
        MenuStyle = menuStyle,
        MenuEnabled = menuEnable,
        MenuVisibility = menuVisibility,
        MenuData = menuName,
        MenuImage = menuImage,
        MenuImagePressed = menuImagePressed,
        MenuChecked = menuChecked,
    };

    /// <summary>
    /// Returns an untyped Style that sets TextBlock text properties plus margin, alignment and
    /// width. A txtWidth left at NaN means WPF sizes the element automatically.
    /// </summary>
    private Style GetBaseDescStyle(Thickness marginThick, SolidColorBrush foregroundColor, double fontSize = 18,
        TextAlignment txtAlign = TextAlignment.Center, double txtWidth = double.NaN,
        VerticalAlignment valign = VerticalAlignment.Center, HorizontalAlignment halign = HorizontalAlignment.Center)
    {
        Style style = new Style();
        style.Setters.Add((SetterBase)new Setter(TextBlock.TextAlignmentProperty, txtAlign));
        style.Setters.Add((SetterBase)new Setter(TextBlock.FontFamilyProperty, new FontFamily("Gotham")));
        style.Setters.Add((SetterBase)new Setter(TextBlock.FontSizeProperty, fontSize));
        style.Setters.Add((SetterBase)new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
        style.Setters.Add((SetterBase)new Setter(TextBlock.ForegroundProperty, foregroundColor));
        style.Setters.Add((SetterBase)new Setter(TextBlock.MarginProperty, marginThick));
        style.Setters.Add((SetterBase)new Setter(TextBox.VerticalAlignmentProperty, valign));
        style.Setters.Add((SetterBase)new Setter(TextBox.HorizontalAlignmentProperty, halign));
        style.Setters.Add((SetterBase)new Setter(TextBlock.WidthProperty, txtWidth));
        return style;
    }

    /// <summary>
    /// Creates a property trigger that applies the given setters while dp equals dpValue and
    /// reverts them otherwise.
    /// </summary>
    private Trigger GetTriggerForStyle(
        System.Windows.DependencyProperty dp,
        object dpValue,
        List<Setter> lstSetters)
    {
        Trigger forStyle = new Trigger();
        forStyle.Property = dp;
        forStyle.Value = dpValue;
        ((Collection<SetterBase>)forStyle.Setters).AddRange<SetterBase>((IEnumerable<SetterBase>)lstSetters);
        return forStyle;
    }

    /// <summary>
    /// The learn-more button's command toggles the panel flag, so one button both opens and closes
    /// it.
    /// </summary>
    private IMenuItem GetXMPBtnLearnMore() => new MenuItem()
    {
        MenuName = Properties.Resources.Text_XMP_Learn_more,
        MenuImage = string.Empty,
        MenuImagePressed = string.Empty,
        MenuData = string.Empty,
        MenuStyle = ((Application)Application.Current).Resources[(object)"StyleBtnXMPLearnMore"] as Style,
        MenuCommand = new DelegateCommand<string>(new Action<string>(this.OnXMPLearnMoreClick))
    };

    private void OnXMPLearnMoreClick(string obj) => this.LearnMoreVisible.MenuVisibility = !this.LearnMoreVisible.MenuVisibility;

    /// <summary>
    /// Returns a speed item and a unit item for a mode button, both greyed through the
    /// IsEnabled=false trigger.
    /// </summary>
    private ObservableCollection<IMenuItem> GetXMPModeInfoCollection(XMPMode xmpMode)
    {
        // Default shows 2400 and Turbo 2800. GetXMPModeCollection overwrites the first item
        // whenever the model supplies at least two speeds.
        string txt = "2400";
        Style style = this.GetBaseDescStyle(new Thickness(3, 10, 3, 0), ((Application)Application.Current).Resources[(object)"WhiteColor"] as SolidColorBrush, 20);
        style.Triggers.Add((TriggerBase)this.GetTriggerForStyle(UIElement.IsEnabledProperty, (object)false, new List<Setter>()
        {
             new Setter(TextBlock.ForegroundProperty, (object) (Application.Current.Resources[(object) "WarmGreyColor"] as SolidColorBrush))
        }));
        if (xmpMode == XMPMode.Turbo)
            txt = "2800";

        return new ObservableCollection<IMenuItem>()
        {
            new MenuItem(){ MenuName = txt, MenuStyle = style },
            new MenuItem(){ MenuName = "MT/s", MenuStyle = style }
        };
    }

    /// <summary>
    /// Builds the Default and Turbo buttons in that order. OnMemOCRebootButtonClick relies on Turbo
    /// being last in the collection.
    /// </summary>
    private ObservableCollection<XMPModeButton> GetXMPModeCollection()
    {
        Style style = this.GetBaseDescStyle(new Thickness(0, 40, 0, 0), ((Application)Application.Current).Resources[(object)"WhiteColor"] as SolidColorBrush, 24);
        style.Triggers.Add((TriggerBase)this.GetTriggerForStyle(UIElement.IsEnabledProperty, (object)false, new List<Setter>()
        {
             new Setter(TextBlock.ForegroundProperty, (object) (Application.Current.Resources[(object) "WarmGreyColor"] as SolidColorBrush))
        }));
        // A visible ModeBorder means "not the current profile". Only the button matching the WMI
        // profile index gets its border hidden below.
        XMPModeButton defMode = new XMPModeButton()
        {
            ModeBorder = new MenuItem { MenuVisibility = true },
            ModeName = new MenuItem()
            {
                MenuName = Properties.Resources.Text_XMP_Default,
                MenuStyle = style
            },
            ModeInfoCollection = this.GetXMPModeInfoCollection(XMPMode.Default),
            ModeImg = new MenuItem()
            {
                MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-Def.png"
            },
            XMPRam = new MenuItem()
            {
                MenuName = "RAM",
                MenuStyle = this.GetBaseDescStyle(new Thickness(0, 0, 0, 70),
                    ((Application)Application.Current).Resources[(object) "ButtonTextDefaultForegroundColor"] as SolidColorBrush, 16)
            },
            ModeHoverImg = new MenuItem()
            {
                MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-hover.png"
            },
            ModeClick = new DelegateCommand<object>(new Action<object>(this.OnXMPModeClick))
        };
        XMPModeButton turboMode = new XMPModeButton()
        {
            ModeBorder = new MenuItem() { MenuVisibility = true },
            ModeName = new MenuItem()
            {
                MenuName = Properties.Resources.Text_XMP_Turbo,
                MenuStyle = style
            },
            ModeInfoCollection = this.GetXMPModeInfoCollection(XMPMode.Turbo),
            ModeImg = new MenuItem()
            {
                MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-Turbo.png"
            },
            XMPRam = new MenuItem()
            {
                MenuName = "RAM",
                MenuStyle = this.GetBaseDescStyle(new Thickness(0, 0, 0, 70),
                    ((Application)Application.Current).Resources[(object) "ButtonTextDefaultForegroundColor"] as SolidColorBrush, 16)
            },
            ModeHoverImg = new MenuItem()
            {
                MenuImage = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/XMP-hover.png"
            },
            ModeClick = new DelegateCommand<object>(new Action<object>(this.OnXMPModeClick))
        };

        ObservableCollection<XMPModeButton> collection = new ObservableCollection<XMPModeButton>() { defMode, turboMode };

        List<int> xmpSpeedList = _autoOCModel.GetXMPSpeeds();
        // A null list or one with fewer than two entries keeps the 2400/2800 text. For example,
        // speeds [3200, 3600] label Default 3200 and Turbo 3600, and extra entries are ignored.
        if(xmpSpeedList is not null && xmpSpeedList.Count > 1)
        {
            defMode.ModeInfoCollection[0].MenuName = xmpSpeedList[0].ToString();
            turboMode.ModeInfoCollection[0].MenuName = xmpSpeedList[1].ToString();
        }

        // An index that matches neither enum value leaves both borders visible, so no mode button
        // can open the dialog.
        var curSnRam = _autoOCModel.GetCurrentWmiXmpProfileIndex();
        switch (curSnRam)
        {
            case (int)XMPMode.Turbo:
                turboMode.ModeBorder.MenuVisibility = false;
                break;

            case (int)XMPMode.Default:
                defMode.ModeBorder.MenuVisibility = false;
                break;
        }

        return collection;
    }

    /// <summary>
    /// Expects the command parameter to be the clicked Button whose DataContext is an
    /// XMPModeButton; any other parameter makes the cast yield null and the dereference throw.
    /// </summary>
    private void OnXMPModeClick(object obj)
    {
        // Only the button with a hidden border, the one the model reported as current, toggles the
        // restart dialog; the other button does nothing.
        if (!((obj as Button).DataContext as XMPModeButton).ModeBorder.MenuVisibility)
        {
            MemOCRebootDialog.DialogContent.MenuVisibility = !MemOCRebootDialog.DialogContent.MenuVisibility;
        }
    }

    /// <summary>
    /// Holds a single Close button that flips the same flag as the learn-more button.
    /// </summary>
    private ObservableCollection<IMenuItem> GetXMPLearnMoreButtons() => new ObservableCollection<IMenuItem>()
    {
        (IMenuItem) new MenuItem()
        {
            MenuName = IXVEVO.Omen.AutoOverclockingModule.Properties.Resources.Text_Close,
            MenuStyle = ((Application) Application.Current).Resources[(object) "StyleIntelOCButton"] as Style,
            MenuCommand = new DelegateCommand<string>(
                new Action<string>(this.OnLearnMoreBtnClick)),
            MenuEnabled = true,
            MenuVisibility = true
        }
    };

    private void OnLearnMoreBtnClick(string obj) => this.LearnMoreVisible.MenuVisibility = !this.LearnMoreVisible.MenuVisibility;

    /// <summary>
    /// Builds two paragraphs for the learn-more panel: a fixed first text and a second text
    /// carrying the actual speeds.
    /// </summary>
    private ObservableCollection<IMenuItem> GetXMPLearnMoreDescs()
    {
        string xmpDesc = string.Empty;
        List<int> xmpSpeedList = _autoOCModel.GetXMPSpeeds();
        if(xmpSpeedList is not null && xmpSpeedList.Count > 1)
        {
            // Substitutes the model's speeds for the literal 2400 and 2800 in the resource text.
            // For example, with speeds [3200, 3600] the text "2400 ... 2800" becomes "3200 ...
            // 3600".
            xmpDesc = Properties.Resources.Text_XMP_Learn_more_Desc2.Replace("2400", xmpSpeedList[0].ToString()).Replace("2800", xmpSpeedList[1].ToString());
        }
        else
        {
            xmpDesc = Properties.Resources.Text_XMP_Learn_more_Desc2;
        }

        return new ObservableCollection<IMenuItem>()
        {
            (IMenuItem) new MenuItem() {
                MenuName = Properties.Resources.Text_XMP_Learn_more_Desc1,
                MenuStyle = this.GetBaseDescStyle(new Thickness(0, 0, 0, 0), Application.Current.Resources[(object) "WhiteColor"] as SolidColorBrush, 18) },
            (IMenuItem) new MenuItem() {
                // Left-aligned and fixed at 600 wide, so this longer text wraps instead of
                // stretching across the panel.
                MenuName = xmpDesc,
                MenuStyle = this.GetBaseDescStyle(new Thickness(0, 20, 0, 0), Application.Current.Resources[(object) "WhiteColor"] as SolidColorBrush, 18,
                TextAlignment.Left, 600) }
        };
    }

    /// <summary>
    /// Starts from the shared confirm dialog and replaces its content, header and the text of its
    /// last button.
    /// </summary>
    private CommonConfirmDialogViewModel GetMemOCRebootDialog() {
        CommonConfirmDialogViewModel dialog = new CommonConfirmDialogViewModel();
        dialog.TextBorderMaxWidth = 525.0;
        dialog.DialogContent = new MenuItem() {
            MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_XMP_Warning_Desc};
        // Every dialog button reports back through this one callback; the string it passes decides
        // whether anything is written.
        dialog.CallbackCommand = new DelegateCommand<string>(new Action<string>(this.OnMemOCRebootButtonClick));
        IMenuItem element = ((IEnumerable<IMenuItem>)dialog.ButtonCollection).Last<IMenuItem>();
        element.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Restart_now;
        // This MenuData is set to the same Restart text that OnMemOCRebootButtonClick compares
        // against, which is how a restart click is recognised.
        element.MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Restart_now;
        dialog.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon-warning.png";
        dialog.HeaderItem.MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Warning_Capital;
        (dialog.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = HeaderBackgroundTypes.Warning;
        return dialog;
    }

    /// <summary>
    /// Any dialog button closes the dialog first. Only the Restart button goes on to write a
    /// profile.
    /// </summary>
    private void OnMemOCRebootButtonClick(string obj) {
        MemOCRebootDialog.DialogContent.MenuVisibility = !MemOCRebootDialog.DialogContent.MenuVisibility;
        if (obj.Equals(IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Restart_now)) {
            XMPMode mode = XMPMode.Turbo;
            // The written mode depends on the last (Turbo) button's border: hidden means Turbo is
            // current and Default is written; otherwise Turbo is written.
            if (!((IEnumerable<XMPModeButton>)XMPModeCollection).Last<XMPModeButton>().ModeBorder.MenuVisibility)
                mode = XMPMode.Default;
            // Only the model call is made here; whatever restart follows is left to the model.
            _autoOCModel.SetMemoryToWmi(mode);
        }
    }


    /// <summary>
    /// On any view-switch event, whatever its value, closes the learn-more panel and the restart
    /// dialog so they are not left open when the page is shown again.
    /// </summary>
    private void OnModuleNavigateTo(SwitchViewEnum obj)
    {
        this.LearnMoreVisible.MenuVisibility = false;
        this.MemOCRebootDialog.DialogContent.MenuVisibility = false;
    }

    /// <summary>
    /// Tells the model that the Memory submodule is now shown.
    /// </summary>
    public void OnNavigatedTo(NavigationContext navigationContext) => this._autoOCModel.HPA_NavigateToSubModule(TopNavMenu.Memory);

    /// <summary>
    /// Returning true lets Prism reuse this instance for every navigation to the view instead of
    /// creating a new one.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    /// <summary>
    /// Nothing to release; panel and dialog state are reset by the view-switch event instead.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext) { }
}
