/*
 * Backs an AMD CPU overclocking page: it builds the menu items for titles, CPU readouts, action
 * buttons, history bar charts, sliders and the welcome, tutorial, warning and restore panels, and
 * handles their commands. InitializeAsync must run first, because it loads the limits, the applied
 * values and the history that the lazily built sections and the button collection capture on first
 * read. Applying a value sets multiplier then voltage through OverClockingHelper, keeps a
 * five-entry history and writes registry flags. Handlers change shared fields such as
 * _ocTempValue, the button items and the change-action fields, then publish a UIActionPacket on
 * OverclockingSelectEvent for the view, instead of returning results.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.AMDSDK;
using IXVEVO.Omen.Core.Common.AMDSDK.Models;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Utilities;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.OverclockingAMDModule.Properties;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OCAMDMainResource = IXVEVO.Omen.OverclockingAMDModule.Properties.Resources;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    /// <summary>
    /// Shared state runs through this instance. _ocTempValue is the applied value. The slider items
    /// hold the pending value. The button items are enabled and disabled by each handler and then
    /// republished as a fresh collection.
    /// </summary>
    public class OverclockingAMDModel : IOverclockingAMDModel
    {
        /// <summary>
        /// Filled by OverClockingHelper.GetJsonData in InitializeAsync. It supplies the multiplier
        /// and voltage limits and carries two runtime flags, maskApplyRemind and MaskTutorial.
        /// Handlers change these flags in memory, and the registry values are written separately.
        /// </summary>
        private HARDCODEVOL _hardCodeVol;
        /// <summary>
        /// Lower bounds for the chart axes and the sliders. After InitializeAsync they come from
        /// the loaded data and are not changed again.
        /// </summary>
        private TEMPVALUE _ocMinValue;
        /// <summary>
        /// The multiplier and voltage currently applied to the CPU. Slider values are compared
        /// against it to enable Apply and Discard, and it is replaced only after a successful
        /// DoOverclockAsync.
        /// </summary>
        private TEMPVALUE _ocTempValue;
        /// <summary>
        /// Upper bounds for the axes and sliders. They start from the loaded data and are replaced
        /// by the BIOS or table limit only when both of those values exceed the minimums.
        /// </summary>
        private TEMPVALUE _ocMaxValue;
        /// <summary>
        /// Created by GetOCButtonCollection. The slider, apply, discard and restore handlers
        /// dereference these three items, so that method must have run before any of those events
        /// fire.
        /// </summary>
        private IMenuItem _ocBtnApply;
        private IMenuItem _ocBtnDiscardChange;
        private IMenuItem _ocBtnResetDefault;
        /// <summary>
        /// Created inside BarchartSection and SliderSection on first read. The bar-selection
        /// handlers read both charts and OnApply reads both sliders, so those sections must exist
        /// before those handlers run.
        /// </summary>
        private BarchartMenuItem _cpuBarchartItem;
        private BarchartMenuItem _voltageBarchartItem;
        private SliderMenuItem _cpuSliderItem;
        private SliderMenuItem _voltageSliderItem;
        private SectionContentMenuItem _barchartSection;
        private SectionContentMenuItem _sliderSection;
        private IMenuItem _completeTutorialItem;
        private IMenuItem _noRemindMeAgainItem;
        /// <summary>
        /// Set once in InitializeAsync from AMDSDKHelper. It keys both the current-value read and
        /// the per-CPU limit table.
        /// </summary>
        private AMD_CPU_Type _cpuType;

        /// <summary>
        /// Both lists are replaced wholesale in InitializeAsync. The same instances are then handed
        /// to the bar charts by GetOCHistoryData, so the Add and RemoveAt calls in DoOverclockAsync
        /// show up in the charts directly. The two lists are kept the same length, and their
        /// entries pair by index.
        /// </summary>
        private ObservableCollection<BarChartDATA> _multiplierData = new ObservableCollection<BarChartDATA>();
        private ObservableCollection<BarChartDATA> _voltageData = new ObservableCollection<BarChartDATA>();
        /// <summary>
        /// Matched as a substring of each WMI Win32_SystemDriver Description, not compared for
        /// equality.
        /// </summary>
        public const string AMD_RYZEN_MASTER_SERVICE_NAME = "AMDRyzenMasterDriver";
        /// <summary>
        /// Read by the TrackCPUInfo loop on every pass. Clearing it through TrackingCPUInfo ends
        /// the loop after its current wait.
        /// </summary>
        private bool _trackingCPUInfo;
        private const string memLogPrefix = "[ AMD MEMORY OC ]";

        // Actions set from user to cause the change
        private LastChangeActionType _multiplierChangeAction = LastChangeActionType.Slider;
        private LastChangeActionType _voltageChangeAction = LastChangeActionType.Slider;

        /// <summary>
        /// These values are used only until InitializeAsync runs. It overwrites the minimum and
        /// maximum with the loaded data and BIOS limits, and sets the temp value from the hardware
        /// reading.
        /// </summary>
        public OverclockingAMDModel()
        {
            // static ocMinValue 
            _ocMinValue = new TEMPVALUE()
            {
                multiplier = 120,
                voltage = 0.00625
            };
            // temp ocTempValue
            _ocTempValue = new TEMPVALUE()
            {
                multiplier = 135,
                voltage = 1d
            };
            // The max value before it is read from hardcode.json.
            _ocMaxValue = new TEMPVALUE()
            {
                multiplier = 159,
                voltage = 1.381
            };
        }

        public string BackgroundImage => "/IXVEVO.Omen.Core.UI.Common;component/Assets/omen-control-bgd-dark.png";

        public ObservableCollection<MenuItem> GetTitleCollection()
        {
            return new ObservableCollection<MenuItem>
            {
                   new MenuItem
                   {
                       MenuName = OCAMDMainResource.Text_Overclocking,
                       MenuStyle = Application.Current.Resources["StyleOCAMDTitle"] as Style
                   },
                   new MenuItem
                   {
                       MenuName = OCAMDMainResource.Text_Experts_Only,
                       MenuStyle = Application.Current.Resources["StyleOCAMDExpertsOnly"] as Style
                   }
            };
        }

        public ObservableCollection<CPUInfoMenuItem> GetOCInfoCollection()
        {
            return new ObservableCollection<CPUInfoMenuItem>(GetCPUInfoList().Values.ToArray());
        }

        /// <summary>
        /// Builds fresh items on every call, keyed by the localized title strings. TrackCPUInfo
        /// looks entries up by the same resource strings, so the key and the title text must stay
        /// the same resource. The numeric text set here is what shows until the first tracking
        /// update overwrites it.
        /// </summary>
        private Dictionary<string, CPUInfoMenuItem> GetCPUInfoList()
        {
            var valueCPUutilization = new OCAMDMenuItem
            {
                MenuName = "20",
                MenuStyle = Application.Current.Resources["StyleCPUUtilizationValue"] as Style,
                DisplayUnit = OCAMDMainResource.Text_Symbol_Percentage
            };

            var valueCPUTemperature = new OCAMDMenuItem
            {
                MenuName = "60.0",
                MenuStyle = Application.Current.Resources["StyleCPUTemperatureValue"] as Style,
                DisplayUnit = OCAMDMainResource.Text_Symbol_Degree_C
            };

            return new Dictionary<string, CPUInfoMenuItem>
            {
                {
                    OCAMDMainResource.Text_CPU_Utilization, new CPUInfoMenuItem
                    {
                        TitleMenuItem = new MenuItem
                        {
                            MenuName = OCAMDMainResource.Text_CPU_Utilization,
                            MenuStyle = Application.Current.Resources["StyleCPUUtilizationTitle"] as Style
                        },
                        ValueMenuItem = valueCPUutilization
                    }
                },
                {
                    OCAMDMainResource.Text_CPU_Temperature, new CPUInfoMenuItem
                    {
                        TitleMenuItem = new MenuItem
                        {
                            MenuName = OCAMDMainResource.Text_CPU_Temperature,
                            MenuStyle = Application.Current.Resources["StyleCPUTemperatureTitle"] as Style
                        },
                        ValueMenuItem = valueCPUTemperature
                    }
                }
            };
        }

        /// <summary>
        /// Builds new button items and stores them in the fields that the later handlers toggle.
        /// Discard and Apply start disabled because nothing is pending yet. Reset is enabled unless
        /// the registry default already matches the applied state.
        /// </summary>
        public ObservableCollection<IMenuItem> GetOCButtonCollection()
        {
            _ocBtnResetDefault = new OCAMDMenuItem
            {
                MenuName = OCAMDMainResource.Text_Reset_Default,
                MenuStyle = Application.Current.Resources["StyleOCButtonResetDefault"] as Style,
                MenuCommand = new DelegateCommand<string>(OnResetDefault),
                MenuEnabled = true,
                MenuAutomationId = "OverclockingResetButton"
            };

            if (_multiplierData.Count > 0)
            {
                _ocBtnResetDefault.MenuEnabled = true;
                // AMDDef holds "multiplier,voltage" written with the en-US culture, so it is
                // parsed with the same culture. If the value is missing, the split result is null
                // and Reset stays enabled.
                var hwDef = OverClockingHelper.GetRegValue("AMDDef", null)?.ToString().Split(',');
                if (null != hwDef)
                {
                    int hwMulti = int.Parse(hwDef[0], OverClockingHelper.ENUSCultureInfo);
                    double hwVolt = double.Parse(hwDef[1], OverClockingHelper.ENUSCultureInfo);

                    // Reset is disabled when the stored default equals the newest history entry,
                    // or equals the applied _ocTempValue. For example, AMDDef "135,1.2" with a
                    // last history entry of 135 and 1.2 disables it. A default of 140 against an
                    // applied 135 keeps it enabled.
                    if (hwMulti == _multiplierData.LastOrDefault().Yvalue &&
                       hwVolt == _voltageData.LastOrDefault().Yvalue)
                    {
                        _ocBtnResetDefault.MenuEnabled = false;

                    }
                    else if (_ocTempValue.multiplier == hwMulti && _ocTempValue.voltage == hwVolt)
                    {
                        _ocBtnResetDefault.MenuEnabled = false;
                    }

                }

            }



            // Apply and Discard are enabled later by OnSliderValueChanged, once a slider differs
            // from the applied value.
            _ocBtnDiscardChange = new OCAMDMenuItem
            {
                MenuName = OCAMDMainResource.Text_Discard_Change,
                MenuStyle = Application.Current.Resources["StyleOCButtonDiscardChanges"] as Style,
                MenuCommand = new DelegateCommand<string>(OnDiscardChange),
                MenuEnabled = false,
                MenuAutomationId = "OverclockingDiscardButton"
            };

            _ocBtnApply = new OCAMDMenuItem
            {
                MenuName = OCAMDMainResource.Text_Apply,
                MenuStyle = Application.Current.Resources["StyleOCButtonApply"] as Style,
                MenuCommand = new DelegateCommand<string>(OnApply),
                MenuEnabled = false,
                MenuAutomationId = "OverclockingApplyButton"
            };

            return new ObservableCollection<IMenuItem>
            {
                _ocBtnResetDefault,
                _ocBtnDiscardChange,
                _ocBtnApply
            };
        }

        /// <summary>
        /// Each read returns a new hidden item. The tutorial, warning and restore handlers change
        /// the visibility of their own copy and send it in the event, so the view takes the value
        /// from the packet rather than from a shared binding.
        /// </summary>
        public IMenuItem TutorialVisible => new OCAMDMenuItem
        {
            MenuVisibility = false
        };

        public IMenuItem WarningVisible => new MenuItem
        {
            MenuVisibility = false
        };

        public IMenuItem RestoreVisibile => new MenuItem
        {
            MenuVisibility = false
        };

        /// <summary>
        /// Built once on first read under a lock. The axis bounds come from the min and max at that
        /// moment, and the chart data are the live history collections, so this must first be read
        /// after InitializeAsync has loaded both.
        /// </summary>
        public SectionContentMenuItem BarchartSection
        {
            get
            {
                if (null == _barchartSection)
                {
                    lock (this)
                    {
                        // Copied into locals so both charts use the same bounds even though the
                        // struct fields are not read again.
                        var multipilerMax = _ocMaxValue.multiplier;
                        var voltageMax = _ocMaxValue.voltage;

                        var multipilerMin = _ocMinValue.multiplier;
                        var voltageMin = _ocMinValue.voltage;

                        _cpuBarchartItem = new BarchartMenuItem
                        {
                            MenuBarchartData = GetOCHistoryData(UIType.CPU),
                            MenuName = OCAMDMainResource.Text_OCAMD_CoreMultiplier,
                            YAxisMinValue = multipilerMin,
                            YAxisMaxValue = multipilerMax,
                            DisplayUnit = OCAMDMainResource.Text_Symbol_CPU_Multipiler,
                            UIType = UIType.CPU,
                            MenuStyle = Application.Current.Resources["StyleContentControlCpuMultipilerBarchart"] as Style,
                            UserMouseInBarIndex = -1,
                            UserMouseSelectBarIndex = -1,
                            MenuCommand = new DelegateCommand<string>(OnMouseMoveInBarchart),
                            MenuData = string.Empty,
                            ToolTipItem = new OCAMDMenuItem
                            {
                                MenuVisibility = false
                            },
                            MenuEnabled = true
                        };

                        // Hovering publishes the bar index, and selecting a bar publishes the
                        // multiplier and voltage stored at that index in both charts, so the view
                        // can move both sliders together.
                        _cpuBarchartItem.PropertyChanged += delegate (object sender, PropertyChangedEventArgs propEventArgs)
                        {
                            var propName = propEventArgs.PropertyName;

                            switch (propName)
                            {
                                case "UserMouseInBarIndex":
                                    int index = (sender as BarchartMenuItem).UserMouseInBarIndex;

                                    dynamic data = new System.Dynamic.ExpandoObject();
                                    data.UserMouseInBarIndex = index;
                                    data.UIType = (sender as BarchartMenuItem).UIType;
                                    // An index of -1 means the pointer left the bars, which hides
                                    // the tooltip. Any other index shows it.
                                    data.ToolTipVisibility = _cpuBarchartItem.UserMouseInBarIndex == -1 ? false : true;
                                    OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
                                    {
                                        Action = UserActions.MouseInABar,
                                        UpdateContent = data
                                    });

                                    break;
                                case "UserMouseSelectBarIndex":

                                    // This handler sets the index back to -1 after each selection,
                                    // which raises PropertyChanged again. This early return
                                    // absorbs that second event so nothing is published twice.
                                    if (_cpuBarchartItem.UserMouseSelectBarIndex == -1)
                                    {
                                        return;
                                    }

                                    int selectedIndex = _cpuBarchartItem.UserMouseSelectBarIndex;

                                    // The same index is used on both charts. This relies on the
                                    // two history lists being the same length and paired by
                                    // position. For example, selecting bar 2 sends multiplier
                                    // entry 2 together with voltage entry 2.
                                    BarChartDATA cpuBarData
                                        = (_cpuBarchartItem.MenuBarchartData as ObservableCollection<BarChartDATA>)[selectedIndex];

                                    BarChartDATA volBarData
                                        = (_voltageBarchartItem.MenuBarchartData as ObservableCollection<BarChartDATA>)[selectedIndex];

                                    // the change action is done on the bar
                                    _multiplierChangeAction = LastChangeActionType.Bar;
                                    _voltageChangeAction = LastChangeActionType.Bar;

                                    // After publishing, the index is cleared to -1, so clicking
                                    // the same bar again counts as a change and raises a new
                                    // selection.
                                    dynamic selectData = new System.Dynamic.ExpandoObject();
                                    selectData.Multiplier = cpuBarData.Yvalue;
                                    selectData.Voltage = volBarData.Yvalue;

                                    OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
                                    {
                                        Action = UserActions.MouseSelectABar,
                                        UpdateContent = selectData
                                    });

                                    // reset
                                    _cpuBarchartItem.UserMouseSelectBarIndex = -1;
                                    break;
                            }
                        };

                        // voltage
                        _voltageBarchartItem = new BarchartMenuItem
                        {
                            MenuBarchartData = GetOCHistoryData(UIType.Voltage),
                            MenuName = OCAMDMainResource.Text_OCAMD_CORE_VOLTAGE,
                            YAxisMinValue = voltageMin,
                            YAxisMaxValue = voltageMax,
                            DisplayUnit = OCAMDMainResource.Text_Symbol_Voltage,
                            UIType = UIType.Voltage,
                            MenuStyle = Application.Current.Resources["StyleContentControlCpuVoltagerBarchart"] as Style,
                            UserMouseSelectBarIndex = -1,
                            UserMouseInBarIndex = -1,
                            ToolTipItem = new OCAMDMenuItem { MenuVisibility = false },
                            MenuEnabled = true
                        };

                        // Same logic as the multiplier chart with the roles swapped. Selecting a
                        // voltage bar still sends the paired multiplier from the other chart and
                        // marks both change actions as Bar.
                        _voltageBarchartItem.PropertyChanged += delegate (object sender, PropertyChangedEventArgs propEventArgs)
                        {
                            var propName = propEventArgs.PropertyName;

                            switch (propName)
                            {
                                case "UserMouseInBarIndex":
                                    int index = (sender as BarchartMenuItem).UserMouseInBarIndex;

                                    dynamic data = new System.Dynamic.ExpandoObject();
                                    data.UserMouseInBarIndex = index;
                                    data.UIType = (sender as BarchartMenuItem).UIType;
                                    data.ToolTipVisibility = _voltageBarchartItem.UserMouseInBarIndex == -1 ? false : true;

                                    OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
                                    {
                                        Action = UserActions.MouseInABar,
                                        UpdateContent = data
                                    });

                                    break;
                                case "UserMouseSelectBarIndex":

                                    if (_voltageBarchartItem.UserMouseSelectBarIndex == -1)
                                    {
                                        return;
                                    }

                                    int selectedIndex = _voltageBarchartItem.UserMouseSelectBarIndex;

                                    BarChartDATA volBarData
                                        = (_voltageBarchartItem.MenuBarchartData as ObservableCollection<BarChartDATA>)[selectedIndex];

                                    BarChartDATA cpuBarData
                                        = (_cpuBarchartItem.MenuBarchartData as ObservableCollection<BarChartDATA>)[selectedIndex];

                                    // the change action is done on the bar
                                    _multiplierChangeAction = LastChangeActionType.Bar;
                                    _voltageChangeAction = LastChangeActionType.Bar;

                                    dynamic selectData = new System.Dynamic.ExpandoObject();
                                    selectData.Multiplier = cpuBarData.Yvalue;
                                    selectData.Voltage = volBarData.Yvalue;

                                    OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
                                    {
                                        Action = UserActions.MouseSelectABar,
                                        UpdateContent = selectData
                                    });

                                    // reset
                                    _voltageBarchartItem.UserMouseSelectBarIndex = -1;
                                    break;
                            }
                        };

                        // The multiplier chart comes first and the voltage chart second, which
                        // sets their display order in the section.
                        var sectionContent = new ObservableCollection<IMenuItem>
                        {
                            _cpuBarchartItem,
                            _voltageBarchartItem
                        };

                        // Both notify items start hidden. The tutorial flow shows them by
                        // publishing changes elsewhere.
                        _barchartSection = new SectionContentMenuItem
                        {
                            SectionContainerStyle = Application.Current.Resources["StyleSectionContainerBarchart"] as Style,
                            SectionHeader = new MenuItem
                            {
                                MenuName = OCAMDMainResource.Text_OCAMD_OverClocking_History,
                                MenuStyle = Application.Current.Resources["StyleSectionHeader"] as Style
                            },
                            ContentNotifyItem = new OCAMDMenuItem
                            {
                                MenuName = OCAMDMainResource.Text_Tutorial_Tip1,
                                MenuStyle = Application.Current.Resources["StyleBarchartSectionToolTip"] as Style,
                                MenuVisibility = false
                            },
                            SectionContentContainerStyle = Application.Current.Resources["StyleSectionContentContainerStyleBarchart"] as Style,
                            ContentItemCollection = sectionContent,
                            SectionHeaderNotifyItem = new OCAMDMenuItem
                            {
                                MenuName = string.Empty,
                                MenuStyle = Application.Current.Resources["StyleFlashingRedDotBarchart"] as Style,
                                MenuVisibility = false
                            }
                        };
                    }
                }
                return _barchartSection;
            }
        }

        /// <summary>
        /// Built once on first read under a lock. The sliders take their initial Value from
        /// _ocTempValue at that moment, so this section must also first be read after
        /// InitializeAsync.
        /// </summary>
        public SectionContentMenuItem SliderSection
        {
            get
            {
                if (null == _sliderSection)
                {
                    lock (this)
                    {
                        var voltageMax = _ocMaxValue.voltage;

                        var multipilerMax = _ocMaxValue.multiplier;

                        var multipilerMin = _ocMinValue.multiplier;
                        var voltageMin = _ocMinValue.voltage;

                        // The factory methods set fixed Min and Max values. These assignments
                        // replace them with the limits loaded at initialization. For example, a
                        // loaded maximum multiplier of 150 replaces the factory value of 159.
                        _voltageSliderItem = GetVoltageSliderMenuItem();

                        _voltageSliderItem.Min = voltageMin;
                        _voltageSliderItem.Max = voltageMax;
                        // set values
                        _cpuSliderItem = GetMultiplierSliderMenuItem();
                        _cpuSliderItem.Min = multipilerMin;
                        _cpuSliderItem.Max = multipilerMax;

                        // Value is set in the object initializer before this handler is attached,
                        // so creating the slider raises no change. Later Value changes update the
                        // button state, and ActionType changes record how the user moved the
                        // slider.
                        _cpuSliderItem.PropertyChanged += delegate (object sender, PropertyChangedEventArgs propArgs)
                        {
                            var propName = propArgs.PropertyName;
                            if (propName == nameof(_cpuSliderItem.Value))
                            {
                                var cpuSliderItem = sender as SliderMenuItem;

                                if (null == cpuSliderItem)
                                {
                                    return;
                                }

                                OnSliderValueChanged(cpuSliderItem.UIType, cpuSliderItem.Value);
                            }
                            else if (propName == nameof(_cpuSliderItem.ActionType))
                            {
                                var cpuSliderItem = sender as SliderMenuItem;
                                if (null == cpuSliderItem)
                                {
                                    return;
                                }

                                // Overwrites the Bar marker set by a chart selection, so the last
                                // input method used is what OnApply reports.
                                _multiplierChangeAction = cpuSliderItem.ActionType;

                            }
                        };

                        // Mirrors the multiplier slider handler for voltage, feeding
                        // OnSliderValueChanged and _voltageChangeAction.
                        _voltageSliderItem.PropertyChanged += delegate (object sender, PropertyChangedEventArgs propArgs)
                        {
                            var propName = propArgs.PropertyName;
                            if (propName == nameof(_voltageSliderItem.Value))
                            {
                                var voltageSlideItem = sender as SliderMenuItem;
                                if (null == voltageSlideItem)
                                {
                                    return;
                                }

                                OnSliderValueChanged(voltageSlideItem.UIType, voltageSlideItem.Value);
                            }
                            else if (propName == nameof(_voltageSliderItem.ActionType))
                            {
                                var voltageSlideItem = sender as SliderMenuItem;
                                if (null == voltageSlideItem)
                                {
                                    return;
                                }

                                _voltageChangeAction = voltageSlideItem.ActionType;
                            }
                        };

                        // A styled separator item sits between the two sliders, so the voltage
                        // slider is at index 2 in this collection, not 1.
                        var sectionContent = new ObservableCollection<IMenuItem>
                        {
                            _cpuSliderItem,
                            new MenuItem
                            {
                                MenuStyle = Application.Current.Resources["StyleContentControlSeperator"] as Style
                            },
                            _voltageSliderItem
                        };

                        _sliderSection = new SectionContentMenuItem
                        {
                            SectionContainerStyle = Application.Current.Resources["StyleSectionContainerSlider"] as Style,
                            SectionHeader = new MenuItem
                            {
                                MenuName = OCAMDMainResource.Text_OCAMD_TurnYourOMEN,
                                MenuStyle = Application.Current.Resources["StyleSectionHeader"] as Style
                            },
                            ContentNotifyItem = new OCAMDMenuItem
                            {
                                MenuName = OCAMDMainResource.Text_Tutorial_Tip2,
                                MenuStyle = Application.Current.Resources["StyleSliderSectionToolTip"] as Style,
                                MenuVisibility = false
                            },
                            SectionContentContainerStyle = Application.Current.Resources["StyleSectionContentContainerStyleSlider"] as Style,
                            ContentItemCollection = sectionContent,
                            SectionHeaderNotifyItem = new OCAMDMenuItem
                            {
                                MenuName = string.Empty,
                                MenuStyle = Application.Current.Resources["StyleFlashingRedDotSlider"] as Style,
                                MenuVisibility = false
                            }
                        };
                    }// end of lock
                }

                return _sliderSection;
            }
        }

        /// <summary>
        /// Each read wraps the cached sections in a new collection. The sections themselves are
        /// built only once.
        /// </summary>
        public ObservableCollection<SectionContentMenuItem> SectionItemsCollection =>
            new ObservableCollection<SectionContentMenuItem>
            {
                BarchartSection,
                SliderSection
            };

        /// <summary>
        /// Cached so that OnCompleteTutorial hides the same instance the view shows.
        /// </summary>
        public IMenuItem CompleteTutorialItem
        {
            get
            {
                if (null == _completeTutorialItem)
                {
                    _completeTutorialItem = new OCAMDMenuItem
                    {
                        MenuName = OCAMDMainResource.Text_Tutorial_Tip3,
                        MenuData = OCAMDMainResource.Text_Tutorial_Tip4,
                        MenuStyle = Application.Current.Resources["StyleCompleteOverclockingToolTip"] as Style,
                        MenuVisibility = false,
                        MenuCommand = new DelegateCommand<string>(OnCompleteTutorial)
                    };
                }

                return _completeTutorialItem;
            }
        }


        /// <summary>
        /// The welcome, feature, tutorial and warning properties build new items on every read. A
        /// caller that keeps one instance will not see a later read's changes.
        /// </summary>
        public ObservableCollection<IMenuItem> GetWelComeTitle => new ObservableCollection<IMenuItem>
        {
              new MenuItem
            {
                MenuName = OCAMDMainResource.Text_OCAMD_Onboarding1,
                MenuStyle = Application.Current.Resources["StyleOCAMDTitle"] as Style
            },
            new MenuItem
            {
                   MenuName = OCAMDMainResource.Text_Experts_Only,
                   MenuStyle = Application.Current.Resources["StyleOCAMDExpertsOnly"] as Style
            }
        };

        public ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent => new ObservableCollection<WelcomeContentMenuItem>
        {
            new WelcomeContentMenuItem
            {
                WelcomeImage = new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/tuning-graphic.png"
               },
                WelcomeDescs = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuStyle = Application.Current.Resources["StyleWelcomeDescriptionFontSize28"] as Style,
                        MenuName = OCAMDMainResource.Text_OCAMD_Onboarding2
                    },
                    new MenuItem
                    {
                        MenuStyle = Application.Current.Resources["StyleWelcomeDescriptionFontSize20Width352"] as Style,
                        MenuName = OCAMDMainResource.Text_OCAMD_Onboarding3
                    }
                }
            },
            new WelcomeContentMenuItem
            {
                WelcomeImage = new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/benchmark-graphic.png"
                },
                WelcomeDescs = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                    {
                        MenuStyle = Application.Current.Resources["StyleWelcomeDescriptionFontSize28"] as Style,
                        MenuName = OCAMDMainResource.Text_OCAMD_Onboarding4
                    },
                     new MenuItem
                    {
                        MenuStyle = Application.Current.Resources["StyleWelcomeDescriptionFontSize20Width352"] as Style,
                        MenuName = OCAMDMainResource.Text_OCAMD_Onboarding5
                    }
                }
            }

        };

        /// <summary>
        /// The only welcome button. Its command records that the welcome page was seen and decides
        /// whether to show the tutorial.
        /// </summary>
        public ObservableCollection<IMenuItem> GetWelcomeButton => new ObservableCollection<IMenuItem>
        {
            new OCAMDMenuItem
            {
                MenuName = OCAMDMainResource.Text_OCAMD_Onboarding6,
                MenuStyle = Application.Current.Resources["StyleAMDOCButton"] as Style,
                MenuCommand = new DelegateCommand<string>(OnWelcomeButtonClick),
                MenuEnabled = true,
                MenuAutomationId = "OverclockingStartButton"
            }
        };

        /// <summary>
        /// Tapping the mask runs OnTabOnNewFeatureComingMask, which publishes a hidden copy of this
        /// item.
        /// </summary>
        public IMenuItem NewFeatureCommingItem => new MenuItem
        {
            MenuData = string.Empty,
            MenuVisibility = false,
            MenuCommand = new DelegateCommand<string>(OnTabOnNewFeatureComingMask)
        };

        public ObservableCollection<IMenuItem> GetNewFeatureDescription => new ObservableCollection<IMenuItem>
        {
            new MenuItem
            {
                MenuName = OCAMDMainResource.Text_Welcome_NewFeatureComing1,
                MenuStyle = Application.Current.Resources["StyleUpdateDescriptionFontSize28"] as Style
            },
            new MenuItem
            {
                MenuName = OCAMDMainResource.Text_Welcome_NewFeatureComing2,
                MenuStyle = Application.Current.Resources["StyleUpdateDescriptionFontSize20"] as Style
            }
        };

        public IMenuItem TutorialImage => new MenuItem
        {
            MenuImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/tutorial-graphic.png",
            MenuStyle = Application.Current.Resources["OCAMDTutorialImg"] as Style
        };

        public ObservableCollection<IMenuItem> TutorialDescCollection => new ObservableCollection<IMenuItem>
        {
            new MenuItem
            {
                MenuName = OCAMDMainResource.Text_Tutorial_Desc,
                MenuStyle = Application.Current.Resources["StyleTutorialDescriptionWidth544Margin0_20_0_20"] as Style
            }
        };

        public IMenuItem TutorialStartItem => new MenuItem
        {
            MenuName = OCAMDMainResource.Text_Tutorial_Start,
            MenuStyle = Application.Current.Resources["StyleAMDOCButton"] as Style,
            MenuCommand = new DelegateCommand<string>(OnTutorialStartButtonClick)
        };

        public IMenuItem TutorialExpertDescriptionItem => new MenuItem
        {
            MenuName = OCAMDMainResource.Text_Tutorial_ExperiencedOverClocker,
            MenuStyle = Application.Current.Resources["StyleTutorialDescriptionWidth544Margin0_40_0_40"] as Style
        };

        public IMenuItem TutorialSkipItem => new MenuItem
        {
            MenuName = OCAMDMainResource.Text_Tutorial_Skip,
            MenuStyle = Application.Current.Resources["StyleOCAMDBtnSkip"] as Style,
            MenuCommand = new DelegateCommand<string>(OnTutorialSkipButtonClick)
        };

        public IMenuItem WaringMsgItem => new MenuItem
        {
            MenuName = OCAMDMainResource.Text_Warning_YourScreenGoBlank,
            MenuStyle = Application.Current.Resources["StyleWaringDescriptionWidth480"] as Style
        };

        /// <summary>
        /// Cached on first read. Its check state is the inverse of maskApplyRemind, so it must
        /// first be read after InitializeAsync has loaded that flag from the registry. Checking the
        /// box turns the reminder off through OnNoRemindMeAgainCheck.
        /// </summary>
        public IMenuItem NoRemindMeAgainItem
        {
            get
            {
                if (null == _noRemindMeAgainItem)
                {
                    _noRemindMeAgainItem = new OCAMDMenuItem
                    {
                        MenuName = OCAMDMainResource.Text_Warning_NoRemindMe,
                        MenuStyle = Application.Current.Resources["StyleCheckBoxBlackWarning"] as Style,
                        MenuChecked = !_hardCodeVol.maskApplyRemind,
                        MenuCommand = new DelegateCommand<string>(OnNoRemindMeAgainCheck)
                    };
                }
                return _noRemindMeAgainItem;
            }
        }

        /// <summary>
        /// Cancel only hides the warning. Apply hides it and runs the pending overclock. MenuData
        /// repeats the label text.
        /// </summary>
        public ObservableCollection<IMenuItem> WarningButtonCollection
        {
            get
            {
                var btnCancel = new MenuItem
                {
                    MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                    MenuStyle = Application.Current.Resources["StyleWarningButtonCancel"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnWarningCancelButtonClick)
                };

                var btnApply = new MenuItem
                {
                    MenuData = OCAMDMainResource.Text_Apply,
                    MenuName = OCAMDMainResource.Text_Apply,
                    MenuStyle = Application.Current.Resources["StyleWarningButtonApply"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnWarningApplyButtonClick)
                };

                return new ObservableCollection<IMenuItem>
                {
                    btnCancel,
                    btnApply

                };
            }
        }

        public IMenuItem RestoreMsgItem => new MenuItem
        {
            MenuName = OCAMDMainResource.Text_Restore_Warning1,
            MenuStyle = Application.Current.Resources["StyleRestoreDescriptionWidth480"] as Style
        };

        /// <summary>
        /// Cancel hides the restore prompt. Restore reapplies the hardware default values through
        /// OnRestoreApplyClick.
        /// </summary>
        public ObservableCollection<IMenuItem> RestoreButtonCollection
        {
            get
            {
                var btnCancel = new MenuItem
                {
                    MenuData = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                    MenuName = IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel,
                    MenuStyle = Application.Current.Resources["StyleWarningButtonCancel"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnRestoreCancelClick),
                    MenuAutomationId = "OverclockingDefaultCancelButton"
                };

                var btnApply = new MenuItem
                {
                    MenuData = OCAMDMainResource.Text_Restore_Restore,
                    MenuName = OCAMDMainResource.Text_Restore_Restore,
                    MenuStyle = Application.Current.Resources["StyleWarningButtonApply"] as Style,
                    MenuCommand = new DelegateCommand<string>(OnRestoreApplyClick),
                    MenuAutomationId = "OverclockingDefaultRestoreButton"
                };

                return new ObservableCollection<IMenuItem>
                {
                    btnCancel,
                    btnApply
                };
            }
        }

        /// <summary>
        /// Scans every installed system driver over WMI and starts from NotExisting. A matching
        /// driver gives Running when its State is "Running" and Stoped for any other state.
        /// </summary>
        private static ServiceStatus GetAmdDriverServiceStatus()
        {
            var status = ServiceStatus.NotExisting;
            try
            {
                using (var q = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SystemDriver"))
                using (var queryCollection = q.Get())
                {
                    foreach (ManagementBaseObject mo in queryCollection)
                    {
                        string serviceName = mo["Description"]?.ToString();
                        string state = mo["State"]?.ToString();
                        // The loop does not stop at a match, so if several drivers match, the last
                        // one enumerated sets the status.
                        if (serviceName != null && serviceName.Contains(AMD_RYZEN_MASTER_SERVICE_NAME))
                        {
                            if (state == "Running")
                            {
                                status = ServiceStatus.Running;
                            }
                            else
                            {
                                status = ServiceStatus.Stoped;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A WMI failure is logged, and the status found before the failure is returned,
                // which is NotExisting if no driver had matched yet.
                OMENEventSource.Log.Error("GetAmdDriverServiceStatus() error " + ex.Message);
            }

            OMENEventSource.Log.Info($"GetAmdDriverServiceStatus(): status = {status}");
            return status;
        }
        /// <summary>
        /// The unexpected-reboot flag file takes priority over the driver check. If the driver is
        /// running, the reason is left as the caller set it. For example, InitializeAsync sets
        /// INIT_FAIL first, so a running driver keeps INIT_FAIL.
        /// </summary>
        public static void CheckAmdSDKFailReason()
        {
            if (System.IO.File.Exists(OmenHsaClient.SDK_UNEXPECTED_REBOOT_FLG))
                SanityCheckHelper.AmdSDKInitFailReason = OverClockingSDKFailReason.UNEXPECTED_REBOOT;
            else
            {
                ServiceStatus serviceStatus = GetAmdDriverServiceStatus();
                if (serviceStatus == ServiceStatus.Stoped)
                    SanityCheckHelper.AmdSDKInitFailReason = OverClockingSDKFailReason.SERVICE_NOT_RUNNING;
                else if (serviceStatus == ServiceStatus.NotExisting)
                    SanityCheckHelper.AmdSDKInitFailReason = OverClockingSDKFailReason.SERVICE_NOT_FOUND;
            }

            OMENEventSource.Log.Info($"CheckAmdSDKFailReason(): AmdSDKInitFailReason = {SanityCheckHelper.AmdSDKInitFailReason}");   
        }

        /// <summary>
        /// Runs the start-up sequence in a fixed order. It loads the limits, checks the capability
        /// service and reads the CPU type and current values, then picks a maximum, clamps and
        /// snaps the current values, and checks the hardware default. After that it loads or seeds
        /// the history and reads the welcome and reminder flags. Any early failure returns
        /// InitializeFailed.
        /// </summary>
        public async Task<OverclockRunningState> InitializeAsync()
        {
            var state = OverclockRunningState.None;

            // get revelant info from hard code json
            if (false == OverClockingHelper.GetJsonData(out _hardCodeVol))
            {
                // If the data load fails, the state returned is InitializeFailed and the limits
                // keep their constructor values.
                state = OverclockRunningState.InitializeFailed;
                return state;
            }

            // max Value by json file
            _ocMaxValue.multiplier = _hardCodeVol.Multipler_Max;
            _ocMaxValue.voltage = _hardCodeVol.Voltage_Max;

            // min Value, its value will be not change anytime  
            _ocMinValue.multiplier = _hardCodeVol.Multipler_Min;
            _ocMinValue.voltage = _hardCodeVol.Voltage_Min;

            // The capability service is checked before any SDK call. If it is not running, the
            // reason is set to INIT_FAIL without running the driver diagnosis.
            if (false == UtilitySingleton.Instance.IsCapServiceRunning("HPOmenCap"))
            {
                SanityCheckHelper.AmdSDKInitFailReason = OverClockingSDKFailReason.INIT_FAIL;
                state = OverclockRunningState.InitializeFailed;
                LogWriter<OverclockingAMDModel>.log_info("HPOmenCap not runing", nameof(InitializeAsync));
                return state;
            }
            // get AMD CPU type
            var type = AMDSDKHelper.Instance.GetAMDCPUType();

            // An unrecognized CPU type is only logged. Initialization continues with that type.
            if (AMD_CPU_Type.All == type)
            {
                LogWriter<OverclockingAMDModel>.log_info("GetSupportedCPUType Error no CPU type or Unknown type", nameof(InitializeAsync));
            }

            _cpuType = type;

            LogWriter<OverclockingAMDModel>.log_info($"AMD CPU type : {_cpuType}", nameof(InitializeAsync));

            var current = await OverClockingHelper.GetCurrentAsync(_cpuType);

            // A missing reading, or 99 in either field, counts as a failed read. Only then is
            // CheckAmdSDKFailReason run to refine the reason.
            if (!current.HasValue || current.Value.multiplier == 99 || current.Value.voltage == 99)
            {
                SanityCheckHelper.AmdSDKInitFailReason = OverClockingSDKFailReason.INIT_FAIL;
                CheckAmdSDKFailReason();
                state = OverclockRunningState.InitializeFailed;
                return state;
            }

            LogWriter<OverclockingAMDModel>.log_info($"GetCurrentAsync : multiplier : {current.Value.multiplier.ToString()}, voltage :{current.Value.voltage.ToString()}", nameof(InitializeAsync));
            // get max value for bios table. It should be assigned only for debug tool normally
            var maxValue = await OverClockingHelper.GetMaxLimitOverclockingValueAsync();
            // If the BIOS limit is unavailable, the fallback is 200 and 2.000, unless the per-CPU
            // table has an entry for this CPU type and the fourth part of the processor name.
            if (!maxValue.HasValue)
            {
                LogWriter<OverclockingAMDModel>.log_info("GetMaxLimitOverclockingValueAsync BIOS failed", nameof(InitializeAsync));
                maxValue = new TEMPVALUE() { multiplier = 200, voltage = 2.000 };

                // The table's first field is divided by 25 in integer arithmetic to get the
                // multiplier, and the second field is used as the voltage. For example, a first
                // field of 3600 gives a multiplier of 144, and 3610 also gives 144.
                if (OCAMDUIConstants.CPUInfo.ContainsKey(_cpuType))
                {
                    var split = HardwareInfo.ProcessorNameParts[3];
                    if (OCAMDUIConstants.CPUInfo[_cpuType].ContainsKey(split))
                    {
                        maxValue = new TEMPVALUE()
                        {
                            multiplier = (Convert.ToInt32(OCAMDUIConstants.CPUInfo[_cpuType][split][0])) / 25,
                            voltage = Convert.ToDouble(OCAMDUIConstants.CPUInfo[_cpuType][split][1])
                        };
                    }
                }
            }

            // A zero in either field falls back to the limits from the loaded data, so the clamps
            // below never work against zero.
            if(maxValue.Value.multiplier == 0 || 0 == maxValue.Value.voltage)
            {
                maxValue = _ocMaxValue;
                LogWriter<OverclockingAMDModel>.log_info("0 == maxValue.Value.multiplier || 0.0 == maxValue.Value.voltage", nameof(InitializeAsync));

            }
            // when both values have been given
            if (maxValue.Value.multiplier > _ocMinValue.multiplier && maxValue.Value.voltage > _ocMinValue.voltage)
            {
                // Both fields are accepted together only when each exceeds its minimum. Otherwise
                // _ocMaxValue keeps the loaded limits, but the clamps below still use maxValue.
                _ocMaxValue.multiplier = maxValue.Value.multiplier;
                _ocMaxValue.voltage = maxValue.Value.voltage;
            }

            // Each field is clamped on its own. For example, a current reading of 160 and 1.45
            // against a maximum of 150 and 1.5 gives 150 and 1.45.
            if (current.Value.multiplier <= maxValue.Value.multiplier)
                _ocTempValue.multiplier = current.Value.multiplier;
            else
            {
                LogWriter<OverclockingAMDModel>.log_info("The initial multiplier bigger than maximum multiplier", nameof(InitializeAsync));
                _ocTempValue.multiplier = maxValue.Value.multiplier;
            }
            if (current.Value.voltage <= maxValue.Value.voltage)
                _ocTempValue.voltage = current.Value.voltage;
            else
            {
                LogWriter<OverclockingAMDModel>.log_info("The initial voltage bigger than maximum voltage", nameof(InitializeAsync));
                _ocTempValue.voltage = maxValue.Value.voltage;
            }

            // Snaps the voltage down to the 0.00625 grid that the voltage slider steps on.
            _ocTempValue.voltage = SetupVoltageFormat(_ocTempValue.voltage);

            // Starts as Default and becomes Custom when the hardware default differs from the
            // applied values. The mode is reported to SetAdvSystemVitalInfo.
            var ocMode = (int)Models.OCAMDFactoryResetMode.Default;
            var hwDef = await OverClockingHelper.GetHardwareDefaultClockingValueAsync();

            if (!hwDef.HasValue)
            {
                //BIOS failed clock not found, save value into registry
                var hwVoltageRegistrySaveString = _ocTempValue.multiplier.ToString(OverClockingHelper.ENUSCultureInfo) + "," +
                       _ocTempValue.voltage.ToString(OverClockingHelper.ENUSCultureInfo);

                // Without a hardware default, the applied values are saved as AMDDef in en-US
                // format. GetOCButtonCollection later compares against this value to decide
                // whether Reset is enabled.
                OverClockingHelper.WriteRegStringValueAsync("AMDDef", hwVoltageRegistrySaveString);
            }
            else
            {
                // overclock applied
                if (hwDef.Value.multiplier != _ocTempValue.multiplier ||
                    hwDef.Value.voltage != _ocTempValue.voltage)
                {
                    // Any difference in either field marks the mode as Custom. For example, a
                    // default of 135 and 1.2 against an applied 140 and 1.2 is Custom.
                    ocMode = (int)Models.OCAMDFactoryResetMode.Custom;
                }
            }
            
            SystemInfoHelper.SetAdvSystemVitalInfo("LegacyOCAMD", ocMode, _ocTempValue.multiplier, _ocTempValue.voltage);
            // get history chart data, format for multipier and voltage should be diffence:multipier is int, and voltage is float. 
            var historyCollection = await OverClockingHelper.GetHistoryDataAsync();
            // With no stored history, the applied values are added as the single first entry and
            // written to AMDProf1. The charts therefore never start empty.
            if (historyCollection[UIType.CPU].Count == 0)
            {
                historyCollection[UIType.CPU].Add(new BarChartDATA { Yvalue = _ocTempValue.multiplier, YDT = DateTime.Now });
                historyCollection[UIType.Voltage].Add(new BarChartDATA { Yvalue = _ocTempValue.voltage, YDT = DateTime.Now });
                // The text stored is multiplier, voltage and timestamp, each followed by a comma
                // and formatted with the en-US culture. For example: "135,1.2,<timestamp>,".
                var history = string.Concat(historyCollection[UIType.CPU][0].Yvalue.ToString(OverClockingHelper.ENUSCultureInfo), ",",
                    historyCollection[UIType.Voltage][0].Yvalue.ToString(OverClockingHelper.ENUSCultureInfo), ",",
                    historyCollection[UIType.CPU][0].YDT.ToString(OverClockingHelper.ENUSCultureInfo), ",");

                OverClockingHelper.WriteRegStringValue("AMDProf1", history);

            }
            // The loaded history is copied into new collections. Charts built before this point
            // would still hold the old, empty collections.
            _multiplierData = new ObservableCollection<BarChartDATA>(historyCollection[UIType.CPU]);
            _voltageData = new ObservableCollection<BarChartDATA>(historyCollection[UIType.Voltage]);

            // See if it is first time to use the Overclocking feature.
            var welcome = await OverClockingHelper.GetRegValueAsync("WelCome", true);

            // A missing WelCome value defaults to true, so a first run returns FirstUse and the
            // welcome page is shown.
            if (Convert.ToBoolean(welcome))
            {
                state = OverclockRunningState.FirstUse;// go to welcome page
            }
            else
            {
                state = OverclockRunningState.Normal;
            }

            // With no ApplyMask value, the reminder starts on and 1 is stored. Otherwise any
            // nonzero stored integer turns the reminder on.
            var mask = await OverClockingHelper.GetRegValueAsync("ApplyMask");
            // See if it is first time to use OCAMD, then create the mask init value.
            if (null == mask)
            {
                OverClockingHelper.WriteRegIntValueAsync("ApplyMask", 1);
                _hardCodeVol.maskApplyRemind = true;
            }
            else
            {
                _hardCodeVol.maskApplyRemind = Convert.ToBoolean(int.Parse(mask.ToString()));
            }

            return state;
        }

        /// <summary>
        /// Works in units of 0.00001 V. It rounds up to a whole unit, then drops the remainder
        /// modulo 625 so the result lies on the 0.00625 V grid. For example, 1.23456 becomes
        /// 123456, and 123456 % 625 = 331, which leaves 123125 and returns 1.23125. If floating
        /// error lifts a value that is already on the grid just above a whole number, Ceiling adds
        /// one unit and the remainder step removes it again.
        /// </summary>
        public double SetupVoltageFormat(double voltage)
        {
            double step = 625d;
            double voltageFormat = Math.Ceiling(voltage * 100000);
            LogWriter<OverclockingAMDModel>.log_info($"Volt in {voltage} out {voltageFormat}", nameof(SetupVoltageFormat));

            if (0.0 != voltageFormat % step)
            {
                double diff = voltageFormat % step;
                voltageFormat -= diff;
            }

            LogWriter<OverclockingAMDModel>.log_info($"Volt Final out {voltageFormat}", nameof(SetupVoltageFormat));
            return voltageFormat / 100000;
        }

        /// <summary>
        /// Setting true starts a low-priority background thread running TrackCPUInfo. Setting false
        /// only clears the flag, and the running loop exits after its current wait.
        /// </summary>
        public bool TrackingCPUInfo
        {
            get => _trackingCPUInfo;

            set
            {
                _trackingCPUInfo = value;

                if (_trackingCPUInfo)
                {
                    var tracking = new Thread(TrackCPUInfo)
                    {
                        IsBackground = true,
                        Priority = ThreadPriority.Lowest
                    };

                    tracking.Start();
                }
            }
        }
        

        /// <summary>
        /// Order matters here. The current P-state is read first, the multiplier is set for that
        /// state, then after a 500 ms pause the voltage is set. Each failure logs and returns false
        /// at once, so if only the voltage call fails, the new multiplier remains set.
        /// </summary>
        private async Task<bool> SetOverclockValues(double multiplier, double voltage)
        {
            var res = false;
            // Rounding to five decimals matches the 0.00001 V units used by SetupVoltageFormat.
            voltage = Math.Round(voltage, 5);

            var pState = await OverClockingHelper.GetCurrentPStateAsync();
            if (!pState.HasValue)
            {
                LogWriter<OverclockingAMDModel>.log_info($"GetCurrentPStateAsync failed", nameof(SetOverclockValues));
                return res;
            }

            // The cast to uint drops any fraction. For example, a slider value of 140.7 is sent as
            // 140.
            if (!await OverClockingHelper.SetCurrentFIDAsync(pState.Value, (uint)multiplier))
            {
                LogWriter<OverclockingAMDModel>.log_info($"SetCurrentFIDAsync failed with pState : {(AMD_PState)pState.Value}, value : {multiplier.ToString()} ", nameof(SetOverclockValues));
                return res;
            }

            // Apply some delay after set overclock multiplier
            await Task.Delay(500);

            //after the FID set, set the Voltage
            if (!await OverClockingHelper.SetVoltageAsync(pState.Value, voltage))
            {
                LogWriter<OverclockingAMDModel>.log_info($"SetVoltageAsync failed with pState : {(AMD_PState)pState.Value}, value : {voltage.ToString()}", nameof(SetOverclockValues));
                return res;
            }

            res = true;
            return res;
        }

        /// <summary>
        /// Overclocking
        /// </summary>
        /// <param name="multiplier"></param>
        /// <param name="voltage"></param>
        /// <returns></returns>
        public async Task<bool> DoOverclockAsync(double multiplier, double voltage)
        {
            // State changes only after both hardware calls succeed. On failure, _ocTempValue and
            // the history stay as they were.
            var res = false;

            // FID CPU multipier
            res = await SetOverclockValues(multiplier, voltage);
            if (!res)
            {
                // The data will not be persisted
                return res;
            }

            var updatetDT = DateTime.Now;

            // update new settings
            _ocTempValue = new TEMPVALUE
            {
                multiplier = (int)multiplier,
                voltage = voltage
            };

            // History is capped at five entries. For example, with five entries the oldest pair is
            // removed, leaving four, and the new pair makes five again. Both lists are trimmed
            // together to keep their index pairing.
            if (_multiplierData.Count == 5)
            {
                _multiplierData.RemoveAt(0);
                _voltageData.RemoveAt(0);
            }

            _multiplierData.Add(new BarChartDATA { Yvalue = _ocTempValue.multiplier, YDT = updatetDT });
            _voltageData.Add(new BarChartDATA { Yvalue = _ocTempValue.voltage, YDT = updatetDT });

            // persist overclocking value history
            OverClockingHelper.SaveUserOverclockingDataAsync(_ocTempValue, _multiplierData, _voltageData);
            LogWriter<OverclockingAMDModel>.log_info("Save user setting completed", nameof(DoOverclockAsync));    
            res = true;

            return res;
        }
        /// <summary>
        /// get amd cpu type
        /// </summary>
        public AMD_CPU_Type AMDCPUType => _cpuType;

        /// <summary>
        /// return bios multipier max (CPU) and voltage max.
        /// </summary>
        public TEMPVALUE MaximumOverclockingValue => _ocMaxValue;

        /// <summary>
        /// return min th CPU multiplier and voltage
        /// </summary>
        public TEMPVALUE MinimumOverclockingValue => _ocMinValue;

        /// <summary>
        /// return CPU multiplier and voltage current
        /// </summary>
        public TEMPVALUE CurrentOverclockingValue => _ocTempValue;

        /// <summary>
        /// return multiplier history value
        /// </summary>
        public ObservableCollection<BarChartDATA> MultiplierHistory => _multiplierData;

        /// <summary>
        /// return volage history values
        /// </summary>
        public ObservableCollection<BarChartDATA> VoltageHistory => _voltageData;

        /// <summary>
        /// The info tooltip shown beside a slider.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IMenuItem GetSliderInfoTipMenuItem(UIType type)
        {
            // An unmatched type gives empty text and a null style. MenuData carries the type name
            // so the click handlers can parse it back into a UIType.
            var tipDesc = string.Empty;
            Style style = null;
            switch (type)
            {
                case UIType.CPU:
                    tipDesc = OCAMDMainResource.Text_CoreMultiplier_Description;
                    style = Application.Current.Resources["StyleMultiplierInfoToolTip"] as Style;
                    break;
                case UIType.Voltage:
                    tipDesc = OCAMDMainResource.Text_CoreVoltage_Description;
                    style = Application.Current.Resources["StyleVoltageInfoToolTip"] as Style;
                    break;
            }

            return new OCAMDMenuItem
            {
                MenuName = tipDesc,
                MenuImage = "/IXVEVO.Omen.OverclockingAMDModule;component/Assets/group-3.png",
                MenuStyle = style,
                MenuVisibility = false,
                MenuCommand = new DelegateCommand<string>(OnSliderInfoTipClick),
                MenuData = type.ToString()
            };
        }

        /// <summary>
        /// The item name and data are both the type name. OnSliderInfoButtonClick parses that name
        /// back with Enum.Parse.
        /// </summary>
        public IMenuItem GetSliderInfoMenuItem(UIType type)
        {
            return new MenuItem
            {
                MenuName = type.ToString(),
                MenuStyle = Application.Current.Resources["FlashingRedDotButtonStyle"] as Style,
                MenuVisibility = false,
                MenuCommand = new DelegateCommand<string>(OnSliderInfoButtonClick),
                MenuData = type.ToString()
            };
        }
        #region "Slider"
        /// <summary>
        /// The Min and Max set here are replaced by SliderSection with the loaded limits. The
        /// 0.00625 tick matches the grid that SetupVoltageFormat snaps to.
        /// </summary>
        private SliderMenuItem GetVoltageSliderMenuItem()
        {
            var infoTip = GetSliderInfoTipMenuItem(UIType.Voltage);
            var infoButton = GetSliderInfoMenuItem(UIType.Voltage);

            return new SliderMenuItem
            {
                MenuName = OCAMDMainResource.Text_OCAMD_CORE_VOLTAGE,
                UIType = UIType.Voltage,
                DisplayUnit = OCAMDMainResource.Text_Symbol_Voltage,
                DisplayFontSize = 18,
                TickFrequency = 0.00625,
                Min = 0.00625,
                Max = 1.381,
                Value = _ocTempValue.voltage,
                MenuStyle = Application.Current.Resources["StyleCpuVoltagerSlider"] as Style,
                LeftArrowButton = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleLeftArrowButtonCPUVoltage"] as Style
                },
                RightArrowButton = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleRightArrowButtonCPUVoltage"] as Style
                },
                DisplayValueItem = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleTextBlockSliderValueCPUVoltage"] as Style,
                },
                InfoButtonMenuItem = infoButton,
                InfoToolTipMenuItem = infoTip,
                MenuEnabled = true
            };
        }

        /// <summary>
        /// The tick of 1 keeps the multiplier at whole steps. As with the voltage slider,
        /// SliderSection overwrites Min and Max after creation.
        /// </summary>
        private SliderMenuItem GetMultiplierSliderMenuItem()
        {
            var infoTip = GetSliderInfoTipMenuItem(UIType.CPU);
            var infoButton = GetSliderInfoMenuItem(UIType.CPU);

            return new SliderMenuItem
            {
                MenuName = OCAMDMainResource.Text_OCAMD_CoreMultiplier,
                UIType = UIType.CPU,
                DisplayUnit = OCAMDMainResource.Text_Symbol_CPU_Multipiler,
                DisplayFontSize = 48,
                TickFrequency = 1,
                Value = _ocTempValue.multiplier,
                Min = 120,
                Max = 159,
                MenuStyle = Application.Current.Resources["StyleCpuMultipilerSlider"] as Style,
                MenuCommand = new DelegateCommand<string>(OnMouseMoveInSlider),
                MenuData = OCAMDMainResource.Text_OCAMD_CoreMultiplier,
                LeftArrowButton = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleLeftArrowButtonCPUMultipiler"] as Style
                },
                RightArrowButton = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleRightArrowButtonCPUMultipiler"] as Style
                },
                DisplayValueItem = new MenuItem
                {
                    MenuStyle = Application.Current.Resources["StyleTextBlockSliderValueCPUMultipiler"] as Style
                },
                InfoButtonMenuItem = infoButton,
                InfoToolTipMenuItem = infoTip,
                MenuEnabled = true
            };
        }

        /// <summary>
        /// On failure it returns false with the outputs left at -1 and null. On success, the first
        /// returned byte is the mode index, and the same buffer is passed on to decode the speed
        /// list.
        /// </summary>
        public bool GetMemoryInfoFromWMI(out int memModeIndex, out List<int> memSpeed)
        {
            bool checkOC = false;
            memModeIndex = -1;
            memSpeed = null;

            this.LogInfo($"{memLogPrefix} Calling DeviceLib:CheckMemoryOCByWMI...");
            byte[] returnValue;
            checkOC = DeviceLibSingletonModel.Instance.CheckMemoryOCByWMI(out returnValue);
            if (!checkOC)
            {
                return checkOC;
            }

            memModeIndex = returnValue[0];
            memSpeed = DeviceLibSingletonModel.Instance.GetXMPMemorySpeedData(returnValue);
            checkOC = true;
            return checkOC;
        }

        /// <summary>
        /// Blocks on the WMI call by waiting on Result. Turbo sends a four-byte payload whose first
        /// byte is set, and any other mode sends four zero bytes. The system reboots only when the
        /// call returns zero.
        /// </summary>
        public void SetMemoryModeToWmi(XMPMode mode)
        {
            this.LogInfo($"{memLogPrefix} Set Memory [{mode}]");
            byte[] setCommand = new byte[4];
            if(mode == XMPMode.Turbo)
            {
                setCommand = new byte[] { 0x01, 0x00, 0x00, 0x00 };
            }

            var setMemoryModeResult = Task.Run(async () =>
            {
                return await UtilitySingleton.Instance.ExcuteWMICommand(131080, 25, 4, setCommand, 128);

            }).Result;

            // A nonzero return code leaves the mode unchanged and skips the reboot.
            if (setMemoryModeResult.ReturnCode != 0)
            {
                //Memory OC is not supported.
                return;
            }
            UtilitySingleton.Instance.RebootSystem();
        }

        /// <summary>
        /// A null item is ignored. Otherwise only its check state is set.
        /// </summary>
        public void SetTopNavMenuButton(IMenuItem menuItem, bool v)
        {
            if (null == menuItem)
            {
                return;
            }

            menuItem.MenuChecked = v;
        }

        /// <summary>
        /// Each pass builds fresh info items, fills utilization and temperature, and publishes
        /// them. It then waits for the update interval on a local event that is never set, so
        /// WaitOne always waits the full timeout. The counter and the event are released after the
        /// flag is cleared.
        /// </summary>
        private async void TrackCPUInfo()
        {
            var cpuCounter = new PerformanceCounter
            {
                CategoryName = "Processor",
                CounterName = "% Processor Time",
                InstanceName = "_Total"
            };

            var waitHandle = new AutoResetEvent(false);

            double? utilization = null;
            double? temperature = null;

            while (_trackingCPUInfo)
            {
                // New items are built on every pass, so each published collection is independent
                // of the previous one.
                var list = GetCPUInfoList();

                try
                {
                    // The first NextValue call of a rate counter returns 0. If a read throws, the
                    // value from the previous pass is kept, because the variable lives outside the
                    // loop.
                    utilization = Math.Floor(cpuCounter.NextValue());
                }
                catch (Exception ex)
                {
                    LogWriter<OverclockingAMDModel>.log_error(ex, nameof(TrackCPUInfo));
                }

                if (utilization != null)
                {
                    list[OCAMDMainResource.Text_CPU_Utilization].ValueMenuItem.MenuName = Math.Floor((double)utilization).ToString();
                }

                // A null temperature leaves the initial text in place for this pass, because the
                // list was rebuilt.
                temperature = await OverClockingHelper.GetCPUTemperatureAsync();

                if (null != temperature)
                {
                    list[OCAMDMainResource.Text_CPU_Temperature].ValueMenuItem.MenuName = Math.Floor((double)temperature).ToString();
                }

                OverclockingSelectEvent<ObservableCollection<CPUInfoMenuItem>>.Instance.Publish(new ObservableCollection<CPUInfoMenuItem>(list.Values));

                waitHandle.WaitOne(OCAMDUIConstants.OverclockingUpdateWaitTime);
            }

            if (null != cpuCounter)
            {
                cpuCounter.Dispose();
            }

            if (null != waitHandle)
            {
                waitHandle.Close();
            }
        }

        /// <summary>
        /// Returns the live history collection rather than a copy, so the charts follow later
        /// changes. An unknown type gives a new empty collection.
        /// </summary>
        public ObservableCollection<BarChartDATA> GetOCHistoryData(UIType uiType)
        {
            var res = new ObservableCollection<BarChartDATA>();

            switch (uiType)
            {
                case UIType.CPU:
                    res = _multiplierData;
                    break;

                case UIType.Voltage:
                    res = _voltageData;
                    break;
            }

            return res;
        }
        #endregion

        #region "OC Page"
        /// <summary>
        /// With the reminder off, the overclock starts at once, and the packet carries the pending
        /// and applied values for the view. With it on, only the warning is shown, and the apply
        /// waits for OnWarningApplyButtonClick.
        /// </summary>
        private void OnApply(object obj)
        {
            var showWarning = _hardCodeVol.maskApplyRemind;

            if (!showWarning)
            {
                // the apply dialog is not shown, otherwise the warning dialog will take the action.
                confirm_apply_overclocking();
            }

            var msgItem = WarningVisible;
            msgItem.MenuVisibility = showWarning;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.WarningVisible = msgItem;
            // The value fields are added only when applying directly. The warning path publishes
            // them later from its own handler.
            if (!showWarning)
            {
                data.MultiplierChangeAction = _multiplierChangeAction;
                data.Multiplier = (int)_cpuSliderItem.Value;
                data.VoltageChangeAction = _voltageChangeAction;
                data.Voltage = _voltageSliderItem.Value;
                data.CurrentMultiplier = _ocTempValue.multiplier;
                data.CurrentVoltage = _ocTempValue.voltage;
            }

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.OCApplyClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Disables Apply and Discard and sends the applied values, so the view can move the
        /// sliders back. _ocTempValue is not changed.
        /// </summary>
        private void OnDiscardChange(object obj)
        {
            _ocBtnApply.MenuEnabled = false;
            _ocBtnDiscardChange.MenuEnabled = false;


            var oCButtonCollection = new ObservableCollection<IMenuItem>
            {
                _ocBtnResetDefault,
                _ocBtnDiscardChange,
                _ocBtnApply
            };

            dynamic data = new System.Dynamic.ExpandoObject();
            data.OCButtonCollection = oCButtonCollection;
            data.Multiplier = _ocTempValue.multiplier;
            data.Voltage = _ocTempValue.voltage;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.OCDiscardChangesClick,
                UpdateContent = data
            });
        }

        // show the warning to show restore message
        private void OnResetDefault(object obj)
        {
            // A fresh restore item is made visible and sent in the packet. The hardware is not
            // touched until OnRestoreApplyClick.
            var visible = RestoreVisibile;
            visible.MenuVisibility = true;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.RestoreVisibile = visible;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.OCRestoreDefaultsClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Reads the pending slider values, applies them and, on success, updates the buttons and
        /// reports Custom mode. Because this is async void, callers continue before it finishes,
        /// and a failure only logs, leaving the buttons as they were.
        /// </summary>
        private async void confirm_apply_overclocking()
        {
            var multiplier = _cpuSliderItem.Value;
            var voltage = _voltageSliderItem.Value;

            LogWriter<OverclockingAMDModel>.log_info($"[Begin to set overclock value : multiplier = {multiplier}, voltage = {voltage}]", nameof(confirm_apply_overclocking));
            var isSet = await DoOverclockAsync(multiplier, voltage);
            if (!isSet)
            {
                LogWriter<IOverclockingAMDModel>.log_info($"Set Overclock failed with m = {multiplier} and v = {voltage}", nameof(confirm_apply_overclocking));
                return;
            }
            LogWriter<OverclockingAMDModel>.log_info($"[Set overclock value : multiplier = {multiplier}, voltage = {voltage} success]", nameof(confirm_apply_overclocking));

            // set the mask value into registry
            var ocApplyMask = _hardCodeVol.maskApplyRemind ? 1 : 0;
            // The reminder choice made in the warning checkbox is saved only here, after a
            // successful apply.
            OverClockingHelper.WriteRegIntValueAsync("ApplyMask", ocApplyMask);

            _ocBtnApply.MenuEnabled = false;
            _ocBtnDiscardChange.MenuEnabled = false;
            // After a successful apply the values differ from the default as far as the page
            // knows, so Reset is enabled again.
            _ocBtnResetDefault.MenuEnabled = true;

            var oCButtonCollection = new ObservableCollection<IMenuItem>
            {
                _ocBtnResetDefault,
                _ocBtnDiscardChange,
                _ocBtnApply
            };

            // Reports the slider values that were applied, before the multiplier is truncated to
            // an integer inside DoOverclockAsync.
            SystemInfoHelper.SetAdvSystemVitalInfo("LegacyOCAMD", (int)Models.OCAMDFactoryResetMode.Custom, multiplier, voltage);

            dynamic data = new System.Dynamic.ExpandoObject();
            data.OCButtonCollection = oCButtonCollection;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.ConfirmOverclockComplete,
                UpdateContent = data
            });
        }
        #endregion

        #region "Complete Tutorial Page"

        /// <summary>
        /// Writes Tutorial as 0, which OnWelcomeButtonClick reads as "do not show the tutorial". It
        /// then hides the cached completion tip.
        /// </summary>
        private void OnCompleteTutorial(object obj)
        {
            // not show the tutorial in the next time
            OverClockingHelper.WriteRegIntValueAsync("Tutorial", 0);

            var menuItem = CompleteTutorialItem;
            menuItem.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.CompleteTutorialItem = menuItem;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.CompleteTutorialClick,
                UpdateContent = data
            });
        }

        #endregion

        #region "Restore Page"
        /// <summary>
        /// Reapplies the hardware default through DoOverclockAsync, so the restore also adds a
        /// history entry. If no default can be read, nothing changes and no event is published.
        /// </summary>
        private async void OnRestoreApplyClick(object obj)
        {
            var hwDef = await OverClockingHelper.GetHardwareDefaultClockingValueAsync();
            if (!hwDef.HasValue)
            {
                LogWriter<IOverclockingAMDModel>.log_info("GetHardwareDefaultClockingValueAsync failed", nameof(OnRestoreApplyClick));
                return;
            }

            double multiplier = hwDef.Value.multiplier;
            var voltage = hwDef.Value.voltage;
            // Default mode is reported before the values are applied, so it is recorded even when
            // the apply then fails.
            SystemInfoHelper.SetAdvSystemVitalInfo("LegacyOCAMD", (int)Models.OCAMDFactoryResetMode.Default, multiplier, voltage);

            LogWriter<OverclockingAMDModel>.log_info($"[Begin to set overclock value : multiplier = {multiplier}, voltage = {voltage}]", nameof(OnRestoreApplyClick));
            var isSet = await DoOverclockAsync(multiplier, voltage);
            if (!isSet)
            {
                LogWriter<IOverclockingAMDModel>.log_info($"Set Overclock failed with m = {multiplier} and v = {voltage}",nameof(OnRestoreApplyClick));
                return;
            }

            LogWriter<OverclockingAMDModel>.log_info($"[Set overclock value : multiplier = {multiplier}, voltage = {voltage} success]", nameof(OnRestoreApplyClick));
            // All three buttons are disabled, because after a restore there is nothing pending and
            // the values already match the default.
            _ocBtnApply.MenuEnabled = _ocBtnDiscardChange.MenuEnabled = _ocBtnResetDefault.MenuEnabled = false;

            var oCButtonCollection = new ObservableCollection<IMenuItem>
            {
                _ocBtnResetDefault,
                _ocBtnDiscardChange,
                _ocBtnApply
            };


            var remind = RestoreVisibile;
            remind.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.Multiplier = multiplier;
            data.Voltage = voltage;
            data.RestoreVisibile = remind;
            data.OCButtonCollection = oCButtonCollection;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.RestoreApplyClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Only hides the restore prompt. No values change.
        /// </summary>
        private void OnRestoreCancelClick(object obj)
        {
            var restore = RestoreVisibile;
            restore.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.RestoreVisibile = restore;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.RestoreCancelClick,
                UpdateContent = data
            });
        }
        #endregion

        #region "Bar Chart"
        /// <summary>
        /// Publishes with no content. The view decides what hovering over the chart does.
        /// </summary>
        private void OnMouseMoveInBarchart(object obj)
        {
            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.MouseOverOnBarchart,
                UpdateContent = null

            });
        }
        #endregion

        #region "Slider"
        /// <summary>
        /// Also publishes with no content, for pointer movement over the multiplier slider.
        /// </summary>
        private void OnMouseMoveInSlider(object obj)
        {
            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.MouseMoveInSlider,
                UpdateContent = null

            });
        }
        #endregion

        #region "Warning"
        /// <summary>
        /// The command parameter is the checkbox state. Checked turns the apply reminder off in
        /// memory only, and confirm_apply_overclocking persists it after a successful apply.
        /// </summary>
        private void OnNoRemindMeAgainCheck(object obj)
        {
            var check = Convert.ToBoolean(obj);
            _hardCodeVol.maskApplyRemind = !check;
        }
        #endregion

        #region "Welcome Page"
        /// <summary>
        /// Writes WelCome as 0, so the next InitializeAsync returns Normal instead of FirstUse. The
        /// tutorial is shown when the Tutorial value is missing, is not an integer, or is nonzero.
        /// </summary>
        private async void OnWelcomeButtonClick(object obj)
        {
            // save information
            OverClockingHelper.WriteRegIntValueAsync("WelCome", 0);

            var tutorialVisible = TutorialVisible;
            int tutorial = 0; // see if show the tutorial: not zero
            var tutorialValue = await OverClockingHelper.GetRegValueAsync("Tutorial");

            // A missing or unparsable value counts as a first visit, so the tutorial is forced on.
            if (null == tutorialValue || false == Int32.TryParse(tutorialValue.ToString(), out tutorial))
            {
                _hardCodeVol.MaskTutorial = true;
                tutorialVisible.MenuVisibility = true;
            }
            else
            {
                _hardCodeVol.MaskTutorial = Convert.ToBoolean(tutorial);
                if (_hardCodeVol.MaskTutorial)
                {
                    tutorialVisible.MenuVisibility = true;
                }
            }

            dynamic data = new System.Dynamic.ExpandoObject();
            data.RunningState = OverclockRunningState.Normal;
            data.TutorialVisible = tutorialVisible;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.WelcomeClick,
                UpdateContent = data
            });
        }
        #endregion

        #region "New Feature"
        /// <summary>
        /// Publishes a hidden copy of the feature item. The view uses it to dismiss the mask.
        /// </summary>
        private void OnTabOnNewFeatureComingMask(object obj)
        {
            var newFeatureItem = NewFeatureCommingItem;
            newFeatureItem.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.NewFeatureCommingItem = newFeatureItem;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.NewComingFeatureTabbed,
                UpdateContent = data
            });
        }
        #endregion

        #region "Tutorial"
        /// <summary>
        /// Skipping hides the tutorial, returns to normal running, and sets the tutorial state to
        /// None. Start differs only in the tutorial state it sends.
        /// </summary>
        private void OnTutorialSkipButtonClick(object obj)
        {
            var tutorialItem = TutorialVisible;
            tutorialItem.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.TutorialVisible = tutorialItem;
            data.RunningState = OverclockRunningState.Normal;
            data.TutorialState = TutorialState.None;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.TutorialSkipClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Starts the tutorial at its first step, the red dot on the history section.
        /// </summary>
        private void OnTutorialStartButtonClick(object obj)
        {
            var tutorialItem = TutorialVisible;
            tutorialItem.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.TutorialVisible = tutorialItem;
            data.RunningState = OverclockRunningState.Normal;
            data.TutorialState = TutorialState.ShowOverclockinHistoryRedDot;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.TutorialStartClick,
                UpdateContent = data
            });
        }
        #endregion

        #region "Warning Mask Panel"
        /// <summary>
        /// Only hides the warning. The pending slider values are kept.
        /// </summary>
        private void OnWarningCancelButtonClick(object obj)
        {
            var waring = WarningVisible;
            waring.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.WarningVisible = waring;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.WarningCancelClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Sends the same value fields as a direct apply, plus the current no-remind state. The
        /// apply itself starts after the event is published.
        /// </summary>
        private void OnWarningApplyButtonClick(object obj)
        {
            var waring = WarningVisible;
            waring.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.WarningVisible = waring;
            data.MultiplierChangeAction = _multiplierChangeAction;
            data.Multiplier = (int)_cpuSliderItem.Value;
            data.VoltageChangeAction = _voltageChangeAction;
            data.Voltage = _voltageSliderItem.Value;
            data.CurrentMultiplier = _ocTempValue.multiplier;
            data.CurrentVoltage = _ocTempValue.voltage;
            // This reports the inverse of maskApplyRemind, which matches the checkbox state set
            // through OnNoRemindMeAgainCheck.
            data.NoRemindMeChecked = _hardCodeVol.maskApplyRemind ? false : true;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.WarningApplyClick,
                UpdateContent = data
            });
            // apply the overclocking values
            confirm_apply_overclocking();
        }
        #endregion

        #region "Slider"
        /// <summary>
        /// Compares the new slider value with the applied value. A difference enables Apply and
        /// Discard, but a return to the applied value does not disable them here. An unknown type
        /// returns without publishing.
        /// </summary>
        private void OnSliderValueChanged(UIType type, double value)
        {
            bool valueChanged = false;
            switch (type)
            {
                case UIType.CPU:
                    if (value != _ocTempValue.multiplier)
                    {
                        valueChanged = true;
                    }

                    break;
                case UIType.Voltage:
                    if (value != _ocTempValue.voltage)
                    {
                        valueChanged = true;
                    }
                    break;
                default:
                    return;
            }

            // For example, with 135 applied, moving the slider to 137 enables both buttons, and
            // moving it back to 135 leaves them enabled.
            if (valueChanged)
            {
                _ocBtnDiscardChange.MenuEnabled = true;
                _ocBtnApply.MenuEnabled = true;
            }

            var oCButtonCollection = new ObservableCollection<IMenuItem>
            {
                _ocBtnResetDefault,
                _ocBtnDiscardChange,
                _ocBtnApply
            };

            dynamic data = new System.Dynamic.ExpandoObject();
            data.UIType = type;
            data.Value = value;
            data.OCButtonCollection = oCButtonCollection;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.SliderValueChanged,
                UpdateContent = data
            });
        }

        /// <summary>
        /// The string comes from the item's MenuData, which holds a UIType name. A fresh tip item
        /// is made visible and sent for that slider.
        /// </summary>
        private void OnSliderInfoButtonClick(string obj)
        {
            var type = (UIType)Enum.Parse(typeof(UIType), obj);

            var infoTip = GetSliderInfoTipMenuItem(type);
            infoTip.MenuVisibility = true;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.InfoToolTipMenuItem = infoTip;
            data.UIType = type;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.SliderInfoButtonClick,
                UpdateContent = data
            });
        }

        /// <summary>
        /// Same parsing as the info button. It sends a hidden tip, so the view closes that slider's
        /// tooltip.
        /// </summary>
        private void OnSliderInfoTipClick(string obj)
        {
            var type = (UIType)Enum.Parse(typeof(UIType), obj);

            var infoTip = GetSliderInfoTipMenuItem(type);
            infoTip.MenuVisibility = false;

            dynamic data = new System.Dynamic.ExpandoObject();
            data.InfoToolTipMenuItem = infoTip;
            data.UIType = type;

            OverclockingSelectEvent<UIActionPacket>.Instance.Publish(new UIActionPacket
            {
                Action = UserActions.SliderInfoToolTipCloseButtonClick,
                UpdateContent = data
            });
        }
        #endregion
    }
}
