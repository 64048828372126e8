/*
 * Draws a crop frame over an adorned element: a PuncturedRect mask shades everything outside the
 * interior rectangle, and five draggable CropThumb controls on a canvas move or resize that
 * rectangle. Thumb drags flow into HandleMove or HandleThumb, which update CropMask.RectInterior,
 * reposition the thumbs, redraw the border lines and raise the bubbling CropChanged event with the
 * new Rect as its Source. Corner resizes keep a fixed width-to-height ratio of 1.77778. Layout
 * passes call ArrangeOverride, which stretches the mask and thumb canvas over the adorned
 * element's render size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    public class CroppingAdorner : Adorner
    {
        public event RoutedEventHandler CropChanged
        {
            add { AddHandler(CropChangedEvent, value); }
            remove { RemoveHandler(CropChangedEvent, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public static readonly RoutedEvent CropChangedEvent =
            EventManager.RegisterRoutedEvent("CropChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CroppingAdorner));

        public static DependencyProperty FillProperty =
            Shape.FillProperty.AddOwner(typeof(CroppingAdorner));

        /// <summary>
        /// Pushes a new Fill value through to the mask so the shaded area follows the property.
        /// </summary>
        private static void FillPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var ca = d as CroppingAdorner;
            if (ca != null)
            {
                ca.CropMask.Fill = (Brush)args.NewValue;
            }
        }

        /// <summary>
        /// Gives Fill a default of red at alpha 80, which makes the mask translucent.
        /// </summary>
        static CroppingAdorner()
        {
            Color color = Colors.Red;
            color.A = 80;
            FillProperty.OverrideMetadata(typeof(CroppingAdorner), new PropertyMetadata(new SolidColorBrush(color), FillPropChanged));
        }

        public CroppingAdorner(UIElement adornedElement, Rect rcInit) : base(adornedElement)
        {
            _vc = new VisualCollection(this);
            // Fill is read here, so the mask starts with the default translucent red unless a
            // derived default applies.
            this.CropMask = new PuncturedRect { IsHitTestVisible = false, RectInterior = rcInit, Fill = Fill, Stroke = Brushes.Black, StrokeThickness = 1 };
            _brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF303030"));

            // Mask is added before the thumb canvas, so the thumbs draw on top of it.
            _vc.Add(CropMask);

            _cnvThumbs = new Canvas { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            _vc.Add(_cnvThumbs);

            // The center thumb is built first, so the later corner thumbs sit above it on the
            // canvas and still receive clicks inside its 600-pixel square.
            ImageCenter = BuildCenter(ImageCenter, Cursors.Hand);
            TopLeft = BuildCorner(TopLeft, Cursors.SizeNWSE);
            TopRight = BuildCorner(TopRight, Cursors.SizeNESW);
            BottomLeft = BuildCorner(BottomLeft, Cursors.SizeNESW);
            BottomRight = BuildCorner(BottomRight, Cursors.SizeNWSE);
            // Must run after the thumbs are built, since it draws through all four corner thumbs.
            DrawBorderToInteriorRect(rcInit);
            ImageCenter.DragDelta += new DragDeltaEventHandler(HandleMoving);
            BottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            BottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            TopLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            TopRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);
        }
        public SolidColorBrush _brush;

        public SolidColorBrush Brush { get { return _brush; } }

        public bool DisableCropBtns { get; set; }

        public PuncturedRect CropMask { get; set; }
        public CropThumb ImageCenter { get; set; }
        public CropThumb TopLeft { get; set; }
        public CropThumb TopRight { get; set; }
        public CropThumb BottomLeft { get; set; }
        public CropThumb BottomRight { get; set; }

        const int _cpxThumbWidth = 6;
        const int _cpxThumbWidthCenter = 600;
        private readonly Canvas _cnvThumbs;
        private readonly VisualCollection _vc;

        /// <summary>
        /// Moves the rectangle without resizing it and clamps it to the mask. For example, with
        /// left 100, width 200 and mask width 250, a dx of 30 gives 130 + 200 &gt; 250, so left
        /// becomes 50. The far-edge clamp runs after the zero clamp, so it decides the result when
        /// the rectangle is wider than the mask.
        /// </summary>
        public void HandleMove(double dx, double dy)
        {
            Rect rcInterior = CropMask.RectInterior;
            double left = rcInterior.X + dx;
            if (left < 0)
            {
                left = 0;
            }
            double top = rcInterior.Y + dy;
            if (top < 0)
            {
                top = 0;
            }
            if (left + rcInterior.Width > CropMask.ActualWidth)
            {
                left = CropMask.ActualWidth - rcInterior.Width;
            }
            if (top + rcInterior.Height > CropMask.ActualHeight)
            {
                top = CropMask.ActualHeight - rcInterior.Height;
            }
            rcInterior = new Rect(left, top, rcInterior.Width, rcInterior.Height);
            CropMask.RectInterior = rcInterior;
            SetThumbs(rcInterior);
            DrawBorderToInteriorRect(rcInterior);
            RaiseEvent(new RoutedEventArgs(CropChangedEvent, rcInterior));
        }

        public void HandleThumb(double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            Rect rcInterior = CropMask.RectInterior;
            // Caps a shrinking drag so the size stops at zero. For example, width 50 with drcW -1
            // and dx 80 turns dx into 50, giving width 0.
            if (rcInterior.Width + drcW * dx < 0)
            {
                dx = -rcInterior.Width / drcW;
            }
            if (rcInterior.Height + drcH * dy < 0)
            {
                dy = -rcInterior.Height / drcH;
            }
            rcInterior = new Rect(rcInterior.Left + drcL * dx, rcInterior.Top + drcT * dy, rcInterior.Width + drcW * dx, rcInterior.Height + drcH * dy);
            rcInterior.Width = rcInterior.Height * 1.77778;
            // Keeps the previous rectangle so it can be put back.
            Rect rect = CropMask.RectInterior;
            CropMask.RectInterior = rcInterior;
            DisableCropBtns = false;
            // The rectangle is assigned, then read back. If its truncated size differs from what
            // was assigned, the old rectangle is restored and no event fires.
            if ((int)rcInterior.Width == (int)CropMask.RectInterior.Width &&
                    (int)rcInterior.Height == (int)CropMask.RectInterior.Height) //We want crop to  occur only if its within exterior box 
            {
                SetThumbs(CropMask.RectInterior);
                DrawBorderToInteriorRect(rcInterior);
                RaiseEvent(new RoutedEventArgs(CropChangedEvent, CropMask.RectInterior));
            }
            else
            {
                CropMask.RectInterior = rect;
            }
        }

        /// <summary>
        /// Each corner thumb draws one border edge in its own coordinates, starting 3 pixels in, at
        /// the middle of the 6-pixel thumb. Bottom-right and top-right use negative offsets to draw
        /// up and left; the + 6 + 1 shortens those lines so they stop near the opposite thumb.
        /// </summary>
        public void DrawBorderToInteriorRect(Rect rcInterior)
        {
            TopLeft.SetLinePoints(_brush, new Point(3, 6), new Point(3, rcInterior.Bottom - rcInterior.Top));
            BottomLeft.SetLinePoints(_brush, new Point(6, 3), new Point(rcInterior.Right - rcInterior.Left, 3));
            BottomRight.SetLinePoints(_brush, new Point(3, 0), new Point(3, rcInterior.Top - rcInterior.Bottom + 6 + 1));
            TopRight.SetLinePoints(_brush, new Point(0, 3), new Point(rcInterior.Left - rcInterior.Right + 6 + 1, 3));
        }

        /// <summary>
        /// Every handler checks that the sender is a CropThumb before acting.
        /// </summary>
        public void HandleMoving(object sender, DragDeltaEventArgs args)
        {
            //This should only execute if it's a thumb of some sort
            if (sender is CropThumb)
            {
                HandleMove(args.HorizontalChange, args.VerticalChange);
            }
        }

        public void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // Bottom-left drag: left follows dx while width shrinks by dx, and height grows
                // with dy.
                HandleThumb(1, 0, -1, 1, args.HorizontalChange, args.VerticalChange);
            }
        }

        public void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                HandleThumb(0, 0, 1, 1, args.HorizontalChange, args.VerticalChange);
            }
        }

        public void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // Top-right drag: top follows dy while height shrinks by dy, and width grows with
                // dx.
                HandleThumb(0, 1, 1, -1, args.HorizontalChange, args.VerticalChange);
            }
        }

        public void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            if (sender is CropThumb)
            {
                // Top-left drag: left and top follow the drag, and the size shrinks by the same
                // amounts.
                HandleThumb(1, 1, -1, -1, args.HorizontalChange, args.VerticalChange);
            }
        }

        /// <summary>
        /// Places the center thumb at the rectangle's midpoint and each corner thumb on its corner.
        /// </summary>
        public void SetThumbs(Rect rc)
        {
            ImageCenter.SetPos((rc.Right - rc.Left) / 2 + rc.Left, (rc.Bottom - rc.Top) / 2 + rc.Top);
            BottomRight.SetPos(rc.Right, rc.Bottom);
            TopLeft.SetPos(rc.Left, rc.Top);
            TopRight.SetPos(rc.Right, rc.Top);
            BottomLeft.SetPos(rc.Left, rc.Bottom);
        }

        /// <summary>
        /// Layout entry point: arranges against the adorned element's full render size, then
        /// returns the size it was given.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Rect rc = new Rect(0, 0, this.AdornedElement.RenderSize.Width, this.AdornedElement.RenderSize.Height);
            this.ArrangeOverride(rc);
            return finalSize;
        }

        /// <summary>
        /// Sets the mask's outer bounds before arranging it, then places the thumbs from the
        /// current interior.
        /// </summary>
        public void ArrangeOverride(Rect rcExterior)
        {
            CropMask.RectExterior = rcExterior;
            Rect rcInterior = CropMask.RectInterior;
            CropMask.Arrange(rcExterior);
            SetThumbs(rcInterior);
            _cnvThumbs.Arrange(rcExterior);
        }

        /// <summary>
        /// Returns an existing thumb unchanged. Otherwise it creates a 6-pixel thumb and adds it to
        /// the canvas.
        /// </summary>
        public CropThumb BuildCorner(CropThumb crt, Cursor crs)
        {
            if (crt != null)
            {
                return crt;
            }

            crt = new CropThumb(_cpxThumbWidth) { Cursor = crs };
            _cnvThumbs.Children.Add(crt);
            return crt;
        }

        /// <summary>
        /// Type 1 marks the large center thumb, used to move the whole rectangle.
        /// </summary>
        public CropThumb BuildCenter(CropThumb crt, Cursor crs)
        {
            if (crt != null)
            {
                return crt;
            }

            crt = new CropThumb(_cpxThumbWidthCenter, 1) { Cursor = crs };
            _cnvThumbs.Children.Add(crt);
            return crt;
        }

        /// <summary>
        /// Exposes the mask and the thumb canvas as this adorner's visual children, in that order.
        /// </summary>
        protected override int VisualChildrenCount => _vc.Count;
        protected override Visual GetVisualChild(int index)
        {
            return _vc[index];
        }

        public class CropThumb : Thumb
        {
            private readonly int _cpx;
            private readonly int _type;
            private Brush _brush;
            private Point _startPoint;
            private Point _endPoint;
            /// <summary>
            /// Alpha 1 is nearly invisible but still non-null, so the center thumb's area can still
            /// be hit-tested.
            /// </summary>
            private readonly SolidColorBrush _brushForCenter = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0));
            internal CropThumb(int cpx, int type = 0)
            {
                _cpx = cpx;
                _type = type;
            }

            protected override Visual GetVisualChild(int index)
            {
                return null;
            }

            /// <summary>
            /// Both kinds draw their border line, then a square. Corner thumbs draw a white square,
            /// and the center thumb draws a near-transparent one.
            /// </summary>
            protected override void OnRender(DrawingContext drawingContext)
            {
                if (_type == 0)
                {
                    drawingContext.DrawLine(new Pen(_brush, 2), _startPoint, _endPoint);
                    drawingContext.DrawRectangle(Brushes.White, new Pen(Brushes.White, 1), new Rect(new Size(_cpx, _cpx)));
                }
                else
                {
                    drawingContext.DrawLine(new Pen(_brush, 2), _startPoint, _endPoint);
                    drawingContext.DrawRectangle(_brushForCenter, new Pen(Brushes.Transparent, 1), new Rect(new Size(_cpx, _cpx)));
                }
            }

            internal void SetPos(double x, double y)
            {
                // Centers the thumb on the point. _cpx / 2 is integer division, which gives 3 for
                // corners and 300 for the center.
                Canvas.SetTop(this, y - _cpx / 2);
                Canvas.SetLeft(this, x - _cpx / 2);
            }

            /// <summary>
            /// Stores the line and requests a redraw. Only the corner thumbs are given lines here.
            /// </summary>
            public void SetLinePoints(Brush brush, Point startPoint, Point endPoint)
            {
                _brush = brush;
                _startPoint = startPoint;
                _endPoint = endPoint;
                InvalidateVisual();
            }

        }

    }
}
