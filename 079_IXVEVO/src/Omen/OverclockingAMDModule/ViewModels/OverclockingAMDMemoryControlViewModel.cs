/*
 * Builds the view model for the XMP memory mode screen, all as menu items with styles built in
 * code: a description, a learn-more panel, two mode buttons (default and turbo) and a reboot
 * confirmation dialog. Visibility flags on these items drive the view. The learn-more button
 * toggles the panel, and a mode button whose border is hidden toggles the dialog. Confirming the
 * dialog reads the turbo button's border to choose the mode sent to the model. The handlers read
 * items created in the constructor, so they only work once construction has finished.
 */
#pragma warning disable CA1812 // ViewModels will create automatically
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Logger;
using Prism.Events;
using Prism.Ioc;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Linq;
using System.Windows.Threading;
using IXVEVO.Omen.OverclockingAMDModule.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
namespace IXVEVO.Omen.OverclockingAMDModule.ViewModels
{
    public class OverclockingAMDMemoryControlViewModel
    {
        /// <summary>
        /// Receives the chosen memory mode when the reboot dialog is confirmed.
        /// </summary>
        private IOverclockingAMDModel _amdModel;
        // XMP memory overclocking
        public IMenuItem XMPDesc { get; set; }
        // Learn more 
        public IMenuItem XMPBtnLearnMore { get; set; }
        public IMenuItem LearnMoreVisible { get; set; }
        public ObservableCollection<IMenuItem> LearnMoreButtonCollection { get; set; }
        public ObservableCollection<IMenuItem> LearnMoreDescCollection { get; set; }
        // XMP Mode setting
        public ObservableCollection<XMPModeButton> XMPModeCollection { get; set; }

        /* Dialog */
        // Memory OC Reboot Confrim
        public CommonConfirmDialogViewModel MemOCRebootDialog { get; set; }

        public OverclockingAMDMemoryControlViewModel(IOverclockingAMDModel model)
        {
            _amdModel = model;
            // Centred 24-point description text with no margin. It is enabled, visible and
            // checked.
            XMPDesc = GetFixedMenuItem(Resources.Text_XMP_Desc, GetBaseDescriptStyle(new Thickness(0, 0, 0, 0),
                new DynamicResourceExtension("HighContrast_Text_Grey90C"), 24, TextAlignment.Center, double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center), true, true, true);
            XMPBtnLearnMore = GetXMPBtnLearnMore();

            XMPModeCollection = GetXMPModeCollection();
            // This visibility flag is shared by both learn-more handlers. GetFixedMenuItem makes
            // items visible, so the next line hides the panel at start.
            LearnMoreVisible = GetFixedMenuItem();
            LearnMoreVisible.MenuVisibility = false;
            // The mode buttons only read this dialog when clicked, so building it after
            // XMPModeCollection is enough.
            MemOCRebootDialog = GetMemOCRebootDialog();
            LearnMoreDescCollection = GetXMPLearnMoreDescs();
            LearnMoreButtonCollection = GetXMPLearnMoreButtons();
        }

        // Return default MenuItem
        private IMenuItem GetFixedMenuItem(string menuName = "", Style menuStyle = null, bool menuEnable = true,bool menuVisibility = true, bool menuChecked = true, string menuData = "", string menuImage = "", string menuImagePressed = "")
        {
            // The item is enabled, visible and checked by default. MenuData receives the same text
            // as MenuName.
            return new MenuItem
            {
                MenuName = menuName,
                MenuStyle = menuStyle,
                MenuEnabled = menuEnable,
                MenuVisibility = menuVisibility,
                MenuData = menuName,
                MenuImage = menuImage,
                MenuImagePressed = menuImagePressed,
                MenuChecked = menuChecked
            };
        }
        /// <summary>
        /// Builds a new TextBlock style on each call. foregroundColor is typed object so that a
        /// DynamicResourceExtension can be passed and the brush is looked up when the style is
        /// applied. The default width NaN leaves the width automatic, and the text always wraps.
        /// </summary>
        private Style GetBaseDescriptStyle(Thickness marginThick, object foregroundColor, double fontSize = 18, TextAlignment txtAlign = TextAlignment.Center, double txtWidth = double.NaN, VerticalAlignment valign = VerticalAlignment.Center, HorizontalAlignment halign = HorizontalAlignment.Center)
        {
            return new Style
            {
                Setters =
                {
                    new Setter(FrameworkElement.MarginProperty, marginThick),
                    new Setter(FrameworkElement.VerticalAlignmentProperty, valign),
                    new Setter(FrameworkElement.HorizontalAlignmentProperty, halign),
                    new Setter(TextBlock.TextAlignmentProperty, txtAlign),
                    new Setter(TextBlock.FontFamilyProperty, new FontFamily("Gotham")),
                    new Setter(TextBlock.FontSizeProperty, fontSize),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.ForegroundProperty, foregroundColor),
                    new Setter(FrameworkElement.WidthProperty, txtWidth)
                }
            };
        }
        /// <summary>
        /// The style comes from the application resources. If that key holds no Style, the as cast
        /// leaves MenuStyle null.
        /// </summary>
        private IMenuItem GetXMPBtnLearnMore()
        {
            return new MenuItem
            {
                MenuName = Resources.Text_XMP_Learn_more,
                MenuImage = string.Empty,
                MenuImagePressed = string.Empty,
                MenuData = string.Empty,
                MenuStyle = Application.Current.Resources["StyleBtnXMPLearnMore"] as Style,
                MenuCommand = new DelegateCommand<string>(OnXMPLearnMoreClick)
            };
        }

        /// <summary>
        /// Each click flips the panel, so hidden becomes shown and shown becomes hidden.
        /// </summary>
        private void OnXMPLearnMoreClick(string obj)
        {
            LearnMoreVisible.MenuVisibility = !LearnMoreVisible.MenuVisibility;
        }

        /// <summary>
        /// Index 0 is the default mode and index 1 is turbo. OnMemOCRebootButtonClick relies on
        /// turbo being the last entry.
        /// </summary>
        private ObservableCollection<XMPModeButton> GetXMPModeCollection()
        {
            ObservableCollection<XMPModeButton> result = new ObservableCollection<XMPModeButton>
            {
                GetXMPModeButtonViewModel(true, Resources.Text_XMP_Default, XMPMode.Default, "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-Def.png", "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-hover.png", "RAM"  ),
                GetXMPModeButtonViewModel(true, Resources.Text_XMP_Turbo, XMPMode.Turbo, "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-Turbo.png", "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/Memory/XMP-hover.png", "RAM" ),
            };
            // Writes the rate text into the first info item of each button. This is the same text
            // GetXMPModeInfoCollection already chose for that mode.
            result[0].ModeInfoCollection[0].MenuName = "2400";
            result[1].ModeInfoCollection[0].MenuName = "2800";
            return result;
        }
        private XMPModeButton GetXMPModeButtonViewModel(bool borderVisible, string modeName, XMPMode modeInfo, string modeImg, string modeHoverImg, string modeRAMString)
        {
            // Each button gets its own style. The trigger switches the mode name to the
            // WarmGreyColor brush while the button is disabled.
            Style modeNameTextStyle = GetBaseDescriptStyle(new Thickness(0, 40, 0, 0), new DynamicResourceExtension("HighContrast_Text_Grey90C"), 24, TextAlignment.Center);
            modeNameTextStyle.Triggers.Add(GetTriggerForStyle(UIElement.IsEnabledProperty, false,
                new List<Setter> { new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["WarmGreyColor"] as SolidColorBrush) }));
            return new XMPModeButton
            {
                ModeBorder = new MenuItem()
                {
                    MenuVisibility = borderVisible,
                },
                ModeName = new MenuItem
                {
                    MenuName = modeName,
                    MenuStyle = modeNameTextStyle
                },
                ModeInfoCollection = GetXMPModeInfoCollection(modeInfo),
                ModeImg = new MenuItem
                {
                    MenuImage = modeImg,
                },
                XMPRam = new MenuItem
                {
                    MenuName = modeRAMString,
                    MenuStyle = GetBaseDescriptStyle(new Thickness(0, 0, 0, 70), new DynamicResourceExtension("ButtonTextDefaultForegroundColor"), 16, TextAlignment.Center),
                },
                ModeHoverImg = new MenuItem
                {
                    MenuImage = modeHoverImg,
                },
                ModeClick = new DelegateCommand<object>(OnXMPModeClick),
            };
        }

        private void OnXMPModeClick(object obj)
        {
            // The command parameter must be the clicked Button, whose DataContext is an
            // XMPModeButton. Only a button with a hidden border opens or closes the reboot dialog;
            // one with a visible border does nothing.
            var abc = (obj as Button).DataContext as XMPModeButton;
            if (abc.ModeBorder.MenuVisibility == false)
            {
                MemOCRebootDialog.DialogContent.MenuVisibility = !MemOCRebootDialog.DialogContent.MenuVisibility;
            }
        }

        /// <summary>
        /// The trigger applies the given setters while dp equals dpValue, for example while
        /// IsEnabled is false.
        /// </summary>
        private Trigger GetTriggerForStyle(DependencyProperty dp, object dpValue, List<Setter> lstSetters)
        {
            var blockTrigger = new Trigger()
            {
                Property = dp,
                Value = dpValue
            };
            blockTrigger.Setters.AddRange(lstSetters);
            return blockTrigger;
        }
        private ObservableCollection<IMenuItem> GetXMPModeInfoCollection(XMPMode xmpMode)
        {
            string memFreq = "2400";
            // Both info items share this style, so the rate and its "MT/s" unit grey out together
            // when disabled.
            Style xmpFreqTextStyle = GetBaseDescriptStyle(new Thickness(3, 10, 3, 0), new DynamicResourceExtension("HighContrast_Text_Grey90C"), 20, TextAlignment.Center);
            xmpFreqTextStyle.Triggers.Add(GetTriggerForStyle(UIElement.IsEnabledProperty, false,
                new List<Setter> { new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["WarmGreyColor"] as SolidColorBrush) }));
            // Default keeps "2400" and Turbo switches to "2800". Any other mode value also keeps
            // "2400".
            if (xmpMode == XMPMode.Turbo)
            {
                memFreq = "2800";
            }
            return new ObservableCollection<IMenuItem>()
            {
                 new MenuItem()
                {
                    MenuName = memFreq,
                    MenuStyle = xmpFreqTextStyle
                },
                new MenuItem()
                {
                    MenuName = "MT/s",
                    MenuStyle = xmpFreqTextStyle
                },
            };
        }
        private CommonConfirmDialogViewModel GetMemOCRebootDialog()
        {
            CommonConfirmDialogViewModel result = new CommonConfirmDialogViewModel()
            {
                TextBorderMaxWidth = 525,
            };
            result.DialogContent = new MenuItem()
            {
                MenuName = Resources.Text_XMP_Warning_Desc,
            };
            result.CallbackCommand = new DelegateCommand<string>(OnMemOCRebootButtonClick);
            // The confirm button is the last entry of the dialog's button collection, which must
            // not be empty because Last throws otherwise. Its MenuData is the text that
            // OnMemOCRebootButtonClick compares against.
            var confirmButton = result.ButtonCollection.Last();
            confirmButton.MenuName = Resources.Text_Restart_now;
            confirmButton.MenuData = Resources.Text_Restart_now;
            // HeaderItem must be a CommonConfirmDialogHeaderViewModel, otherwise the as cast on
            // the next statement yields null and setting the background type throws.
            result.HeaderItem.MenuData = "/IXVEVO.Omen.Core.UI.Common;component/Assets/icon-warning.png";
            result.HeaderItem.MenuName = Resources.Text_Warning_Capital;
            (result.HeaderItem as CommonConfirmDialogHeaderViewModel).HeaderBackgroundType = HeaderBackgroundTypes.Warning;
            return result;
        }

        private void OnMemOCRebootButtonClick(string obj)
        {
            // Every dialog button closes the dialog by flipping its visibility. Only the button
            // whose data matches the restart text goes on to set the memory mode.
            MemOCRebootDialog.DialogContent.MenuVisibility = !MemOCRebootDialog.DialogContent.MenuVisibility;
            if (obj.Equals(Resources.Text_Restart_now))
            {
                var modIndex = XMPMode.Default;
                // For example, if the turbo button (the last entry) has its border hidden,
                // modIndex becomes Turbo and that is logged and sent; otherwise Default is sent.
                if (XMPModeCollection.Last().ModeBorder.MenuVisibility == false)
                {
                    modIndex = XMPMode.Turbo;
                }
                LogWriter<OverclockingAMDControlViewModel>.log_info($"OCAMD SetMemoryMode [{modIndex}]", nameof(OnMemOCRebootButtonClick));
                // The model applies the mode. The dialog text asks for a restart, which is when
                // the change is expected to take effect.
                _amdModel.SetMemoryModeToWmi(modIndex);
            }
        }

        #region Learnmore
        /// <summary>
        /// Two paragraphs. The first is centred with no margin; the second is left aligned, 600
        /// wide and moved down by 20.
        /// </summary>
        private ObservableCollection<IMenuItem> GetXMPLearnMoreDescs()
        {
            ObservableCollection<IMenuItem> result = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_XMP_Learn_more_Desc1,
                    MenuStyle = GetBaseDescriptStyle(new Thickness(0,0,0,0),
                        new DynamicResourceExtension("HighContrast_Text_Grey90C"), 18)
                },
                new MenuItem
                {
                    MenuName = Resources.Text_XMP_Learn_more_Desc2,
                    MenuStyle = GetBaseDescriptStyle(new Thickness(0,20,0,0),
                        new DynamicResourceExtension("HighContrast_Text_Grey90C"), 18 ,TextAlignment.Left, 600)
                }
            };
            return result;
        }
        private ObservableCollection<IMenuItem> GetXMPLearnMoreButtons()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    // This is the single button of the learn-more panel; it closes the panel.
                    MenuName = Resources.Text_Close,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnLearnMoreBtnClick),
                    MenuEnabled = true,
                    MenuVisibility = true,
                },
            };
        }
        private void OnLearnMoreBtnClick(string obj)
        {
            // Sets the flag instead of flipping it, so closing repeatedly leaves the panel hidden.
            LearnMoreVisible.MenuVisibility = false;
        }
        #endregion

    }
}
#pragma warning restore CA1812
