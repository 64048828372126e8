/*
 * Exposes a performance-control widget to the overlay host through the IOverlayWidgetPlugin
 * contract. Metadata properties identify the plug-in, icon properties load their images once and
 * cache them, and the life-cycle methods forward host events to one PerformanceControlWidget
 * instance. Lock, activation, closed state and positions live in static fields, so every instance
 * of this class shares them; Initial seeds them and UpdateLocation keeps the position current. The
 * widget is created by whichever of Initial, OverlayWidget or the title getters runs first, and
 * the forwarding methods use _widget without a null check, so one of those must run before them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PerformanceControlPlugin.Views;

using OMENOverlay.OverlayPluginCommon;

namespace PerformanceControlPlugin
{
    /// <summary>
    /// 1. Catogory要回傳 System
    /// 2. ID要回傳自己的page repository key
    /// </summary>
    public class PerformanceControlPlugin : IOverlayWidgetPlugin
    {
        #region Private properties
        /// <summary>
        /// One widget control serves all host callbacks; it is created on first need and never
        /// replaced, even after OnClosed.
        /// </summary>
        private PerformanceControlWidget _widget;

        private OverlayWidgetSetting _setting;
        private OverlayWidgetSetting _defaultSetting;
        private Image _icon;
        private Image _iconV2;
        private Image _iconV2_Black;

        //for Widget
        public static bool _activated = false;
        /// <summary>
        /// Static, so these values are shared by every instance of the plug-in class rather than
        /// held per object.
        /// </summary>
        public static bool _locked = false;
        public static bool _closed = false;
        /// <summary>
        /// Both coordinates stay at -1 until Initial or UpdateLocation stores a real position, and
        /// Setting reports them as they stand.
        /// </summary>
        public static double _x = -1;
        public static double _y = -1;
        /// <summary>
        /// Fallback position reported by DefaultSetting; Initial overwrites it with the defaults
        /// the host passes in.
        /// </summary>
        public static double _defaultX = 690;
        public static double _defaultY = 10;
        #endregion


        #region Public properties
        public string Category
        {
            get { return "System"; }
        }

        public string ID
        {
            get { return "Performance Control"; }
        }

        public string GA_ID
        {
            get { return "OverlayPerformanceControl"; }
        }

        public string DisplayName
        {
            get
            {
                // Creating the widget here is a side effect of asking for a title; the returned
                // text comes from the resource file whether or not the widget exists.
                if (_widget == null)
                {
                    _widget = new PerformanceControlWidget();
                }

                return global::PerformanceControlPlugin.Properties.Resources.Text_Title;
            }
        }

        /// <summary>
        /// Widget title name
        /// </summary>
        public string WindowTitleName
        {
            get
            {
                if (_widget == null)
                {
                    _widget = new PerformanceControlWidget();
                }

                return global::PerformanceControlPlugin.Properties.Resources.Text_Title;
            }
        }

        /// <summary>
        /// Signin title name, glance title name (such as "Settings - Gaming Hub")
        /// </summary>
        public string SettingTitleName
        {
            get
            {
                if (_widget == null)
                {
                    _widget = new PerformanceControlWidget();
                }

                return global::PerformanceControlPlugin.Properties.Resources.Text_Title;
            }
        }

        public string UWPPFN
        {
            get
            {
                return "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";
            }
        }

        /// <summary>
        /// For Widget sequence
        /// </summary>
        public int Order
        {
            get
            {
                return 2;
            }
        }


        public Image Icon
        {
            // Icon for OMEN Overlay v1
            get
            {
                // The PNG is decoded from the embedded manifest resource only on the first read;
                // later reads return the same cached Image element.
                if(_icon == null)
                {
                    // Get embedded manifest stream
                    PngBitmapDecoder decoder = new PngBitmapDecoder(
                        GetType().Assembly.GetManifestResourceStream(
                            "PerformanceControlPlugin.Resources.Images.Icon.png"), 
                            BitmapCreateOptions.PreservePixelFormat, 
                            BitmapCacheOption.Default);
                    // Only the first frame of the decoded PNG is used.
                    BitmapSource bitmapSource = decoder.Frames[0];

                    _icon = new Image();
                    _icon.Source = bitmapSource;
                    // Stretch.None keeps the bitmap at its native pixel size instead of scaling it
                    // to the layout slot.
                    _icon.Stretch = Stretch.None;
                }

                return _icon;
            }
        }

        public Image IconV2
        {
            get
            {
                if (_iconV2 == null)
                {
                    _iconV2 = new Image();

                    // Unlike Icon, this loads through a relative pack URI into this assembly's
                    // component resources rather than reading the manifest stream.
                    BitmapImage bitmapImage = new BitmapImage(new Uri("/PerformanceControlPlugin;component/Resources/Images/IconV2.png", UriKind.Relative));
                    _iconV2.Source = bitmapImage;
                    _iconV2.Stretch = Stretch.None;
                }

                return _iconV2;
            }
        }
        public Image IconV2_Black
        {
            get
            {
                if (_iconV2_Black == null)
                {
                    _iconV2_Black = new Image();

                    // Same cache-once pattern as IconV2, using the black image variant.
                    BitmapImage bitmapImage = new BitmapImage(new Uri("/PerformanceControlPlugin;component/Resources/Images/IconV2_Black.png", UriKind.Relative));
                    _iconV2_Black.Source = bitmapImage;
                    _iconV2_Black.Stretch = Stretch.None;
                }

                return _iconV2_Black;
            }
        }

        public OverlayWidgetSetting Setting
        {
            get
            {
                // A new setting object is built on every read from the current static position, so
                // a caller sees the latest stored values, for example (-1, -1) before Initial has
                // run.
                _setting = new OverlayWidgetSetting()
                {
                    Position = new Point(_x, _y)
                };

                return _setting;
            }
        }

        public OverlayWidgetSetting DefaultSetting
        {
            get
            {
                // Reports 690, 10 unless Initial has replaced the defaults.
                _defaultSetting = new OverlayWidgetSetting()
                {
                    Position = new Point(_defaultX, _defaultY)
                };

                return _defaultSetting;
            }
        }

        public UserControl OverlayWidget
        {
            get
            {
                // Reading the control marks the widget open again, clearing the flag OnClosed
                // sets, while the same widget instance is returned.
                _closed = false;

                if(_widget == null)
                {
                    _widget = new PerformanceControlWidget();
                }

                return _widget;
            }
        }
        #endregion


        #region Life cycle
        public void OnActived(object sender)
        {
            _activated = true;
            // InitSystemMonitoring is empty in the widget, so the status notification is the only
            // effect beyond setting the flag.
            _widget.InitSystemMonitoring();
            _widget.WidgetStatusChanged();
        }

        public void OnDeactived(object sender)
        {
            _activated = false;
            _widget.WidgetStatusChanged();
        }

        public void OnLocked(object sender)
        {
            // The flag is set before the notification so its value is already current when the
            // widget is told of the change.
            _locked = true;
            _widget.WidgetStatusChanged();
        }

        public void OnUnlocked(object sender)
        { 
            _locked = false;
            _widget.WidgetStatusChanged();
        }

        public void OnClosed(object sender)
        { 
            _closed = true;
            // The widget is closed but kept, so a later OverlayWidget read hands back this same
            // control.
            _widget.Close();
        }

        /// <summary>
        /// In the setting dialog
        /// </summary>
        public void OnBackgroundTransparencyChanged(object sender, double transparency)
        { 
            _widget.BackgroundTransparencyChanged(transparency);
        }

        /// <summary>
        /// In the setting dialog
        /// </summary>
        public void OnTextTransparencyChanged(object sender, double transparency)
        {
            _widget.TextTransparencyChanged(transparency);
        }

        /// <summary>
        /// In the setting dialog
        /// </summary>
        public void OnTextColorChanged(object sender, int r, int g, int b)
        {
            _widget.TextColorChanged(r, g, b);
        }

        /// <summary>
        /// Stores the host's lock state and both position pairs in the shared static fields, makes
        /// sure the widget exists, then tells it the status changed.
        /// </summary>
        public void Initial(bool locked, double x, double y, double defaultX, double defaultY)
        {
            _locked = locked;

            _x = x;
            _y = y;
            _defaultX = defaultX;
            _defaultY = defaultY;

            // The overlay calls Initial at start before it reads any other member of the plug-in.
            if (_widget == null)
            {
                _widget = new PerformanceControlWidget();
            }

            _widget.WidgetStatusChanged();
        }

        /// <summary>
        /// Only the stored coordinates change; the widget is not notified, and the next Setting
        /// read returns the new position.
        /// </summary>
        public void UpdateLocation(double x, double y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Configuration is a map of string keys to booleans, passed through the widget to its view
        /// model; SaveConfig and ReadConfig take the same path.
        /// </summary>
        public void UpdateConfig(Dictionary<string, bool> newConfig)
        { 
            _widget.UpdateConfig(newConfig);
        }

        public void SaveConfig()
        { 
            _widget.SaveConfig();
        }

        public Dictionary<string, bool> ReadConfig()
        { 
            return _widget.ReadConfig();
        }

        public string ReadText(string stringID)
        {
            return string.Empty;
        }

        public IOverlayWidgetPlugin.ReceiveMsg ReceiveMsgHandler
        {
            // The getter always returns null and any assigned handler is discarded, so no host
            // messages reach this plug-in through it.
            get { return null; }
            set { }
        }
        #endregion

    }
}
