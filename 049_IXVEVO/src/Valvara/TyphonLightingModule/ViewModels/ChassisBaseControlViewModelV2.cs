/*
 * Builds and keeps the chassis lighting zone picker: a collection of pairs, each joining a
 * clickable zone button with the polygon that shows that zone's colour. A click on a button runs
 * the shared command, which finds a zone by its 1-based number, checks only that zone's button and
 * publishes the zone's brush on the colour picker event. The constructor subscribes to two events:
 * one records the latest lighting mode in _oldMode, and the other goes to an overridable hook.
 * RefreshColor and UpdateColorInfo copy brushes between an array and the collection by position,
 * and the two converters map between the effect enum and the mode enum. IsSupportInternalLighting,
 * set in the constructor, decides whether Get10ZoneButtonCollection adds a tenth zone.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.Common.Events;
using System.Windows;
using IXVEVO.Omen.TyphonLightingModule.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common;
using System.Windows.Media;

namespace IXVEVO.Omen.TyphonLightingModule.ViewModels
{
    /// <summary>
    /// Base view model for chassis lighting pages. It holds the zone collection, the selected zone
    /// and the shared click command, and it exposes virtual hooks (RefreshLastSetting,
    /// LightingZoneButtonClick, RefreshButtonSelection, SendSetColorCMD) that subclasses can
    /// override.
    /// </summary>
    public class ChassisBaseControlViewModelV2 : BindableBase
    {
        #region Members
        /// <summary>
        /// Lighting model passed into the constructor. The constructor asks it to initialise colour
        /// settings and copies its internal lighting flag from it.
        /// </summary>
        protected ITyphonLightingModel _lightingModel;

        /// <summary>
        /// Holds the last LightingMode published on the chassis lighting event. ModeChange
        /// overwrites it each time the event fires, so it always reflects the most recent publish.
        /// </summary>
        protected LightingMode _oldMode;

        /// <summary>
        /// Upper bound on zones. Get10ZoneButtonCollection yields nine entries, or ten when
        /// internal lighting is supported.
        /// </summary>
        protected const int _totalZone = 10;

        protected SolidColorBrush[] _colorInfo;

        /// <summary>
        /// Index i of this collection is zone number i+1. Every lookup in this class turns a zone's
        /// MenuName into an index with Convert.ToInt32(name) - 1, so the order must match the
        /// numbers.
        /// </summary>
        ObservableCollection<ChassisLightingInfoValue> _zoneButtonCollection;

        ObservableCollection<IMenuItem> _commonButtonCollection;

        bool _isSupportInternalLighting = false;
        #endregion

        #region Properties

        /// <summary>
        /// Setting a new collection through SetProperty raises a change notification, so a bound
        /// view picks up the replacement.
        /// </summary>
        public ObservableCollection<ChassisLightingInfoValue> ZoneButtonCollection 
        { 
            get { return _zoneButtonCollection; } 
            set { SetProperty(ref _zoneButtonCollection, value); } 
        }


        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get { return _commonButtonCollection; }
            set { SetProperty(ref _commonButtonCollection, value); }
        }

        /// <summary>
        /// Read when Get10ZoneButtonCollection runs. Changing it afterwards does not add zone 10
        /// to, or remove it from, a collection that already exists.
        /// </summary>
        public bool IsSupportInternalLighting { get => _isSupportInternalLighting; set => SetProperty(ref _isSupportInternalLighting, value); }

        #endregion

        /// <summary>
        /// Shared converter instance for turning colour strings into brushes.
        /// </summary>
        protected BrushConverter brushConverter = new BrushConverter();

        /// <summary>
        /// Subscriptions are made first, then the model initialises its colour settings, and only
        /// then is the internal lighting flag copied from the model. The flag is therefore in place
        /// before any later call to Get10ZoneButtonCollection decides whether to add zone 10.
        /// </summary>
        public ChassisBaseControlViewModelV2(ITyphonLightingModel lightingModel)
        {
            _lightingModel = lightingModel;
            // Routes default chassis lighting data to the RefreshLastSetting hook, which does
            // nothing unless a subclass overrides it.
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Subscribe(RefreshLastSetting);
            // Routes mode changes to ModeChange, which only records the mode.
            OmenPubSubEventBase<ChassisLightingEvents<LightingMode>, LightingMode>.Instance.Subscribe(ModeChange);
            _lightingModel.InitialColorSettings();
            this.IsSupportInternalLighting = _lightingModel.IsSupportInternalLighting;
        }

        /// <summary>
        /// Hook for reapplying saved lighting data. The base version is empty.
        /// </summary>
        protected virtual void RefreshLastSetting(ChassisLightingDefaultData obj)
        {
        }

        /// <summary>
        /// Stores the published mode without sending anything.
        /// </summary>
        protected void ModeChange(LightingMode obj)
        {
            _oldMode = obj;
        }

        /// <summary>
        /// Handler behind ZoneButtonClickCommand. It treats the command parameter as a
        /// LightingZoneMenuItem and passes its MenuName, a 1-based zone number as a string, to
        /// RefreshButtonSelection.
        /// </summary>
        protected virtual void LightingZoneButtonClick(object obj)
        {
            var lightingMenuItem = obj as LightingZoneMenuItem;
            RefreshButtonSelection(lightingMenuItem.MenuName);
        }

        /// <summary>
        /// Sets typhonSelectedZoneItem and then syncs the UI to it. An empty name means "keep the
        /// currently checked button"; any other value is parsed as a zone number. With either path,
        /// the checked state is then set again and the selected zone's colour is published.
        /// </summary>
        protected virtual void RefreshButtonSelection(string menuName = "")
        {
            if (menuName == string.Empty)
            {
                // Empty-name path: takes the first button whose MenuChecked is true and selects
                // the zone light paired with it.
                typhonSelectedZoneItem = ZoneButtonCollection.Where(item => (item.ZoneButtonMenuItem as MenuItem).MenuChecked).FirstOrDefault().ZoneLightingMenuItem;
            }
            else
            {
                // Number path: "3" becomes index 2, so the third pair's zone light is selected. A
                // value that does not parse as an integer makes Convert.ToInt32 throw.
                typhonSelectedZoneItem = ZoneButtonCollection[Convert.ToInt32(menuName) - 1].ZoneLightingMenuItem as LightingZoneMenuItem;
            }

            // Uses the zone light's numeric MenuName, not the button's display text, so that
            // ChangeZoneButtonStatus can compute the index.
            ChangeZoneButtonStatus((typhonSelectedZoneItem as MenuItem).MenuName);
            // Must follow the assignment above, because ColorTransfer reads the brush of
            // typhonSelectedZoneItem.
            ColorTransfer();
        }

        /// <summary>
        /// Publishes the selected zone's current brush as a CommonColorPickerData tagged
        /// "ColorTransfer", which tells colour picker subscribers which colour the selected zone
        /// has.
        /// </summary>
        protected void ColorTransfer()
        {
            var data = new CommonColorPickerData
            {
                Message = "ColorTransfer",
                Color = typhonSelectedZoneItem.MenuPolygonBrush
            };
            OmenPubSubEventBase<CommonColorPickerEvents<CommonColorPickerData>, CommonColorPickerData>.Instance.Publish(data);
        }

        /// <summary>
        /// Clears the check on every button, then checks the one at zoneName - 1. This leaves at
        /// most one checked button, which the empty-name path of RefreshButtonSelection depends on.
        /// </summary>
        protected void ChangeZoneButtonStatus(string zoneName)
        {
            foreach (var zoneButtonItem in ZoneButtonCollection)
            {
                (zoneButtonItem.ZoneButtonMenuItem as MenuItem).MenuChecked = false;
            }

            (ZoneButtonCollection[Convert.ToInt32(zoneName) - 1].ZoneButtonMenuItem as MenuItem).MenuChecked = true;
        }

        /// <summary>
        /// Applies the brushes to the zones by position: element 0 goes to zone 1, and so on. The
        /// array must hold at least as many entries as the collection, nine or ten, or indexing
        /// throws.
        /// </summary>
        protected void RefreshColor(SolidColorBrush[] allZoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                ChassisLightingInfoValue item = ZoneButtonCollection[i];
                RefreshSingleZoneColor(item.ZoneLightingMenuItem, allZoneColorInfo[i]);
            }
        }

        /// <summary>
        /// Builds a new brush from the RGB of the given one with alpha forced to 0xFF. For example,
        /// a colour of #80102030 becomes #FF102030. The incoming brush object is replaced, not
        /// modified, so shared resource brushes are not changed.
        /// </summary>
        protected void RefreshSingleZoneColor(LightingZoneMenuItem zoneItem, SolidColorBrush brush)
        {
            brush = new SolidColorBrush(Color.FromArgb(0xFF, brush.Color.R, brush.Color.G, brush.Color.B));
            zoneItem.MenuPolygonBrush = brush;
        }

        /// <summary>
        /// Reverse of RefreshColor: writes each zone's current brush reference into the same
        /// position of the caller's array. The array must hold at least as many slots as the
        /// collection, and a brush that is not a SolidColorBrush is stored as null.
        /// </summary>
        protected void UpdateColorInfo(ref SolidColorBrush[] zoneColorInfo)
        {
            for (int i = 0; i < ZoneButtonCollection.Count; i++)
            {
                zoneColorInfo[i] = ZoneButtonCollection[i].ZoneLightingMenuItem.MenuPolygonBrush as SolidColorBrush;
            }
        }

        /// <summary>
        /// Maps an effect to the matching LightingMode. Any effect not listed, like the ColorCycle
        /// case itself, yields ColorLoop.
        /// </summary>
        protected LightingMode ConvertToOldMode(TyphonLightingEffect mode)
        {
            LightingMode rt = LightingMode.ColorLoop;
            switch (mode)
            {
                case TyphonLightingEffect.ColorCycle:
                    {
                        rt = LightingMode.ColorLoop;
                        break;
                    }
                case TyphonLightingEffect.AudioPulse:
                    {
                        rt = LightingMode.AudioPulse;
                        break;
                    }
                case TyphonLightingEffect.SystemVitals:
                    {
                        rt = LightingMode.SystemVitals;
                        break;
                    }
            }
            return rt;
        }

        /// <summary>
        /// Inverse of ConvertToOldMode. A mode not listed falls back to ColorCycle, so for unlisted
        /// values the two conversions do not round-trip.
        /// </summary>
        protected TyphonLightingEffect ConvertToEffect(LightingMode mode)
        {
            TyphonLightingEffect rt = TyphonLightingEffect.ColorCycle;
            switch (mode)
            {
                case LightingMode.ColorLoop:
                    {
                        rt = TyphonLightingEffect.ColorCycle;
                        break;
                    }
                case LightingMode.AudioPulse:
                    {
                        rt = TyphonLightingEffect.AudioPulse;
                        break;
                    }
                case LightingMode.SystemVitals:
                    {
                        rt = TyphonLightingEffect.SystemVitals;
                        break;
                    }
            }
            return rt;
        }

        /// <summary>
        /// Hook for sending the current colours out. The base version is empty.
        /// </summary>
        protected virtual void SendSetColorCMD()
        {
        }

        /// <summary>
        /// The zone light currently selected. RefreshButtonSelection sets it and ColorTransfer
        /// reads it, so ColorTransfer needs RefreshButtonSelection to have run first.
        /// </summary>
        protected LightingZoneMenuItem typhonSelectedZoneItem;

        DelegateCommand<object> _zoneButtonClickCommand;
        /// <summary>
        /// Created lazily on first access and then reused. Every button built in
        /// Get10ZoneButtonCollection gets this same instance, so each click goes through
        /// LightingZoneButtonClick.
        /// </summary>
        protected DelegateCommand<object> ZoneButtonClickCommand
        {
            get
            {
                return _zoneButtonClickCommand ?? (_zoneButtonClickCommand = new DelegateCommand<object>((vlue) =>
                {
                    LightingZoneButtonClick(vlue);
                }));
            }
        }

        /// <summary>
        /// Builds the default zone layout. Each entry pairs a button (localised caption, click
        /// command, shared radio group) with a zone light (numeric MenuName "1" to "10", red
        /// starting brush, style and position). Zone 1's button starts checked, so the empty-name
        /// selection path finds a checked button.
        /// </summary>
        protected ObservableCollection<ChassisLightingInfoValue> Get10ZoneButtonCollection()
        {
            // Canvas coordinates fed to MenuLeft and MenuTop. The variable numbering does not
            // follow zone numbers: for example, zone 1's button uses posZone1 and its light uses
            // posZone2.
            var posZone1 = new Point(274, 36);
            var posZone2 = new Point(211, 22);
            var posZone3 = new Point(414, 172);
            var posZone4 = new Point(465, 275);
            var posZone5 = new Point(274, 308);
            var posZone6 = new Point(378, 362);
            var posZone7 = new Point(136, 172);
            var posZone8 = new Point(124, 109);
            var posZone9 = new Point(274, 125);
            var posZone10 = new Point(378, 183);

            // Coordinates reused for zones 6 to 9. For instance, zone 6's button sits at
            // posZoneButton1 and its light at posZoneButton2.
            var posZoneButton1 = new Point(320, 172);
            var posZoneButton2 = new Point(386, 275);
            var posZoneButton3 = new Point(274, 220);
            var posZoneButton4 = new Point(211, 201);
            var posZoneButton5 = new Point(226, 172);
            var posZoneButton6 = new Point(203, 109);
            var posZoneButton7 = new Point(322, 264);
            var posZoneButton8 = new Point(268, 258);

            // A single scale transform and a single scale-then-rotate group are created here and
            // shared by several zone lights, not built per zone.
            ScaleTransform zoneScale = new ScaleTransform(0.58, 0.615);
            RotateTransform zoneRotate = new RotateTransform(180);
            // Children apply in the order they are added, so the scale runs before the 180-degree
            // rotation.
            TransformGroup zoneTransformGroup = new TransformGroup();
            zoneTransformGroup.Children.Add(zoneScale);
            zoneTransformGroup.Children.Add(zoneRotate);
            // One group name for every button, which makes the buttons a mutually exclusive set.
            string tempButtonGroup = "zoneButtonGroup";
            var collectionItem = new ObservableCollection<ChassisLightingInfoValue>()
            {
                new ChassisLightingInfoValue
                {
                    // Button captions come from localised resources. RefreshButtonSelection and
                    // ChangeZoneButtonStatus parse the zone light's MenuName, never this caption.
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_1,
                        MenuLeft = posZone1.X,
                        MenuTop = posZone1.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup,
                        MenuChecked = true
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "1",
                        MenuLeft = posZone2.X,
                        MenuTop = posZone2.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneScale,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterUpDownStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_2,
                        MenuLeft = posZone3.X,
                        MenuTop = posZone3.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "2",
                        MenuLeft = posZone4.X,
                        MenuTop = posZone4.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneTransformGroup,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterLeftRightStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_3,
                        MenuLeft = posZone5.X,
                        MenuTop = posZone5.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "3",
                        MenuLeft = posZone6.X,
                        MenuTop = posZone6.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneTransformGroup,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterUpDownStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_4,
                        MenuLeft = posZone7.X,
                        MenuTop = posZone7.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "4",
                        MenuLeft = posZone8.X,
                        MenuTop = posZone8.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneScale,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingOuterLeftRightStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_5,
                        MenuLeft = posZone9.X,
                        MenuTop = posZone9.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "5",
                        MenuLeft = posZone10.X,
                        MenuTop = posZone10.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneTransformGroup,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerUpDownStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_6,
                        MenuLeft = posZoneButton1.X,
                        MenuTop = posZoneButton1.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "6",
                        MenuLeft = posZoneButton2.X,
                        MenuTop = posZoneButton2.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneTransformGroup,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerLeftRightStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_7,
                        MenuLeft = posZoneButton3.X,
                        MenuTop = posZoneButton3.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "7",
                        MenuLeft = posZoneButton4.X,
                        MenuTop = posZoneButton4.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneScale,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerUpDownStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_8,
                        MenuLeft = posZoneButton5.X,
                        MenuTop = posZoneButton5.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "8",
                        MenuLeft = posZoneButton6.X,
                        MenuTop = posZoneButton6.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuRenderTransform = zoneScale,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingInnerLeftRightStyle"] as Style
                    }
                },
                new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_9,
                        MenuLeft = posZoneButton7.X,
                        MenuTop = posZoneButton7.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "9",
                        MenuLeft = posZoneButton8.X,
                        MenuTop = posZoneButton8.Y,
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraLogoGray.png",
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["TyphonZoneLightingLogo2Style"] as Style
                    }
                } };
            // Zone 10 is added only when the lighting model reported internal lighting in the
            // constructor. Its button and light share one point, and the light starts hidden.
            if (IsSupportInternalLighting)
            {
                var posZone11 = new Point(582, 80);
                var posZoneButton11 = new Point(582, 80);
                collectionItem.Add(new ChassisLightingInfoValue
                {
                    ZoneButtonMenuItem = new LightingMenuItem
                    {
                        MenuName = Properties.Resources.Text_10,
                        MenuLeft = posZoneButton11.X,
                        MenuTop = posZoneButton11.Y,
                        MenuVisibility = true,
                        MenuLightingCommand = ZoneButtonClickCommand,
                        MenuGroupName = tempButtonGroup
                    },
                    ZoneLightingMenuItem = new LightingZoneMenuItem
                    {
                        MenuName = "10",
                        MenuLeft = posZone11.X,
                        MenuTop = posZone11.Y,
                        MenuPolygonBrush = Application.Current.Resources["RedColor"] as SolidColorBrush,
                        MenuVisibility = false,
                        MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/ValvaraLogoGray.png",
                        MenuStyle = Models.TyphonLightingHelper.ResourceDictionary["ZoneLightingInternalStyle"] as Style
                    }
                });
            }
            // Returns nine entries, or ten with internal lighting. Index order matches the zone
            // numbers, as the lookups elsewhere require.
            return collectionItem;
        }

    }
}
