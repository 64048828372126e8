/*
 * Drives a paged teaching tip: the view hands it the PaginationView pages and calls
 * InitPaginationViews, after which PageIndex is the one piece of state that decides which page
 * control is visible, which arrow style applies and which of the Skip, Previous, Next and Done
 * buttons show. The five ClickCommands reach their handlers through CanExecuteChanged; each
 * handler moves or resets PageIndex, rebuilds the pagination dots, then raises the matching static
 * TeachingTipEvent. PaginationViews, and TeachingTipControl for any page with an arrow, must be
 * set before PageIndex changes, because its setter reads both.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.SDKs.TeachingTip.Command;
using IXVEVO.Omen.SDKs.TeachingTip.Enums;
using IXVEVO.Omen.SDKs.TeachingTip.Events;
using IXVEVO.Omen.SDKs.TeachingTip.Models;
using IXVEVO.Omen.SDKs.TeachingTip.Views;

namespace IXVEVO.Omen.SDKs.TeachingTip.ViewModels
{
    public class TeachingTipControlViewModel : INotifyPropertyChanged
    {
        #region Event
        /// <summary> 屬性修改事件 </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Function
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region Private Properties
        /// <summary>
        /// The same UserControl references as in PaginationViews, in page order; rebuilt on each
        /// InitPaginationViews.
        /// </summary>
        private ObservableCollection<UserControl> _userControlCollection;
        private ObservableCollection<PaginationView> _paginationViews;
        private TeachingTipControl _teachingTipControl;
        /// <summary>
        /// One PathData per page, replaced as a whole by RefreshPagination rather than edited in
        /// place.
        /// </summary>
        private ObservableCollection<PathData> _paginationCollection;
        private double _userControlWidth;
        private double _userControlHeight;
        private Style _arrowStyle;
        /// <summary>
        /// Zero-based index into PaginationViews; it starts at 0, so the first page shows before
        /// any click.
        /// </summary>
        private int _pageIndex;
        private Visibility _skipButtonVisibility = Visibility.Collapsed;
        private Visibility _previousButtonVisibility = Visibility.Collapsed;
        private Visibility _nextButtonVisibility = Visibility.Collapsed;
        private Visibility _doneButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts black, and Close, Skip and Done reset it to black; the view overwrites it when
        /// its own TriangleColor property changes.
        /// </summary>
        private SolidColorBrush _triangleColor = new SolidColorBrush(Colors.Black);
        #endregion
        #region Public Properties
        /// <summary> 總部件集合 </summary>
        public ObservableCollection<UserControl> UserControlCollection
        {
            get => _userControlCollection;
            set
            {
                _userControlCollection = value;
                OnPropertyChanged(nameof(UserControlCollection));
            }
        }
        /// <summary> 部件資訊集合 </summary>
        public ObservableCollection<PaginationView> PaginationViews
        {
            get => _paginationViews;
            set
            {
                _paginationViews = value;
                OnPropertyChanged(nameof(PaginationViews));
            }
        }
        /// <summary> 提示框控制項 </summary>
        public TeachingTipControl TeachingTipControl
        {
            get => _teachingTipControl;
            set
            {
                _teachingTipControl = value;
                OnPropertyChanged(nameof(TeachingTipControl));
            }
        }
        /// <summary> 路徑資訊集合 </summary>
        public ObservableCollection<PathData> PaginationCollection
        {
            get => _paginationCollection;
            set
            {
                _paginationCollection = value;
                OnPropertyChanged(nameof(PaginationCollection));
            }
        }
        /// <summary> User控制區寬度 </summary>
        public double UserControlWidth
        {
            set
            {
                _userControlWidth = value;
                OnPropertyChanged(nameof(UserControlWidth));
            }
            get => _userControlWidth;
        }
        /// <summary> User控制區高度 </summary>
        public double UserControlHeight
        {
            set
            {
                _userControlHeight = value;
                OnPropertyChanged(nameof(UserControlHeight));
            }
            get => _userControlHeight;
        }
        /// <summary> 箭頭樣式 </summary>
        public Style ArrowStyle
        {
            set
            {
                _arrowStyle = value;
                OnPropertyChanged(nameof(ArrowStyle));
            }
            get => _arrowStyle;
        }
        /// <summary> 陣列索引 </summary>
        public int PageIndex
        {
            // There is no equality check, so assigning the current value still re-runs both
            // updates; the pagination dots are not refreshed here, which is why every click
            // handler calls RefreshPagination afterwards.
            set
            {
                _pageIndex = value;
                OnPropertyChanged(nameof(PageIndex));
                UpdateButtonVisibility();
                UpdateUserControlVisibility();
            }
            get => _pageIndex;
        }
        /// <summary> Skip按鈕可視 </summary>
        public Visibility SkipButtonVisibility
        {
            set
            {
                _skipButtonVisibility = value;
                OnPropertyChanged(nameof(SkipButtonVisibility));
            }
            get => _skipButtonVisibility;
        }
        /// <summary> Previous按鈕可視 </summary>
        public Visibility PreviousButtonVisibility
        {
            set
            {
                _previousButtonVisibility = value;
                OnPropertyChanged(nameof(PreviousButtonVisibility));
            }
            get => _previousButtonVisibility;
        }
        /// <summary> Next按鈕可視 </summary>
        public Visibility NextButtonVisibility
        {
            set
            {
                _nextButtonVisibility = value;
                OnPropertyChanged(nameof(NextButtonVisibility));
            }
            get => _nextButtonVisibility;
        }
        /// <summary> Done按鈕可視 </summary>
        public Visibility DoneButtonVisibility
        {
            set
            {
                _doneButtonVisibility = value;
                OnPropertyChanged(nameof(DoneButtonVisibility));
            }
            get => _doneButtonVisibility;
        }
        /// <summary> 三角形顏色 </summary>
        public SolidColorBrush TriangleColor
        {
            set
            {
                _triangleColor = value;
                OnPropertyChanged(nameof(TriangleColor));
            }
            get => _triangleColor;
        }
        #endregion
        #region Click Command
        public ClickCommand CloseClickCommand { get; set; }
        public ClickCommand NextClickCommand { get; set; }
        public ClickCommand SkipClickCommand { get; set; }
        public ClickCommand PreviousClickCommand { get; set; }
        public ClickCommand DoneClickCommand { get; set; }
        #endregion
        #region Contructor
        /// <summary>
        /// ClickCommand.Execute raises CanExecuteChanged, so these subscriptions are the click
        /// handlers; they are protected virtual, letting a derived view model replace a button's
        /// behavior.
        /// </summary>
        public TeachingTipControlViewModel()
        {
            CloseClickCommand = new ClickCommand();
            CloseClickCommand.CanExecuteChanged += CloseClickCommand_CanExecuteChanged;
            NextClickCommand = new ClickCommand();
            NextClickCommand.CanExecuteChanged += NextClickCommand_CanExecuteChanged;
            SkipClickCommand = new ClickCommand();
            SkipClickCommand.CanExecuteChanged += SkipClickCommand_CanExecuteChanged;
            PreviousClickCommand = new ClickCommand();
            PreviousClickCommand.CanExecuteChanged += PreviousClickCommand_CanExecuteChanged;
            DoneClickCommand = new ClickCommand();
            DoneClickCommand.CanExecuteChanged += DoneClickCommand_CanExecuteChanged;
        }
        #endregion
        #region Functon
        /// <summary> 初始化提示框資訊 </summary>
        public void InitPaginationViews()
        {
            // An empty page list leaves everything as it was, including the button visibilities,
            // which start out Collapsed.
            if (PaginationViews.Count > 0)
            {
                UserControlCollection = InitUserControlCollection();
                // The tip's content area takes the first page's size; if that control has no
                // explicit Width or Height, WPF reports NaN here.
                UserControlWidth = PaginationViews[0].Item1.Width;
                UserControlHeight = PaginationViews[0].Item1.Height;

                // Called directly because PageIndex is not reassigned here, so its setter would
                // not otherwise update buttons and pages for the new list.
                UpdateButtonVisibility();
                UpdateUserControlVisibility();
                RefreshPagination();
            }
        }
        private ObservableCollection<UserControl> InitUserControlCollection()
        {
            ObservableCollection<UserControl> userControls = new ObservableCollection<UserControl>();
            for (int index = 0; index < PaginationViews.Count(); index++)
            {
                userControls.Add(PaginationViews[index].Item1);
            }

            return userControls;
        }
        #region Function(Click)
        /// <summary>
        /// Close, Skip and Done share the same reset: back to page 0 so the next showing starts at
        /// the first page, dots rebuilt, arrow color back to black, and only then the event is
        /// raised, so subscribers see the reset state.
        /// </summary>
        protected virtual void CloseClickCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            PageIndex = 0;
            RefreshPagination();
            TriangleColor = new SolidColorBrush(Colors.Black);
            TeachingTipEvent.RaiseTeachingTipCloseEvent();
        }
        protected virtual void SkipClickCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            PageIndex = 0;
            RefreshPagination();
            TriangleColor = new SolidColorBrush(Colors.Black);
            TeachingTipEvent.RaiseTeachingTipSkipEvent();
        }
        protected virtual void NextClickCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            // The index is not clamped here; it stays below the page count because Next is
            // collapsed on the last page. The event carries the new index, so moving on from page
            // 0 reports 1.
            PageIndex += 1;
            RefreshPagination();
            TeachingTipEvent.RaiseTeachingTipNextEvent(new TeachingTipIndexEventArgs(PageIndex));
        }
        protected virtual void PreviousClickCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            // Likewise, Previous being collapsed on page 0 is what keeps the index from going
            // negative.
            PageIndex -= 1;
            RefreshPagination();
            TeachingTipEvent.RaiseTeachingTipPreviousEvent(new TeachingTipIndexEventArgs(PageIndex));
        }
        protected virtual void DoneClickCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            PageIndex = 0;
            RefreshPagination();
            TriangleColor = new SolidColorBrush(Colors.Black);
            TeachingTipEvent.RaiseTeachingTipDoneEvent();
        }
        #endregion
        /// <summary> 更新按紐的顯示狀態 </summary>
        private void UpdateButtonVisibility()
        {
            // Skip and Previous depend only on being at page 0, Next and Done only on being at the
            // last page, so the two pairs are set independently. With three pages: index 0 shows
            // Skip and Next, index 1 Previous and Next, index 2 Previous and Done; a single page
            // shows Skip and Done together.
            if (PageIndex == 0)
            {
                SkipButtonVisibility = Visibility.Visible;
                PreviousButtonVisibility = Visibility.Collapsed;
            }
            else
            {
                SkipButtonVisibility = Visibility.Collapsed;
                PreviousButtonVisibility = Visibility.Visible;
            }

            if (PageIndex == PaginationViews.Count - 1)
            {
                NextButtonVisibility = Visibility.Collapsed;
                DoneButtonVisibility = Visibility.Visible;
            }
            else
            {
                NextButtonVisibility = Visibility.Visible;
                DoneButtonVisibility = Visibility.Collapsed;
            }
        }
        /// <summary> 更新對話框的顯示狀態 </summary>
        private void UpdateUserControlVisibility()
        {
            // Only the page at PageIndex becomes Visible and only its ArrowType is applied; an
            // index outside the range hides every page and leaves the arrow style unchanged.
            for (int index = 0; index < PaginationViews.Count(); index++)
            {
                if (index == PageIndex)
                {
                    PaginationViews[index].Item1.Visibility = Visibility.Visible;
                    UpdateArrowStyle(PaginationViews[index].Item2);
                }
                else
                {
                    // Hidden rather than Collapsed, so the other pages still take part in layout
                    // and keep reserving their space.
                    PaginationViews[index].Item1.Visibility = Visibility.Hidden;
                }
            }
        }
        private void UpdateArrowStyle(ArrowType arrowType)
        {
            // The keys name styles in TeachingTipControl's resources, so that control must be
            // assigned before any page with an arrow is shown.
            switch (arrowType)
            {
                // None, like any undefined value reaching default, leaves ArrowStyle as it was, so
                // an earlier page's arrow style stays in effect.
                case ArrowType.None:
                    break;

                case ArrowType.TopLeft:
                    ArrowStyle = TeachingTipControl.Resources["ArrowTopLeftStyle"] as Style;
                    break;

                case ArrowType.TopCenter:
                    ArrowStyle = TeachingTipControl.Resources["ArrowTopCenterStyle"] as Style;
                    break;

                case ArrowType.TopRight:
                    ArrowStyle = TeachingTipControl.Resources["ArrowTopRightStyle"] as Style;
                    break;

                case ArrowType.RightTop:
                    ArrowStyle = TeachingTipControl.Resources["ArrowRightTopStyle"] as Style;
                    break;

                case ArrowType.RightCenter:
                    ArrowStyle = TeachingTipControl.Resources["ArrowRightCenterStyle"] as Style;
                    break;

                case ArrowType.RightBottom:
                    ArrowStyle = TeachingTipControl.Resources["ArrowRightBottomStyle"] as Style;
                    break;

                case ArrowType.LeftTop:
                    ArrowStyle = TeachingTipControl.Resources["ArrowLeftTopStyle"] as Style;
                    break;

                case ArrowType.LeftCenter:
                    ArrowStyle = TeachingTipControl.Resources["ArrowLeftCenterStyle"] as Style;
                    break;

                case ArrowType.LeftBottom:
                    ArrowStyle = TeachingTipControl.Resources["ArrowLeftBottomStyle"] as Style;
                    break;

                case ArrowType.BottomLeft:
                    ArrowStyle = TeachingTipControl.Resources["ArrowBottomLeftStyle"] as Style;
                    break;

                case ArrowType.BottomCenter:
                    ArrowStyle = TeachingTipControl.Resources["ArrowBottomCenterStyle"] as Style;
                    break;

                case ArrowType.BottomRight:
                    ArrowStyle = TeachingTipControl.Resources["ArrowBottomRightStyle"] as Style;
                    break;

                default:
                    break;
            }
        }
        /// <summary> 刷新按紐</summary>
        private void RefreshPagination()
        {
            // Builds a fresh list with CurrentPoint true only at PageIndex: three pages at index 1
            // give false, true, false. An index outside the range gives all false.
            PathData pathData = new PathData();
            ObservableCollection<PathData> paginations = new ObservableCollection<PathData>();
            for (int index = 0; index < PaginationViews.Count(); index++)
            {
                if (index == PageIndex)
                {
                    pathData = new PathData { CurrentPoint = true };
                    paginations.Add(pathData);
                }
                else
                {
                    pathData = new PathData { CurrentPoint = false };
                    paginations.Add(pathData);
                }
            }

            // The old collection is emptied before the new one is assigned, so anything still
            // holding or bound to it sees it cleared rather than left stale.
            if (PaginationCollection != null)
            {
                PaginationCollection.Clear();
            }
            PaginationCollection = paginations;
        }
        #endregion
    }
}
