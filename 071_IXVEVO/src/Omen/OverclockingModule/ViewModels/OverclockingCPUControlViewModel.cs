/*
 * Holds the bindable state of the CPU overclocking screen. The constructor asks the shared
 * overclocking model for styled menu items, button collections, core slider groups and tutorial
 * content, and the view binds to the properties that result. After construction, state changes
 * only through two pub/sub subscriptions. Their handlers toggle button enablement, benchmark
 * progress, tutorial red dots and the show-more/show-less layout. Show-more and show-less share a
 * saved slider-area height, so each expansion is undone by restoring that copy. Width and height
 * setters scale the incoming value on write, and the core-radio width is also pushed into every
 * core slider's width text.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.OverclockingModule.Models;
using IXVEVO.Omen.OverclockingModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    /// <summary>
    /// Each bindable property goes through BindableBase.SetProperty, which raises a change
    /// notification only when the new value differs from the stored one.
    /// </summary>
    public class OverclockingCPUControlViewModel : BindableBase, IOverclockingViewModel
    {
        /// <summary>
        /// Kept after construction so that InitalizeCheck and the CoreRadioWidth setter can repeat
        /// the SDK initialization check.
        /// </summary>
        IOverclockingModel _intelModel = null;
        /// <summary>
        /// Amount the slider area shrinks by when more options are shown outside multi-group mode.
        /// </summary>
        double lineChartHeight = 270.0;

        /// <summary>
        /// Opacity the slider takes while the extra options are open; show-less sets SliderOpacity
        /// back to 1.
        /// </summary>
        double sliderbackgroundOpacity = 0.85;
        double sliderOpacity = 1;

        /// <summary>
        /// Constructor for Overclocking CPU control ViewModel
        /// </summary>
        /// <param name="intelModel"></param>
        public OverclockingCPUControlViewModel(IOverclockingModel intelModel)
        {
            // Stored before the SDK check, so InitalizeCheck still works when construction stops
            // early.
            _intelModel = intelModel;
            // Without an initialized SDK the constructor returns here, with no event subscriptions
            // and every collection and menu item left null.
            if (!intelModel.IsIntelSDKInitialized())
                return;

            // Model events drive benchmark, button, tutorial and layout changes, and tutorial tip
            // events drive the tooltip and end panel. Both handlers cast the payload directly, so
            // each sender must supply the type its case expects.
            OmenPubSubEventBase<OverclockingIntelEvent<OCEvtStruct>, OCEvtStruct>.Instance.Subscribe(OnOverclockingModel);
            OmenPubSubEventBase<OverclockingIntelEvent<OCTutorialTipEvent>, OCTutorialTipEvent>.Instance.Subscribe(OnTutorialChanged);
            // Item at index 1 later receives the benchmark score, so this collection must hold at
            // least two items.
            OCTopDescCollection = _intelModel.GetCPUTopDescs();
            // This one style is extended with text wrapping, while the items below get fresh
            // styles from GetBaseDescStyle. The as cast yields null when the resource is not a
            // SolidColorBrush.
            Style run_desc = _intelModel.GetBaseDescStyle(new Thickness(0, 0, 30, 0), Application.Current.Resources["HighContrast_Text_Grey90C"] as System.Windows.Media.SolidColorBrush, 24, TextAlignment.Left, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center);
            run_desc.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
            OCBenchmarkyourOMEN = _intelModel.GetFixedMenuItem(false, Resources.Text_Benchmark_your_OMEN, run_desc, true, true, true);
            OCTuneyourOMEN = _intelModel.GetFixedMenuItem(false, Resources.Text_Tune_your_OMEN, _intelModel.GetBaseDescStyle(new Thickness(0, 0, 30, 0), Application.Current.Resources["HighContrast_Text_Grey90C"] as System.Windows.Media.SolidColorBrush, 24, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center), true, true, true);
            // The calculating text, progress bar and crunching text are toggled together by
            // SetRunBenchmarkVisible and are shown only while a benchmark runs.
            OCCalculating = _intelModel.GetFixedMenuItem(true, Resources.Text_Calculating, _intelModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["HighContrast_Text_Disabled"] as System.Windows.Media.SolidColorBrush, 12, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Left), true, false, true);
            // The progress bar's MenuName later carries the benchmark progress value as text.
            OCProgressBar = _intelModel.GetFixedMenuItem(true, String.Empty, Application.Current.Resources["StyleProgressBar"] as Style, true, false, true);
            OCCrunchingString = _intelModel.GetFixedMenuItem(true, Resources.Text_String_Crunching, _intelModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["HighContrast_Text_Grey90C"] as System.Windows.Media.SolidColorBrush, 18, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Left), true, false, true);

            // Must contain items named by the run-benchmark and cancel-benchmark resource texts,
            // because SetRunBenchmarkVisible looks them up by name.
            OCButtonBenchmarkCollection = _intelModel.GetBtnbenchmarks();

            // The show-more and show-less buttons are kept in opposite visibility by
            // SetShowMoreOptionsVisible.
            BtnShowMoreOption = _intelModel.OCShowMoreOptions;
            BtnShowLessOption = _intelModel.OCShowLessOptions;

            // Items are looked up by the localized names Apply, Discard change and Reset defaults;
            // if a name is missing, Find returns null and the event handler throws.
            OCButtonCollection = _intelModel.GetOCButtonCollection();

            // Core slider groups are built only for these two views. Other views leave both
            // collections null, and SetActiveCoreGroupSliderWidth and the show-more branch both
            // check for that.
            if (_intelModel.GetOCUVGUIView() == OCUVGUIView.CPUOC || _intelModel.GetOCUVGUIView() == OCUVGUIView.CPUMSROC)
            {
                OCActiveCoreGroupCollection = _intelModel.GetOCActiveCores(IntelOCUtility.Instance.ActiveCoreDictionary);
                OCEfficientCoreGroupCollection = _intelModel.GetOCActiveCores(IntelOCUtility.Instance.EfficientCoreDictionary);
            }

            GridAreaMouseEnter = _intelModel.CPUGridAreaMouseEnter;

            // This tooltip's visibility is switched later by the third-stage tutorial tip event.
            TutorialTooltip2 = _intelModel.GetFixedMenuItem(true, Resources.Text_Tutorial_Msg_2, Application.Current.Resources["OCIntelTooltip"] as System.Windows.Style, true, false, true);
            // The end description and end button belong to the panel that TutorialEndVisible
            // shows.
            TutorialEndDesc = _intelModel.GetFixedMenuItem(false, Resources.Text_Tutorial_Msg_3, _intelModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["HighContrast_Text_Black"] as System.Windows.Media.SolidColorBrush, 14, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center), true, true, true);
            TutorialEndButton = _intelModel.CPUTutorialEndButton;

            OCButtonBenchmarkCollection = _intelModel.GetBtnbenchmarks();




            // Tutorial content is created only when the model reports that the CPU tutorial should
            // run. Otherwise these properties stay null, and TutorialVisible stays false until a
            // TutorialPageVisible event.
            if (_intelModel.GetCPUTutorial())
            {
                TutorialVisible = true;
                TutorialImg = _intelModel.GetFixedMenuItem(false, String.Empty, Application.Current.Resources["OCIntelTutorialImg"] as System.Windows.Style, false, false, false, string.Empty, @"/IXVEVO.Omen.OverclockingModule;component/Assets/tutorial-graphic.png");
                TutorialDescCollection = _intelModel.GetTutorialDescCollection();
                TutorialRunbenchMark = _intelModel.GetBtnRunbenchmark();
                // MenuData is set only on this tutorial copy; the benchmark buttons from
                // GetBtnbenchmarks are not tagged here.
                TutorialRunbenchMark.MenuData = "TutorialPage";
                TutorialDesc4 = _intelModel.GetFixedMenuItem(false, Resources.Text_Tutorial_Desc4, _intelModel.GetBaseDescStyle(new Thickness(0, 20, 0, 20), Application.Current.Resources["HighContrast_Text_Grey90C"] as System.Windows.Media.SolidColorBrush, 18, TextAlignment.Center, Double.NaN, VerticalAlignment.Center, HorizontalAlignment.Center), true, true, true);
                TutorialBtnSkip = _intelModel.GetCPUTutorialBtnSkip();
            }
        }



        /// <summary>
        /// The third stage toggles the tooltip and the fourth toggles the end panel, each from a
        /// boolean payload; any other stage is ignored.
        /// </summary>
        private void OnTutorialChanged(OCTutorialTipEvent obj)
        {
            switch (obj.TutorialEvent)
            {
                case TutorialRedDotStage.Third:
                    TutorialTooltip2.MenuVisibility = (bool)obj.EventData;
                    break;
                case TutorialRedDotStage.Fourth:
                    TutorialEndVisible = (bool)obj.EventData;
                    break;
            }

        }

        /// <summary>
        /// Each case casts ocEvtData to the type it expects, so a mismatched payload throws an
        /// InvalidCastException. Event kinds not listed do nothing.
        /// </summary>
        private void OnOverclockingModel(OCEvtStruct obj)
        {
            switch (obj.ocEvtEnum)
            {
                case OCEvtEnum.TutorialPageVisible:
                    TutorialVisible = (bool)obj.ocEvtData;
                    break;
                // Apply and Discard change are always set to the same enabled state, so the pair
                // stays in step.
                case OCEvtEnum.ButtonApplyClick:
                    // ToList copies the collection so that List.Find can search it; Find returns
                    // null when no MenuName matches, and the assignment then throws.
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Apply)).MenuEnabled = (bool)obj.ocEvtData;
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Discard_change)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.ButtonDiscardChangeClick:
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Apply)).MenuEnabled = (bool)obj.ocEvtData;
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Discard_change)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                case OCEvtEnum.ButtonResetDefaultClick:
                    OCButtonCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Reset_defaults)).MenuEnabled = (bool)obj.ocEvtData;
                    break;
                // Red dots advance one at a time: Second shows the first dot, Third swaps it for
                // the second, and Fourth swaps the second for the third. None hides the first and
                // third dots and the end panel, and First changes nothing.
                case OCEvtEnum.TutorialStage:
                    switch ((TutorialRedDotStage)obj.ocEvtData)
                    {
                        case (TutorialRedDotStage.First):
                            break;
                        case (TutorialRedDotStage.Second):
                            FirstRedDotVisible = true;
                            break;
                        case (TutorialRedDotStage.Third):
                            SecRedDotVisible = true;
                            FirstRedDotVisible = false;
                            break;
                        case (TutorialRedDotStage.Fourth):
                            ThirdRedDotVisible = true;
                            SecRedDotVisible = false;
                            break;
                        case (TutorialRedDotStage.None):
                            FirstRedDotVisible = false;
                            ThirdRedDotVisible = false;
                            TutorialEndVisible = false;
                            break;
                    }
                    break;
                case OCEvtEnum.ButtonRunBenchmark:
                    SetRunBenchmarkVisible((bool)obj.ocEvtData);
                    break;
                case OCEvtEnum.ButtonCancelBenchmark:
                    SetRunBenchmarkVisible((bool)obj.ocEvtData);
                    break;
                case OCEvtEnum.BenchmarkProgressChange:
                    // Progress arrives as any object and is stored in its string form; for
                    // example, a payload of 42 gives "42".
                    OCProgressBar.MenuName = obj.ocEvtData.ToString();
                    break;
                case OCEvtEnum.BenchmarkComplete:
                    // Completion restores the idle buttons and clears the progress text.
                    SetRunBenchmarkVisible(true);
                    OCProgressBar.MenuName = String.Empty;
                    // The as cast gives null for any payload that is not a BenchmarkResult, and
                    // reading the score would then throw. Only a positive score replaces item 1's
                    // text, so a score of 0 keeps the previous text.
                    if ((obj.ocEvtData as BenchmarkResult).BenchmarkScore > 0)
                        OCTopDescCollection[1].MenuName =
                            (obj.ocEvtData as BenchmarkResult).BenchmarkScore.ToString();
                    break;
                case OCEvtEnum.ButtonShowMoreOption:
                    bool ShowMoreVisible = (bool)obj.ocEvtData;
                    SetShowMoreOptionsVisible(ShowMoreVisible);


                    // Saved before the shrink below, so that ButtonShowLessOption can restore
                    // GDSliderAreaHeigh from this copy.
                    tmpgdSliderAreaHeigh = gdSliderAreaHeigh;
                    // In multi-group mode the subtraction uses the current height, which takes the
                    // area to zero. Otherwise it shrinks by the fixed line chart height, e.g. 600
                    // - 270 = 330. The Count check keeps First() from throwing on an empty
                    // collection, and the null check covers a view mode that was neither
                    // Standard nor TransparentMode.
                    if (_ocActiveCoreGroupCollection != null && _ocActiveCoreGroupCollection.Count > 0 && _ocActiveCoreGroupCollection.First().ActMode == ActiveCoreUIEnum.MultiGroupMode)
                    {
                        GDSliderAreaHeigh -= gdSliderAreaHeigh;
                    }
                    else
                    {
                        GDSliderAreaHeigh -= lineChartHeight;
                    }
                    // The slider dims to 0.85 and the active-core area appears while the extra
                    // options are open.
                    SliderOpacity = sliderbackgroundOpacity;
                    ActiveCoreVisible = true;
                    break;

                case OCEvtEnum.ButtonShowLessOption:
                    SetShowMoreOptionsVisible((bool)obj.ocEvtData);
                    // Restores the height saved on show-more, then saves it again. For example,
                    // after a 600 to 330 shrink this sets 600, and a repeated show-less keeps 600.
                    GDSliderAreaHeigh = tmpgdSliderAreaHeigh;

                    tmpgdSliderAreaHeigh = gdSliderAreaHeigh;
                    // Full opacity and a hidden active-core area undo the show-more state.
                    SliderOpacity = 1;
                    
                    ActiveCoreVisible = false;
                    break;
            }
        }

        /// <summary>
        /// True means idle: the run button shows, while the cancel button, calculating text,
        /// progress bar, crunching text and mask hide; false flips all of them. Both buttons are
        /// found by localized name, so each must exist in OCButtonBenchmarkCollection.
        /// </summary>
        void SetRunBenchmarkVisible(bool isVisible)
        {
            OCButtonBenchmarkCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Run_benchmark)).MenuVisibility = isVisible;
            OCButtonBenchmarkCollection.ToList().Find(x => x.MenuName.Equals(Resources.Text_Cancel_Benchmark)).MenuVisibility = !isVisible;
            OCCalculating.MenuVisibility = !isVisible;
            OCProgressBar.MenuVisibility = !isVisible;
            OCCrunchingString.MenuVisibility = !isVisible;

            RunBenchmarkMaskVisible = !isVisible;
        }

        /// <summary>
        /// Keeps exactly one of the two buttons visible; true shows show-more and hides show-less.
        /// </summary>
        void SetShowMoreOptionsVisible(bool isVisible)
        {
            BtnShowMoreOption.MenuVisibility = isVisible;
            BtnShowLessOption.MenuVisibility = !isVisible;
        }
        #region interface method/property
        /// <summary>
        /// Repeats the constructor's SDK check, so a false result means the properties were never
        /// filled.
        /// </summary>
        public bool InitalizeCheck()
        {
            return _intelModel.IsIntelSDKInitialized();
        }

        ObservableCollection<IMenuItem> _TutorialDescCollection = null;
        public ObservableCollection<IMenuItem> TutorialDescCollection
        {
            get { return _TutorialDescCollection; }
            set
            {
                SetProperty(ref this._TutorialDescCollection, value);
            }
        }

        /// <summary>
        /// Set true in the constructor when the tutorial runs, and later set by TutorialPageVisible
        /// events.
        /// </summary>
        bool _TutorialVisible = false;
        public bool TutorialVisible
        {
            get { return _TutorialVisible; }
            set
            {
                SetProperty(ref this._TutorialVisible, value);
            }
        }

        IMenuItem _TutorialBtnSkip = null;
        public IMenuItem TutorialBtnSkip
        {
            get { return _TutorialBtnSkip; }
            set
            {
                SetProperty(ref this._TutorialBtnSkip, value);
            }
        }

        IMenuItem _TutorialDesc4 = null;
        public IMenuItem TutorialDesc4
        {
            get { return _TutorialDesc4; }
            set
            {
                SetProperty(ref this._TutorialDesc4, value);
            }
        }

        IMenuItem _TutorialRunbenchMark = null;
        public IMenuItem TutorialRunbenchMark
        {
            get { return _TutorialRunbenchMark; }
            set
            {
                SetProperty(ref this._TutorialRunbenchMark, value);
            }
        }

        IMenuItem _TutorialImg = null;
        public IMenuItem TutorialImg
        {
            get { return _TutorialImg; }
            set
            {
                SetProperty(ref this._TutorialImg, value);
            }
        }

        ObservableCollection<IMenuItem> _OCButtonCollection = null;
        public ObservableCollection<IMenuItem> OCButtonCollection
        {
            get { return _OCButtonCollection; }
            set
            {
                SetProperty(ref this._OCButtonCollection, value);
            }
        }

        /// <summary>
        /// Item at index 1 holds the benchmark score text.
        /// </summary>
        ObservableCollection<IMenuItem> _OCTopDescCollection = null;
        public ObservableCollection<IMenuItem> OCTopDescCollection
        {
            get { return _OCTopDescCollection; }
            set
            {
                SetProperty(ref this._OCTopDescCollection, value);
            }
        }

        ObservableCollection<IMenuItem> _OCButtonBenchmarkCollection = null;
        public ObservableCollection<IMenuItem> OCButtonBenchmarkCollection
        {
            get { return _OCButtonBenchmarkCollection; }
            set
            {
                SetProperty(ref this._OCButtonBenchmarkCollection, value);
            }
        }

        IMenuItem _OCBenchmarkyourOMEN = null;
        public IMenuItem OCBenchmarkyourOMEN
        {
            get { return _OCBenchmarkyourOMEN; }
            set
            {
                SetProperty(ref this._OCBenchmarkyourOMEN, value);
            }
        }

        /// <summary>
        /// The three red-dot flags are changed only by TutorialStage events.
        /// </summary>
        bool _FirstRedDotVisible = false;
        public bool FirstRedDotVisible
        {
            get { return _FirstRedDotVisible; }
            set
            {
                SetProperty(ref this._FirstRedDotVisible, value);
            }
        }

        IMenuItem _OCTuneyourOMEN = null;
        public IMenuItem OCTuneyourOMEN
        {
            get { return _OCTuneyourOMEN; }
            set
            {
                SetProperty(ref this._OCTuneyourOMEN, value);
            }
        }

        bool _SecRedDotVisible = false;
        public bool SecRedDotVisible
        {
            get { return _SecRedDotVisible; }
            set
            {
                SetProperty(ref this._SecRedDotVisible, value);
            }
        }

        bool _ThirdRedDotVisible = false;
        public bool ThirdRedDotVisible
        {
            get { return _ThirdRedDotVisible; }
            set
            {
                SetProperty(ref this._ThirdRedDotVisible, value);
            }
        }

        IMenuItem _OCCalculating = null;
        public IMenuItem OCCalculating
        {
            get { return _OCCalculating; }
            set
            {
                SetProperty(ref this._OCCalculating, value);
            }
        }

        IMenuItem _OCProgressBar = null;
        public IMenuItem OCProgressBar
        {
            get { return _OCProgressBar; }
            set
            {
                SetProperty(ref this._OCProgressBar, value);
            }
        }

        IMenuItem _OCCrunchingString = null;
        public IMenuItem OCCrunchingString
        {
            get { return _OCCrunchingString; }
            set
            {
                SetProperty(ref this._OCCrunchingString, value);
            }
        }
        /// <summary>
        /// True while a benchmark runs, as set by SetRunBenchmarkVisible.
        /// </summary>
        bool _RunBenchmarkMaskVisible = false;
        public bool RunBenchmarkMaskVisible { get { return _RunBenchmarkMaskVisible; } set { SetProperty(ref this._RunBenchmarkMaskVisible, value); } }

        IMenuItem _BtnShowMoreOption = null;
        public IMenuItem BtnShowMoreOption { get { return _BtnShowMoreOption; } set => SetProperty(ref this._BtnShowMoreOption, value); }


        /// <summary>
        /// Height saved by show-more and restored by show-less. It is 0 until the first show-more,
        /// so a show-less before any show-more sets the area height to 0.
        /// </summary>
        double tmpgdSliderAreaHeigh;


        IMenuItem _BtnShowLessOption = null;
        public IMenuItem BtnShowLessOption { get { return _BtnShowLessOption; } set => SetProperty(ref this._BtnShowLessOption, value); }

        /// <summary>
        /// The setter stores a transformed value, so reading the property back does not return the
        /// value that was set.
        /// </summary>
        double _CoreRadioWidth = 0;
        public double CoreRadioWidth
        {
            get => this._CoreRadioWidth;
            set
            {
                // Halves the value and adds 50; for example, 600 becomes 350. The slider widths
                // below use this stored value, not the raw input.
                SetProperty(ref this._CoreRadioWidth, value / 2 + 50);
                // Without the SDK the core collections were never built, so no widths are pushed.
                if (!_intelModel.IsIntelSDKInitialized())
                    return;
                SetActiveCoreGroupSliderWidth(CoreRadioWidth, OCActiveCoreGroupCollection);
                SetActiveCoreGroupSliderWidth(CoreRadioWidth, OCEfficientCoreGroupCollection);
            }
        }

        /// <summary>
        /// Writes a quarter of the given width, formatted with
        /// OverclockingIntelConsts.MathCultureInfo, into every slider's SliderWidth text;
        /// multi-group mode adds 1. With 350, one-group mode gives 87.5 and multi-group mode gives
        /// 88.5.
        /// </summary>
        private void SetActiveCoreGroupSliderWidth(double vWidth,ObservableCollection<ActiveCoreSliderGroup> oCActiveCoreGroupCollection)
        {
            if (oCActiveCoreGroupCollection == null)
                return;
            // Declared outside the loop, so a group whose ActMode matches neither case reuses the
            // previous group's width, or the empty string if it comes first.
            string _width = String.Empty;
            foreach (var item in oCActiveCoreGroupCollection)
            {
                switch (item.ActMode)
                {
                    case ActiveCoreUIEnum.OneGroupMode:
                        _width = (vWidth / 4).ToString(OverclockingIntelConsts.MathCultureInfo);
                        break;
                    case ActiveCoreUIEnum.MultiGroupMode:
                        _width = ((vWidth / 4) + 1).ToString(OverclockingIntelConsts.MathCultureInfo);
                        break;
                }
                foreach (var item2 in item.OCActiveCoreCollection)
                {
                    item2.SliderWidth.MenuName = _width;
                }
            }
        }

        double _CoreVoltageHeight = 0;
        public double CoreVoltageHeight { get => this._CoreVoltageHeight;
            // Stores half the incoming value; for example, 400 becomes 200.
            set { SetProperty(ref this._CoreVoltageHeight, value / 2); } }

        double _CoreVoltageWidth;
        public double CoreVoltageWidth { get => this._CoreVoltageWidth;
            set { 
                // Stores a third of the incoming value; for example, 900 becomes 300.
                SetProperty(ref this._CoreVoltageWidth, value / 3); 
            }
        }

        /// <summary>
        /// Current slider-area height; show-more reduces it and show-less restores it from
        /// tmpgdSliderAreaHeigh.
        /// </summary>
        double gdSliderAreaHeigh;
        public double GDSliderAreaHeigh
        {
            get => this.gdSliderAreaHeigh;
            set
            {
                SetProperty(ref this.gdSliderAreaHeigh, value);

            }
        }
        public double SliderOpacity
        {
            get => this.sliderOpacity;
            set
            {
                SetProperty(ref this.sliderOpacity, value);

            }
        }

        /// <summary>
        /// True while the extra options are open.
        /// </summary>
        bool _ActiveCoreVisible = false;
        public bool ActiveCoreVisible
        {
            get => _ActiveCoreVisible;
            set => SetProperty(ref this._ActiveCoreVisible, value);
        }

        /// <summary>
        /// The first group's ActMode decides how show-more shrinks the slider area.
        /// </summary>
        ObservableCollection<ActiveCoreSliderGroup> _ocActiveCoreGroupCollection = null;
        public ObservableCollection<ActiveCoreSliderGroup> OCActiveCoreGroupCollection
        {
            get { return this._ocActiveCoreGroupCollection; }
            set
            {
                SetProperty(ref this._ocActiveCoreGroupCollection, value);
            }
        }

        ObservableCollection<ActiveCoreSliderGroup> _ocEfficientCoreGroupCollection = null;
        public ObservableCollection<ActiveCoreSliderGroup> OCEfficientCoreGroupCollection
        {
            get { return this._ocEfficientCoreGroupCollection; }
            set
            {
                SetProperty(ref this._ocEfficientCoreGroupCollection, value);
            }
        }

        /// <summary>
        /// Command supplied by the model for mouse entry on the grid area. As a plain
        /// auto-property, replacing it raises no change notification.
        /// </summary>
        public DelegateCommand<object> GridAreaMouseEnter { get; set; }
        IMenuItem _TutorialTooltip2 = null;
        public IMenuItem TutorialTooltip2
        {
            get { return _TutorialTooltip2; }
            set
            {
                SetProperty(ref this._TutorialTooltip2, value);
            }
        }
        /// <summary>
        /// Set from the fourth-stage tutorial tip event's payload, and cleared when the tutorial
        /// stage returns to None.
        /// </summary>
        bool _TutorialEndVisible = false;
        public bool TutorialEndVisible
        {
            get { return _TutorialEndVisible; }
            set
            {
                SetProperty(ref this._TutorialEndVisible, value);
            }
        }
        IMenuItem _TutorialEndDesc = null;
        public IMenuItem TutorialEndDesc
        {
            get { return _TutorialEndDesc; }
            set
            {
                SetProperty(ref this._TutorialEndDesc, value);
            }
        }
        IMenuItem _TutorialEndButton = null;
        public IMenuItem TutorialEndButton
        {
            get { return _TutorialEndButton; }
            set
            {
                SetProperty(ref this._TutorialEndButton, value);
            }
        }
        #endregion

    }
}
