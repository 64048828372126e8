/*
 * Serves as the model behind the keyboard lighting screens: it builds the menu items, labels,
 * images and mode controls that the views bind to. It turns each button, combo box, key and hover
 * action into a typed message published on KBBaseLightingEvents<T>.Instance. Most click handlers
 * parse the string stored in an item's MenuData back into the enum whose ToString produced it. The
 * mode, color picker, edit and basic-button handlers also store that value in one of four
 * properties before publishing it. Key layouts come from the LightingConsts key lists, and the
 * Set* methods at the end pass modes, colors and effects to KBLightingHelper.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.DragonLightingModule.Properties;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.DragonLightingModule.Models
{

    /// <summary>
    /// Description:    All Model properties are declared in this class.
    /// </summary>
    public partial class KBLightingModel : ResourceDictionary, IKBLightingModel
    {
        /// <summary>
        /// Loads the key styles of KeyboardStyle.xaml, whose EventSetters call this instance.
        /// </summary>
        public KBLightingModel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Converter for the fixed colors of key borders, key backgrounds, toggles and thumbs. It
        /// accepts both named colors such as "white" and hex strings such as "#fafa0f", and each
        /// result is cast to SolidColorBrush.
        /// </summary>
        BrushConverter conv = new BrushConverter();
        /// <summary>
        /// Converter for the palette swatches and the transparent no-color swatch built in
        /// GetColorButtonCollection.
        /// </summary>
        private BrushConverter brushConv = new BrushConverter();
        /// <summary>
        /// Offset added to a key's MenuTag when the pointer leaves it, so the leave message for a
        /// key is 2 higher than its enter message. For example, a key with MenuTag 0 publishes
        /// iHover 0 on enter and 2 on leave.
        /// </summary>
        private int iLeaveTag = 2;
        /// <summary>
        /// Pack paths for the off-mode blank board, the off-mode key overlay and the static-mode
        /// blank board. Each of these layers is placed at KBLightingBlankImgPosition.
        /// </summary>
        private const string KBLightingImg_Blank = "/IXVEVO.Omen.DragonLightingModule;component/Assets/keyboard-blank.png";
        private const string KBLightingImg_EngOff = "/IXVEVO.Omen.DragonLightingModule;component/Assets/keys_eng_off.png";
        private const string KBLightingImg_Blank_new = "/IXVEVO.Omen.DragonLightingModule;component/Assets/keyboard-blank_new.png";
        /// <summary>
        /// Icon for the item returned by GetEditButton.
        /// </summary>
        private const string EditImagePath = "/IXVEVO.Omen.DragonLightingModule;component/Assets/edit.png";
        /// <summary>
        /// Image shown on the extra no-color swatch that GetColorButtonCollection appends.
        /// </summary>
        private const string NoColorImgPath = "/IXVEVO.Omen.DragonLightingModule;component/Assets/no-color.png";

        /// <summary>
        /// Top-left offset shared by every background layer, so the off-mode blank board and the
        /// key overlay sit exactly on top of each other.
        /// </summary>
        private readonly Point KBLightingBlankImgPosition = new Point(137, 96);

        /// <summary>
        /// Returned unchanged by GetSaticModeBroderWidth and GetSaticModeBroderHeight, so changing
        /// these values resizes the hue and brightness containers in static mode.
        /// </summary>
        private const double HueBrightSpaceWidthStaticMode = 48;
        private const double LabelSliderSpaceHeightStaticMode = 21;
        private const double LabelSliderSpaceHeightAnimationMode = 3;
        private const string animationDefaultDataJSONFilePath = "IXVEVO.Omen.DragonLightingModule.JSON.KbAnimationDefaultSetting.json";

        /// <summary>
        /// Backing fields for the command properties below. Each command is built on the first read
        /// of its property and reused afterwards, so every binding to one property shares a single
        /// command instance.
        /// </summary>
        private DelegateCommand<string> _directionMenuClickCommand;
        private DelegateCommand<string> _aniAddColorClickCommand;
        private DelegateCommand<string> _aniDeleteColorClickCommand;
        private DelegateCommand<string> _aniAddDeleteColorCheckedCommand;
        private DelegateCommand<string> _modeMenuClickCommand;
        private DelegateCommand<string> _on_Restore_Discard_ApplyCommand;
        private DelegateCommand<object> _foreBack_ClickedCommand;
        private DelegateCommand<string> _kBColorButtonClickCommand;
        private DelegateCommand<string> _colorPickerClickCommand;
        private DelegateCommand<string> _onCancelSaveClickedCommand;
        private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
        private DelegateCommand<string> _schemeButtonClickCommand;
        private DelegateCommand<string> _themesMenuClickCommand;

        /// <summary>
        /// Last values chosen through the mode, color picker, edit and basic-button handlers. Each
        /// of those handlers stores its parsed enum here before publishing it.
        /// </summary>
        protected LightingConsts.KeyboardMode _currentKBModeSetting;
        protected KeyboardLightingConsts.ColorPicker _curColorPicker;
        protected LightingConsts.EditModeBtn _editSaveCancel;
        protected LightingConsts.BasicBtns _basicBtns;


        public DelegateCommand<string> DirectionMenuClickCommand
        {
            get
            {
                // The ?? assignment creates the command on the first read and returns the cached
                // instance on every later read.
                return _directionMenuClickCommand ?? (_directionMenuClickCommand = new DelegateCommand<string>(DirectionMenuClick));
            }
        }
        public DelegateCommand<string> AniAddColorClickCommand
        {
            get
            {
                return _aniAddColorClickCommand ?? (_aniAddColorClickCommand = new DelegateCommand<string>(OnAniAddColorClick));
            }
        }
        public DelegateCommand<string> AniDeleteColorClickCommand
        {
            get
            {
                return _aniDeleteColorClickCommand ?? (_aniDeleteColorClickCommand = new DelegateCommand<string>(OnAniDeleteClick));
            }
        }
        public DelegateCommand<string> AniAddDeleteColorCheckedCommand
        {
            get
            {
                return _aniAddDeleteColorCheckedCommand ?? (_aniAddDeleteColorCheckedCommand = new DelegateCommand<string>(OnAniAddDeleteBtnChecked));
            }
        }

        public DelegateCommand<string> ModeMenuClickCommand
        {
            // Shared by all three mode menu items, which differ only in the KeyboardMode name they
            // carry as MenuData.
            get { return _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(KBModeMenuClick)); }
        }

        public DelegateCommand<string> On_Restore_Discard_ApplyCommand
        {
            // Shared by the Restore, Discard and Apply buttons of static mode.
            get { return _on_Restore_Discard_ApplyCommand ?? (_on_Restore_Discard_ApplyCommand = new DelegateCommand<string>(On_Restore_Discard_Apply)); }
        }

        public DelegateCommand<object> ForeBack_ClickedCommand
        {
            // Bound both by the foreground/background toggles and by the bass/treble toggles, so
            // all four publish on the same event.
            get { return _foreBack_ClickedCommand ?? (_foreBack_ClickedCommand = new DelegateCommand<object>(ForeBack_Clicked)); }
        }

        public DelegateCommand<string> KBColorButtonClickCommand
        {
            // Executed by every palette swatch, including the no-color swatch.
            get { return _kBColorButtonClickCommand ?? (_kBColorButtonClickCommand = new DelegateCommand<string>(KBColorButtonClick)); }
        }

        public DelegateCommand<string> ColorPickerClickCommand
        {
            get { return _colorPickerClickCommand ?? (_colorPickerClickCommand = new DelegateCommand<string>(ColorPickerClick)); }
        }

        public DelegateCommand<string> OnCancelSaveClickedCommand
        {
            // Shared by the Cancel and Save buttons of edit mode.
            get { return _onCancelSaveClickedCommand ?? (_onCancelSaveClickedCommand = new DelegateCommand<string>(OnCancelSaveClicked)); }
        }

        public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand
        {
            // Shared by the template combo box and the effect combo box.
            get { return _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ComboBoxSelectedChange)); }
        }

        public DelegateCommand<string> SchemeButtonClickCommand
        {
            get { return _schemeButtonClickCommand ?? (_schemeButtonClickCommand = new DelegateCommand<string>(SchemeButtonClick)); }
        }

        public DelegateCommand<string> ThemesMenuClickCommand
        {
            get { return _themesMenuClickCommand ?? (_themesMenuClickCommand = new DelegateCommand<string>(ThemesMenuClick)); }
        }

        /// <summary>
        /// Plain field wrappers with no change notification. Setting one of these properties
        /// publishes nothing; only the click handlers publish.
        /// </summary>
        public LightingConsts.BasicBtns BasicBtns
        {
            get
            {
                return _basicBtns;
            }

            set
            {
                _basicBtns = value;
            }
        }

        public LightingConsts.EditModeBtn EditSaveCancel
        {
            get
            {
                return _editSaveCancel;
            }

            set
            {
                _editSaveCancel = value;
            }
        }
        public KeyboardLightingConsts.ColorPicker CurrColorPicker
        {
            get
            {
                return _curColorPicker;
            }

            set
            {
                _curColorPicker = value;
            }
        }

        public LightingConsts.KeyboardMode CurrentKBModeSetting
        {
            get
            {
                return _currentKBModeSetting;
            }

            set
            {
                _currentKBModeSetting = value;
            }
        }

        public string BackgroundImage
        {
            get
            {
                // Fixed pack path; it does not change with the mode.
                return "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";
            }
        }
        /// <summary>
        /// Get mode menu collection.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            // Returns the items in the order Animation, Static, Off. All three use
            // ModeMenuClickCommand and the group name "KBMode".
            return new ObservableCollection<IMenuItem>()
            {
                GetAnimationMenuItem("KBMode"),
                GetStaticMenuItem("KBMode"),
                GetOffMenuItem("KBMode"),
            };
        }
        private IMenuItem GetStaticMenuItem(string groupName)
        {
            // MenuData is the enum name that KBModeMenuClick parses back. The style lookup in
            // application resources yields null if that key is missing.
            return new MenuItem
            {
                MenuName = Resources.Text_Static,
                MenuCommand = ModeMenuClickCommand,
                MenuData = LightingConsts.KeyboardMode.Static.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName,
            };
        }
        /// <summary>
        /// Get mode menu label.
        /// </summary>
        /// <returns></returns>
        public string GetModeMenuLabel()
        {
            return Resources.Text_Mode;
        }

        private IMenuItem GetOffMenuItem(string groupName)
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Off,
                MenuCommand = ModeMenuClickCommand,
                MenuData = LightingConsts.KeyboardMode.Off.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName,
            };
        }

        private IMenuItem GetAnimationMenuItem(string groupName)
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Animation,
                MenuCommand = ModeMenuClickCommand,
                MenuData = LightingConsts.KeyboardMode.Animation.ToString(),
                MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                MenuGroupName = groupName,
            };
        }

        private void KBModeMenuClick(string obj)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for text that names no
            // KeyboardMode member, so MenuData must be the exact ToString of a member.
            LightingConsts.KeyboardMode modeClicked = (LightingConsts.KeyboardMode)Enum.Parse(typeof(LightingConsts.KeyboardMode), obj);

            // The value is stored before it is published, so a subscriber that reads
            // CurrentKBModeSetting while handling the event already sees the new mode.
            CurrentKBModeSetting = modeClicked;
            KBBaseLightingEvents<LightingConsts.KeyboardMode>.Instance.Publish(CurrentKBModeSetting);
        }

        private void ColorPickerClick(string obj)
        {
            // Follows the same parse, store and publish order as KBModeMenuClick, for the Basic
            // and Advanced picker buttons.
            KeyboardLightingConsts.ColorPicker pickerClicked = (KeyboardLightingConsts.ColorPicker)Enum.Parse(typeof (KeyboardLightingConsts.ColorPicker), obj);

            CurrColorPicker = pickerClicked;
            KBBaseLightingEvents<KeyboardLightingConsts.ColorPicker>.Instance.Publish(CurrColorPicker);
        }
        public string GetModeDescription()
        {
            return Resources.Text_AniTXT;
        }
        /// <summary>
        /// Get off mode lighting control.
        /// </summary>
        /// <returns></returns>
        public UIElement GetKBOffModeLightingControl()
        {
            // Each of the three control getters returns a new view instance on every call.
            return new Views.KBOffModeControl();
        }
        /// <summary>
        /// Get Animation mode lighting control.
        /// </summary>
        /// <returns></returns>
        public UIElement GetKBAnimationModeLightingControl()
        {
            return new Views.KBAnimationModeControl();
        }
        /// <summary>
        /// Get Static mode lighting control.
        /// </summary>
        /// <returns></returns>
        public UIElement GetKBStaticModeLightingControl()
        {
            return new Views.KBStaticModeControl();
        }
        /// <summary>
        /// Get off mode image background collection.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetKBOffModeBackgroundImageCollection()
        {
            // Two layers at the same position: the blank board comes first and the key overlay
            // second.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuImage = KBLightingImg_Blank,  
                    MenuLeft = KBLightingBlankImgPosition.X,
                    MenuTop = KBLightingBlankImgPosition.Y
                },
                new KBLightingMenuItem(){
                    MenuImage = KBLightingImg_EngOff,
                    MenuLeft = KBLightingBlankImgPosition.X,
                    MenuTop = KBLightingBlankImgPosition.Y
                },
            };
        }

        /// <summary>
        /// Get static mode image background collection.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetKBStaticModeBackgroundImageCollection()
        {
            // Static mode uses a single layer, the newer blank board, at the shared position.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuImage = KBLightingImg_Blank_new,
                    MenuLeft = KBLightingBlankImgPosition.X,
                    MenuTop = KBLightingBlankImgPosition.Y
                },
            };
        }

        /// <summary>
        /// Get option Btn Collection.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetKBStaticModeCommonBtnCollection()
        {
            // Restore and Discard start disabled and Apply starts enabled. All three carry their
            // BasicBtns name as MenuData and route through On_Restore_Discard_ApplyCommand.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Restore,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = On_Restore_Discard_ApplyCommand,
                    MenuData = LightingConsts.BasicBtns.Restore.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Discard,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = On_Restore_Discard_ApplyCommand,
                    MenuData = LightingConsts.BasicBtns.Discard.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = false
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Apply,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = On_Restore_Discard_ApplyCommand,
                    MenuData = LightingConsts.BasicBtns.Apply.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
            };
        }

        /// <summary>
        /// Each row of the source list is read as left, top, width, height and key name at indexes
        /// 0 to 4. The four numbers are parsed with KeyboardLightingConsts.Numberformat rather than
        /// with the current culture.
        /// </summary>
        public ObservableCollection<KBLightingInfoValue> GetAllKeysCollection(LightingConsts.KeyboardLang keyboardLang)
        {
            ObservableCollection<KBLightingInfoValue> KeyList = new ObservableCollection<KBLightingInfoValue>();
            // The global list and the regular style are the defaults. Only JP switches both, so
            // any other language value builds the global layout.
            List<String[]> TargetKeysList = LightingConsts.GlobalKeysList;
            String enterKeyString = "RegularKeyStyle";

            if (keyboardLang != LightingConsts.KeyboardLang.Global)
            {
                if (keyboardLang == LightingConsts.KeyboardLang.JP)
                {
                    TargetKeysList = LightingConsts.JPKeysList;
                    enterKeyString = "JPRegularKeyStyle";
                }
            }

            String EnterStyle = String.Empty;
            foreach (String[] keyItem in TargetKeysList)
            {
                // The JP Enter key gets its own style. On a JP layout, the row named "KeyEnter"
                // gets "JpEnterCheckbox" and every other row gets "JPRegularKeyStyle". On the
                // global layout, every row, Enter included, gets "RegularKeyStyle".
                if (keyItem[4] == "KeyEnter" && keyboardLang == LightingConsts.KeyboardLang.JP)
                {
                    EnterStyle = "JpEnterCheckbox";
                }
                else
                {
                    EnterStyle = enterKeyString;
                }

                // A name that was already added is reused. The new entry wraps the existing
                // AllKeysKeyMenuItem, so both entries share one object and the later row's
                // coordinates and size are not applied. The result therefore has one entry per
                // row, not one per distinct name.
                AllKeysKeyMenuItem checkItem = GetSameNameKeyItem(KeyList, keyItem[4]);

                if (checkItem == null)
                {
                    // Every key starts enabled, with a white border and a blue background. The
                    // style lookup yields null if EnterStyle is not an application resource.
                    checkItem = new AllKeysKeyMenuItem()
                    {
                        MenuStyle = Application.Current.Resources[EnterStyle] as Style,
                        MenuEnabled = true,
                        MenuLeft = Convert.ToDouble(keyItem[0], KeyboardLightingConsts.Numberformat),
                        MenuTop = Convert.ToDouble(keyItem[1], KeyboardLightingConsts.Numberformat),
                        MenuWidth = Convert.ToDouble(keyItem[2], KeyboardLightingConsts.Numberformat),
                        MenuHeight = Convert.ToDouble(keyItem[3], KeyboardLightingConsts.Numberformat),
                        MenuName = keyItem[4],
                        MenuBorderBrush = (SolidColorBrush)conv.ConvertFromString("white"),
                        MenuBackgroundBrush = (SolidColorBrush)conv.ConvertFromString("Blue")
                    };
                }
                KeyList.Add(new KBLightingInfoValue { curKeyItem = checkItem });
            }

            return KeyList;
        }

        /// <summary>
        /// Linear, case-sensitive scan over the entries built so far, returning null when no name
        /// matches. Building a list of n rows therefore costs on the order of n squared
        /// comparisons.
        /// </summary>
        private AllKeysKeyMenuItem GetSameNameKeyItem(ObservableCollection<KBLightingInfoValue> itemList, string name)
        {
            foreach (KBLightingInfoValue item in itemList)
            {
                if (item.curKeyItem.MenuName == name)
                    return item.curKeyItem;
            }
            return null;
        }

        /// <summary>
        /// Get Fore and background Btn collections.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<KBLightingInfoValue> GetForeBackButtonCollection()
        {
            // Foreground carries MenuTag 0 and starts checked; background carries MenuTag 1 and
            // starts unchecked. Both share the group "ForeBack" and ForeBack_ClickedCommand, so
            // the tag is what tells them apart. The brushes hold only the initial colors.
            return new ObservableCollection<KBLightingInfoValue>()
            {
                new KBLightingInfoValue(){
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuLightingCommand = ForeBack_ClickedCommand,
                        MenuTag = 0,
                        MenuStyle = Application.Current.Resources["ToggleCurColor"] as Style,
                        MenuWidth = 160,
                        MenuName = Resources.Text_FOREGROUND,
                        MenuBackgroundBrush = (SolidColorBrush)conv.ConvertFromString("#fafa0f"),
                        MenuGroupName = "ForeBack",
                        MenuChecked = true
                    },
                },
                new KBLightingInfoValue(){
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuLightingCommand = ForeBack_ClickedCommand,
                        MenuTag = 1,
                        MenuStyle = Application.Current.Resources["ToggleCurColor"] as Style,
                        MenuWidth = 160,
                        MenuName = Resources.Text_BACKGROUND,
                        MenuBackgroundBrush = (SolidColorBrush)conv.ConvertFromString("#02ff20"),
                        MenuGroupName = "ForeBack",
                        MenuChecked = false
                    }
                }
            };
        }

        private void ForeBack_Clicked(object obj)
        {
            // The as cast yields null when the parameter is not a SelectedZoneMenuItem, and that
            // null is published as it is.
            SelectedZoneMenuItem fbMItem = obj as SelectedZoneMenuItem;
            KBBaseLightingEvents<SelectedZoneMenuItem>.Instance.Publish(fbMItem);
        }

        /// <summary>
        /// Get color Btn Collection.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetColorButtonCollection(string groupName, bool enableNoColorButton = true)
        {
            // Builds one swatch per ColorPickerConsts.ColorList entry, in list order, each with
            // its color string as MenuData. With enableNoColorButton left at its default of true,
            // one more swatch follows, so the count is the list length plus one.
            ObservableCollection<IMenuItem> RetColl = new ObservableCollection<IMenuItem>();
            foreach (string color in ColorPickerConsts.ColorList)
            {
                RetColl.Add(new ColorPickerMenuItem
                {

                    MenuColor = (SolidColorBrush)brushConv.ConvertFromString(color),
                    MenuCommand = KBColorButtonClickCommand,
                    MenuData = color,
                    MenuStyle = Application.Current.Resources["BorderColorButtonStyle"] as Style,
                    MenuGroupName = groupName
                });
            }

            // The no-color swatch is drawn transparent but carries "Black" as its data, so
            // clicking it makes KBColorButtonClick publish a black brush.
            if (enableNoColorButton)
            {
                RetColl.Add(new ColorPickerMenuItem
                {

                    MenuColor = (SolidColorBrush)brushConv.ConvertFromString("Transparent"),
                    MenuCommand = KBColorButtonClickCommand,
                    MenuData = "Black",
                    MenuStyle = Application.Current.Resources["NoColorButtonStyle"] as Style,
                    MenuImage = NoColorImgPath,
                    MenuGroupName = groupName
                });
            }

            return RetColl;
        }

        /// <summary>
        /// Get events on Click button.
        /// </summary>
        /// <param name="obj"></param>
        private void KBColorButtonClick(string obj)
        {
            // Converts the clicked color string with KBAdvColorConverter.conv, not with this
            // class's converters, and publishes it wrapped in StaticBasicColorData. Text the
            // converter cannot parse throws before anything is published.
            KBBaseLightingEvents<StaticBasicColorData>.Instance.Publish(new StaticBasicColorData()
            {
                Data = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(obj),
            }
            );
        }
        /// <summary>
        /// Get a btn item that move to advance part on ui.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IMenuItem GetColorPickerAdvBtn(string groupName)
        {
            // Advanced starts unchecked and Basic starts checked, so the basic picker is the
            // initial selection when both items share a group name.
            return new MenuItem
            {
                MenuName = Resources.Text_Advanced,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Advanced.ToString(),
                MenuChecked = false,
                MenuGroupName = groupName
            };
        }
        /// <summary>
        /// Get a btn item that move to simplex part on ui.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IMenuItem GetColorPickerBasicBtn(string groupName)
        {
            return new MenuItem
            {
                MenuName = Resources.Text_Basic,
                MenuCommand = ColorPickerClickCommand,
                MenuData = KeyboardLightingConsts.ColorPicker.Basic.ToString(),
                MenuChecked = true,
                MenuGroupName = groupName
            };
        }
        /// <summary>
        /// Get label for color picker.
        /// </summary>
        /// <returns></returns>
        public string GetColorPickerBasicColorLabel()
        {
            return Resources.Text_Color;
        }
        /// <summary>
        /// Get broder width of container for hue and bright bar.
        /// </summary>
        /// <returns></returns>
        public double GetSaticModeBroderWidth()
        {
            // The width and height getters expose the static-mode constants declared above.
            return HueBrightSpaceWidthStaticMode;
        }
        /// <summary>
        /// Get broder height of container for hue and bright bar.
        /// </summary>
        /// <returns></returns>
        public double GetSaticModeBroderHeight()
        {
            return LabelSliderSpaceHeightStaticMode;
        }
        /// <summary>
        /// Get buordre height for hue and bright bar in Animation mode
        /// </summary>
        /// <returns></returns>
        public double GetAnimationModeBorderHeight()
        {
            return 3;
        }
        /// <summary>
        /// Get visibility of simplex part.
        /// </summary>
        /// <returns></returns>
        public Visibility GetVisibilityBasic()
        {
            // These getters return fixed visibilities: the basic picker is visible, and the edit
            // button and custom instructions are collapsed.
            return Visibility.Visible;
        }
        /// <summary>
        /// Get visibility of template feature.
        /// </summary>
        /// <returns></returns>
        public Visibility GetEditBtnVisibility()
        {
            return Visibility.Collapsed;
        }
        /// <summary>
        /// Get visibility of custom instruction on ui.
        /// </summary>
        /// <returns></returns>
        public Visibility GetCustomInstructVisibility()
        {
            return Visibility.Collapsed;
        }
        /// <summary>
        /// Get thumb color on hue bar
        /// </summary>
        /// <returns></returns>
        public SolidColorBrush GetHueThumbColor()
        {
            // The hue and brightness thumbs both start with the same green used by the background
            // toggle.
            return (SolidColorBrush)conv.ConvertFromString("#02ff20");
        }
        /// <summary>
        /// Get hue slider iamge
        /// </summary>
        /// <returns></returns>
        public string GetHueSliderImage()
        {
            return "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-hue-gradient.png";
        }
        /// <summary>
        /// Get thumb color on brightness
        /// </summary>
        /// <returns></returns>
        public SolidColorBrush GetBrightThumbColor()
        {
            return (SolidColorBrush)conv.ConvertFromString("#02ff20");
        }
        /// <summary>
        /// Get bright bar image.
        /// </summary>
        /// <returns></returns>
        public string GetBrightSliderImage()
        {
            return "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-gradient.png";
        }
        /// <summary>
        /// Get Common btn collection for Off mode.
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetKBOffModeCommonBtnCollection()
        {
            // Creates a new command on every call, so each returned collection has its own Apply
            // command. The item carries no MenuData, and OnOffApply ignores its parameter.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Apply,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnOffApply),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
            };
        }
        private void OnOffApply(object obj)
        {
            // Publishes an Off-mode apply request only; nothing is written to the keyboard here.
            KBBaseLightingEvents<KbApplyClickObject>.Instance.Publish(new KbApplyClickObject()
            {
                Mode = LightingConsts.KeyboardMode.Off
            });
        }
        /// <summary>
        /// Get common btn collection for Edit Mode on the ui
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<IMenuItem> GetEditModeBasicBtnCollection()
        {
            // Cancel takes its text from the common UI resources, while Save uses this module's
            // resources. Both carry their EditModeBtn name and go through
            // OnCancelSaveClickedCommand.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Core.UI.Common.Properties.Resources.Text_Cancel,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = OnCancelSaveClickedCommand,
                    MenuData = LightingConsts.EditModeBtn.Cancel.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Save,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = OnCancelSaveClickedCommand,
                    MenuData = LightingConsts.EditModeBtn.Save.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },
            };
        }

        private void OnCancelSaveClicked(string obj)
        {
            // Follows the same parse, store and publish order as the other enum handlers, for the
            // Cancel and Save buttons.
            LightingConsts.EditModeBtn editSaveCancelBtn = (LightingConsts.EditModeBtn)Enum.Parse(typeof(LightingConsts.EditModeBtn), obj);

            EditSaveCancel = editSaveCancelBtn;
            KBBaseLightingEvents<LightingConsts.EditModeBtn>.Instance.Publish(EditSaveCancel);
        }

        private void On_Restore_Discard_Apply(string obj)
        {
            // Publishes two messages in order: first the button that was pressed, then a
            // Static-mode apply request. The second message is sent for every button, Restore and
            // Discard included, so only the first message tells the three buttons apart.
            LightingConsts.BasicBtns basicTypeBtn = (LightingConsts.BasicBtns)Enum.Parse(typeof(LightingConsts.BasicBtns), obj);

            BasicBtns = basicTypeBtn;
            KBBaseLightingEvents<LightingConsts.BasicBtns>.Instance.Publish(BasicBtns);
            KBBaseLightingEvents<KbApplyClickObject>.Instance.Publish(new KbApplyClickObject()
            {
                Mode = LightingConsts.KeyboardMode.Static
            });
        }
        /// <summary>
        /// Get template words.
        /// </summary>
        /// <returns></returns>
        public string GetTemplateMenuLabel()
        {
            return Resources.Text_Template;
        }
        /// <summary>
        /// Get Mode initial instruction words.
        /// </summary>
        /// <returns></returns>
        public string GetEditInstructMenuLabel()
        {
            return Resources.Text_NoticeTXT;
        }
        /// <summary>
        /// Get begin words.
        /// </summary>
        /// <returns></returns>
        public string GetWelcomeLabel()
        {
            return Resources.Text_BeginTXT;
        }
        /// <summary>
        /// Get Words on colorpicker menu item.
        /// </summary>
        /// <returns></returns>
        public string GetColorPickerMenuLabel()
        {
            return Resources.Text_Color;
        }
        /// <summary>
        /// Get a menuItem that can spark edit mode.
        /// </summary>
        /// <returns></returns>
        public IMenuItem GetEditButton()
        {
            // The edit item starts hidden and unchecked. A new DelegateCommand<MenuItem> is bound
            // through MenuItemCommand on each call, and its parameter is published unchanged by
            // onEditBtnClicked.
            return new KBLightingMenuItem()
            {
                MenuImage = EditImagePath,
                MenuName = Resources.Text_NewEdit,
                MenuVisibility = false,
                MenuItemCommand = new DelegateCommand<MenuItem>(onEditBtnClicked),
                MenuChecked = false,
                MenuEnabled = true
            };
        }
        /// <summary>
        /// Get instruction on static mode.
        /// </summary>
        /// <returns></returns>
        public string GetCustomInstruction()
        {
            return Resources.Text_SelectAKeyAbove;
        }
        /// <summary>
        /// Get combobox item on andimation mode.
        /// </summary>
        /// <returns></returns>
        public IMenuItem GetTemplateComboBox()
        {
            // Seven template entries that carry only names. MenuData "Static" marks which combo
            // box raised the shared ComboBoxSelectedChangeCommand.
            return new ComboBoxMenuItem()
            {
                MenuName = Resources.Text_Combo,
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuName = Resources.Text_WASD
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_FPS
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_MOBA
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_MMORPG
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_P1P6
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Allkey
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Custom
                    },
                },
                MenuData = "Static"
            };
        }
        /// <summary>
        /// Get select combo box items on animation mode.
        /// </summary>
        /// <returns></returns>
        public IMenuItem GetEffectComboBox()
        {
            // Nine effect entries, the same count produced by GetEffectDescriptionList and
            // GetEffectGifList. MenuData "Animation" separates this combo box from the template
            // one on the shared command.
            return new ComboBoxMenuItem()
            {
                MenuName = Resources.Text_Select,
                MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
                MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuName = Resources.Text_ColorCycle
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Starlight
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Breathing
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Ghosting
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Ripple
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Wave
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_OMENX
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Raindrop
                    },
                    new MenuItem
                    {
                        MenuName = Resources.Text_Audio
                    }
                },
                MenuData = "Animation"
            };
        }
        private void onEditBtnClicked(MenuItem obj)
        {
            KBBaseLightingEvents<MenuItem>.Instance.Publish(obj);
        }
        /// <summary>
        /// Get Combobox data.
        /// </summary>
        /// <param name="obj"></param>
        private void ComboBoxSelectedChange(ComboBoxMenuItem obj)
        {
            // The whole combo box item is published, so subscribers can read both its MenuData and
            // its current selection.
            KBBaseLightingEvents<ComboBoxMenuItem>.Instance.Publish(obj);
        }

        private void key_checked(object sender, RoutedEventArgs e)
        {
            // The sender must be a CheckBox; otherwise the as cast yields null and reading
            // DataContext throws NullReferenceException.
            KBLightingInfoValue dataContext = (sender as CheckBox).DataContext as KBLightingInfoValue;

            // Checking and unchecking publish the same item, so the message itself does not say
            // which of the two happened.
            KBBaseLightingEvents<KBLightingInfoValue>.Instance.Publish(dataContext);
        }

        private void key_Unchecked(object sender, RoutedEventArgs e)
        {
            KBLightingInfoValue dataContext = (sender as CheckBox).DataContext as KBLightingInfoValue;

            KBBaseLightingEvents<KBLightingInfoValue>.Instance.Publish(dataContext);
        }

        private void Key_MouseEnter(object sender, MouseEventArgs e)
        {
            KBLightingInfoValue dataContext = (sender as CheckBox).DataContext as KBLightingInfoValue;

            // The key's MenuTag, converted with Convert.ToInt16, becomes the iHover value. The
            // cast to KBLightingMenuItem throws InvalidCastException if the key item is of another
            // type.
            KBBaseLightingEvents<KeyboardLightingConsts.iHover>.Instance.Publish((KeyboardLightingConsts.iHover)Convert.ToInt16(((KBLightingMenuItem)dataContext.curKeyItem).MenuTag));
        }

        private void Key_MouseLeave(object sender, MouseEventArgs e)
        {
            KBLightingInfoValue dataContext = (sender as CheckBox).DataContext as KBLightingInfoValue;

            // Publishes MenuTag plus iLeaveTag. With MenuTag 1, the enter message carries iHover 1
            // and this leave message carries iHover 3.
            KBBaseLightingEvents<KeyboardLightingConsts.iHover>.Instance.
                Publish((KeyboardLightingConsts.iHover)(Convert.ToInt16(((KBLightingMenuItem)dataContext.curKeyItem).MenuTag) + iLeaveTag));
        }

        public List<String> GetEffectDescriptionList()
        {
            // Nine descriptions, matching the nine entries of the effect combo box in count.
            return new List<String> {
                Resources.Text_Key1,
                Resources.Text_Key2,
                Resources.Text_Key3,
                Resources.Text_Key4,
                Resources.Text_Key5,
                Resources.Text_Key6,
                Resources.Text_Key7,
                Resources.Text_Key8,
                Resources.Text_Key9 };
        }

        public string GetAniColorPickerDesMenuLabel()
        {
            return Resources.Text_lblMSK;
        }

        public string GetAniColorPickerMenuLabel()
        {
            return Resources.Text_Scheme;
        }

        public ObservableCollection<IMenuItem> GetSchemeButtonCollection()
        {
            // Themes and Custom both start unchecked in the group "ColorScheme". Their
            // KbColorScheme names are parsed back by SchemeButtonClick.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Theme,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Themes.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "ColorScheme"
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Custom,
                    MenuCommand = SchemeButtonClickCommand,
                    MenuData = KeyboardLightingConsts.KbColorScheme.Custom.ToString(),
                    MenuStyle = Application.Current.Resources["ChassisLightingModeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "ColorScheme"
                },
            };
        }

        public ObservableCollection<IMenuItem> GetThemeButtonCollection()
        {
            // Galaxy starts hidden, while Volcano, Jungle and Ocean start visible. All four are
            // unchecked, sit in the group "AniThemes" and carry KbThemes names that
            // ThemesMenuClick parses back.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Galaxy, 
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-galaxy-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Galaxy.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = false,
                    MenuGroupName = "AniThemes"
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Volcano,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-volcano-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Volcano.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AniThemes"
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Jungle,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-jungle-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Jungle.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AniThemes"
                },
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Ocean,
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-ocean-gradient.png",
                    MenuCommand = ThemesMenuClickCommand,
                    MenuData = KeyboardLightingConsts.KbThemes.Ocean.ToString(),
                    MenuStyle = Application.Current.Resources["ThemeMenuButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuVisibility = true,
                    MenuGroupName = "AniThemes"
                },
            };
        }

        public string GetSpeedMenuLabel()
        {
            return Resources.Text_Speed;
        }

        public string GetSlowMenuLabel()
        {
            return Resources.Text_Slow;
        }

        public string GetMediumMenuLabel()
        {
            return Resources.Text_Medium;
        }

        public string GetFastMenuLabel()
        {
            return Resources.Text_Fast;
        }

        public string GetSmallMenuLabel()
        {
            return Resources.Text_Small;
        }

        public string GetSizeMenuLabel()
        {
            return Resources.Text_RippleTXT;
        }

        public string GetBigMenuLabel()
        {
            return Resources.Text_Large;
        }

        public string GetDirectionMenuLabel()
        {
            return Resources.Text_Direction;
        }

        public ObservableCollection<IMenuItem> GetDirectionButtonCollection()
        {
            // Each button's three images come from one format string; for example, "left" with
            // "hover" gives the path ending in KBLightingDirection/left-hover.png. The left image
            // carries DIRECTION_RIGHT_TO_LEFT and the right image DIRECTION_LEFT_TO_RIGHT. Up,
            // down, inwards and outwards map to DIRECTION_UP, DIRECTION_DOWN, DIRECTION_INWARD and
            // DIRECTION_OUTWARD.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "left", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "left", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "left", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_RIGHT_TO_LEFT.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "right", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "right", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "right", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "up", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "up", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "up", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_UP.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "down", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "down", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "down", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_DOWN.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "inwards", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "inwards", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "inwards", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_INWARD.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
                new KBLightingMenuItem(){
                    MenuImage = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "outwards", "default"),
                    MenuImageOver = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "outwards", "hover"),
                    MenuImagePressed = string.Format("/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png", "outwards", "active"),

                    MenuCommand = DirectionMenuClickCommand,
                    MenuData = KeyboardLightingConsts.Directions.DIRECTION_OUTWARD.ToString(),
                    MenuStyle = Application.Current.Resources["AniDirectionButtonStyle"] as Style,
                    MenuChecked = false,
                    MenuGroupName = "AniDirection"
                },
            };
        }

        public ObservableCollection<IMenuItem> GetKBAniModeCommonBtnCollection()
        {
            // Apply starts disabled here, unlike the Off-mode Apply. It gets a new command on
            // every call, and OnAnimationApply publishes an Animation-mode apply request.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingMenuItem(){
                    MenuName = Resources.Text_Apply,
                    MenuStyle = Application.Current.Resources["StyleIntelOCButton"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnAnimationApply),
                    MenuVisibility = true,
                    MenuEnabled = false
                },
            };
        }

        public ObservableCollection<IMenuItem> GetAniAddDelColorButtonCollection()
        {
            // Four color slots whose name and data are the resource strings Text_1 to Text_4. Only
            // the first slot starts visible, and all four start disabled. The handlers parse
            // MenuData as a 1-based number, so these strings must hold integers.
            return new ObservableCollection<IMenuItem>()
            {
                new KBLightingAniMenuItem(){
                    MenuName = Resources.Text_1,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = Resources.Text_1,
                    MenuVisibility = true,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem(){
                    MenuName = Resources.Text_2,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = Resources.Text_2,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem(){
                    MenuName = Resources.Text_3,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = Resources.Text_3,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
                new KBLightingAniMenuItem(){
                    MenuName = Resources.Text_4,
                    MenuCommand = AniAddDeleteColorCheckedCommand,
                    MenuAddCommand = AniAddColorClickCommand,
                    MenuDeleteCommand = AniDeleteColorClickCommand,
                    MenuData = Resources.Text_4,
                    MenuVisibility = false,
                    MenuEnabled = false,
                    MenuGroupName = "AniDelColor",
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-delete-icon.png",
                    MenuImage2 = "/IXVEVO.Omen.Core.UI.Common;component/Assets/kb-lighting-add-color.png"
                },
            };
        }

        private string previewImgPath = "pack://application:,,,/IXVEVO.Omen.DragonLightingModule;component/Assets/Preview/keyboard-preview.png";
        /// <summary>
        /// The {0} placeholder is filled with 1 to 9 by GetEffectGifList; for example, the third
        /// image is pre_3.gif.
        /// </summary>
        private string previewGifPath = "pack://application:,,,/IXVEVO.Omen.DragonLightingModule;component/Assets/Preview/pre_{0}.gif";
        public List<ImageSource> GetEffectGifList()
        {
            var gifList = new List<ImageSource>();

            // Loads exactly nine previews, pre_1.gif through pre_9.gif, in index order.
            for (int i = 1; i <= 9; i++)
            {
                var img = new BitmapImage();
                img.BeginInit();
                img.UriSource = new Uri(string.Format(previewGifPath, i));
                // OnLoad caches the whole image in memory at load time.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.EndInit();
                gifList.Add(img);
            }
            return gifList;
        }

        public ImageSource GetDefaultPreviewImgSource()
        {
            var img = new BitmapImage();
            img.BeginInit();
            // Uses the same loading steps as the effect previews, for the single static preview
            // image.
            img.UriSource = new Uri(previewImgPath);
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.EndInit();

            return img;
        }

        private void OnAniAddDeleteBtnChecked(string obj)
        {
            // Converts the 1-based slot number to a 0-based index; for example, "2" becomes 1. A
            // null parameter throws before parsing, and int.Parse throws FormatException for
            // non-numeric text.
            int index = int.Parse(obj.ToString());

            index -= 1;
            KBBaseLightingEvents<AniColorClickObject>.Instance.Publish(
                new AniColorClickObject()
                {
                    Action = ChassisLightingConsts.PhaseButtonAction.Select,
                    Index = index
                }
            );
        }

        private void OnAniDeleteClick(string obj)
        {
            // Uses the same 1-based to 0-based conversion as the select handler, but publishes a
            // Delete action.
            int index = int.Parse(obj.ToString());

            index -= 1;
            KBBaseLightingEvents<AniColorClickObject>.Instance.Publish(
                new AniColorClickObject()
                {
                    Action = ChassisLightingConsts.PhaseButtonAction.Delete,
                    Index = index
                }
            );
        }

        private void OnAniAddColorClick(string obj)
        {
            // Publishes Add without setting Index, so the clicked slot's MenuData is not used
            // here.
            KBBaseLightingEvents<AniColorClickObject>.Instance.Publish(
                new AniColorClickObject()
                {
                    Action = ChassisLightingConsts.PhaseButtonAction.Add,
                }
            );
        }

        private void OnAnimationApply(string obj)
        {
            // Sent by the animation Apply button; it only publishes a request and writes nothing
            // to the keyboard.
            KBBaseLightingEvents<KbApplyClickObject>.Instance.Publish(new KbApplyClickObject()
            {
                Mode = LightingConsts.KeyboardMode.Animation,
            });
        }

        private void ThemesMenuClick(string obj)
        {
            // Parses and publishes without storing the value, unlike the mode and button handlers,
            // so no property records the last theme. Scheme and direction clicks below behave the
            // same way.
            KeyboardLightingConsts.KbThemes selectThemes = (KeyboardLightingConsts.KbThemes)Enum.Parse(typeof(KeyboardLightingConsts.KbThemes), obj);

            KBBaseLightingEvents<KeyboardLightingConsts.KbThemes>.Instance.Publish(selectThemes);
        }
        private void SchemeButtonClick(string obj)
        {
            KeyboardLightingConsts.KbColorScheme selectedScheme = (KeyboardLightingConsts.KbColorScheme)Enum.Parse(typeof(KeyboardLightingConsts.KbColorScheme), obj);

            KBBaseLightingEvents<KeyboardLightingConsts.KbColorScheme>.Instance.Publish(selectedScheme);
        }

        private void DirectionMenuClick(string obj)
        {
            KeyboardLightingConsts.Directions direction = (KeyboardLightingConsts.Directions)Enum.Parse(typeof(KeyboardLightingConsts.Directions), obj);

            KBBaseLightingEvents<KeyboardLightingConsts.Directions>.Instance.Publish(direction);
        }

        public ObservableCollection<KBLightingInfoValue> GetBassTrebleButtonCollection()
        {
            // Both toggles carry MenuTag 0, start unchecked and reuse ForeBack_ClickedCommand.
            // They therefore arrive on the same SelectedZoneMenuItem event as the
            // foreground/background toggles. They differ from those toggles only in name, width,
            // group "bassTreble" and the absence of a brush.
            return new ObservableCollection<KBLightingInfoValue>()
            {
                new KBLightingInfoValue(){
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuLightingCommand = ForeBack_ClickedCommand,
                        MenuTag = 0,
                        MenuStyle = Application.Current.Resources["ToggleCurColor"] as Style,
                        MenuWidth = 130,
                        MenuName = Resources.Text_Bass,
                        MenuGroupName = "bassTreble",
                        MenuChecked = false
                    },
                },
                new KBLightingInfoValue(){
                    curcolor = new SelectedZoneMenuItem()
                    {
                        MenuLightingCommand = ForeBack_ClickedCommand,
                        MenuTag = 0,
                        MenuStyle = Application.Current.Resources["ToggleCurColor"] as Style,
                        MenuWidth = 130,
                        MenuName = Resources.Text_Treble,
                        MenuGroupName = "bassTreble",
                        MenuChecked = false
                    }
                }
            };
        }

        public string GetEffectMenuLabel()
        {
            return Resources.Text_Effect;
        }
        public string GetPreviewMenuLabel()
        {
            return Resources.Text_Preview;
        }

        public void InitialKeyboardData()
        {
            KBLightingHelper.Initial();
        }

        public void SetMode(LightingConsts.KeyboardMode mode)
        {
            // Writes the enum's integer value, so the numeric values of the KeyboardMode members
            // are what reach WriteModeReg.
            KBLightingHelper.WriteModeReg((int)mode);
        }

        public void SetKeyColor(KBStaticModeColorData modeData, ObservableCollection<KBLightingInfoValue> keyCollection)
        {
            // The key collection is handed to KBLightingHelper first, then the static sub-mode is
            // written, and then the colors that fit that sub-mode are written.
            KBLightingHelper.SetKeyColor(keyCollection);
            KBLightingHelper.WriteStaticModeReg(modeData.Mode);
            switch ((LightingConsts.StaticMode)modeData.Mode)
            {
                // AllKeys writes the single color in BrushZone0; the key collection is not passed
                // to this call.
                case LightingConsts.StaticMode.AllKeys:
                    KBLightingHelper.WriteKeyColor((LightingConsts.StaticMode)modeData.Mode, modeData.BrushZone0);
                    break;
                // CUSTOM writes each key's own color from the collection.
                case LightingConsts.StaticMode.CUSTOM:
                    KBLightingHelper.WriteAllKeyColor((LightingConsts.StaticMode)modeData.Mode, keyCollection);
                    break;
                // Every other sub-mode writes the collection together with the two zone colors,
                // BrushZone0 and BrushZone1.
                default:
                    KBLightingHelper.WriteKeyColor((LightingConsts.StaticMode)modeData.Mode, keyCollection, modeData.BrushZone0, modeData.BrushZone1);
                    break;
            }
        }

        public void SetKeyOff()
        {
            KBLightingHelper.SetKeyOff();
        }

        public void SetAnimationEffect(KBLightingAniEffectInfo currentEffect)
        {
            // Passes the chosen effect object to KBLightingHelper as it is.
            KBLightingHelper.SetEffect(currentEffect);
        }
    }
}
