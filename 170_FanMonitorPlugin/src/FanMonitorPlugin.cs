using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FanMonitorPlugin.ViewModels;
using FanMonitorPlugin.Views;
using OMENOverlay.OverlayPluginCommon;

namespace FanMonitorPlugin
{
    /// <summary>
    /// Plugin entry point for the fan monitor widget. The view model reads the static state flags
    /// to decide whether monitoring runs, and sends its fan list through ReceiveMsgHandler.
    /// </summary>
    public class FanMonitorPlugin : IOverlayWidgetPlugin
    {
        private FanMonitorWidgetViewModel _viewModel;
        private UserControl _widget;

        public static bool _activated = false;
        public static bool _locked = false;
        public static bool _closed = false;
        public static double _x = -1;
        public static double _y = -1;
        public static double _defaultX = 10;
        public static double _defaultY = 10;

        private FanMonitorWidgetViewModel ViewModel => _viewModel ?? (_viewModel = new FanMonitorWidgetViewModel());

        public string Category => "System";
        public string ID => "Fan Monitor";
        public string GA_ID => "OverlayFanMonitor";
        public string DisplayName => Properties.Resources.Text_Title;
        public string WindowTitleName => Properties.Resources.Text_Title;
        public string SettingTitleName => Properties.Resources.Text_Title;
        public string UWPPFN => "AD2F1837.OMENCommandCenter_v10z8vjag6ke6";
        public int Order => 4;

        public Image Icon => new Image();
        public Image IconV2 => new Image();
        public Image IconV2_Black => new Image();

        public OverlayWidgetSetting Setting => new OverlayWidgetSetting() { Position = new Point(_x, _y) };
        public OverlayWidgetSetting DefaultSetting => new OverlayWidgetSetting() { Position = new Point(_defaultX, _defaultY) };

        public UserControl OverlayWidget
        {
            get
            {
                _closed = false;
                return _widget ?? (_widget = new FanMonitorWidget() { DataContext = ViewModel });
            }
        }

        public void OnActived(object sender)
        {
            _activated = true;
            ViewModel.WidgetStatusChanged();
        }

        public void OnDeactived(object sender)
        {
            _activated = false;
            ViewModel.WidgetStatusChanged();
        }

        public void OnLocked(object sender)
        {
            _locked = true;
            ViewModel.WidgetStatusChanged();
        }

        public void OnUnlocked(object sender)
        {
            _locked = false;
            ViewModel.WidgetStatusChanged();
        }

        public void OnClosed(object sender)
        {
            _closed = true;
            ViewModel.Close();
        }

        public void OnBackgroundTransparencyChanged(object sender, double transparency) => ViewModel.ChangeBackgroundTransparency(transparency);
        public void OnTextTransparencyChanged(object sender, double transparency) => ViewModel.ChangeTextTransparency(transparency);
        public void OnTextColorChanged(object sender, int r, int g, int b) => ViewModel.ChangeTextColor(new SolidColorBrush(Color.FromRgb((byte)r, (byte)g, (byte)b)));

        public void Initial(bool locked, double x, double y, double defaultX, double defaultY)
        {
            _locked = locked;
            _x = x;
            _y = y;
            _defaultX = defaultX;
            _defaultY = defaultY;
            ViewModel.WidgetStatusChanged();
        }

        public void UpdateLocation(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public void UpdateConfig(Dictionary<string, bool> newConfig) => ViewModel.UpdateConfig(newConfig);
        public void SaveConfig() => ViewModel.SaveConfig();
        public Dictionary<string, bool> ReadConfig() => ViewModel.ReadConfig();
        public string ReadText(string stringID) => string.Empty;

        public IOverlayWidgetPlugin.ReceiveMsg ReceiveMsgHandler
        {
            get => ViewModel._callbackToOverlayMenu;
            set => ViewModel._callbackToOverlayMenu = value;
        }
    }
}
