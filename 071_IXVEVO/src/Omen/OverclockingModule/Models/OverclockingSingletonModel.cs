/*
 * Defines the overclocking module's shared data types. These are a lazily created singleton that
 * works out a slider's upper limit, the interface that the module exposes to outside callers, and
 * the enums and structs used for navigation, events, slider kinds, tutorial stages and XMP modes.
 * GetOCMaxLimit starts from the limit reported by the XTU SDK. It then replaces that limit for
 * some slider kinds: the device library supplies the cache ratio, and the voltage sliders get a
 * fixed ceiling. The event structs carry untyped payloads, so senders and receivers must agree on
 * what each enum value carries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.Model.Device.Models;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using Prism.Commands;

namespace IXVEVO.Omen.OverclockingModule.Models
{
    /// <summary>
    /// CPU超频相关界面数据类
    /// </summary>
    public class OverclockingSingletonModel
    {
        /// <summary>
        /// Holds the one instance. It stays null until Instance is first read, and nothing in this
        /// class resets it afterwards.
        /// </summary>
        private static OverclockingSingletonModel _instance;

        /// <summary>
        /// 单例
        /// </summary>
        public static OverclockingSingletonModel Instance
        {
            get
            {
                // The instance is created on the first read only; every later read returns that
                // same object.
                if (_instance == null)
                {
                    _instance = new OverclockingSingletonModel();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private, so the only way to get an instance is through Instance.
        /// </summary>
        private OverclockingSingletonModel() { }

        /// <summary>
        /// 获取安全上行范围
        /// </summary>
        public double GetOCMaxLimit(SliderEnum sliderMode, DeviceEnums.DeviceType devType, double xtuMaxValue)
        {
            // Defaults to the SDK-supplied maximum, which is returned unchanged for every slider
            // mode the switch does not handle, such as CoreRadio, ActiveCores or any BIOS mode.
            double retMaxValue = xtuMaxValue;

            switch (sliderMode)
            {
                case SliderEnum.CatchRadio:
                    // Asks the device library for this device type's cache ratio ceiling, where -1
                    // means there is no device-specific value.
                    double ratioMax = DeviceLibSingletonModel.Instance.GetIntelCPUOCCacheRatioMax(devType);
                    // Only a real value overrides the SDK maximum. For example, xtuMaxValue 80
                    // with a library result of 45 returns 45, while a result of -1 returns 80.
                    // This is exact equality on a double, so only exactly -1 falls back.
                    if (-1 != ratioMax)
                    {
                        retMaxValue = ratioMax;
                    }
                    break;
                // Both voltage sliders share one fixed ceiling of 0.995 that ignores xtuMaxValue.
                // An SDK maximum of 1.5, for example, still yields 0.995.
                case SliderEnum.CoreVoltage:
                case SliderEnum.CoreVoltageOffset:
                    retMaxValue = 0.995;
                    break;
            }

            return retMaxValue;
        }
    }

    /// <summary>
    /// Welcome左侧分页数据
    /// </summary>
    public class WelcomeContentMenuItem
    {
        /// <summary>
        /// 图片
        /// </summary>
        public IMenuItem WelcomeImage { get; set; }

        /// <summary>
        /// 描述项
        /// </summary>
        public ObservableCollection<IMenuItem> WelcomeDescs { get; set; }
    }

    /// <summary>
    /// 当前UI为哪种类型的滑块
    /// </summary>
    public enum ActiveCoreUIEnum
    {
        /// <summary>
        /// 单组橙色圆圈
        /// </summary>
        OneGroupMode, 

        /// <summary>
        /// 多组类型
        /// </summary>
        MultiGroupMode, 
    }

    /// <summary>
    /// Action values for overclocking UI interactions such as clicks, slider moves and tutorial
    /// steps. Like the category and label enums below, it has no explicit numbers, so reordering
    /// members changes their integer values.
    /// </summary>
    public enum HPAOverclockingAction
    {
        GetStartedClicked,
        RunBenchmark,
        CancelBenchmark,
        SkipTutorial,
        Increase,
        Decrease,
        Apply,
        DiscardChanges,
        Cancel,
        Restore,
        DonotRemindMeAgain,
        ShowMoreOptions,
        RestoreDefaults,
        ShowLessOptions,
        Displayed,
        Clicked,
        Closed,
        Slider,
        Arrow,
        Highlighted,
        StepFollowed,
        LearnMoreClicked,
        ModeSelected,
        RestartNow,
        CloseClicked
    }

    public enum HPAOverclockingCategory
    {
        Overclocking,
        Tutorial,
        Timing,
        Popup,
        WindowsButton,
        Tooltips,
        CustomError
    }

    public enum HPAOverclockingLabel
    {
        Default,
        Turbo,
        SwtichMemoryWarning,
        OverclockingConfirmation,
        ByUser,
        BySystem
    }

    /// <summary>
    /// 模块提供给外部的接口
    /// </summary>
    public interface IOverclockingModel
    {
        /// <summary>
        /// 初始化xtu sdk
        /// </summary>
        bool InitializeIntelSDK(out XTUPlatformSupport xtuSupport);

        /// <summary>
        /// Query that sits beside InitializeIntelSDK. InitializeIntelSDK reports success as a bool
        /// and gives the platform support through its out parameter.
        /// </summary>
        bool IsIntelSDKInitialized();

        /// <summary>
        /// Reads whether the welcome page and the CPU tutorial were already seen.
        /// </summary>
        void GetWelcomeTutorialStatus();

        /// <summary>
        /// 获取界面元素模板
        /// </summary>
        IMenuItem GetFixedMenuItem(bool isBindable = false, string menuName = "", Style menuStyle = null, bool menuEnable = true, bool menuVisibility = true,
            bool menuChecked = true, string menuData = "", string menuImage = "", string menuImagePressed = "");

        /// <summary>
        /// 获取界面描述文本的样式
        /// </summary>
        Style GetBaseDescStyle(Thickness marginThick, SolidColorBrush foregroundColor, double fontSize = 18d,
            TextAlignment txtAlign = TextAlignment.Center, double txtWidth = double.NaN,
                VerticalAlignment valign = VerticalAlignment.Center, HorizontalAlignment halign = HorizontalAlignment.Center);

        /// <summary>
        /// 驱动检测信息
        /// </summary>
        void OnDriverDetectEvent(Core.Common.MessageHook.Struct.DriverDetecInfo obj);
        
        /// <summary>
        /// CPU右侧按钮区域：包括应用、重置、撤销
        /// </summary>
        ObservableCollection<IMenuItem> GetOCButtonCollection();

        /// <summary>
        /// These commands and items are get-only properties, so views bind to the instances the
        /// model provides rather than replacing them.
        /// </summary>
        DelegateCommand<object> CPUGridAreaMouseEnter { get; }
        IMenuItem CPUTutorialEndButton { get; }
        DelegateCommand<RoutedEventArgs> GetOverclockingMainLoadedCmd { get; }
        /// <summary>
        /// Benchmark results for the line chart. As an ObservableCollection, it notifies bound
        /// views when items are added or removed.
        /// </summary>
        ObservableCollection<BenchmarkResult> GetLineChartItems { get; }
        /// <summary>
        /// 获取OC CPU弹框
        /// </summary>
        CommonConfirmDialogViewModel GetCommonRestartVM();

        bool GetCPUTutorial();

        /// <summary>
        /// 是否显示教学模式
        /// </summary>
        ObservableCollection<IMenuItem> GetTutorialDescCollection();

        /// <summary>
        /// 教学模式需要用的追踪btn
        /// </summary>
        IMenuItem GetBtnRunbenchmark();

        /// <summary>
        /// 教学模式需要用到的跳过button
        /// </summary>
        IMenuItem GetCPUTutorialBtnSkip();

        /// <summary>
        /// CPU独有上边文字
        /// </summary>
        ObservableCollection<IMenuItem> GetCPUTopDescs();

        /// <summary>
        /// CPU和内存共用的两个按钮
        /// </summary>
        ObservableCollection<IMenuItem> GetBtnbenchmarks();


        /// <summary>
        /// The mask item is chosen per SliderEnum, so each slider kind can have its own.
        /// </summary>
        IMenuItem GetSliderValueMask(SliderEnum sliderMode);

        CommonConfirmDialogViewModel GetMemOCRebootDialog();

        /// <summary>
        /// 点击拉出弹框
        /// </summary>
        IMenuItem OCShowMoreOptions { get; }

        /// <summary>
        /// 点击收起弹框
        /// </summary>
        IMenuItem OCShowLessOptions { get; }
        #region XMP
        /// <summary>
        /// XMP:查看更多按钮
        /// </summary>
        IMenuItem GetXMPBtnLearnMore();

        /// <summary>
        /// XMP:可切换的两个按钮
        /// </summary>
        ObservableCollection<XMPModeButton> GetXMPModeCollection();

        /// <summary>
        /// 获取是否支持xmp wmi
        /// </summary>
        bool GetXMPServiceFromWMI();
        #endregion

        #region 滑块
        /// <summary>
        /// Builds the active-core slider groups from a caller-supplied map of CONTROL_ID to string.
        /// </summary>
        ObservableCollection<ActiveCoreSliderGroup> GetOCActiveCores(Dictionary<CONTROL_ID, string> keyDic);

        string BackgroundImage { get; }
        /// <summary>
        /// 标题和背景图
        /// </summary>
        ObservableCollection<IMenuItem> GetTitleCollection();
        ObservableCollection<IMenuItem> GetTopNavMenuCollecitonForDrax();

        /// <summary>
        /// 上边tab按钮菜单collection
        /// </summary>
        ObservableCollection<IMenuItem> GetTopNavMenuCollection();

        /// <summary>
        /// 欢迎页面visible 还是谈出说明页面
        /// </summary>
        bool GetWelComeVisible();

        /// <summary>
        /// welcome页面的标题
        /// </summary>
        ObservableCollection<IMenuItem> GetWelComeTitle();

        /// <summary>
        /// Welcome页面左侧分页Menu
        /// </summary>
        ObservableCollection<WelcomeContentMenuItem> GetWelcomeContent();

        /// <summary>
        /// Welcome页面底部按钮
        /// </summary>
        ObservableCollection<IMenuItem> GetWelcomeButton();

        /// <summary>
        /// learnmorepage随说明
        /// </summary>
        ObservableCollection<IMenuItem> GetXMPLearnMoreDescs();

        /// <summary>
        /// learnmorepage按钮
        /// </summary>
        ObservableCollection<IMenuItem> GetXMPLearnMoreButtons();

        /// <summary>
        /// 获取ocUI样式元素
        /// </summary>
        OCUVGUIView GetOCUVGUIView();

        /// <summary>
        /// OC警告弹框checkbox
        /// </summary>
        IMenuItem GetOCWarningCheckBox();

        /// <summary>
        /// OC警告弹框按钮
        /// </summary>
        ObservableCollection<IMenuItem> GetOCWarningButtons();

        /// <summary>
        /// OC恢复按钮
        /// </summary>
        ObservableCollection<IMenuItem> GetOCRestoreButtons();

        /// <summary>
        /// Slider accessors are keyed by SliderEnum, so each slider kind, including the BIOS
        /// variants, can have its own title, unit, value item, range and tick step. The info
        /// button, the two arrow buttons and the tutorial tip are single shared items.
        /// </summary>
        IMenuItem GetSliderTitle(SliderEnum sliderMode);
        IMenuItem SliderInfoButton { get; }
        IMenuItem GetSliderUnit(SliderEnum sliderMode);
        IMenuItem SliderButtonLeft { get; }
        IMenuItem SliderButtonRight { get; }
        IMenuItem GetSliderValue(SliderEnum sliderMode);
        /// <summary>
        /// Limits and tick step come back as plain doubles, unlike the title, unit and value, which
        /// are IMenuItem objects.
        /// </summary>
        double GetSliderMin(SliderEnum sliderMode);
        double GetSliderMax(SliderEnum sliderMode);
        double GetSliderTickFrequency(SliderEnum sliderMode);
        IMenuItem SliderTutorialTip { get; }
        /// <summary>
        /// Receives WPF's RoutedPropertyChangedEventArgs&lt;double&gt;, which carries both the
        /// OldValue and the NewValue of the moved slider.
        /// </summary>
        DelegateCommand<RoutedPropertyChangedEventArgs<double>> SliderValueChanged { get; }
        IMenuItem GetSliderInfoBtnTip(SliderEnum sliderMode);
        #endregion
    }

    /// <summary>
    /// 左侧两个切换按钮的类型
    /// </summary>
    public enum NavButtons
    {
        /// <summary>
        /// 中央处理器
        /// </summary>
        CPU,

        /// <summary>
        /// 内存
        /// </summary>
        Memory,
    }

    /// <summary>
    /// Event kinds for messages inside the overclocking module; OCEvtStruct pairs one of these with
    /// its payload.
    /// </summary>
    public enum OCEvtEnum
    {
        NavigateBtn,
        WelcomePageVisible,
        LearnMorePageVisible,
        TutorialPageVisible,
        TutorialStage,
        XMPWarningVisible,
        OCWarningVisible,
        OCRestoreVisible,
        BenchmarkProgressChange,
        BenchmarkComplete,
        PowerStatusChange,
        ButtonShowMoreOption,
        ButtonShowLessOption,
        ButtonShowInfo,
        ButtonRunBenchmark,
        ButtonCancelBenchmark,
        ButtonApplyClick,
        ButtonDiscardChangeClick,
        ButtonResetDefaultClick,
        SanityCheck,
        LoadGifVisible
    }

    /// <summary>
    /// Module message. Because ocEvtData is an object, a receiver must cast it according to
    /// ocEvtEnum. A default instance has NavigateBtn, the zero value, as its kind and a null
    /// payload.
    /// </summary>
    public struct OCEvtStruct
    {
        public OCEvtEnum ocEvtEnum;

        public object ocEvtData;
    }

    /// <summary>
    /// Tutorial tip message that pairs a red-dot stage with an untyped payload. A default instance
    /// has stage None and null data.
    /// </summary>
    public struct OCTutorialTipEvent
    {
        public TutorialRedDotStage TutorialEvent;
        public object EventData;
    }

    /// <summary>
    /// Bundles one slider's mode, controlled CONTROL_ID, value item and actual range. A default
    /// instance has SliderMode None, a null SliderValue and both limits 0, so it describes no
    /// usable slider until filled in.
    /// </summary>
    public struct OverclockingData
    {
        /// <summary>
        /// 滑块枚举
        /// </summary>
        public SliderEnum SliderMode;

        /// <summary>
        /// 滑块实际控制的CONTROL_ID
        /// </summary>
        public CONTROL_ID OCControlID;

        /// <summary>
        /// 滑块的值，-1:自动；其它值：设置的频率
        /// </summary>
        public IMenuItem SliderValue;

        /// <summary>
        /// 滑块实际最大值
        /// </summary>
        public double SliderMaxValue;

        /// <summary>
        /// 滑块实际最小值
        /// </summary>
        public double SliderMinValue;
    }

    /// <summary>
    /// Implicit values follow declaration order. None is 0 and is the value of any unset
    /// SliderEnum. The five plain sliders are 1 to 5, and their BIOS counterparts are 6 to 10 in
    /// the same order.
    /// </summary>
    public enum SliderEnum
    {
        None,

        /// <summary>
        /// 核心倍频
        /// </summary>
        CoreRadio,

        /// <summary>
        /// 核心电流和电压
        /// </summary>
        CoreVoltage,

        /// <summary>
        /// 缓存倍频
        /// </summary>
        CatchRadio,

        /// <summary>
        /// 激活的核心
        /// </summary>
        ActiveCores,

        /// <summary>
        /// 核心电压偏移
        /// </summary>
        CoreVoltageOffset,

        //BIOS设置属性，因为会爬出4个核心，UI存在UI换成绿色圆圈，原始值需要特殊设置
        BIOSCoreRadio,
        BIOSCoreVoltage,
        BIOSCatchRadio,
        BIOSActiveCores,
        BIOSCoreVoltageOffset,
    }

    /// <summary>
    /// Tutorial stages in order: None is 0 and the default, and First through Fourth are 1 to 4.
    /// </summary>
    public enum TutorialRedDotStage
    {
        None,
        First,
        Second,
        Third,
        Fourth
    }

    /// <summary>
    /// XMP切换时选择的模式
    /// </summary>
    public enum XMPMode
    {
        /// <summary>
        /// 离开BIOS时不启用任何模式
        /// </summary>
        Default,

        /// <summary>
        /// 离开BIOS时启用特定模式
        /// </summary>
        Turbo
    }
}
