/*
 * Shows a scaled preview of a crosshair inside a 308 by 156 unit area and maps its position onto
 * the real coordinate range given by a CrosshairDimension. The margin in CrosshairPosition is the
 * preview-space position. Mouse drags and one-unit arrow steps change that margin, and
 * CalculateActualPosition converts it to real coordinates by scaling and clamping.
 * InvokeActualPosition then reports the rounded result through the callback passed to the
 * constructor. Drags report only when the left button is released, while ResetCrosshairLocation
 * and MoveCrosshair report at once. InitialCrosshairPosition goes the other way and reports
 * nothing.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;
using IXVEVO.Omen.Shared.UI;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class CrosshairPreviewViewModel : BindableBase
    {
        private const int CrosshairLength = 60;
        private const int MaximumWidth = 368;
        private const int MaximumHeight = 216;

        /// <summary>
        /// Real units per preview unit on each axis, set once in the constructor. Every conversion
        /// between the margin and the real position goes through it.
        /// </summary>
        private Point _convertRatio;
        private CrosshairDimension _dimension;
        /// <summary>
        /// Width and height of the real range (EndPoint minus StartPoint).
        /// </summary>
        private Point _activeRange;
        private Point _actualPosition;
        /// <summary>
        /// Last pointer position seen during a drag, in the parent element's coordinates. Each
        /// MouseMove moves the margin by the distance from it.
        /// </summary>
        private Point _clickedPoint;
        /// <summary>
        /// Pointer position minus the margin at button press. Adding it to the 0 to 308 and 0 to
        /// 156 bounds gives those bounds in pointer coordinates.
        /// </summary>
        private Point _offset;
        /// <summary>
        /// One brush kept for the whole instance. SetCrosshairColor changes its color and reads its
        /// string form back.
        /// </summary>
        private SolidColorBrush _crosshairColor = new SolidColorBrush
        {
            Color = Color.FromRgb(255, 0, 0)
        };
        private bool _canMovePosition = true;
        private CrosshairPositionChangeEvent _crosshairPositionChangeEventHandler;

        private bool _crosshairVisible;
        public bool CrosshairVisible
        {
            get => _crosshairVisible;
            // With no dimension the preview has nothing to map to, so the visibility change is
            // dropped and no notification is raised.
            set
            {
                if (_dimension == null)
                {
                    return;
                }
                SetProperty(ref _crosshairVisible, value);
            }
        }

        private Thickness _crosshairPosition;
        public Thickness CrosshairPosition
        {
            get => _crosshairPosition;
            set => SetProperty(ref _crosshairPosition, value);
        }

        private ObservableCollection<IMenuItem> _crosshairPathCollection;
        public ObservableCollection<IMenuItem> CrosshairPathCollection
        {
            get => _crosshairPathCollection;
            set => SetProperty(ref _crosshairPathCollection, value);
        }

        public bool CanMovePosition
        {
            get => _canMovePosition;
            set => SetProperty(ref _canMovePosition, value);
        }

        public delegate void CrosshairPositionChangeEvent(int position_X, int position_Y);

        /// <summary>
        /// Without a dimension the constructor stops early. The ratio and range stay zero,
        /// CrosshairPathCollection stays null, CanMovePosition keeps its initial true and no
        /// callback is stored. Methods that read _dimension need a non-null dimension here.
        /// </summary>
        public CrosshairPreviewViewModel(bool canMovePosition, CrosshairDimension dimension = null, CrosshairPositionChangeEvent crosshairPositionChangeEvent = null)
        {
            if (dimension == null)
            {
                return;
            }

            _dimension = dimension;
            _activeRange.X = _dimension.EndPoint.X - _dimension.StartPoint.X;
            _activeRange.Y = _dimension.EndPoint.Y - _dimension.StartPoint.Y;
            // Example: StartPoint (0,0) and EndPoint (1920,1080) give ratios 1920/308 ≈ 6.23 and
            // 1080/156 ≈ 6.92.
            _convertRatio.X = _activeRange.X / 308d;
            _convertRatio.Y = _activeRange.Y / 156d;

            CanMovePosition = canMovePosition;
            CrosshairPathCollection = GetCrosshairPathCollection();

            if (crosshairPositionChangeEvent != null)
            {
                this._crosshairPositionChangeEventHandler += crosshairPositionChangeEvent;
            }
        }

        /// <summary>
        /// Builds one entry for each crosshair shape, each with its look taken from application
        /// resources. MenuName holds the enum name that SetCrosshairStyle matches against.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCrosshairPathCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem()
                {
                    MenuStyle=Application.Current.Resources["DotPathStyle"] as Style,
                    MenuName=CrosshairStyle.Dot.ToString()
                },
                new MenuItem()
                {
                    MenuStyle=Application.Current.Resources["CrossPathStyle"] as Style,
                    MenuName=CrosshairStyle.Cross.ToString()
                },
                new MenuItem()
                {
                    MenuStyle=Application.Current.Resources["SidePathStyle"] as Style,
                    MenuName=CrosshairStyle.Side.ToString()
                },
                new MenuItem()
                {
                    MenuStyle=Application.Current.Resources["XPathStyle"] as Style,
                    MenuName=CrosshairStyle.X.ToString()
                },
                new MenuItem()
                {
                    MenuStyle=Application.Current.Resources["CirclePathStyle"] as Style,
                    MenuName=CrosshairStyle.Circle.ToString()
                }
            };
        }

        /// <summary>
        /// Finds the entry whose name equals the enum name and sets its enabled flag. A style with
        /// no entry is ignored.
        /// </summary>
        public void SetCrosshairStyle(CrosshairStyle style, bool visible)
        {
            var crosshair = CrosshairPathCollection.Where(i => i.MenuName == style.ToString()).FirstOrDefault();
            if (crosshair == null)
            {
                return;
            }
            crosshair.MenuEnabled = visible;
        }

        /// <summary>
        /// The brush color is always stored. Each entry then gets the brush's string form as
        /// MenuData, which is only written when the collection exists. The cast holds because the
        /// collection is built from MenuItem objects.
        /// </summary>
        public void SetCrosshairColor(Color color)
        {
            this._crosshairColor.Color = color;
            if (CrosshairPathCollection != null)
            {
                foreach (var crosshair in CrosshairPathCollection)
                {
                    ((MenuItem)crosshair).MenuData = _crosshairColor.ToString();
                }
            }
        }

        /// <summary>
        /// Inverse of GetActualPosition: subtracts the start point and divides by the ratio. With
        /// the 1920x1080 example, (960,540) gives a margin of (154,78). The real position is
        /// recalculated but not reported.
        /// </summary>
        public void InitialCrosshairPosition(int actual_X, int actual_Y)
        {
            Thickness newPosition = CrosshairPosition;

            newPosition.Left = (actual_X - _dimension.StartPoint.X) / _convertRatio.X;
            newPosition.Top = (actual_Y - _dimension.StartPoint.Y) / _convertRatio.Y;
            CrosshairPosition = newPosition;
            CalculateActualPosition();
        }

        /// <summary>
        /// (154,78) is the middle of the 308 by 156 preview. With the 1920x1080 example it maps to
        /// (960,540), which is reported at once.
        /// </summary>
        public void ResetCrosshairLocation()
        {
            Thickness newPosition = CrosshairPosition;
            newPosition.Left = 154d;
            newPosition.Top = 78d;
            CrosshairPosition = newPosition;
            CalculateActualPosition();
            InvokeActualPosition();
        }

        #region EventCommand

        private DelegateCommand<MouseEventArgs> _mouseMoveCommand;
        public DelegateCommand<MouseEventArgs> MouseMoveCommand =>
            _mouseMoveCommand ?? (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMove));

        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;

        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand =>
            _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDown));

        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand =>
            _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUp));

        private DelegateCommand<object> _moveCrosshairCommand;
        public DelegateCommand<object> MoveCrosshairCommand =>
            _moveCrosshairCommand ?? (_moveCrosshairCommand = new DelegateCommand<object>(MoveCrosshair));

        /// <summary>
        /// Only changes the visual margin while the left button is held. The real position is
        /// computed and reported in MouseLeftButtonUp.
        /// </summary>
        private void MouseMove(MouseEventArgs args)
        {
            if (!CanMovePosition)
            {
                return;
            }

            if (args.LeftButton == MouseButtonState.Pressed)
            {
                FrameworkElement frameworkElement = args.Source as FrameworkElement;
                // Position is taken relative to the parent of the element that raised the event,
                // the same frame MouseLeftButtonDown used for _clickedPoint and _offset.
                Point newPosition = args.GetPosition((FrameworkElement)frameworkElement.Parent);

                // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                // value.
                var X = Convert.ToInt32(newPosition.X);
                var Y = Convert.ToInt32(newPosition.Y);
                // A pointer past the right edge plus the offset would push the margin beyond 308,
                // so the margin is pinned to the edge instead.
                bool outOfRight = X > (308d + _offset.X);
                bool outOfLeft = X < (_offset.X);
                bool outOfBottom = Y > (156d + _offset.Y);
                bool outOfTop = Y < (_offset.Y);

                Thickness newMargin = CrosshairPosition;

                if (outOfRight)
                {
                    newMargin.Left = 308d;
                }
                else if (outOfLeft)
                {
                    newMargin.Left = 0;
                }
                else
                {
                    // Inside the bounds the margin follows the pointer's change since the last
                    // event. Only then is _clickedPoint updated, so pinned moves leave it
                    // unchanged.
                    if (X > _clickedPoint.X)
                    {
                        newMargin.Left += (X - _clickedPoint.X);
                    }
                    else
                    {
                        newMargin.Left -= (_clickedPoint.X - X);
                    }
                    _clickedPoint.X = X;
                }

                if (outOfBottom)
                {
                    newMargin.Top = 156d;
                }
                else if (outOfTop)
                {
                    newMargin.Top = 0;
                }
                else
                {
                    if (Y > _clickedPoint.Y)
                    {
                        newMargin.Top += (Y - _clickedPoint.Y);
                    }
                    else
                    {
                        newMargin.Top -= (_clickedPoint.Y - Y);
                    }
                    _clickedPoint.Y = Y;
                }

                CrosshairPosition = newMargin;
            }
        }

        /// <summary>
        /// Records where the drag starts and how far the pointer sits from the crosshair's margin.
        /// MouseMove depends on both values.
        /// </summary>
        private void MouseLeftButtonDown(MouseButtonEventArgs args)
        {
            FrameworkElement frameworkElement = args.Source as FrameworkElement;
            _clickedPoint.X = args.GetPosition((FrameworkElement)frameworkElement.Parent).X;
            _clickedPoint.Y = args.GetPosition((FrameworkElement)frameworkElement.Parent).Y;

            _offset.X = _clickedPoint.X - CrosshairPosition.Left;
            _offset.Y = _clickedPoint.Y - CrosshairPosition.Top;
        }

        private void MouseLeftButtonUp(MouseButtonEventArgs args)
        {
            CalculateActualPosition();
            InvokeActualPosition();
        }

        /// <summary>
        /// The parameter's string form must be a StandardDirection name, or Enum.Parse throws. Each
        /// step moves one preview unit and is clamped to 0 to 308 across and 0 to 156 down. Any
        /// other parsed value leaves the margin unchanged but still recalculates and reports.
        /// </summary>
        private void MoveCrosshair(object param)
        {
            Thickness newMargin = CrosshairPosition;
            StandardDirection standardDirection = (StandardDirection)Enum.Parse(typeof(StandardDirection), param.ToString());
            double maxWidth = 308;
            double maxHeight = 156;

            switch (standardDirection)
            {
                case StandardDirection.Up:
                    newMargin.Top -= 1;
                    if (newMargin.Top < 0)
                    {
                        newMargin.Top = 0;
                    }
                    break;
                case StandardDirection.Down:
                    newMargin.Top += 1;
                    if (newMargin.Top > maxHeight)
                    {
                        newMargin.Top = maxHeight;
                    }
                    break;
                case StandardDirection.Left:
                    newMargin.Left -= 1;
                    if (newMargin.Left < 0)
                    {
                        newMargin.Left = 0;
                    }
                    break;
                case StandardDirection.Right:
                    newMargin.Left += 1;
                    if (newMargin.Left > maxWidth)
                    {
                        newMargin.Left = maxWidth;
                    }
                    break;
            }
            CrosshairPosition = newMargin;
            CalculateActualPosition();
            InvokeActualPosition();
        }

        #endregion EventCommand

        #region Method

        /// <summary>
        /// Scales a preview coordinate by the axis ratio, adds the start point and clamps it to
        /// StartPoint to EndPoint. Example: Left 154 with ratio 1920/308 gives 960. An orientation
        /// outside the two cases returns 0.
        /// </summary>
        private double GetActualPosition(double position, Orientation orientation)
        {
            double position_actual = 0;
            double maximum = 0;
            double minimum = 0;

            switch (orientation)
            {
                case Orientation.Horizontal:
                    position_actual = _dimension.StartPoint.X + (position * _convertRatio.X);
                    maximum = _dimension.EndPoint.X;
                    minimum = _dimension.StartPoint.X;
                    break;
                case Orientation.Vertical:
                    position_actual = _dimension.StartPoint.Y + (position * _convertRatio.Y);
                    maximum = _dimension.EndPoint.Y;
                    minimum = _dimension.StartPoint.Y;
                    break;
                default:
                    break;
            }
            if (position_actual > maximum)
            {
                position_actual = maximum;
            }
            if (position_actual < minimum)
            {
                position_actual = minimum;
            }
            return position_actual;
        }

        private void CalculateActualPosition()
        {
            _actualPosition = new Point
            {
                X = GetActualPosition(CrosshairPosition.Left, Orientation.Horizontal),
                Y = GetActualPosition(CrosshairPosition.Top, Orientation.Vertical)
            };
        }

        /// <summary>
        /// When moving is turned off nothing is reported. Values are rounded half away from zero
        /// before the cast, so 960.5 becomes 961.
        /// </summary>
        private void InvokeActualPosition()
        {
            if (!CanMovePosition)
            {
                return;
            }
            var x = Math.Round(_actualPosition.X, MidpointRounding.AwayFromZero);
            var y = Math.Round(_actualPosition.Y, MidpointRounding.AwayFromZero);
            _crosshairPositionChangeEventHandler?.Invoke((int)x, (int)y);
        }
        #endregion Method

    }
}
