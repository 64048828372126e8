/*
 * Drives a lighting editor that sets a device to a steady colour, an animation or off, and keeps
 * the screen and a pub-sub lighting event in step in both directions. The mode menu, the static
 * colour picker and the animation picker each build a SnowballLightingData stamped with
 * Broadcaster.Orisa and publish it. The picker handlers hold the data back while a slider is
 * dragged, and SliderDragCompleted then sends the latest value. Incoming data comes from the
 * navigation parameters or from the subscribed event. It is applied to the pickers and menu with
 * _receivingData raised, so the handlers that fire during that refresh publish nothing back.
 * Animation settings live in a working list of eight per-effect presets, cloned from a default or
 * an arcane set; for each preset its list position, Effect number, combo index and
 * _effectMappingTable value coincide. The pickers exist only after the first OnNavigatedTo, which
 * subscribes, builds presets and pickers once, then applies the passed data.
 */
using IXVEVO.Omen.ArticunoLightingModule.Models;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball
{
    /// <summary>
    /// Prism reuses one instance across visits (see IsNavigationTarget), so state set on the first
    /// visit, such as the pickers and the presets, carries over to later ones.
    /// </summary>
    public class SnowballCustomColorPickerViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Set by ModeMenuClick even while incoming data is being applied, so the bound view
        /// follows received modes as well as clicks.
        /// </summary>
        protected LightingMode _currentMode;
        /// <summary>
        /// Last lighting data built from the UI or received; SliderDragCompleted republishes it, so
        /// the handlers keep it current even when they hold back publishing during a drag.
        /// </summary>
        private SnowballLightingData _lightingData = new SnowballLightingData(false);
        /// <summary>
        /// Built-in presets, filled once by InitAnimationData and only read afterwards, as the
        /// source that the working list is cloned from.
        /// </summary>
        private List<LightingAnimationData> _defaultAnimationDatas = new List<LightingAnimationData>();
        private List<LightingAnimationData> _arcaneAnimationDatas = new List<LightingAnimationData>();
        /// <summary>
        /// Working copies shown by the pickers and edited by RefreshAnimationConfig, indexed by
        /// effect number: entry n has Effect n, because both preset sets are added in order 0 to 7.
        /// </summary>
        private List<LightingAnimationData> _lightingAnimationDatas = new List<LightingAnimationData>();
        /// <summary>
        /// Maps each animated chassis mode to its effect number, which is also the index into the
        /// working list and into the effect combo box. Values are unique, so
        /// GetSnowballLightingData can recover the mode from a number with Single; for example WAVE
        /// maps to 5, the sixth combo entry. STATIC and OFF have no entry; they are handled apart
        /// from animations.
        /// </summary>
        private Dictionary<ArgbGen2ChassisLightingMode, int> _effectMappingTable = new Dictionary<ArgbGen2ChassisLightingMode, int> {
            {
                ArgbGen2ChassisLightingMode.VALVARA,
                7
            },
            {
                ArgbGen2ChassisLightingMode.COLOR_CYCLE,
                1
            },
            {
                ArgbGen2ChassisLightingMode.BREATHING,
                0
            },
            {
                ArgbGen2ChassisLightingMode.BLINKING,
                2
            },
            {
                ArgbGen2ChassisLightingMode.MUSIC,
                3
            },
            {
                ArgbGen2ChassisLightingMode.SPIRAL,
                6
            },
            {
                ArgbGen2ChassisLightingMode.WAVE,
                5
            },
            {
                ArgbGen2ChassisLightingMode.SYSTEM_VITALS,
                4
            }
        };
        /// <summary>
        /// Raised while incoming data or first-time setup is applied; the colour, effect, animation
        /// and mode handlers check it before publishing, so updating the pickers from received data
        /// does not echo back as a new publish.
        /// </summary>
        private bool _receivingData;

        private ObservableCollection<IMenuItem> _modeMenuCollection;

        private DelegateCommand<string> _modeMenuClickCommand;

        /// <summary>
        /// Built in InitializeColorPicker on the first navigation and null before that, like the
        /// animation picker below.
        /// </summary>
        protected SnowballStaticColorPickerViewModel _colorPickerVM;

        /// <summary>
        /// Its effect combo index is used directly as the working-list index in ModeMenuClick.
        /// </summary>
        protected SnowballAnimationColorPickerViewModel _aniColorPickerVM;

        public LightingMode CurrentMode
        {
            get
            {
                return _currentMode;
            }
            set
            {
                SetProperty(ref _currentMode, value);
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

        /// <summary>
        /// Created on first read; GetModeMenuCollection reads it while the constructor runs, so
        /// every menu item shares this one command.
        /// </summary>
        public DelegateCommand<string> ModeMenuClickCommand => _modeMenuClickCommand ?? (_modeMenuClickCommand = new DelegateCommand<string>(ModeMenuClick));

        public SnowballStaticColorPickerViewModel ColorPickerVM
        {
            get
            {
                return _colorPickerVM;
            }
            set
            {
                SetProperty(ref _colorPickerVM, value);
            }
        }

        public SnowballAnimationColorPickerViewModel AniColorPickerVM
        {
            get
            {
                return _aniColorPickerVM;
            }
            set
            {
                SetProperty(ref _aniColorPickerVM, value);
            }
        }

        /// <summary>
        /// Read from the navigation parameters in OnNavigatedTo; it picks the preset set and is
        /// handed to the animation picker when that is built.
        /// </summary>
        public bool IsArcane { get; set; }

        /// <summary>
        /// Only the menu is built here; the pickers and presets wait for OnNavigatedTo, which
        /// supplies the IsArcane value they need.
        /// </summary>
        public SnowballCustomColorPickerViewModel()
        {
            ModeMenuCollection = GetModeMenuCollection();
        }

        /// <summary>
        /// Each item's MenuData is a LightingMode name; the command passes it to ModeMenuClick,
        /// which parses it back with Enum.Parse, and RefreshUIConfig finds items by the same
        /// string. Static starts checked. FindResource throws if an icon key is missing, while the
        /// style lookup through as yields null instead.
        /// </summary>
        protected ObservableCollection<IMenuItem> GetModeMenuCollection()
        {
            string menuName = "SnowballLightingModeMenu";
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_Static1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Static.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = menuName,
                    MenuChecked = true,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_static_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_static_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Static1,
                    MenuAutomationId = "LightingStaticButton"
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Animation1,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Animation.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = menuName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_animation_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_animation_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Animation1,
                    MenuAutomationId = "LightingAnimationButton"
                },
                new MenuItem
                {
                    MenuName = Resources.Text_Off2,
                    MenuCommand = ModeMenuClickCommand,
                    MenuData = LightingMode.Off.ToString(),
                    MenuStyle = Application.Current.Resources["IconMenuStyle"] as Style,
                    MenuGroupName = menuName,
                    MenuImage = Application.Current.FindResource("ChassisModeIcon_off_inactive").ToString(),
                    MenuImagePressed = Application.Current.FindResource("ChassisModeIcon_off_active").ToString(),
                    MenuEnabled = true,
                    MenuVisibility = true,
                    AutomationPropertyName = Resources.Text_Off2,
                    MenuAutomationId = "LightingOffButton"
                }
            };
        }

        /// <summary>
        /// Builds both pickers with SliderDragCompleted as their drag-finished callback, then fills
        /// the animation picker's direction and effect lists before attaching its handlers.
        /// </summary>
        protected virtual void InitializeColorPicker()
        {

            ColorPickerVM = new SnowballStaticColorPickerViewModel(SliderDragCompleted, "SnowballcustomStatic", Orientation.Horizontal);
            ColorPickerVM.BasicBorderHeight = 30D;
            ColorPickerVM.ColorChangedEvent += ColorPickerVM_ColorChangedEvent;
            // IsArcane must already be set, as the animation picker receives its value at
            // construction.
            AniColorPickerVM = new SnowballAnimationColorPickerViewModel(SliderDragCompleted, "SnowballcustomAnimation", Orientation.Vertical, this.IsArcane);
            AniColorPickerVM.ColorPickerBasicColorLabel = null;
            AniColorPickerVM.BorderHeight = 13D;
            AniColorPickerVM.BasicBorderHeight = 10D;
            AniColorPickerVM.CreateDirectionItems(new List<LedDirections>
            {
                LedDirections.CounterClockwise,
                LedDirections.Clockwise
            });
            // Entry order fixes the combo indexes 0 to 7 and must match the presets' Effect
            // numbers and the values in _effectMappingTable, since an index picked here is used
            // directly on the working list.
            AniColorPickerVM.CreateEffectComboBoxItems(new Dictionary<string, string>
            {
                {
                    Resources.Text_Breathing,
                    "LightingAnimationDropdownlistBreathing"
                },
                {
                    Resources.Text_ColorCycle,
                    "LightingAnimationDropdownlistColorCycle"
                },
                {
                    Resources.Text_Blinking,
                    "LightingAnimationDropdownlistBlinking"
                },
                {
                    Resources.Text_AudioPulse,
                    "LightingAnimationDropdownlistAudioPulse"
                },
                {
                    Resources.Text_SystemVitals,
                    "LightingAnimationDropdownlistSystemVitals"
                },
                {
                    Resources.Text_Wave,
                    "LightingAnimationDropdownlistWave"
                },
                {
                    Resources.Text_Spiral,
                    "LightingAnimationDropdownlistSpiral"
                },
                {
                    Resources.Text_OMEN,
                    "LightingAnimationDropdownlistOMEN"
                }
            });
            AniColorPickerVM.AniDataChangedEvent += ColorPickerVM_AniDataChangedEvent;
            AniColorPickerVM.AniSelectedEffectChangedEvent += ColorPickerVM_AniSelectedEffectChangedEvent;
            // Starts on the first effect; this runs while OnNavigatedTo holds _receivingData
            // raised, so any handler it triggers publishes nothing.
            AniColorPickerVM.EffectComboBox.MenuSelectedIndex = 0;
        }

        /// <summary>
        /// Fills both preset sets with one entry per effect, Effect 0 to 7 in list order, then
        /// clones the set chosen by IsArcane into the working list. It only appends, so
        /// OnNavigatedTo calls it once, guarded by the default list's count. Effects 3 and 4 use
        /// audio-pulse and system-vitals fields instead of themes.
        /// </summary>
        private void InitAnimationData()
        {
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 0,
                Theme = CommonAnimationTheme.RedWhite,
                SchemeTheme = CommonAnimationTheme.RedWhite,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 1,
                Theme = CommonAnimationTheme.Galaxy,
                SchemeTheme = CommonAnimationTheme.Galaxy,
                Direction = LedDirections.None,
                Brightness = 100,
                Speed = LedRunSpeed.Medium,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 2,
                Theme = CommonAnimationTheme.RedWhite,
                SchemeTheme = CommonAnimationTheme.RedWhite,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 3,
                AudioPulseMode = AudioPulse.Random,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    (SolidColorBrush)new BrushConverter().ConvertFromString("#FFFA0FE7")
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 4,
                SystemVitalsMode = SystemVitals.CpuTemperature,
                SystemVitalsPresetMode = SystemVitalsPreset.Gradient1,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            // Effects 5, 6 and 7 start with a CounterClockwise direction; the others start with
            // None.
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 5,
                Theme = CommonAnimationTheme.Galaxy,
                SchemeTheme = CommonAnimationTheme.Galaxy,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 6,
                Theme = CommonAnimationTheme.Galaxy,
                SchemeTheme = CommonAnimationTheme.Galaxy,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _defaultAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 7,
                Theme = CommonAnimationTheme.Galaxy,
                SchemeTheme = CommonAnimationTheme.Galaxy,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });

            // The arcane set differs from the default set only in using CyberRed for every themed
            // effect; effects 3 and 4 are the same in both.
            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect =0,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });

            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 1,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.None,
                Brightness = 100,
                Speed = LedRunSpeed.Medium,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });

            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 2,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });

            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 3,
                AudioPulseMode = AudioPulse.Random,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    (SolidColorBrush)new BrushConverter().ConvertFromString("#FFFA0FE7")
                }
            });
            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 4,
                SystemVitalsMode = SystemVitals.CpuTemperature,
                SystemVitalsPresetMode = SystemVitalsPreset.Gradient1,
                Direction = LedDirections.None,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 5,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 6,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });
            _arcaneAnimationDatas.Add(new LightingAnimationData
            {
                Effect = 7,
                Theme = CommonAnimationTheme.CyberRed,
                SchemeTheme = CommonAnimationTheme.CyberRed,
                Direction = LedDirections.CounterClockwise,
                Speed = LedRunSpeed.Medium,
                Brightness = 100,
                CustomColors = new List<SolidColorBrush>
                {
                    Brushes.Red
                }
            });

            // The working list holds Clone results instead of the presets themselves, so edits
            // made by RefreshAnimationConfig land on the working items.
            var sourceData = IsArcane ? _arcaneAnimationDatas : _defaultAnimationDatas;

            _lightingAnimationDatas = (from i in sourceData
                                       select i.Clone()).ToList();
        }

        /// <summary>
        /// FromRgb sets alpha to 255, so a picked brush of #80FF0000 is sent as opaque #FFFF0000.
        /// While the slider is dragged the data is only stored; SliderDragCompleted publishes it
        /// once the drag ends.
        /// </summary>
        protected virtual void ColorPickerVM_ColorChangedEvent(SolidColorBrush obj)
        {
            if (_receivingData)
            {
                return;
            }

            Color color = System.Windows.Media.Color.FromRgb(obj.Color.R, obj.Color.G, obj.Color.B);
            _lightingData = new SnowballLightingData(false)
            {
                LightingMode = ArgbGen2ChassisLightingMode.STATIC,
                Color = color,
                Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.Orisa,
                IsColorPickerData = true
            };
            if (!ColorPickerVM.IsSliderDragging)
            {
                OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
            }
        }

        /// <summary>
        /// Loads the working preset for the picked effect into the animation picker, then builds
        /// and publishes it through the data-changed handler.
        /// </summary>
        protected virtual void ColorPickerVM_AniSelectedEffectChangedEvent(int idx)
        {
            // An index of -1, meaning no selection, is dropped before it could be used on the
            // list.
            if (idx == -1)
            {
                return;
            }

            if (_receivingData)
            {
                return;
            }

            AniColorPickerVM.SetSelectedIndex(idx, _lightingAnimationDatas[idx]);
            ColorPickerVM_AniDataChangedEvent(_lightingAnimationDatas[idx]);
        }

        /// <summary>
        /// Converts the picker's current animation settings into lighting data; publishing waits
        /// for a drag to finish, as with the static colour.
        /// </summary>
        protected virtual void ColorPickerVM_AniDataChangedEvent(LightingAnimationData animationData)
        {
            if (_receivingData)
            {
                return;
            }

            _lightingData = GetSnowballLightingData(animationData);

            if (!AniColorPickerVM.IsSliderDragging)
            {
                OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
            }
        }

        /// <summary>
        /// Resets the working presets, shows the effect at index 7 and a red static colour as a
        /// baseline, then checks the menu item for the incoming mode and overlays its values. It
        /// runs inside ReceivedLightingData with _receivingData raised, so the ModeMenuClick calls
        /// here only update CurrentMode and publish nothing.
        /// </summary>
        private void RefreshUIConfig(SnowballLightingData data)
        {
            var sourceData = IsArcane ? _arcaneAnimationDatas : _defaultAnimationDatas;

            _lightingAnimationDatas = (from i in sourceData
                                       select i.Clone()).ToList();

            // Baseline for modes that bring no settings of their own; for a mapped animated mode
            // RefreshAnimationConfig later replaces this selection.
            AniColorPickerVM.SetSelectedIndex(7, _lightingAnimationDatas[7]);
            ColorPickerVM.UpdateColorPickerValue(new SolidColorBrush(Color.FromRgb(255, 0, 0)));

            // First throws if no menu item has the looked-up MenuData; all three LightingMode
            // names used here are present in the menu.
            switch (data.LightingMode)
            {
                case ArgbGen2ChassisLightingMode.STATIC:
                    ModeMenuCollection.First(i => i.MenuData == LightingMode.Static.ToString()).MenuChecked = true;
                    ModeMenuClick(LightingMode.Static.ToString());
                    ColorPickerVM.UpdateColorPickerValue(new SolidColorBrush(data.Color));
                    break;
                case ArgbGen2ChassisLightingMode.OFF:
                    ModeMenuCollection.First(i => i.MenuData == LightingMode.Off.ToString()).MenuChecked = true;
                    ModeMenuClick(LightingMode.Off.ToString());
                    break;
                // Every mode other than steady colour and off is treated as an animation.
                // A mode not in _effectMappingTable, such as MonoLight, keeps the preset values
                // set above.
                default:
                    ModeMenuCollection.First(i => i.MenuData == LightingMode.Animation.ToString()).MenuChecked = true;
                    ModeMenuClick(LightingMode.Animation.ToString());
                    if (_effectMappingTable.ContainsKey(data.LightingMode))
                    {
                        RefreshAnimationConfig(data);
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds the working preset whose Effect equals the mapped number, copies the incoming
        /// values into it, and shows it in the animation picker at that index. The mode must be in
        /// _effectMappingTable or the lookup throws, and Single needs exactly one preset with that
        /// Effect, which the 0 to 7 presets provide.
        /// </summary>
        private void RefreshAnimationConfig(SnowballLightingData data)
        {
            LightingAnimationData ani = _lightingAnimationDatas.Single(
                                            i => i.Effect == _effectMappingTable[data.LightingMode]);

            // The number is cast to AnimationEffect, so the switch depends on that enum numbering
            // the effects the same way as the table.
            switch ((AnimationEffect)_effectMappingTable[data.LightingMode])
            {
                case AnimationEffect.VALVARA:
                case AnimationEffect.Breathing:
                case AnimationEffect.ColorCycle:
                case AnimationEffect.Spiral:
                case AnimationEffect.Wave:
                case AnimationEffect.Blinking:
                    ani.Theme = data.Theme;
                    // A custom theme keeps the incoming scheme; any other theme is copied into the
                    // scheme too, so Theme Galaxy with a different SchemeTheme yields Galaxy for
                    // both.
                    ani.SchemeTheme = data.Theme == CommonAnimationTheme.Custom ? data.SchemeTheme : data.Theme;
                    ani.Speed = data.Speed;
                    ani.Direction = data.Direction;
                    ani.Brightness = data.Brightness;
                    // A new brush list replaces the old one instead of editing it;
                    // data.CustomColors must not be null or the loop throws.
                    ani.CustomColors = new List<SolidColorBrush>();
                    foreach (System.Windows.Media.Color color in data.CustomColors)
                    {
                        ani.CustomColors.Add(new SolidColorBrush(color));
                    }
                    break;
                case AnimationEffect.AudioPulse:
                    ani.AudioPulseMode = data.AudioPulse;
                    // Audio pulse carries its one colour in data.Color, stored here as the only
                    // custom colour, the reverse of what GetSnowballLightingData does.
                    ani.CustomColors = new List<SolidColorBrush> { new SolidColorBrush(data.Color) };
                    break;
                // Only the vitals source and preset change; the other fields keep the preset's
                // values.
                case AnimationEffect.SystemVitals:
                    ani.SystemVitalsMode = data.SystemVitals;
                    ani.SystemVitalsPresetMode = data.SystemVitalsPreset;
                    break;
            }

            AniColorPickerVM.SetSelectedIndex(_effectMappingTable[data.LightingMode], ani);
        }

        /// <summary>
        /// Turns one animation preset into lighting data stamped Orisa and marked as picker data.
        /// The mode is found by reversing _effectMappingTable: Effect 5 matches the single entry
        /// WAVE. Fields the effect does not use keep the constructor's values, and an Effect
        /// outside the listed cases leaves LightingMode as the constructor set it.
        /// </summary>
        private SnowballLightingData GetSnowballLightingData(LightingAnimationData animationData)
        {
            AnimationEffect effect = (AnimationEffect)animationData.Effect;
            var lightingData = new SnowballLightingData(false);
            lightingData.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.Orisa;
            lightingData.IsColorPickerData = true;

            switch (effect)
            {
                case AnimationEffect.VALVARA:
                case AnimationEffect.Breathing:
                case AnimationEffect.ColorCycle:
                case AnimationEffect.Spiral:
                case AnimationEffect.Wave:
                case AnimationEffect.Blinking:
                    lightingData.LightingMode = _effectMappingTable.Single(i => i.Value == animationData.Effect).Key;
                    lightingData.Theme = animationData.Theme;
                    lightingData.SchemeTheme = animationData.SchemeTheme;
                    lightingData.Speed = animationData.Speed;
                    lightingData.Direction = animationData.Direction;
                    lightingData.Brightness = animationData.Brightness;
                    lightingData.CustomColors = new List<Color>();
                    foreach (SolidColorBrush color in animationData.CustomColors)
                    {
                        lightingData.CustomColors.Add(color.Color);
                    }
                    break;
                case AnimationEffect.AudioPulse:
                    lightingData.LightingMode = _effectMappingTable.Single(i => i.Value == animationData.Effect).Key;
                    lightingData.AudioPulse = animationData.AudioPulseMode;
                    // Needs at least one custom colour; only the first is sent.
                    lightingData.Color = animationData.CustomColors[0].Color;
                    break;
                case AnimationEffect.SystemVitals:
                    lightingData.LightingMode = _effectMappingTable.Single(i => i.Value == animationData.Effect).Key;
                    lightingData.SystemVitals = animationData.SystemVitalsMode;
                    lightingData.SystemVitalsPreset = animationData.SystemVitalsPresetMode;
                    break;
            }

            return lightingData;
        }

        /// <summary>
        /// Called by the menu command and by RefreshUIConfig. It always updates CurrentMode but
        /// builds and publishes data only when not receiving, and unlike the picker handlers it
        /// publishes at once without checking for a slider drag.
        /// </summary>
        private void ModeMenuClick(string obj)
        {
            // Enum.Parse throws for a string that is not a LightingMode name; the menu passes only
            // names made with ToString.
            CurrentMode = (LightingMode)Enum.Parse(typeof(LightingMode), obj);

            if (_receivingData)
            {
                return;
            }

            switch (CurrentMode)
            {
                case LightingMode.Static:
                    _lightingData = new SnowballLightingData(false)
                    {
                        LightingMode = ArgbGen2ChassisLightingMode.STATIC,
                        Color = ColorPickerVM.SelectedColor.Color,
                        Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.Orisa,
                        IsColorPickerData = true
                    };
                    break;
                case LightingMode.Animation:
                    // The combo's selected index doubles as the working-list index. Feeding the
                    // result back through RefreshAnimationConfig writes it into the same working
                    // preset and shows it in the picker, so the picker matches what is published.
                    _lightingData = GetSnowballLightingData(_lightingAnimationDatas[AniColorPickerVM.EffectComboBox.MenuSelectedIndex]);
                    RefreshAnimationConfig(_lightingData);
                    _lightingData.Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.Orisa;
                    break;
                case LightingMode.Off:
                    _lightingData = new SnowballLightingData(false)
                    {
                        LightingMode = ArgbGen2ChassisLightingMode.OFF,
                        Broadcaster = Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.Orisa,
                        IsColorPickerData = true
                    };
                    break;
            }

            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Applies data from navigation or the event. A clone is stored in place of the given
        /// object, and the flag is raised only for the refresh, so user changes made afterwards
        /// publish again.
        /// </summary>
        private void ReceivedLightingData(SnowballLightingData data)
        {
            _receivingData = true;
            _lightingData = data.Clone() as SnowballLightingData;
            RefreshUIConfig(_lightingData);
            _receivingData = false;
        }

        /// <summary>
        /// Drag-finished callback for both pickers; sends whatever data the handlers last stored,
        /// which they held back while the slider moved.
        /// </summary>
        public void SliderDragCompleted()
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Publish(_lightingData);
        }

        /// <summary>
        /// Returning true tells Prism to reuse this instance on every navigation to the view, so
        /// the one-time setup in OnNavigatedTo runs only once.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Stops receiving lighting events while the view is not shown; OnNavigatedTo subscribes
        /// again on return.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Unsubscribe(ReceivedLightingData);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Events are handled on the publishing thread, and the false argument means Prism
            // keeps only a weak reference to the subscriber. The filter passes only VALVARA data
            // with Broadcaster.None, while everything this class publishes is stamped Orisa, so
            // its own messages never come back to it.
            OmenPubSubEventBase<SnowballLightingDataEvent<SnowballLightingData>, SnowballLightingData>.Instance.Subscribe(ReceivedLightingData, ThreadOption.PublisherThread, false, (SnowballLightingData parameter) => parameter.LightingMode == ArgbGen2ChassisLightingMode.VALVARA && parameter.Broadcaster == Core.Model.DataStructure.AccessoryMonitor.Enums.Broadcaster.None);

            // Throws if the parameter is missing or not a bool, because .Value is then read on a
            // null bool?.
            IsArcane = (navigationContext.Parameters["IsArcane"] as bool?).Value;

            // First visit only, since the default preset list stays empty until InitAnimationData
            // fills it. Presets are built before the pickers, and the flag keeps setup from
            // publishing. Later visits keep pickers built with the first IsArcane value, while
            // RefreshUIConfig still picks presets by the current one.
            if (_defaultAnimationDatas.Count == 0)
            {
                _receivingData = true;
                InitAnimationData();
                InitializeColorPicker();
                _receivingData = false;
            }

            // The navigation must pass a SnowballLightingData under LightingData; as gives null
            // for anything else, and ReceivedLightingData then fails when it calls Clone.
            var param = navigationContext.Parameters["LightingData"]
                                           as SnowballLightingData;
            ReceivedLightingData(param);
        }

    }
}
