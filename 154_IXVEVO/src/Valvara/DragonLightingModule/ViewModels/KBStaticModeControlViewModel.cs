/*
 * Drives the static keyboard lighting page, where a template either splits keys into a foreground
 * zone and a background zone (WASD, FPS, MOBA, MMO, P1-P6), paints every key one colour, or lets
 * each key be coloured by hand. Handlers subscribed on a shared pub-sub bus react to template
 * choice, zone and key clicks, swatch picks and slider moves by editing the live brushes on
 * KeysCollection. Meanwhile keyBrushes and the colorR/G/B arrays hold the last committed colours.
 * Apply, Save and Restore write the current template's colours into staticModeData and pass them
 * to the lighting model, while Discard copies keyBrushes back onto the keys. Assigning curMode
 * runs the template loader, so staticModeData, KeysCollection and the two zone buttons must be
 * filled before a template is chosen.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.DragonLightingModule.Models;
using IXVEVO.Omen.DragonLightingModule.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using KeyboardLighting = IXVEVO.Omen.DragonLightingModule.Models.LightingConsts;

namespace IXVEVO.Omen.DragonLightingModule.ViewModels
{
    /// <summary>
    /// Each key's MenuTag records its zone: 0 for foreground and 1 for background, or -1 after the
    /// Custom template loads its defaults. Keys drawn with the #FFEEEEEE border are the ones the
    /// colour picker edits, so border colour doubles as selection state for BasicColorClicked and
    /// AdvClickedinStaticControl.
    /// </summary>
    public class KBStaticModeControlViewModel : KBLightingBaseViewModel
    {
        /// <summary>
        /// Default zone colours for each template, foreground then background, used when
        /// staticModeData holds no saved entry for that template; they are six-digit strings parsed
        /// by KBAdvColorConverter.
        /// </summary>
        private const string WASDForeDefault = "#f9350f";

        private const string WASDBackDefault = "#0f36fa";

        private const string FPSForeDefault = "#f9350f";

        private const string FPSBackDefault = "#0ffa36";

        private const string MOBAForeDefault = "#fafa0f";

        private const string MOBABackDefault = "#bf0ffa";

        private const string MMOForeDefault = "#0fd3fa";

        private const string MMOBackDefault = "#ffa338";

        private const string P1P6ForeDefault = "#ffffff";

        private const string P1P6BackDefault = "#a91b29";

        /// <summary>
        /// AllKeys paints every key with this one colour; CustomDefault starts every key of a
        /// defaulted Custom layout at black.
        /// </summary>
        private const string AllKeysDefault = "#f9350f";

        private const string CustomDefault = "#000000";

        /// <summary>
        /// Border of keys in the selected zone. It is kept in upper-case eight-digit #AARRGGBB form
        /// because the code compares it with MenuBorderBrush.ToString().ToUpper(), which yields
        /// that form for a WPF SolidColorBrush.
        /// </summary>
        private const string designWhiteColor = "#FFEEEEEE";

        /// <summary>
        /// Border drawn on a zone's keys while the pointer is over that zone's button.
        /// </summary>
        private const string designGray = "#757575";

        /// <summary>
        /// Black stands for an unset colour: selectedColor maps it to the Transparent swatch, and
        /// AdvClickedinStaticControl maps the Transparent swatch back to black.
        /// </summary>
        private const string blackColor = "#FF000000";

        /// <summary>
        /// Hides a key border; also compared against swatch colours when choosing a colour for the
        /// advanced sliders.
        /// </summary>
        private const string Transparent = "#00FFFFFF";

        /// <summary>
        /// Set only to Static in the constructor; several handlers compare it with the model's
        /// CurrentKBModeSetting and return early when another keyboard mode is current.
        /// </summary>
        private KeyboardLighting.KeyboardMode myKBMode;

        /// <summary>
        /// Saved per-template colours received in RefreshLastSetting. bApplyTemplate reads it and
        /// SetColorToHW and DelSetting edit its ModeDataList, so it must be set before curMode is
        /// first assigned.
        /// </summary>
        private KBStaticModeData staticModeData;

        /// <summary>
        /// Zone the colour picker edits. It is compared by value with key MenuTag values, so
        /// Foreground and Background line up with the tags the templates assign.
        /// </summary>
        private KeyboardLightingConsts.CurZone _curZone;

        private IKBLightingModel _lightingModel;

        /// <summary>
        /// Picker page in use: 0 for the basic swatches, 1 for the advanced hue and brightness
        /// sliders; selectedColor branches on it.
        /// </summary>
        private int imode;

        /// <summary>
        /// Byte copies of each committed key colour, indexed like KeysCollection and kept in step
        /// with keyBrushes by the template loaders and btnSaveClicked.
        /// </summary>
        private byte[] colorR;

        private byte[] colorG;

        private byte[] colorB;

        /// <summary>
        /// Colour the basic page falls back to when reopened without a slider change;
        /// AdvClickedinStaticControl refreshes it.
        /// </summary>
        private string colorSwitch;

        /// <summary>
        /// Index in KeysCollection of the key being edited in Custom mode, or -1 when none; in
        /// Custom mode SyncColorBetweenBtns paints only this key.
        /// </summary>
        private int iChecked;

        private KeyboardLightingConsts.iHover _CurHover;

        private KeyboardLighting.StaticMode _CurMode;

        private SolidColorBrush curBrush;

        /// <summary>
        /// Set before code unchecks keys so key_UnCheckedControl leaves their borders alone;
        /// cleared again when a user selection takes over.
        /// </summary>
        private bool bFromApply;

        /// <summary>
        /// Foreground colour captured by EditBtnClicked and given to every checked key when the
        /// edit is saved.
        /// </summary>
        private SolidColorBrush CurMainBrush;

        /// <summary>
        /// Background colour captured by EditBtnClicked and given to every unchecked key when the
        /// edit is saved.
        /// </summary>
        private SolidColorBrush Cur2ndBrush;

        /// <summary>
        /// Last colour chosen for Custom keys; a key checked while another is already being edited
        /// takes this colour.
        /// </summary>
        private SolidColorBrush CurCustomBrush;

        /// <summary>
        /// Committed brush per key, sized for 140 keys. The Custom paths loop to keyBrushes.Length
        /// and index KeysCollection, while the other paths loop to KeysCollection.Count and index
        /// this array, so both sizes are expected to agree.
        /// </summary>
        private SolidColorBrush[] keyBrushes;

        private ObservableCollection<KBLightingInfoValue> _foreBackButtonCollection;

        private ObservableCollection<KBLightingInfoValue> _keysCollection;

        private IMenuItem _templateComboBox;

        private string _templateMenuLabel;

        private string _editInstructMenuLabel;

        private IMenuItem _editButton;

        private string _welcomeMenuLabel;

        private string _customInstruction;

        private ObservableCollection<IMenuItem> _editModeBtnsCollection;

        private Visibility _visibilityEdit;

        private Visibility _customInstructVisibility;

        /// <summary>
        /// Fixed labels sent as analytics custom dimensions for every event on this page.
        /// </summary>
        private const string LightingModeValue = "Static";

        private const string SubModuleNameValue = "Keyboard";

        /// <summary>
        /// Template names reported to analytics; NONE maps to an empty label so a lookup by curMode
        /// still finds an entry.
        /// </summary>
        private Dictionary<KeyboardLighting.StaticMode, string> StaticModeDic;

        /// <summary>
        /// Number of keys each template puts in its foreground zone, e.g. WASD has W, A, S and D,
        /// so 4. HPA_GetsNewKeyValue compares against it and overwrites the CUSTOM entry with the
        /// current key count on each call.
        /// </summary>
        private Dictionary<KeyboardLighting.StaticMode, int> KeyMatchDic;

        private KeyboardLightingConsts.CurZone curZone
        {
            get
            {
                return _curZone;
            }
            set
            {
                _curZone = value;
            }
        }

        /// <summary>
        /// Setting the hover state redraws key borders: entering a zone button outlines its keys in
        /// gray, and leaving restores white if that zone is still being edited or transparent
        /// otherwise.
        /// </summary>
        private KeyboardLightingConsts.iHover curHover
        {
            get
            {
                return _CurHover;
            }
            set
            {
                _CurHover = value;
                switch (curHover)
                {
                    // NONE clears every key border, including the selected zone's white outline.
                    case KeyboardLightingConsts.iHover.NONE:
                        {
                            for (int i = 0; i < KeysCollection.Count; i++)
                            {
                                ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                            }
                            break;
                        }

                    // Only foreground keys (tag 0) get the gray hover border; background borders
                    // are left as they are.
                    case KeyboardLightingConsts.iHover.Foreground:
                        {
                            for (int i = 0; i < KeysCollection.Count; i++)
                            {
                                if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 0)
                                {
                                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designGray);
                                }
                            }

                            break;
                        }

                    case KeyboardLightingConsts.iHover.Background:
                        {
                            for (int i = 0; i < KeysCollection.Count; i++)
                            {
                                if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 1)
                                {
                                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designGray);
                                }
                            }

                            break;
                        }

                    // On leaving the foreground button the outline goes back to white if
                    // foreground is still the edited zone, so the selection stays visible.
                    case KeyboardLightingConsts.iHover.ForegroundLeave:
                        {
                            if (curZone == KeyboardLightingConsts.CurZone.Foreground)
                            {
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 0)
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 0)
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                                    }
                                }
                            }

                            break;
                        }

                    // Same as ForegroundLeave, but for tag 1 keys and the Background zone.
                    case KeyboardLightingConsts.iHover.BackgroundLeave:
                        {
                            if (KeyboardLightingConsts.CurZone.Background == curZone)
                            {
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 1)
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 1)
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                                    }
                                }
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Assigning a template loads its saved colours, or its defaults, into keyBrushes, the byte
        /// arrays and the zone buttons, then repaints the keys. Every assignment rebuilds, even
        /// with an unchanged value, which btnRsetore_Clicked relies on.
        /// </summary>
        private KeyboardLighting.StaticMode curMode
        {
            get
            {
                return _CurMode;
            }
            set
            {
                _CurMode = value;
                // Index 0 is the foreground zone button and index 1 the background one; the
                // collection must hold both.
                KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
                KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];
                switch (curMode)
                {
                    case KeyboardLighting.StaticMode.WASD:
                        {
                            // bApplyTemplate returns true after loading a saved entry for this
                            // template, so the defaults below apply only when none exists, e.g.
                            // right after DelSetting.
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(WASDForeDefault);
                                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(WASDBackDefault);
                                // W, A, S and D are tagged foreground (0) and every other key
                                // background (1), and the matching zone colour is copied into the
                                // byte arrays.
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD")
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                        colorR[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }
                                    else
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 1;
                                        colorR[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }

                                    // A new brush is built from the bytes, so this entry is a
                                    // separate object from the zone button's brush.
                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }

                    // FPS adds the left Shift and left Ctrl keys to the WASD set; otherwise the
                    // flow matches WASD.
                    case KeyboardLighting.StaticMode.FPS:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(FPSForeDefault);
                                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(FPSBackDefault);
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD" || KeysCollection[i].curKeyItem.MenuName == "KeyShiftL" || KeysCollection[i].curKeyItem.MenuName == "KeyCtrlL")
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                        colorR[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }
                                    else
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 1;
                                        colorR[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }

                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }

                    // MOBA foreground: number keys 1 to 6 plus Q, W, E and R, ten keys in all.
                    case KeyboardLighting.StaticMode.MOBA:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(MOBAForeDefault);
                                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(MOBABackDefault);
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (KeysCollection[i].curKeyItem.MenuName == "Key1" || KeysCollection[i].curKeyItem.MenuName == "Key2" || KeysCollection[i].curKeyItem.MenuName == "Key3" || KeysCollection[i].curKeyItem.MenuName == "Key4" || KeysCollection[i].curKeyItem.MenuName == "Key5" || KeysCollection[i].curKeyItem.MenuName == "Key6" || KeysCollection[i].curKeyItem.MenuName == "KeyQ" || KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyE" || KeysCollection[i].curKeyItem.MenuName == "KeyR")
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                        colorR[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }
                                    else
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 1;
                                        colorR[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }

                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }

                    // MMO foreground: number keys 1 to 6, W, A, S, D, left Shift and left Ctrl,
                    // matching the 12 in KeyMatchDic.
                    case KeyboardLighting.StaticMode.MMO:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(MMOForeDefault);
                                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(MMOBackDefault);
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (KeysCollection[i].curKeyItem.MenuName == "Key1" || KeysCollection[i].curKeyItem.MenuName == "Key2" || KeysCollection[i].curKeyItem.MenuName == "Key3" || KeysCollection[i].curKeyItem.MenuName == "Key4" || KeysCollection[i].curKeyItem.MenuName == "Key5" || KeysCollection[i].curKeyItem.MenuName == "Key6" || KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD" || KeysCollection[i].curKeyItem.MenuName == "KeyShiftL" || KeysCollection[i].curKeyItem.MenuName == "KeyCtrlL")
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                        colorR[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }
                                    else
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 1;
                                        colorR[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }

                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }

                    // P1-P6 foreground: the six keys named KeyP1 to KeyP6.
                    case KeyboardLighting.StaticMode.P1P6:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(P1P6ForeDefault);
                                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(P1P6BackDefault);
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    if (KeysCollection[i].curKeyItem.MenuName == "KeyP1" || KeysCollection[i].curKeyItem.MenuName == "KeyP2" || KeysCollection[i].curKeyItem.MenuName == "KeyP3" || KeysCollection[i].curKeyItem.MenuName == "KeyP4" || KeysCollection[i].curKeyItem.MenuName == "KeyP5" || KeysCollection[i].curKeyItem.MenuName == "KeyP6")
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                        colorR[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone1Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }
                                    else
                                    {
                                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 1;
                                        colorR[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.R;
                                        colorG[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.G;
                                        colorB[i] = Zone2Item.curcolor.MenuBackgroundBrush.Color.B;
                                    }

                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }

                    // AllKeys puts every key in the foreground zone with one colour and leaves the
                    // zone buttons as they are.
                    case KeyboardLighting.StaticMode.AllKeys:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = 0;
                                    // The default string is parsed again for each channel of each
                                    // key, and each parse yields the same colour.
                                    colorR[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AllKeysDefault)).Color.R;
                                    colorG[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AllKeysDefault)).Color.G;
                                    colorB[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(AllKeysDefault)).Color.B;
                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }
                            break;
                        }

                    // A defaulted Custom layout tags every key -1, outside both zones, and starts
                    // it at black.
                    case KeyboardLighting.StaticMode.CUSTOM:
                        {
                            if (!bApplyTemplate(curMode))
                            {
                                ////////////////////Key Color////////////////////
                                for (int i = 0; i < KeysCollection.Count; i++)
                                {
                                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = (-1);
                                    colorR[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CustomDefault)).Color.R;
                                    colorG[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CustomDefault)).Color.G;
                                    colorB[i] = ((SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CustomDefault)).Color.B;
                                    keyBrushes[i] = new SolidColorBrush(Color.FromRgb(colorR[i], colorG[i], colorB[i]));
                                }
                            }

                            break;
                        }
                }

                // Every common button other than Apply is disabled after a template loads; Apply
                // keeps whatever state it had.
                foreach (KBLightingMenuItem x in CommonButtonCollection)
                {
                    if (x.MenuName != Resources.Text_Apply)
                    {
                        x.MenuEnabled = false;
                    }
                }
                
                //////////////////Update UI////////////////
                SwitchTempSetUIColor();
            }
        }

        //Constructor
        public KBStaticModeControlViewModel(IAnalyticsService analyticsService, IKBLightingModel lightingModel) : base(analyticsService, System.Windows.Controls.Orientation.Vertical)
        {
            ////////////////////UInt8 Array for HW////////////////////
            colorR = new byte[144];
            colorG = new byte[144];
            colorB = new byte[144];
            ////////////////HW////////////////
            colorSwitch = blackColor;
            // Starts with no key edited, no hover and template NONE. _CurMode is written directly,
            // so the curMode setter, which needs the collections loaded below, does not run yet.
            iChecked = -1;
            _CurHover = KeyboardLightingConsts.iHover.NONE;
            _CurMode = KeyboardLighting.StaticMode.NONE;
            keyBrushes = new SolidColorBrush[140];
            // Covers every template handled on this page plus NONE.
            StaticModeDic = new Dictionary<KeyboardLighting.StaticMode, string>
            {
                {KeyboardLighting.StaticMode.WASD , "WASD"},
                {KeyboardLighting.StaticMode.FPS , "FPS"},
                {KeyboardLighting.StaticMode.MOBA , "MOBA"},
                {KeyboardLighting.StaticMode.MMO , "MMO"},
                {KeyboardLighting.StaticMode.P1P6 , "P1-P6"},
                {KeyboardLighting.StaticMode.AllKeys , "All Keys"},
                {KeyboardLighting.StaticMode.CUSTOM , "Custom"},
                {KeyboardLighting.StaticMode.NONE , string.Empty}
            };
            KeyMatchDic = new Dictionary<KeyboardLighting.StaticMode, int>
            {
                {KeyboardLighting.StaticMode.WASD , 4},
                {KeyboardLighting.StaticMode.FPS , 6},
                {KeyboardLighting.StaticMode.MOBA , 10},
                {KeyboardLighting.StaticMode.MMO , 12},
                {KeyboardLighting.StaticMode.P1P6 , 6},
                {KeyboardLighting.StaticMode.AllKeys , 0},
                {KeyboardLighting.StaticMode.CUSTOM , 0},
                {KeyboardLighting.StaticMode.NONE , 0}
            };
            // The model must be stored first because every bound collection and label below is
            // fetched through it.
            _lightingModel = lightingModel;
            myKBMode = KeyboardLighting.KeyboardMode.Static;
            ////////////////////From class KBLightingBaseViewModel////////////////////
            LightingBackgroundImageCollection = _lightingModel.GetKBStaticModeBackgroundImageCollection();
            TemplateMenuLabel = _lightingModel.GetTemplateMenuLabel();
            EditInstructMenuLabel = _lightingModel.GetEditInstructMenuLabel();
            WelcomeMenuLabel = _lightingModel.GetWelcomeLabel();
            TemplateComboBox = _lightingModel.GetTemplateComboBox();
            EditButton = _lightingModel.GetEditButton();
            // CommonButtonCollection is addressed by position elsewhere, index 0 as Restore and
            // index 2 in TemplateChange, and by Resources names for Apply and Restore.
            CommonButtonCollection = _lightingModel.GetKBStaticModeCommonBtnCollection();
            SelectionButtonCollection = _lightingModel.GetForeBackButtonCollection();
            EditModeBtnsCollection = _lightingModel.GetEditModeBasicBtnCollection();
            VisibilityEdit = _lightingModel.GetEditBtnVisibility();
            CustomInstruction = _lightingModel.GetCustomInstruction();
            CustomInstructVisibility = _lightingModel.GetCustomInstructVisibility();
            ColorPickerBasicBtn = _lightingModel.GetColorPickerBasicBtn("kbBasicAdv");
            ColorPickerAdvancedBtn = _lightingModel.GetColorPickerAdvBtn("kbBasicAdv");
            ColorPickerBasicColorLabel = _lightingModel.GetColorPickerBasicColorLabel();
            ColorButtonCollection = _lightingModel.GetColorButtonCollection("StaticKBColorBtn", true);
            BorderHeight = _lightingModel.GetSaticModeBroderHeight();
            BorderWidth = _lightingModel.GetSaticModeBroderWidth();
            VisibilityBasic = _lightingModel.GetVisibilityBasic();
            HueThumbColor = _lightingModel.GetHueThumbColor();
            HueSliderImage = _lightingModel.GetHueSliderImage();
            BrightSliderImage = _lightingModel.GetBrightSliderImage();
            BrightThumbColor = _lightingModel.GetBrightThumbColor();
            LabelHue = Resources.Text_Hue;
            LabelBright = Resources.Text_Brightness;
            ////////////////////From class KBLightingBaseViewModel////////////////////

            OmenPubSubEventBase<KBBaseLightingEvents<KeyboardLighting.KeyboardMode>, KeyboardLighting.KeyboardMode>.Instance.Subscribe(ModeChange);
            // Together with the mode-change subscription above, these wire every handler in this
            // class to the shared event bus. Several colour handlers first compare
            // CurrentKBModeSetting with myKBMode and return early when another mode is current.
            OmenPubSubEventBase<KBBaseLightingEvents<KeyboardLightingConsts.ColorPicker>, KeyboardLightingConsts.ColorPicker>.Instance.Subscribe(ColorPickerSelChanged);
            OmenPubSubEventBase<KBBaseLightingEvents<SelectedZoneMenuItem>, SelectedZoneMenuItem>.Instance.Subscribe(ForeBackButtonClick);
            OmenPubSubEventBase<KBBaseLightingEvents<ComboBoxMenuItem>, ComboBoxMenuItem>.Instance.Subscribe(TemplateChange);
            OmenPubSubEventBase<KBBaseLightingEvents<MenuItem>, MenuItem>.Instance.Subscribe(EditBtnClicked);
            OmenPubSubEventBase<KBBaseLightingEvents<KeyboardLighting.EditModeBtn>, KeyboardLighting.EditModeBtn>.Instance.Subscribe(SaveCancelClicked);
            OmenPubSubEventBase<KBBaseLightingEvents<KeyboardLightingConsts.iHover>, KeyboardLightingConsts.iHover>.Instance.Subscribe(HoverState2Zones);
            OmenPubSubEventBase<KBBaseLightingEvents<KBLightingInfoValue>, KBLightingInfoValue>.Instance.Subscribe(Key_Check_UnCheck);
            OmenPubSubEventBase<KBBaseLightingEvents<StaticBasicColorData>, StaticBasicColorData>.Instance.Subscribe(BasicColorClicked);
            OmenPubSubEventBase<KBBaseLightingEvents<KeyboardLighting.BasicBtns>, KeyboardLighting.BasicBtns>.Instance.Subscribe(ApplyDiscardRestoreClicked);
            OmenPubSubEventBase<KBBaseLightingEvents<KbApplyClickObject>, KbApplyClickObject>.Instance.Subscribe(ApplyButtonClick);
            // RefreshLastSetting supplies staticModeData and KeysCollection, which most other
            // handlers index into, so that event has to arrive before them.
            OmenPubSubEventBase<KBBaseLightingEvents<KBStaticModeData>, KBStaticModeData>.Instance.Subscribe(RefreshLastSetting);
        }

        /// <summary>
        /// Loads a saved static setting: it marks Static as the model's current mode, rebuilds the
        /// key list for the given language, stores the data, and selects the saved template in the
        /// combo box by its index.
        /// </summary>
        private void RefreshLastSetting(KBStaticModeData obj)
        {
            _lightingModel.CurrentKBModeSetting = myKBMode;
            // Replacing the collection drops any tags and brushes the old key items carried;
            // keyBrushes is not refilled here.
            KeysCollection = _lightingModel.GetAllKeysCollection(obj.Language);
            staticModeData = obj;
            (TemplateComboBox as ComboBoxMenuItem).MenuSelectedIndex = staticModeData.Mode;
        }

        /// <summary>
        /// Switching to the Static page only records an analytics event here.
        /// </summary>
        private void ModeChange(KeyboardLighting.KeyboardMode obj)
        {
            if (obj == KeyboardLighting.KeyboardMode.Static)
            {
                HPA_ClickOnStaticButton();
            }
        }

        /// <summary>
        /// Routes the Apply, Discard and Restore buttons. In Custom mode the hint text is shown
        /// again first, since picking a key hides it.
        /// </summary>
        private void ApplyDiscardRestoreClicked(IXVEVO.Omen.DragonLightingModule.Models.LightingConsts.BasicBtns obj)
        {
            if (curMode == KeyboardLighting.StaticMode.CUSTOM)
            {
                CustomInstructVisibility = Visibility.Visible;
            }

            switch (obj)
            {
                case KeyboardLighting.BasicBtns.Apply:
                    {
                        Apply_Clicked();
                        break;
                    }

                case KeyboardLighting.BasicBtns.Discard:
                    {
                        btnDiscard_Clicked();
                        break;
                    }

                case KeyboardLighting.BasicBtns.Restore:
                    {
                        btnRsetore_Clicked();
                        break;
                    }
            }
        }

        /// <summary>
        /// When another keyboard mode reports an Apply, this page's Apply becomes the only enabled
        /// common button.
        /// </summary>
        private void ApplyButtonClick(KbApplyClickObject obj)
        {
            if (obj.Mode != myKBMode)
            {
                foreach (KBLightingMenuItem x in CommonButtonCollection)
                {
                    if (x.MenuName == Resources.Text_Apply)
                    {
                        x.MenuEnabled = true;
                    }
                    else
                    {
                        x.MenuEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Restore drops the saved entry for the current template, reloads its defaults through the
        /// curMode setter, and passes them to the model at once.
        /// </summary>
        private void btnRsetore_Clicked()
        {
            EnableApplyDiscard(false);
            VisibilityBasic = Visibility.Visible;
            EnableRestoreBtn(false);
            ((MenuItem)SelectionButtonCollection[0].curcolor).MenuChecked = true;
            // Selection goes back to the foreground zone, matching the first zone button just
            // checked.
            curZone = KeyboardLightingConsts.CurZone.Foreground;
            switch (curMode)
            {
                case KeyboardLighting.StaticMode.WASD:
                case KeyboardLighting.StaticMode.FPS:
                case KeyboardLighting.StaticMode.MOBA:
                case KeyboardLighting.StaticMode.MMO:
                case KeyboardLighting.StaticMode.P1P6:
                case KeyboardLighting.StaticMode.AllKeys:
                    {
                        // Removing the entry first makes bApplyTemplate return false, so the
                        // self-assignment below takes the default branch.
                        DelSetting(curMode);
                        curMode = curMode;
                        break;
                    }

                case KeyboardLighting.StaticMode.CUSTOM:
                    {
                        DelSetting(curMode);
                        foreach (KBLightingInfoValue x in KeysCollection)
                        {
                            if (((MenuItem)x.curKeyItem).MenuChecked)
                            {
                                // bFromApply keeps key_UnCheckedControl from touching borders
                                // while keys are unchecked here.
                                bFromApply = true;
                                ((MenuItem)x.curKeyItem).MenuChecked = false;
                            }
                        }

                        // Re-runs the setter: with no saved entry every key goes back to black
                        // with tag -1.
                        curMode = KeyboardLighting.StaticMode.CUSTOM;
                        break;
                    }
            }
            ////////////////GAN HW color to UI Behavior////////////////
            SetColorToHW();
            ////////////////GAN HW color to UI Behavior////////////////
            HPA_RestoreDefaults();
        }

        /// <summary>
        /// Discard puts the committed keyBrushes back onto the keys without touching staticModeData
        /// or the model. Zone templates also rebuild the zone button colours and borders from the
        /// keys.
        /// </summary>
        private void btnDiscard_Clicked()
        {
            EnableApplyDiscard(false);
            // Custom and AllKeys skip the zone-button rebuild; Custom first ends the single-key
            // edit, and AllKeys points the picker at the shared colour.
            if (curMode == KeyboardLighting.StaticMode.CUSTOM || curMode == KeyboardLighting.StaticMode.AllKeys)
            {
                if (curMode == KeyboardLighting.StaticMode.CUSTOM)
                {
                    CleanUpActionForCustom();
                }
                else if (curMode == KeyboardLighting.StaticMode.AllKeys)
                {
                    selectedColor(keyBrushes[0].ToString());
                }

                for (int i = 0; i < KeysCollection.Count(); i++)
                {
                    KeysCollection[i].curKeyItem.MenuBackgroundBrush = keyBrushes[i];
                }
            }

            if (curMode != KeyboardLighting.StaticMode.CUSTOM && curMode != KeyboardLighting.StaticMode.AllKeys)
            {
                KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
                KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];
                // Each zone's colour is taken from the first key found with that zone's tag, e.g.
                // for WASD, whichever of W, A, S or D comes first in KeysCollection.
                string ZONE1CheckableItemName = string.Empty, ZONE2CheckableItemName = string.Empty;

                for (int i = 0; i < KeysCollection.Count(); i++)
                {
                    KeysCollection[i].curKeyItem.MenuBackgroundBrush = keyBrushes[i];
                    if (ZONE2CheckableItemName == string.Empty && Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Background)
                    {
                        ZONE2CheckableItemName = KeysCollection[i].curKeyItem.MenuBackgroundBrush.ToString();
                    }

                    if (ZONE1CheckableItemName == string.Empty && Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Foreground)
                    {
                        ZONE1CheckableItemName = KeysCollection[i].curKeyItem.MenuBackgroundBrush.ToString();
                    }

                    // Borders are redrawn so only the edited zone keeps its white outline.
                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) != (int)curZone)
                    {
                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                    }
                    else if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)curZone)
                    {
                        ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                    }
                }

                // The zone buttons get brushes parsed from those strings, so they are new objects
                // rather than the key brushes themselves.
                Zone1Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ZONE1CheckableItemName);
                Zone2Item.curcolor.MenuBackgroundBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(ZONE2CheckableItemName);

                // The picker then shows the colour of the zone still being edited.
                if (curZone == KeyboardLightingConsts.CurZone.Foreground)
                {
                    selectedColor(ZONE1CheckableItemName);
                }
                else
                {
                    selectedColor(ZONE2CheckableItemName);
                }
            }

            // From here a user uncheck in Custom mode clears borders again.
            bFromApply = false;
            HPA_DiscardChanges();
        }

        /// <summary>
        /// Apply commits the live key colours as the new baseline, tells the model to switch to
        /// Static mode, then stores and passes them on through SetColorToHW. Restore becomes
        /// available because a saved entry now exists.
        /// </summary>
        private void Apply_Clicked()
        {
            EnableRestoreBtn(true);
            EnableApplyDiscard(false);
            _lightingModel.SetMode(myKBMode);
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                // Zone templates and AllKeys: each key's live brush is copied into keyBrushes,
                // borders are cleared, and then the current zone is outlined again.
                for (int i = 0; i < KeysCollection.Count; i++)
                {
                    keyBrushes[i] = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                }

                drawBorderByLastSelection();
            }
            else
            {
                ////////////////////ApplyCusAction////////////////////
                CleanUpActionForCustom();
                // Custom copies the first keyBrushes.Length keys, so KeysCollection must have at
                // least that many entries.
                for (int i = 0; i < keyBrushes.Length; i++)
                {
                    keyBrushes[i] = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                }

                bFromApply = false;
                // Also leaves edit mode and forgets the edited key, which CleanUpActionForCustom
                // has already unchecked.
                EditButton.MenuChecked = false;
                iChecked = -1;
            }
            ////////////////GAN HW color to UI Behavior////////////////
            SetColorToHW();
            ////////////////GAN HW color to UI Behavior////////////////
            HPA_ApplyClicked();
        }

        /// <summary>
        /// Records the current template as the active one in staticModeData, finds or adds its
        /// entry in ModeDataList, fills that entry from the live UI, and hands it with the key list
        /// to the model's SetKeyColor.
        /// </summary>
        private void SetColorToHW()
        {
            staticModeData.Mode = (int)curMode;
            KBStaticModeColorData obj = null;
            for (int i = 0; i < staticModeData.ModeDataList.Count; i++)
            {
                KBStaticModeColorData findobj = staticModeData.ModeDataList[i];
                if (findobj.Mode == (int)curMode)
                {
                    obj = findobj;
                    break;
                }
            }

            // The entry is created before the mode switch, so a NONE mode still adds an entry
            // before the early return below skips SetKeyColor.
            if (obj == null)
            {
                obj = new KBStaticModeColorData();
                obj.Mode = (int)curMode;
                obj.keyCollection = new Dictionary<int, SolidColorBrush>();
                staticModeData.ModeDataList.Add(obj);
            }

            switch (curMode)
            {
                case KeyboardLighting.StaticMode.NONE:
                    {
                        return;
                    }

                case KeyboardLighting.StaticMode.WASD:
                case KeyboardLighting.StaticMode.FPS:
                case KeyboardLighting.StaticMode.MOBA:
                case KeyboardLighting.StaticMode.MMO:
                case KeyboardLighting.StaticMode.P1P6:
                    {
                        // Zone templates store both zone colours plus the index and brush of every
                        // foreground key; bApplyTemplate later turns those indexes back into tags.
                        // E.g. if W sits at position 20, the entry holds 20 mapped to W's brush.
                        obj.BrushZone0 = SelectionButtonCollection[0].curcolor.MenuBackgroundBrush;
                        obj.BrushZone1 = SelectionButtonCollection[1].curcolor.MenuBackgroundBrush;
                        // Clearing first drops keys that have left the foreground since the last
                        // save.
                        obj.keyCollection.Clear();
                        for (int i = 0; i < KeysCollection.Count(); i++)
                        {
                            KBLightingInfoValue tempInfo = KeysCollection[i];
                            if ((KeyboardLightingConsts.CurZone)(int)((KBLightingMenuItem)tempInfo.curKeyItem).MenuTag == KeyboardLightingConsts.CurZone.Foreground)
                            {
                                obj.keyCollection.Add(i, tempInfo.curKeyItem.MenuBackgroundBrush);
                            }
                        }

                        break;
                    }

                // AllKeys stores only the first key's colour, which stands for every key;
                // KeysCollection must not be empty.
                case KeyboardLighting.StaticMode.AllKeys:
                    {
                        obj.BrushZone0 = KeysCollection[0].curKeyItem.MenuBackgroundBrush;
                        break;
                    }

                // Custom stores every key's brush, adding or overwriting by index; indexes from an
                // earlier save beyond the current key count are kept.
                case KeyboardLighting.StaticMode.CUSTOM:
                    {
                        for (int i = 0; i < KeysCollection.Count; i++)
                        {
                            if (!obj.keyCollection.ContainsKey(i))
                            {
                                obj.keyCollection.Add(i, KeysCollection[i].curKeyItem.MenuBackgroundBrush);
                            }
                            else
                            {
                                obj.keyCollection[i] = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                            }
                        }

                        break;
                    }
            }

            _lightingModel.SetKeyColor(obj, KeysCollection);
        }

        /// <summary>
        /// Handles a basic swatch click: every outlined or checked key gets the swatch brush, and
        /// outside Custom so does the zone button being edited.
        /// </summary>
        private void BasicColorClicked(StaticBasicColorData obj)
        {
            // Ignored while another keyboard mode is current.
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            EnableApplyDiscard(true);
            KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
            KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];
            CurCustomBrush = (SolidColorBrush)obj.Data;
            for (int i = 0; i < KeysCollection.Count(); i++)
            {
                // A white border marks a key in the edited zone, and a checked key is one being
                // edited in Custom or edit mode; both take the new colour.
                if (((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush.ToString().ToUpper() == designWhiteColor || KeysCollection[i].curKeyItem.MenuChecked)
                {
                    KeysCollection[i].curKeyItem.MenuBackgroundBrush = CurCustomBrush;
                }
            }

            // If the first zone button is not checked, the colour goes to the second, so the two
            // buttons act as a pair.
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                if (Zone1Item.curcolor.MenuChecked)
                {
                    Zone1Item.curcolor.MenuBackgroundBrush = CurCustomBrush;
                }
                else
                {
                    Zone2Item.curcolor.MenuBackgroundBrush = CurCustomBrush;
                }
            }
        }

        /// <summary>
        /// Dispatches a key toggle by the key's new checked state.
        /// </summary>
        private void Key_Check_UnCheck(KBLightingInfoValue obj)
        {
            if (obj.curKeyItem.MenuChecked)
            {
                key_CheckedControl(obj);
            }
            else
            {
                key_UnCheckedControl(obj);
            }
        }

        /// <summary>
        /// Only in Custom mode and only for a user uncheck does the key lose its outline; when
        /// bFromApply is set the border is left for the calling code to manage.
        /// </summary>
        private void key_UnCheckedControl(KBLightingInfoValue curBox)
        {
            if (!bFromApply && curMode == KeyboardLighting.StaticMode.CUSTOM)
            {
                for (int i = 0; i < KeysCollection.Count(); i++)
                {
                    if (curBox.curKeyItem.MenuName == KeysCollection[i].curKeyItem.MenuName)
                    {
                        ((KBLightingMenuItem)curBox.curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a key being checked. In Custom mode it becomes the single key being edited; in
        /// zone templates outside edit mode a click selects the key's whole zone and the key does
        /// not stay checked.
        /// </summary>
        private void key_CheckedControl(KBLightingInfoValue curBox)
        {
            VisibilityBasic = Visibility.Visible;
            EnableApplyDiscard(true);
            if (curMode == KeyboardLighting.StaticMode.CUSTOM)
            {
                VisibilityEdit = Visibility.Collapsed;
                CustomInstructVisibility = Visibility.Collapsed;
                // Checking the key already being edited changes nothing.
                if (FindCurKey(curBox.curKeyItem.MenuName) != iChecked)
                {
                    ((KBLightingMenuItem)curBox.curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                    EnableRestoreBtn(true);
                    // With another key already being edited, that key is unchecked and the new one
                    // receives the current CurCustomBrush, so the last chosen colour carries over.
                    if (iChecked != -1)
                    {
                        bFromApply = false;
                        foreach (KBLightingInfoValue x in KeysCollection)
                        {
                            if (x.curKeyItem.MenuName == KeysCollection[iChecked].curKeyItem.MenuName)
                            {
                                x.curKeyItem.MenuChecked = false;
                            }
                        }

                        iChecked = FindCurKey(curBox.curKeyItem.MenuName);
                    }
                    else
                    {
                        // First key edited: CurCustomBrush takes this key's own colour, so the
                        // assignment below leaves the key unchanged, and the picker shows that
                        // colour.
                        iChecked = FindCurKey(curBox.curKeyItem.MenuName);
                        CurCustomBrush = curBox.curKeyItem.MenuBackgroundBrush;
                        selectedColor(CurCustomBrush.ToString());
                    }

                    curBox.curKeyItem.MenuBackgroundBrush = CurCustomBrush;
                }
            }

            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
                KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];
                // Outside Custom the key's tag picks the zone; in edit mode nothing else happens
                // and the key stays checked, which marks it for the foreground when the edit is
                // saved.
                curZone = (KeyboardLightingConsts.CurZone)Convert.ToInt16(((KBLightingMenuItem)curBox.curKeyItem).MenuTag);
                // Outside edit mode, the zone button whose tag matches the key is checked and
                // curZone follows it.
                if (!EditButton.MenuChecked)
                {
                    if (((KBLightingMenuItem)curBox.curKeyItem).MenuTag.ToString() == ((KBLightingMenuItem)Zone1Item.curcolor).MenuTag.ToString())
                    {
                        ((MenuItem)Zone1Item.curcolor).MenuChecked = true;
                        curZone = KeyboardLightingConsts.CurZone.Foreground;
                    }
                    else if (((KBLightingMenuItem)curBox.curKeyItem).MenuTag.ToString() == ((KBLightingMenuItem)Zone2Item.curcolor).MenuTag.ToString())
                    {
                        ((MenuItem)Zone2Item.curcolor).MenuChecked = true;
                        curZone = KeyboardLightingConsts.CurZone.Background;
                    }

                    ((KBLightingMenuItem)curBox.curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                    for (int i = 0; i < KeysCollection.Count(); i++)
                    {
                        if (((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag.ToString() == ((KBLightingMenuItem)curBox.curKeyItem).MenuTag.ToString())
                        {
                            ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                        }
                        else
                        {
                            ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Transparent");
                        }
                    }
                    
                    // Unchecking undoes the toggle, so in zone templates a click only selects a
                    // zone; the picker then shows the key's colour.
                    curBox.curKeyItem.MenuChecked = false;
                    selectedColor(curBox.curKeyItem.MenuBackgroundBrush.ToString());
                }
            }
        }

        //OnHueValueChanged
        protected override void OnHueValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // Slider changes count only on the Static page. The thumb colour becomes curBrush and
            // is pushed to the edited zone or Custom key, and Apply and Discard are enabled.
            if(_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            base.OnHueValueChanged(obj);
            EnableApplyDiscard(true);
            curBrush = HueThumbColor;
            SyncColorBetweenBtns(curBrush);
        }

        //OnBrightValueChanged
        protected override void OnBrightValueChanged(RoutedPropertyChangedEventArgs<double> obj)
        {
            // Same flow for the brightness slider, using BrightThumbColor.
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            base.OnBrightValueChanged(obj);
            EnableApplyDiscard(true);
            curBrush = BrightThumbColor;
            SyncColorBetweenBtns(curBrush);
        }

        /// <summary>
        /// Switching picker pages carries the current colour across: the basic page gets the slider
        /// colour if a slider moved, otherwise colorSwitch, and the advanced page reads a colour
        /// from the UI.
        /// </summary>
        protected override void ColorPickerSelChanged(KeyboardLightingConsts.ColorPicker obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            base.ColorPickerSelChanged(obj);
            switch (obj)
            {
                case KeyboardLightingConsts.ColorPicker.Basic:
                    {
                        basicClickedinStaticControl(bSliderValueChanged);
                        break;
                    }

                case KeyboardLightingConsts.ColorPicker.Advanced:
                    {
                        AdvClickedinStaticControl();
                        break;
                    }
            }

            // Reset so the next switch to basic uses colorSwitch unless a slider moves again.
            bSliderValueChanged = false;
        }

        /// <summary>
        /// Chooses the colour for the advanced sliders, in order: the checked swatch, then the
        /// first key with a white border, then the first foreground key. If none is found,
        /// colorSwitch keeps its earlier value.
        /// </summary>
        private void AdvClickedinStaticControl()
        {
            imode = 1;
            int hackCount = 0;
            foreach (ColorPickerMenuItem x in ColorButtonCollection)
            {
                if (x.MenuChecked)
                {
                    hackCount++;
                    // The Transparent swatch stands for black on the sliders.
                    if (x.MenuColor.ToString().ToUpper() != Transparent)
                    {
                        colorSwitch = x.MenuColor.ToString();
                    }
                    else
                    {
                        colorSwitch = blackColor;
                    }

                    break;
                }
            }

            // No swatch is checked, so the colour comes from the keys instead.
            if (hackCount == 0)
            {
                for (int i = 0; i < KeysCollection.Count(); i++)
                {
                    if (((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush.ToString().ToUpper() == designWhiteColor)
                    {
                        hackCount++;
                        colorSwitch = KeysCollection[i].curKeyItem.MenuBackgroundBrush.ToString();
                        break;
                    }
                }

                // Still nothing found, e.g. in Custom with no outlined key; fall back to the first
                // foreground key.
                if (hackCount == 0)
                {
                    for (int i = 0; i < KeysCollection.Count(); i++)
                    {
                        if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Foreground)
                        {
                            hackCount++;
                            colorSwitch = KeysCollection[i].curKeyItem.MenuBackgroundBrush.ToString();
                            break;
                        }
                    }
                }
            }

            // imode is 1 here, so selectedColor converts the string into hue and brightness.
            selectedColor(colorSwitch);
        }

        /// <summary>
        /// Back to the basic swatches; a slider colour wins over colorSwitch when a slider moved.
        /// </summary>
        private void basicClickedinStaticControl(bool bSliderChanged)
        {
            imode = 0;
            if (bSliderChanged)
            {
                selectedColor(curBrush.ToString());
            }
            else
            {
                selectedColor(colorSwitch);
            }
        }

        /// <summary>
        /// Custom has no zones, so hover outlines apply only to zone templates.
        /// </summary>
        private void HoverState2Zones(KeyboardLightingConsts.iHover obj)
        {
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                curHover = obj;
            }
        }

        /// <summary>
        /// Copies keyBrushes onto the keys and draws borders for the template: none for Custom, all
        /// white for AllKeys, and white only on foreground keys otherwise. Then the picker shows
        /// the foreground colour, or the shared colour for AllKeys.
        /// </summary>
        private void SwitchTempSetUIColor()
        {
            KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
            for (int i = 0; i < KeysCollection.Count; i++)
            {
                KeysCollection[i].curKeyItem.MenuBackgroundBrush = keyBrushes[i];
                // The mode is compared by its enum name here rather than by value.
                if ("CUSTOM" == curMode.ToString())
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Transparent");
                }
                else if ("AllKeys" == curMode.ToString())
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                }
                else if (Convert.ToUInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Foreground)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                }
                else if (Convert.ToUInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Background)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Transparent");
                }
            }

            // Custom leaves the picker as it was.
            if (curMode.ToString() != "CUSTOM" && curMode.ToString() != "AllKeys")
            {
                selectedColor(Zone1Item.curcolor.MenuBackgroundBrush.ToString());
            }
            else if (KeyboardLighting.StaticMode.AllKeys == curMode)
            {
                selectedColor(keyBrushes[0].ToString());
                VisibilityBasic = Visibility.Visible;
            }
        }

        /// <summary>
        /// Edit button visibility: shown for zone templates, hidden for AllKeys and Custom, and
        /// hidden while a zone edit is in progress.
        /// </summary>
        public Visibility VisibilityEdit
        {
            get
            {
                return _visibilityEdit;
            }

            set
            {
                SetProperty(ref _visibilityEdit, value);
            }
        }

        /// <summary>
        /// Custom hint text: shown on entering Custom or on Apply, Discard or Restore there, and
        /// hidden once a key is picked.
        /// </summary>
        public Visibility CustomInstructVisibility
        {
            get
            {
                return _customInstructVisibility;
            }

            set
            {
                SetProperty(ref _customInstructVisibility, value);
            }
        }

        public string WelcomeMenuLabel
        {
            get
            {
                return _welcomeMenuLabel;
            }

            set
            {
                SetProperty(ref _welcomeMenuLabel, value);
            }
        }

        /// <summary>
        /// RefreshLastSetting casts this to ComboBoxMenuItem to set the selected template, so the
        /// model must return that type.
        /// </summary>
        public IMenuItem TemplateComboBox
        {
            get
            {
                return _templateComboBox;
            }

            set
            {
                SetProperty(ref _templateComboBox, value);
            }
        }

        /// <summary>
        /// Its MenuChecked flag marks edit mode: key_CheckedControl and TemplateChange read it, and
        /// Apply in Custom, save and cancel clear it.
        /// </summary>
        public IMenuItem EditButton
        {
            get
            {
                return _editButton;
            }

            set
            {
                SetProperty(ref _editButton, value);
            }
        }

        public string CustomInstruction
        {
            get
            {
                return _customInstruction;
            }

            set
            {
                SetProperty(ref _customInstruction, value);
            }
        }

        public string EditInstructMenuLabel
        {
            get
            {
                return _editInstructMenuLabel;
            }

            set
            {
                SetProperty(ref _editInstructMenuLabel, value);
            }
        }

        public string TemplateMenuLabel
        {
            get
            {
                return _templateMenuLabel;
            }

            set
            {
                SetProperty(ref _templateMenuLabel, value);
            }
        }

        /// <summary>
        /// Zone buttons: index 0 is foreground and index 1 background. Their MenuTag is compared
        /// with key tags, and the checked one receives picker colours.
        /// </summary>
        public ObservableCollection<KBLightingInfoValue> SelectionButtonCollection
        {
            get
            {
                return _foreBackButtonCollection;
            }

            set
            {
                SetProperty(ref _foreBackButtonCollection, value);
            }
        }

        /// <summary>
        /// Each position in this list is the index used in keyBrushes, the colour byte arrays and
        /// the saved keyCollection dictionaries, so its order must stay the same between save and
        /// load.
        /// </summary>
        public ObservableCollection<KBLightingInfoValue> KeysCollection
        {
            get
            {
                return _keysCollection;
            }

            set
            {
                SetProperty(ref _keysCollection, value);
            }
        }

        public ObservableCollection<IMenuItem> EditModeBtnsCollection
        {
            get
            {
                return _editModeBtnsCollection;
            }

            set
            {
                SetProperty(ref _editModeBtnsCollection, value);
            }
        }
        /// <summary>
        /// Selecting a zone button outlines that zone's keys in white, clears the others, and shows
        /// the zone's colour in the picker. Ignored while another mode is current.
        /// </summary>
        private void ForeBackButtonClick(SelectedZoneMenuItem obj)
        {
            if (_lightingModel.CurrentKBModeSetting != myKBMode)
            {
                return;
            }
            // Stored in the field inherited from the base view model.
            selectedZoneItem = obj;
            curZone = (KeyboardLightingConsts.CurZone)Convert.ToInt16(((KBLightingMenuItem)obj).MenuTag);
            for (int i = 0; i < KeysCollection.Count; i++)
            {
                if (((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag.ToString() == ((KBLightingMenuItem)obj).MenuTag.ToString())
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                }
                else
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString("Transparent");
                }
            }

            selectedColor(obj.MenuBackgroundBrush.ToString());
        }

        /// <summary>
        /// Leaves edit mode either way. Save commits and passes on the new zone split; Cancel
        /// unchecks the keys and redraws the existing zones.
        /// </summary>
        private void SaveCancelClicked(IXVEVO.Omen.DragonLightingModule.Models.LightingConsts.EditModeBtn button)
        {
            VisibilityEdit = Visibility.Visible;
            EditButton.MenuChecked = false;
            switch (button)
            {
                case KeyboardLighting.EditModeBtn.Save:
                    {
                        btnSaveClicked();
                        HPA_SaveEditTemplete();
                        break;
                    }

                case KeyboardLighting.EditModeBtn.Cancel:
                    {
                        // Cancel only unchecks keys; tags are left as they were before editing,
                        // since only a save retags them.
                        for (int i = 0; i < KeysCollection.Count; i++)
                        {
                            KeysCollection[i].curKeyItem.MenuChecked = false;
                        }

                        makeCurZoneConsistant();
                        drawBorderByLastSelection();
                        // Restores the picker page that was in use before editing.
                        if (imode == 0)
                        {
                            VisibilityBasic = Visibility.Visible;
                        }
                        else
                        {
                            VisibilityBasic = Visibility.Collapsed;
                        }
                        HPA_CancelEditTemplete();
                        break;
                    }
            }
        }

        /// <summary>
        /// Turns the edit-mode selection into a new zone split: checked keys become foreground with
        /// CurMainBrush and the rest background with Cur2ndBrush. The result is committed to
        /// keyBrushes and the byte arrays and passed to the model, so a later Discard returns to
        /// this layout.
        /// </summary>
        private void btnSaveClicked()
        {
            EnableRestoreBtn(true);
            for (int i = 0; i < KeysCollection.Count(); i++)
            {
                ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                // Every key ends in one of the two zones, so a key tagged -1 is moved into a zone
                // here.
                if (KeysCollection[i].curKeyItem.MenuChecked)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = (int)KeyboardLightingConsts.CurZone.Foreground;
                    KeysCollection[i].curKeyItem.MenuBackgroundBrush = CurMainBrush;
                }
                else if (!KeysCollection[i].curKeyItem.MenuChecked)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag = (int)KeyboardLightingConsts.CurZone.Background;
                    KeysCollection[i].curKeyItem.MenuBackgroundBrush = Cur2ndBrush;
                }
            }

            // curZone follows whichever zone button is checked, and then that zone is outlined.
            makeCurZoneConsistant();
            drawBorderByLastSelection();
            // Keys are unchecked only after their tags are set, since the tags now carry the
            // split.
            for (int i = 0; i < KeysCollection.Count(); i++)
            {
                keyBrushes[i] = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                colorR[i] = keyBrushes[i].Color.R;
                colorG[i] = keyBrushes[i].Color.G;
                colorB[i] = keyBrushes[i].Color.B;
                KeysCollection[i].curKeyItem.MenuChecked = false;
            }
            ////////////////GAN HW color to UI Behavior////////////////
            SetColorToHW();
            ////////////////GAN HW color to UI Behavior////////////////
            if (imode == 0)
            {
                VisibilityBasic = Visibility.Visible;
            }
            else
            {
                VisibilityBasic = Visibility.Collapsed;
            }

            EnableApplyDiscard(false);
        }

        /// <summary>
        /// Enters edit mode: the edit button hides, and in zone templates every foreground key is
        /// checked so the user can add or remove keys. The two zone colours are remembered for
        /// btnSaveClicked.
        /// </summary>
        private void EditBtnClicked(MenuItem obj)
        {
            VisibilityEdit = Visibility.Collapsed;
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                for (int i = 0; i < KeysCollection.Count(); i++)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(Transparent);
                    // If several keys share a zone the last one's brush wins; with no key in a
                    // zone that brush keeps its previous value.
                    if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Foreground)
                    {
                        CurMainBrush = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                        KeysCollection[i].curKeyItem.MenuChecked = true;
                    }
                    else if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Background)
                    {
                        Cur2ndBrush = KeysCollection[i].curKeyItem.MenuBackgroundBrush;
                    }
                }
                makeCurZoneConsistant();
            }
            HPA_EditTemplete();
        }

        /// <summary>
        /// Handles the template combo box. Events from other combo boxes are skipped by MenuData,
        /// and the UI is reset to a known state before curMode is assigned, which loads the
        /// template.
        /// </summary>
        private void TemplateChange(ComboBoxMenuItem obj)
        {
            // MenuData is compared with the enum name of the Static keyboard mode.
            if (obj.MenuData != KeyboardLighting.KeyboardMode.Static.ToString())
            {
                return;
            }
            iChecked = -1;
            imode = 0;
            if (EditButton.MenuChecked)
            {
                EditButton.MenuChecked = false;
            }
            // bFromApply is set so these programmatic unchecks do not clear borders in
            // key_UnCheckedControl.
            foreach (KBLightingInfoValue x in KeysCollection)
            {
                bFromApply = true;
                x.curKeyItem.MenuChecked = false;
            }

            // Zone templates start with the foreground button checked and selected.
            if (obj.MenuSelectedIndex != (int)KeyboardLighting.StaticMode.CUSTOM && obj.MenuSelectedIndex != (int)KeyboardLighting.StaticMode.AllKeys)
            {
                KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
                KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];

                Zone1Item.curcolor.MenuChecked = true;
                curZone = KeyboardLightingConsts.CurZone.Foreground;
            }

            // CommonButtonCollection[2] is re-enabled on each template change; the curMode setter
            // then disables it again unless it is the button named Apply.
            IMenuItem randomChecker = CommonButtonCollection[2];
            ColorPickerBasicBtn.MenuChecked = true;
            ColorPickerAdvancedBtn.MenuChecked = false;
            VisibilityBasic = Visibility.Visible;
            randomChecker.MenuEnabled = true;
            CustomInstructVisibility = Visibility.Collapsed;
            VisibilityEdit = Visibility.Visible;
            // Only AllKeys and Custom change visibility here; zone templates keep the edit button
            // shown.
            switch (obj.MenuSelectedIndex)
            {
                case (int)KeyboardLighting.StaticMode.AllKeys:
                    {
                        VisibilityEdit = Visibility.Collapsed;
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.CUSTOM:
                    {
                        VisibilityEdit = Visibility.Collapsed;
                        CustomInstructVisibility = Visibility.Visible;
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.WASD:
                    {
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.FPS:
                    {
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.MOBA:
                    {
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.MMO:
                    {
                        break;
                    }

                case (int)KeyboardLighting.StaticMode.P1P6:
                    {
                        break;
                    }
            }

            // The combo index is cast straight to StaticMode, so the list order must match the
            // enum values.
            curMode = (KeyboardLighting.StaticMode)obj.MenuSelectedIndex;
            HPA_DropDownListIsSelected();
        }

        /// <summary>
        /// Points the colour picker at a colour string. The basic page checks the matching swatch
        /// or unchecks them all; the advanced page converts the colour to hue and brightness and
        /// recolours both thumbs.
        /// </summary>
        private void selectedColor(string CurColor)
        {
            if (imode == 0)
            {
                int findToal = 0;
                // Black is shown as the Transparent swatch, the two being treated as one.
                if (CurColor.ToUpper() == blackColor)
                {
                    CurColor = Transparent;
                }

                foreach (ColorPickerMenuItem x in ColorButtonCollection)
                {
                    // Matching is a case-insensitive test of whether CurColor contains the swatch
                    // colour text; the first hit is checked and the loop stops.
                    if (CurColor.ToLower().Contains(x.MenuColor.ToString().ToLower()))
                    {
                        findToal++;
                        ((MenuItem)x).MenuChecked = true;
                        break;
                    }
                }

                // No swatch matched, so every swatch is unchecked rather than leaving an old one
                // checked.
                if (findToal == 0)
                {
                    foreach (IMenuItem x in ColorButtonCollection)
                    {
                        ((MenuItem)x).MenuChecked = false;
                    }
                }
            }
            else if (imode == 1)
            {
                // Bytes come back as A, R, G, B, so indexes 1 to 3 are red, green and blue; e.g.
                // "#FF102030" gives 255, 16, 32, 48. The string needs all eight hex digits.
                byte[] RGBItem = StringToByteArray(CurColor);
                HueValue = KBAdvColorConverter.ConvertRGBtoHSL(Convert.ToDouble(RGBItem[1]), Convert.ToDouble(RGBItem[2]), Convert.ToDouble(RGBItem[3]), SharedLightingConsts.HSL.Hue);
                BrightValue = KBAdvColorConverter.ConvertRGBtoHSL(Convert.ToDouble(RGBItem[1]), Convert.ToDouble(RGBItem[2]), Convert.ToDouble(RGBItem[3]), SharedLightingConsts.HSL.Brightness);
                BrightThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CurColor);
                HueThumbColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(CurColor);
            }
        }

        /// <summary>
        /// Drops the leading '#' and turns each pair of hex digits into one byte; an odd number of
        /// digits makes the last two-character Substring throw.
        /// </summary>
        private byte[] StringToByteArray(string hex)
        {
            hex = hex.Substring(1, hex.Length - 1);
            return Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }

        /// <summary>
        /// Restore is taken to be the first common button.
        /// </summary>
        private void EnableRestoreBtn(bool bEnable)
        {
            CommonButtonCollection[0].MenuEnabled = bEnable;
        }

        /// <summary>
        /// Loads the saved entry for a template into tags, keyBrushes, the byte arrays and, for
        /// zone templates, the zone buttons. Returns true when one is found, and false when the
        /// list is null or holds none for this mode.
        /// </summary>
        private bool bApplyTemplate(KeyboardLighting.StaticMode mode)
        {
            if (staticModeData.ModeDataList == null)
            {
                return false;
            }

            for (int i = 0; i < staticModeData.ModeDataList.Count; i++)
            {
                KBStaticModeColorData obj = staticModeData.ModeDataList[i];
                if (obj.Mode == (int)mode)
                {
                    // Restore is enabled because there is a saved entry it can remove.
                    EnableRestoreBtn(true);
                    if (mode != KeyboardLighting.StaticMode.CUSTOM)
                    {
                        // AllKeys: every key joins the foreground and shares the one saved brush
                        // object.
                        if (mode == KeyboardLighting.StaticMode.AllKeys)
                        {
                            for (int j = 0; j < KeysCollection.Count(); j++)
                            {
                                ((KBLightingMenuItem)KeysCollection[j].curKeyItem).MenuTag = 0;
                                keyBrushes[j] = obj.BrushZone0;
                                colorR[j] = obj.BrushZone0.Color.R;
                                colorG[j] = obj.BrushZone0.Color.G;
                                colorB[j] = obj.BrushZone0.Color.B;
                            }
                        }
                        else
                        {
                            // Zone templates: every key starts as background, then each saved
                            // index becomes foreground. E.g. a saved WASD entry holding the
                            // indexes of W, A, S and D reproduces the four-key foreground.
                            foreach (KBLightingInfoValue x in KeysCollection)
                            {
                                ((KBLightingMenuItem)x.curKeyItem).MenuTag = 1;
                            }

                            for (int j = 0; j < KeysCollection.Count(); j++)
                            {
                                if (obj.keyCollection.ContainsKey(j))
                                {
                                    ((KBLightingMenuItem)KeysCollection[j].curKeyItem).MenuTag = 0;
                                }

                                if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[j].curKeyItem).MenuTag) == (int)KeyboardLightingConsts.CurZone.Foreground)
                                {
                                    colorR[j] = obj.BrushZone0.Color.R;
                                    colorG[j] = obj.BrushZone0.Color.G;
                                    colorB[j] = obj.BrushZone0.Color.B;
                                }
                                else
                                {
                                    colorR[j] = obj.BrushZone1.Color.R;
                                    colorG[j] = obj.BrushZone1.Color.G;
                                    colorB[j] = obj.BrushZone1.Color.B;
                                }
                                // Brushes are rebuilt from the bytes, so keyBrushes does not reuse
                                // the saved zone brushes.
                                keyBrushes[j] = new SolidColorBrush(Color.FromRgb(colorR[j], colorG[j], colorB[j]));
                            }

                            KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
                            KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];

                            // The zone buttons show the saved colours.
                            Zone1Item.curcolor.MenuBackgroundBrush = obj.BrushZone0;
                            Zone2Item.curcolor.MenuBackgroundBrush = obj.BrushZone1;
                        }
                    }
                    else
                    {
                        // Custom: saved indexes get their stored brush and the rest get black.
                        // Tags are not touched here, so keys keep whatever tags they had.
                        for (int j = 0; j < keyBrushes.Length; j++)
                        {
                            if (obj.keyCollection.ContainsKey(j))
                            {
                                keyBrushes[j] = obj.keyCollection[j];
                            }
                            else
                            {
                                keyBrushes[j] = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(blackColor);
                            }

                            colorR[j] = keyBrushes[j].Color.R;
                            colorG[j] = keyBrushes[j].Color.G;
                            colorB[j] = keyBrushes[j].Color.B;
                        }
                    }

                    // A saved entry was applied, so the curMode setter skips that template's
                    // defaults.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pushes a slider colour to whatever is being edited: in zone templates the checked zone
        /// button and every key with its tag, and in Custom only the edited key, if any.
        /// </summary>
        private void SyncColorBetweenBtns(SolidColorBrush brush)
        {
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                // Stays 0 if no zone button is checked, in which case tag 0 keys are painted.
                int ticket = 0;

                foreach (KBLightingInfoValue X in SelectionButtonCollection)
                {
                    if (X.curcolor.MenuChecked)
                    {
                        X.curcolor.MenuBackgroundBrush = brush;
                        ticket = Convert.ToInt16((X.curcolor as KBLightingMenuItem).MenuTag);
                    }
                }

                foreach (KBLightingInfoValue X in KeysCollection)
                {
                    if (Convert.ToInt16((X.curKeyItem as KBLightingMenuItem).MenuTag) == ticket)
                    {
                        X.curKeyItem.MenuBackgroundBrush = brush;
                    }
                }
            }
            else if (iChecked != -1)
            {
                // Any other entry with the same MenuName is painted too.
                KeysCollection[iChecked].curKeyItem.MenuBackgroundBrush = brush;
                foreach (KBLightingInfoValue x in KeysCollection)
                {
                    if (x.curKeyItem.MenuName == KeysCollection[iChecked].curKeyItem.MenuName)
                    {
                        x.curKeyItem.MenuBackgroundBrush = brush;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first index whose MenuName matches, or 0 when none does, which is also the
        /// first key's index.
        /// </summary>
        private int FindCurKey(string keyName)
        {
            int handler = 0;
            for (int i = 0; i < KeysCollection.Count; i++)
            {
                if (KeysCollection[i].curKeyItem.MenuName == keyName)
                {
                    handler = i;
                    break;
                }
            }

            return handler;
        }

        /// <summary>
        /// Sets every common button except the one named Restore, which EnableRestoreBtn handles on
        /// its own.
        /// </summary>
        private void EnableApplyDiscard(bool bEnable)
        {
            foreach (KBLightingMenuItem x in CommonButtonCollection)
            {
                if (x.MenuName != Resources.Text_Restore)
                {
                    x.MenuEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Ends a Custom single-key edit by unchecking the edited key and clearing iChecked; with
        /// bFromApply cleared, key_UnCheckedControl treats unchecks as user unchecks.
        /// </summary>
        private void CleanUpActionForCustom()
        {
            bFromApply = false;
            if (iChecked != -1)
            {
                KeysCollection[iChecked].curKeyItem.MenuChecked = false;
                iChecked = -1;
            }
        }

        /// <summary>
        /// Removes the saved entry for one template. It iterates over an array copy so Remove does
        /// not disturb the enumeration, and only the first match is removed.
        /// </summary>
        private void DelSetting(KeyboardLighting.StaticMode sMode)
        {
            foreach (KBStaticModeColorData obj in staticModeData.ModeDataList.ToArray())
            {
                if (obj.Mode == (int)sMode)
                {
                    staticModeData.ModeDataList.Remove(obj);
                    return;
                }
            }

            return;
        }

        /// <summary>
        /// Points the picker at the current zone's colour (except in Custom) and outlines the keys
        /// tagged with curZone. Other keys' borders are left as they are, so callers clear them
        /// first when needed.
        /// </summary>
        private void drawBorderByLastSelection()
        {
            KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
            KBLightingInfoValue Zone2Item = SelectionButtonCollection[1];
            if (curMode != KeyboardLighting.StaticMode.CUSTOM)
            {
                if (curZone == KeyboardLightingConsts.CurZone.Foreground)
                {
                    selectedColor(Zone1Item.curcolor.MenuBackgroundBrush.ToString());
                }
                else
                {
                    selectedColor(Zone2Item.curcolor.MenuBackgroundBrush.ToString());
                }
            }
            
            for (int i = 0; i < KeysCollection.Count; i++)
            {
                if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == (int)curZone)
                {
                    ((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuBorderBrush = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(designWhiteColor);
                }
            }
        }

        /// <summary>
        /// Derives curZone from the zone buttons: foreground when the first one is checked,
        /// otherwise background.
        /// </summary>
        private void makeCurZoneConsistant()
        {
            KBLightingInfoValue Zone1Item = SelectionButtonCollection[0];
            if (Zone1Item.curcolor.MenuChecked)
            {
                curZone = KeyboardLightingConsts.CurZone.Foreground;
            }
            else
            {
                curZone = KeyboardLightingConsts.CurZone.Background;
            }
        }

        /// <summary>
        /// Reports that the Static page was opened, both to analytics and to the app event logger.
        /// </summary>
        internal void HPA_ClickOnStaticButton()
        {
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();

            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "StaticModeClicked",
                "/lighting_keyboard",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=StaticModeClicked");
        }

        /// <summary>
        /// Builds the dimensions every event here shares and sets Category as a side effect; each
        /// caller reads Category only after calling it.
        /// </summary>
        private CustomDimensionsForSingleCall HPA_SetBasicStaticModeDimension()
        {
            Category = GaConstants.LightingDragonModule;
            CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(AnalyticsService);
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(19, Category, false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(39, SubModuleNameValue, false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(31, LightingModeValue, false));
            return customDimensions;
        }

        //*********************************OnDropDownListSelectionChanged
        internal void HPA_DropDownListIsSelected()
        {
            // The event label is the template name from StaticModeDic, e.g. "P1-P6" for P1P6.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "TemplateSelected",
                StaticModeDic[curMode],
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=TemplateSelected");
        }

        //**********************OnApply
        internal void HPA_ApplyClicked()
        {
            // Apply adds the template name, the advanced picker value from the base class, a
            // description of the foreground keys and the two zone colours.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(43, HPA_GetAdvancedSelectedValue(), false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(37, HPA_GetsNewKeyValue(), false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(38, HPA_GetsColorSequenceInTemplate(), false));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "ApplyClicked",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=ApplyClicked");
        }

        //**********************EditTemplate
        internal void HPA_EditTemplete()
        {
            // Entering edit mode reports the template name with the shared dimensions.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "EditTemplate",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=EditTemplate");
        }

        //***************CancelEditTemplate
        internal void HPA_CancelEditTemplete()
        {
            // Cancelling an edit reports the same dimensions as entering it.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "CancelEditTemplate",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=CancelEditTemplate");
        }

        //*********************Save Template
        internal void HPA_SaveEditTemplete()
        {
            // Save reports the foreground keys and zone colours using the state btnSaveClicked has
            // just written.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(37, HPA_GetsNewKeyValue(), false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(38, HPA_GetsColorSequenceInTemplate(), false));

            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "SaveEditTemplate",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=SaveEditTemplate");
        }

        //*********************RestoreDefault
        internal void HPA_RestoreDefaults()
        {
            // Sent after the curMode setter reloaded the defaults, so curMode names the restored
            // template.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "RestoreDefaults",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=RestoreDefaults");
        }

        //*********************DiscardChanges
        internal void HPA_DiscardChanges()
        {
            // Discard also adds the advanced picker value from the base class.
            CustomDimensionsForSingleCall customDimensions = HPA_SetBasicStaticModeDimension();
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(34, StaticModeDic[curMode], false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(35, "Template", false));
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(43, HPA_GetAdvancedSelectedValue(), false));
            ModuleAnalyticsBase.SetCustomDimensionsAndTrackEvent(
                Category,
                "DiscardChanges",
                "Template",
                1L,
                customDimensions,
                false
           );
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent",
                "Category=" + Category + ", Action=DiscardChanges");
        }

        /// <summary>
        /// Joins the two zone colours, e.g. "#FF102030_#FF405060".
        /// </summary>
        private string HPA_GetsColorSequenceInTemplate()
        {
            string ZONE1Color = SelectionButtonCollection[0].curcolor.MenuBackgroundBrush.Color.ToString();
            string ZONE2Color = SelectionButtonCollection[1].curcolor.MenuBackgroundBrush.Color.ToString();
            return ZONE1Color + "_" + ZONE2Color;
        }

        /// <summary>
        /// Describes the foreground for analytics: "No Change" when it matches the template's
        /// default set exactly, "NA" for Custom, otherwise the sorted names of every key.
        /// </summary>
        private string HPA_GetsNewKeyValue()
        {
            // The CUSTOM entry becomes the key count on every call.
            KeyMatchDic[KeyboardLighting.StaticMode.CUSTOM] = KeysCollection.Count();
            string curKeys = string.Empty, KeysList = "NA", KeysChanged = "No Change";
            int matchCount = 0, ActualMatchCount = 0;
            for (int i = 0; i < KeysCollection.Count(); i++)
            {
                // ActualMatchCount counts every foreground key, and matchCount counts those that
                // are also in the template's default set. E.g. WASD with E added gives 5 and 4, so
                // the key list is returned.
                if (Convert.ToInt16(((KBLightingMenuItem)KeysCollection[i].curKeyItem).MenuTag) == 0)
                {
                    ActualMatchCount++;
                    switch (curMode)
                    {
                        // NONE and Custom add nothing to matchCount; continue moves the loop to
                        // the next key.
                        case KeyboardLighting.StaticMode.NONE:
                            {
                                continue;
                            }

                        case KeyboardLighting.StaticMode.CUSTOM:
                            {
                                continue;
                            }

                        case KeyboardLighting.StaticMode.WASD:
                            {
                                if (KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD")
                                {
                                    matchCount++;
                                    continue;
                                }

                                continue;
                            }

                        case KeyboardLighting.StaticMode.FPS:
                            {
                                if (KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD" || KeysCollection[i].curKeyItem.MenuName == "KeyShiftL" || KeysCollection[i].curKeyItem.MenuName == "KeyCtrlL")
                                {
                                    matchCount++;
                                    continue;
                                }

                                continue;
                            }

                        case KeyboardLighting.StaticMode.MOBA:
                            {
                                if (KeysCollection[i].curKeyItem.MenuName == "Key1" || KeysCollection[i].curKeyItem.MenuName == "Key2" || KeysCollection[i].curKeyItem.MenuName == "Key3" || KeysCollection[i].curKeyItem.MenuName == "Key4" || KeysCollection[i].curKeyItem.MenuName == "Key5" || KeysCollection[i].curKeyItem.MenuName == "Key6" || KeysCollection[i].curKeyItem.MenuName == "KeyQ" || KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyE" || KeysCollection[i].curKeyItem.MenuName == "KeyR")
                                {
                                    matchCount++;
                                    continue;
                                }

                                continue;
                            }

                        case KeyboardLighting.StaticMode.MMO:
                            {
                                if (KeysCollection[i].curKeyItem.MenuName == "Key1" || KeysCollection[i].curKeyItem.MenuName == "Key2" || KeysCollection[i].curKeyItem.MenuName == "Key3" || KeysCollection[i].curKeyItem.MenuName == "Key4" || KeysCollection[i].curKeyItem.MenuName == "Key5" || KeysCollection[i].curKeyItem.MenuName == "Key6" || KeysCollection[i].curKeyItem.MenuName == "KeyW" || KeysCollection[i].curKeyItem.MenuName == "KeyA" || KeysCollection[i].curKeyItem.MenuName == "KeyS" || KeysCollection[i].curKeyItem.MenuName == "KeyD" || KeysCollection[i].curKeyItem.MenuName == "KeyShiftL" || KeysCollection[i].curKeyItem.MenuName == "KeyCtrlL")
                                {
                                    matchCount++;
                                    continue;
                                }

                                continue;
                            }

                        case KeyboardLighting.StaticMode.P1P6:
                            {
                                if (KeysCollection[i].curKeyItem.MenuName == "KeyP1" || KeysCollection[i].curKeyItem.MenuName == "KeyP2" || KeysCollection[i].curKeyItem.MenuName == "KeyP3" || KeysCollection[i].curKeyItem.MenuName == "KeyP4" || KeysCollection[i].curKeyItem.MenuName == "KeyP5" || KeysCollection[i].curKeyItem.MenuName == "KeyP6")
                                {
                                    matchCount++;
                                    continue;
                                }

                                continue;
                            }

                        // AllKeys counts every foreground key, and since KeyMatchDic holds 0 for
                        // it, an AllKeys layout with any foreground key never reports No Change.
                        case KeyboardLighting.StaticMode.AllKeys:
                            {
                                matchCount++;
                                continue;
                            }
                    }
                }
            }

            // Both counts must equal the template size; an unchanged WASD gives 4 and 4.
            if (matchCount == KeyMatchDic[curMode] && ActualMatchCount == KeyMatchDic[curMode])
            {
                curKeys = KeysChanged;
            }
            else if (curMode == KeyboardLighting.StaticMode.CUSTOM)
            {
                curKeys = KeysList;
            }
            else
            {
                // Lists every key, not only the foreground ones, by name without its first three
                // characters, e.g. "KeyW" becomes "W", then sorts and concatenates them.
                List<string> slimKeyNames = new List<string>();
                foreach (KBLightingInfoValue x in KeysCollection)
                {
                    slimKeyNames.Add(x.curKeyItem.MenuName.Substring(3));
                }

                slimKeyNames.Sort();

                // Three characters per key is only the starting capacity; the builder grows as
                // needed.
                StringBuilder sb = new StringBuilder(slimKeyNames.Count * 3);
                foreach (string key in slimKeyNames)
                {
                    sb.Append(key);
                }

                curKeys = sb.ToString();
            }
            
            return curKeys;
        }
    }
}
