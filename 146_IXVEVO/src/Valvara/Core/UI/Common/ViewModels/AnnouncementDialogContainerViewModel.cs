/*
 * Shows one announcement dialog at a time next to a target UI element inside the Owner window.
 * Assigning CurrentDialog sets which media panel is shown, the title and button visibility, and
 * the size preset, then calls SetShowPoint. SetShowPoint waits briefly on a pool thread, measures
 * the element on the UI dispatcher, and computes Left and Top from the dialog's Position, its
 * Offset and the maximized-window correction. While the view is loaded, scale-change and
 * reset-position events run that placement again. The primary and secondary commands end a dialog
 * by publishing a navigation or hide event and collapsing ControlVisibility, which SetShowPoint
 * sets back to Visible after a successful placement.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Shared.UI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class AnnouncementDialogContainerViewModel : BindableBase
    {
        /// <summary>
        /// Taken from the shared Mediator in the constructor; every subscribe and publish in this
        /// class goes through it.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Milliseconds that SetShowPoint waits on the pool thread before it measures the target
        /// element.
        /// </summary>
        private const int SET_SHOW_POINT_DELAY = 200;
        /// <summary>
        /// Base vertical correction subtracted from Top (added for the bottom positions); it is
        /// scaled when the owner is maximized, see TopCorrectedValue.
        /// </summary>
        private const double CORRECTED_VALUE_TOP = 8.0;
        private const double CORRECTED_VALUE_LEFT = 5.2;
        /// <summary>
        /// Window whose coordinate space is used to locate the target element and whose WindowState
        /// decides the maximized corrections; IsMaxmized returns false while it is null.
        /// </summary>
        private Window _owner;

        public Window Owner
        {
            get { return _owner; }
            set { SetProperty(ref _owner, value); }
        }

        private AnnouncementDialogItem _currentDialog;
        /// <summary>
        /// Setting a dialog reconfigures the whole container for it and then starts asynchronous
        /// placement; the setter reads the new value's members right after storing it.
        /// </summary>
        public AnnouncementDialogItem CurrentDialog
        {
            get { return _currentDialog; }
            set
            {
                SetProperty(ref _currentDialog, value);
                ControlVisibity(CurrentDialog.Type);
                if (!string.IsNullOrEmpty(CurrentDialog.Title))
                {
                    // Title and buttons visibility are set for every dialog, so a later
                    // dialog does not keep the state left by an earlier one.
                    TitleVisibility = Visibility.Visible;
                }
                else
                {
                    TitleVisibility = Visibility.Collapsed;
                }
                if (CurrentDialog.Buttons.Equals(AnnouncementDialogButtons.None))
                {
                    ButtonsVisibility = Visibility.Collapsed;
                }
                else
                {
                    ButtonsVisibility = Visibility.Visible;
                }
                // Sizes come from three presets; a Size outside these three keeps the previous
                // Width and Height.
                if (CurrentDialog.Size == AnnouncementDialogSize.Larger)
                {
                    Width = 400;
                    Height = 384;
                }
                else if (CurrentDialog.Size == AnnouncementDialogSize.Normal)
                {
                    Width = 303;
                    Height = 297;
                }
                else if (CurrentDialog.Size == AnnouncementDialogSize.Smaller)
                {
                    Width = 200;
                    Height = 148;
                }

                // The outer box is 22 larger than the content in each direction, so Normal gives
                // 325 by 319; placement uses these outer sizes.
                OuterHeight = Height + 22;
                OuterWidth = Width + 22;
                // Placement runs after the sizes are set, because SetShowPoint aligns the dialog
                // using OuterWidth and OuterHeight.
                SetShowPoint();
            }
        }


        public List<AnnouncementDialogItem> Dialogs
        {
            get { return _dialogs; }
            set { SetProperty(ref _dialogs, value); }
        }
        /// <summary>
        /// Keys of announcements whose primary button only closes the dialog instead of navigating.
        /// </summary>
        private readonly string[] _valvaraAIAnnouncementTitles = { "OmenAIToggle", "OmenAIUndo" };
        private List<AnnouncementDialogItem> _dialogs = new List<AnnouncementDialogItem>();

        /// <summary>
        /// Initial sizes equal the Larger preset, with the outer values 22 larger, as the
        /// CurrentDialog setter computes them.
        /// </summary>
        private double _width = 400;

        public double Width
        {
            get { return _width; }
            set { SetProperty(ref _width, value); }
        }

        private double _outerWidth = 422;

        public double OuterWidth
        {
            get { return _outerWidth; }
            set { SetProperty(ref _outerWidth, value); }
        }

        private double _height = 384;

        public double Height
        {
            get { return _height; }
            set { SetProperty(ref _height, value); }
        }

        private double _outerHeight = 406;

        public double OuterHeight
        {
            get { return _outerHeight; }
            set { SetProperty(ref _outerHeight, value); }
        }

        private double _left;

        public double Left
        {
            get { return _left; }
            set { SetProperty(ref _left, value); }
        }

        private double _top;

        public double Top
        {
            get { return _top; }
            set { SetProperty(ref _top, value); }
        }

        /// <summary>
        /// Set from AnnouncementDialogScaleEvent; here it only feeds the maximized corrections.
        /// </summary>
        private double _scale = 1;
        public double Scale
        {
            get { return _scale; }
            set { SetProperty(ref _scale, value); }
        }

        /// <summary>
        /// Reads the owner's WindowState through the application dispatcher, so it can be called
        /// from the background placement task as well as from the UI thread.
        /// </summary>
        internal bool IsMaxmized
        {
            get
            {
                if (Owner == null)
                {
                    return false;
                }
                var state = WindowState.Normal;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    state = Owner.WindowState;
                });
                if (state == WindowState.Maximized)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Example: not maximized gives 8; maximized with Scale 1.5 gives 8 * 2.5 = 20.
        /// </summary>
        internal double TopCorrectedValue
        {
            get
            {
                if (IsMaxmized)
                {
                    return CORRECTED_VALUE_TOP * (1 + Scale);
                }
                return CORRECTED_VALUE_TOP;
            }
        }
        /// <summary>
        /// Zero unless the owner is maximized; maximized with Scale 1.5 gives 5.2 * 2.4 = 12.48.
        /// </summary>
        internal double LeftCorrectedValue
        {
            get
            {
                if (IsMaxmized)
                {
                    return CORRECTED_VALUE_LEFT * (0.9 + Scale);
                }
                return 0;
            }
        }

        /// <summary>
        /// Collapsed until SetShowPoint places a dialog, and set back to Collapsed when the dialog
        /// is hidden or the primary command navigates.
        /// </summary>
        private Visibility _controlVisibility = Visibility.Collapsed;
        public Visibility ControlVisibility
        {
            get { return _controlVisibility; }
            set { SetProperty(ref _controlVisibility, value); }
        }

        private Visibility _imageVisibility = Visibility.Collapsed;
        public Visibility ImageVisibility
        {
            get { return _imageVisibility; }
            set { SetProperty(ref _imageVisibility, value); }
        }

        private Visibility _animationVisibility = Visibility.Collapsed;
        public Visibility AnimationVisibility
        {
            get { return _animationVisibility; }
            set { SetProperty(ref _animationVisibility, value); }
        }

        private Visibility _videoVisibility = Visibility.Collapsed;
        public Visibility VideoVisibility
        {
            get { return _videoVisibility; }
            set { SetProperty(ref _videoVisibility, value); }
        }

        private Visibility _titleVisibility = Visibility.Collapsed;
        public Visibility TitleVisibility
        {
            get { return _titleVisibility; }
            set { SetProperty(ref _titleVisibility, value); }
        }

        /// <summary>
        /// Not initialized, so it starts as Visible, the zero value of Visibility, until a dialog
        /// is assigned.
        /// </summary>
        private Visibility _buttonsVisibility;
        public Visibility ButtonsVisibility
        {
            get { return _buttonsVisibility; }
            set { SetProperty(ref _buttonsVisibility, value); }
        }

        public DelegateCommand LoadedCommand { get; private set; }
        public DelegateCommand UnloadedCommand { get; private set; }
        public DelegateCommand PrimaryCommand { get; private set; }
        public DelegateCommand SecondaryCommand { get; private set; }

        public AnnouncementDialogContainerViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            LoadedCommand = new DelegateCommand(LoadedCommandHandler);
            UnloadedCommand = new DelegateCommand(UnloadedCommandHandler);
            PrimaryCommand = new DelegateCommand(PrimaryCommandHandler);
            SecondaryCommand = new DelegateCommand(SecondaryCommandHandler);
        }

        /// <summary>
        /// Subscriptions exist only while the view is loaded; UnloadedCommandHandler removes the
        /// same two handlers.
        /// </summary>
        private void LoadedCommandHandler()
        {
            _eventAggregator.GetEvent<AnnouncementDialogScaleEvent>().Subscribe(AnnouncementDialogScaleChangeHandler);
            _eventAggregator.GetEvent<ResetAnnouncementDialogPositionEvent>().Subscribe(SetShowPoint);
        }
        private void UnloadedCommandHandler()
        {
            _eventAggregator.GetEvent<AnnouncementDialogScaleEvent>().Unsubscribe(AnnouncementDialogScaleChangeHandler);
            _eventAggregator.GetEvent<ResetAnnouncementDialogPositionEvent>().Unsubscribe(SetShowPoint);
        }

        /// <summary>
        /// Either closes an informational dialog, or publishes a navigation request carrying the
        /// dialog's key, target element and HideDialog flag and then collapses the container.
        /// </summary>
        private void PrimaryCommandHandler()
        {
            // OmenAIToggle and OmenAIUndo only display message, no further actions are needed. All other announcements direct to a feature.
            if (_valvaraAIAnnouncementTitles.Contains(CurrentDialog.Key))
            {
                HideDialog();
                return;
            }

            if (CurrentDialog != null && CurrentDialog.Element != null)
            {
                _eventAggregator.GetEvent<AnnouncementDialogNavigationEvent>().Publish(new AnnouncementDialogNavigationPayload() { Key = CurrentDialog.Key, Element = CurrentDialog.Element, HideDialog = CurrentDialog.HideDialog });
                ControlVisibility = Visibility.Collapsed;
            }
        }

        private void SecondaryCommandHandler()
        {
            HideDialog();
        }

        /// <summary>
        /// Publishes the current dialog's key on HideAnnouncementDialogEvent and collapses the
        /// container; does nothing when no dialog is set.
        /// </summary>
        internal void HideDialog()
        {
            if (CurrentDialog != null)
            {
                _eventAggregator.GetEvent<HideAnnouncementDialogEvent>().Publish(CurrentDialog.Key);
                ControlVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stores the new scale before repositioning, because the corrections read Scale when the
        /// owner is maximized.
        /// </summary>
        internal void AnnouncementDialogScaleChangeHandler(double scale)
        {
            Scale = scale;
            SetShowPoint();
        }

        /// <summary>
        /// Returns at once when no dialog is set; otherwise placement runs on a pool thread after
        /// the delay, so callers return before Left and Top change.
        /// </summary>
        internal void SetShowPoint()
        {
            if (CurrentDialog == null)
            {
                return;
            }

            Task.Run(async () =>
            {
                await Task.Delay(SET_SHOW_POINT_DELAY);
                // Measurements default to zero and are filled in on the UI thread, because layout
                // values of WPF elements are read there through the dispatcher.
                Point elementLocation = new Point(0, 0);
                double elementWidth = 0;
                double elementHeight = 0;
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The transform maps owner coordinates into the element's coordinates. The
                        // bounds of the empty rectangle at the owner's origin give that origin as
                        // seen from the element, and Math.Abs turns it into the element's offset
                        // within the owner.
                        var transform = Owner.TransformToDescendant(CurrentDialog.Element);
                        var rect = transform.TransformBounds(new Rect());
                        elementWidth = CurrentDialog.Element.ActualWidth;
                        elementHeight = CurrentDialog.Element.ActualHeight;
                        elementLocation = new Point(Math.Abs(rect.X), Math.Abs(rect.Y));
                    });

                    double temp;

                    // Top positions put the dialog's top edge at the element's bottom edge, raised
                    // by the vertical correction; the horizontal case then chooses which point of
                    // the dialog lines up with the element's center. A Position in none of the
                    // four groups leaves Left and Top unchanged.
                    if (CurrentDialog.Position == AnnouncementDialogPosition.TopLeft ||
                        CurrentDialog.Position == AnnouncementDialogPosition.TopCenter ||
                        CurrentDialog.Position == AnnouncementDialogPosition.TopRight)
                    {
                        Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight - TopCorrectedValue;

                        if (CurrentDialog.Position == AnnouncementDialogPosition.TopLeft)
                        {
                            // Aligns the dialog's left quarter with the element's center. Example:
                            // element X 100, width 40, no offset, Normal size (outer width 325),
                            // not maximized: 100 + 20 - 81.25 - 0 = 38.75.
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 4 - LeftCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.TopCenter)
                        {
                            // Centers the dialog on the element; with the same numbers this gives
                            // 100 + 20 - 162.5 = -42.5.
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 2 - LeftCorrectedValue;

                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.TopRight)
                        {
                            // Aligns the point three quarters across the dialog with the element's
                            // center.
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 4 * 3 - LeftCorrectedValue;
                        }
                    }
                    else if (CurrentDialog.Position == AnnouncementDialogPosition.LeftTop ||
                        CurrentDialog.Position == AnnouncementDialogPosition.LeftMiddle ||
                        CurrentDialog.Position == AnnouncementDialogPosition.LeftBottom)
                    {
                        // Left positions put the dialog's left edge at the element's right edge;
                        // Top then lines up a quarter, half or three-quarter point of the dialog's
                        // outer height with the element's vertical center.
                        Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth - LeftCorrectedValue;

                        if (CurrentDialog.Position == AnnouncementDialogPosition.LeftTop)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 4 - TopCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.LeftMiddle)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 2 - TopCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.LeftBottom)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 4 * 3 - TopCorrectedValue;
                        }
                    }
                    else if (CurrentDialog.Position == AnnouncementDialogPosition.RightTop ||
                        CurrentDialog.Position == AnnouncementDialogPosition.RightMiddle ||
                        CurrentDialog.Position == AnnouncementDialogPosition.RightBottom)
                    {
                        // Right positions put the dialog's outer right edge at the element's left
                        // edge, with the same vertical alignment choices as the left positions.
                        Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X - OuterWidth - LeftCorrectedValue;

                        if (CurrentDialog.Position == AnnouncementDialogPosition.RightTop)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 4 - TopCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.RightMiddle)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 2 - TopCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.RightBottom)
                        {
                            Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y + elementHeight / 2 - OuterHeight / 4 * 3 - TopCorrectedValue;
                        }
                    }
                    else if (CurrentDialog.Position == AnnouncementDialogPosition.BottomLeft ||
                        CurrentDialog.Position == AnnouncementDialogPosition.BottomCenter ||
                        CurrentDialog.Position == AnnouncementDialogPosition.BottomRight)
                    {
                        // Bottom positions put the dialog's bottom edge at the element's top edge;
                        // here the correction is added rather than subtracted.
                        Top = temp = CurrentDialog.Top = elementLocation.Y + CurrentDialog.Offset.Y - OuterHeight + TopCorrectedValue;

                        if (CurrentDialog.Position == AnnouncementDialogPosition.BottomLeft)
                        {
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 4 - LeftCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.BottomCenter)
                        {
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 2 - LeftCorrectedValue;
                        }
                        else if (CurrentDialog.Position == AnnouncementDialogPosition.BottomRight)
                        {
                            Left = temp = CurrentDialog.Left = elementLocation.X + CurrentDialog.Offset.X + elementWidth / 2 - OuterWidth / 4 * 3 - LeftCorrectedValue;
                        }
                    }
                    // Reached only when placement succeeds; each computed Top and Left has also
                    // been written back into the dialog item.
                    ControlVisibility = Visibility.Visible;
                }
                catch (Exception e)
                {
                    // Any failure while measuring or placing is logged and reported through
                    // ShowAnnouncementDialogErrorEvent, and ControlVisibility is left unchanged.
                    this.LogError(e.Message ?? "", nameof(SetShowPoint));
                    _eventAggregator.Publish<ShowAnnouncementDialogErrorEvent>();
                }
            });
        }


        /// <summary>
        /// All three media panels are collapsed first, so at most one is visible; a type other than
        /// Image, Animation or Video shows none.
        /// </summary>
        internal void ControlVisibity(AnnouncementDialogType type)
        {
            ImageVisibility = Visibility.Collapsed;
            AnimationVisibility = Visibility.Collapsed;
            VideoVisibility = Visibility.Collapsed;

            switch (type)
            {
                case AnnouncementDialogType.Image:
                    ImageVisibility = Visibility.Visible;
                    break;
                case AnnouncementDialogType.Animation:
                    AnimationVisibility = Visibility.Visible;
                    break;
                case AnnouncementDialogType.Video:
                    VideoVisibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
    }
}
