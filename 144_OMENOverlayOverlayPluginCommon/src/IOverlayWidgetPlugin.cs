using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace OMENOverlay.OverlayPluginCommon
{
    /// <summary>
    /// Contract every overlay widget plugin implements: identity, names, icons, view, lifecycle and
    /// appearance events, configuration, localized text and message handling.
    /// </summary>
    public interface IOverlayWidgetPlugin
    {
        ///<summary>
        /// Widget 類別 Key，多語系處理序號
        ///</summary>
        string Category { get; }


        ///<summary>
        /// Widget 唯一識別性
        ///</summary>
        string ID { get; }


        ///<summary>
        /// Dummy
        ///</summary>
        string GA_ID { get; }


        /// <summary>
        /// 管理頁面 Tab 頁名稱
        /// </summary>
        string DisplayName { get; }


        /// <summary>
        /// Widget 視窗抬頭
        /// </summary>
        string WindowTitleName { get; }


        /// <summary>
        /// 設定頁面標題
        /// </summary>
        string SettingTitleName { get; }


        ///<summary>
        /// Widget FrameWork-Version UWP FN
        ///</summary>
        string UWPPFN { get; }


        ///<summary>
        /// 圖示
        ///</summary>
        Image Icon { get; }
        Image IconV2 { get; }
        Image IconV2_Black { get; }


        /// <summary>
        /// Sort key for ordering widgets relative to each other.
        /// </summary>
        int Order { get; }


        /// <summary>
        /// The widget's current settings, kept apart from DefaultSetting so the defaults stay
        /// available to return to.
        /// </summary>
        OverlayWidgetSetting Setting { get; }

        OverlayWidgetSetting DefaultSetting { get; }


        ///<summary>
        /// 監控畫面
        ///</summary>
        ///<returns>
        /// WPF 控制項 (UserControl) 監控畫面初始化
        ///</returns>
        UserControl OverlayWidget { get; }


        #region Widget Events


        /// <summary>
        /// Widget 啟動事件 Entry Point
        /// </summary>
        /// <param name="sender"></param>
        void OnActived(object sender);

        /// <summary>
        /// Widget 卸載事件 Entry Point
        /// </summary>
        /// <param name="sender"></param>
        void OnDeactived(object sender);


        /// <summary>
        /// Widget 左右移動、調整 Transparency 時$呼叫 Locked
        /// </summary>
        /// <param name="sender"></param>
        void OnLocked(object sender);


        /// <summary>
        /// Widget 在桌面端按下 Esc 時$呼叫 Unlocked
        /// </summary>
        /// <param name="sender"></param>
        void OnUnlocked(object sender);


        void OnClosed(object sender);
        /// <summary>
        /// Receives a transparency value as a double; this contract sets no range for it.
        /// </summary>
        void OnBackgroundTransparencyChanged(object sender, double transparency);
        void OnTextTransparencyChanged(object sender, double transparency);
        /// <summary>
        /// Text colour arrives as separate red, green and blue ints rather than a WPF Color,
        /// keeping the callback free of media types.
        /// </summary>
        void OnTextColorChanged(object sender, int r, int g, int b);

        #endregion


        #region Functions


        /// <summary>
        /// 在初始化流程中執行的作業寫這, 包含 可視化物件之大小、位置設定、外觀屬性、一些啟始值的設定
        /// </summary>
        /// <param name="locked"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="defaultX"></param>
        /// <param name="defaultY"></param>
        void Initial(Boolean locked, Double x, Double y, double defaultX, double defaultY);


        void UpdateLocation(Double x, Double y);


        /// <summary>
        /// Config values are flags keyed by name; ReadConfig returns the same dictionary shape so
        /// the two calls round-trip.
        /// </summary>
        void UpdateConfig(Dictionary<string, Boolean> newConfig);


        void SaveConfig();


        Dictionary<string, Boolean> ReadConfig();


        //Multi-language
        string ReadText(string stringID);


        /// <summary>
        /// Set by the host to receive the widget's messages; callers should allow for it being null
        /// before it is set.
        /// </summary>
        ReceiveMsg ReceiveMsgHandler { get; set; }

        delegate void ReceiveMsg(object msg);

        #endregion
    }
}
