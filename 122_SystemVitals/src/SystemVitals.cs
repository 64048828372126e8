/*
 * Exposes a system-monitoring widget to an overlay host through IOverlayWidgetPlugin, forwarding
 * the host's lifecycle, appearance and configuration calls to one lazily created
 * SystemVitalsWidget. The position, the default position and the activated, locked and closed
 * flags live in static fields. Initial and UpdateLocation write these fields, and the Setting and
 * DefaultSetting getters read them back. Each icon is loaded once and then cached. The lifecycle
 * handlers use _widget directly, so they expect a widget-creating member such as Initial or
 * OverlayWidget to have run first.
 */
using SystemVitals.ViewModels;
using SystemVitals.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OMENOverlay.OverlayPluginCommon;

namespace SystemVitals
{
    public class SystemVitals : IOverlayWidgetPlugin
    {
        /// <summary>
        /// Created by whichever member reaches it first; every forwarding call goes to this one
        /// instance.
        /// </summary>
        private SystemVitalsWidget _widget;
        private OverlayWidgetSetting _setting;
        private OverlayWidgetSetting _defaultSetting;
        private Image _icon = null, _iconV2 = null, _iconV2_Black = null;

        public string Category => "System";
        public string ID => "System Vitals";
        public string GA_ID => "OverlaySystemVitalsNormalView";
        /// <summary>
        /// Creates the widget as a side effect before returning the localized name, so reading any
        /// of these titles also prepares the widget.
        /// </summary>
        public string DisplayName { get { if (_widget == null) _widget = new SystemVitalsWidget(); return Properties.Resources.Text_SystemVitals_NormalView; } }
        public string WindowTitleName { get { if (_widget == null) _widget = new SystemVitalsWidget(); return Properties.Resources.Text_SystemVitals_NormalView; } }
        public string SettingTitleName { get { if (_widget == null) _widget = new SystemVitalsWidget(); return Properties.Resources.Text_Title_SystemVitals; } }
        
        public string UWPPFN => "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";
        public int Order => 1;

        public Image Icon
        {
            get
            {
                // The icon is decoded only on the first read; later reads return the same Image
                // object.
                if(_icon == null)
                {
                    // Reads the PNG from the assembly's manifest resource stream and keeps only
                    // its first frame, in the stream's own pixel format.
                    BitmapSource IconStreamSource = new PngBitmapDecoder(GetType().Assembly.GetManifestResourceStream("SystemVitals.Resources.Images.Icon.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                    _icon = new Image();
                    _icon.Source = IconStreamSource;
                    _icon.Stretch = Stretch.None;
                }
                
                return _icon;
            }
        }

        public Image IconV2 {
            get {
                if (_iconV2 == null) {
                    // Loaded through a relative component URI, not through the manifest stream
                    // that Icon uses.
                    BitmapImage IconStreamSource = new BitmapImage(new Uri("/SystemVitals;component/Resources/Images/IconV2.png", UriKind.Relative));
                    _iconV2 = new Image();
                    _iconV2.Source = IconStreamSource;
                    _iconV2.Stretch = System.Windows.Media.Stretch.None;
                }
                return _iconV2;
            }
        }

        public Image IconV2_Black {
            get {
                if (_iconV2_Black == null) {
                    BitmapImage IconStreamSource = new BitmapImage(new Uri("/SystemVitals;component/Resources/Images/IconV2_Black.png", UriKind.Relative));
                    _iconV2_Black = new Image();
                    _iconV2_Black.Source = IconStreamSource;
                    _iconV2_Black.Stretch = System.Windows.Media.Stretch.None;
                }
                return _iconV2_Black;
            }
        }

        public OverlayWidgetSetting Setting {
            get {
                // Builds a fresh setting object on each read from the static position, which is
                // (-1, -1) until Initial or UpdateLocation supplies one.
                _setting = new OverlayWidgetSetting { Position = new Point(_x, _y) };
                return _setting;
            }
        }

        public OverlayWidgetSetting DefaultSetting {
            get {                
                // Also rebuilt on each read, giving (350, 10) unless Initial has replaced the
                // defaults.
                _defaultSetting = new OverlayWidgetSetting { Position = new Point(_defaultX, _defaultY) };
                return _defaultSetting;
            }
        }

        /// <summary>
        /// Static, so these values are shared by every instance of the plug-in class in the
        /// process.
        /// </summary>
        public static bool _activated = false;
        public static bool _locked = false;
        public static bool _closed = false;
        public static double _x = -1;
        public static double _y = -1;
        public static double _defaultX = 350;
        public static double _defaultY = 10;

        public UserControl OverlayWidget {
            get {
                // Fetching the control clears the closed flag, so a widget closed through OnClosed
                // counts as open again once the host asks for it.
                _closed = false;
                if (_widget == null) _widget = new SystemVitalsWidget();
                return _widget;
            }
        }

        public void OnActived(object sender) {
            _activated = true;
            // Each activation calls InitSystemMonitoring again before refreshing the widget
            // status.
            _widget.InitSystemMonitoring();
            _widget.WidgetStatusChanged();
        }

        public void OnDeactived(object sender) {
            _activated = false;
            _widget.WidgetStatusChanged();
        }

        public void OnLocked(object sender) {
            _locked = true;
            _widget.WidgetStatusChanged();
        }

        public void OnUnlocked(object sender) {
            _locked = false;
            _widget.WidgetStatusChanged();
        }

        public void OnClosed(object sender) {
            _closed = true;
            // The widget instance is kept after closing, so a later OverlayWidget read returns the
            // same control.
            _widget.Close();
        }

        public void OnBackgroundTransparencyChanged(object sender, double transparency) {
            _widget.BackgroundTransparencyChanged(transparency);
        }

        public void OnTextTransparencyChanged(object sender, double transparency) {
            _widget.TextTransparencyChanged(transparency);
        }

        public void OnTextColorChanged(object sender, int r, int g, int b) {
            _widget.TextColorChanged(r, g, b);
        }

        /// <summary>
        /// Stores the host's lock state and both positions, so Setting and DefaultSetting report
        /// these values from then on, and then refreshes the widget status.
        /// </summary>
        public void Initial(bool locked, double x, double y, double defaultX, double defaultY) {
            _locked = locked;
            _x = x;
            _y = y;
            _defaultX = defaultX;
            _defaultY = defaultY;
            // The overlay calls Initial at start before it reads any other member of the plug-in.
            if (_widget == null) _widget = new SystemVitalsWidget();
            _widget.WidgetStatusChanged();
        }

        /// <summary>
        /// Only records the position; the widget is not told about it.
        /// </summary>
        public void UpdateLocation(double x, double y) {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// The dictionary is passed unchanged through the widget to its view model.
        /// </summary>
        public void UpdateConfig(Dictionary<string, bool> newConfig) {
            if(_widget==null) _widget = new SystemVitalsWidget();
            _widget.UpdateConfig(newConfig);
        }

        public void SaveConfig() {
            if (_widget == null) _widget = new SystemVitalsWidget();
            _widget.SaveConfig();
        }

        public Dictionary<string, bool> ReadConfig() {
            if (_widget == null) _widget = new SystemVitalsWidget();
            return _widget.ReadConfig();
        }

        /// <summary>
        /// Returns the ID itself for each of the five known IDs and an empty string for anything
        /// else. The match is case-sensitive, and a null ID throws because Equals is called on it.
        /// </summary>
        public string ReadText(string stringID) {
            if (stringID.Equals("CPU"))
                return "CPU";
            if (stringID.Equals("GPU"))
                return "GPU";
            if (stringID.Equals("FPS"))
                return "FPS";
            if (stringID.Equals("RAM"))
                return "RAM";
            if (stringID.Equals("NET"))
                return "NET";
            return string.Empty;
        }
        /// <summary>
        /// The plug-in has no message handler: the getter always returns null and the setter
        /// discards its value.
        /// </summary>
        public IOverlayWidgetPlugin.ReceiveMsg ReceiveMsgHandler { get { return null; } set { } }


    }
}
