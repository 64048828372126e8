/*
 * Clips the child of a Border to a rounded rectangle that matches the inner edge of the border's
 * top-left corner. The clip is recomputed on every render, so it follows the child's current
 * RenderSize. When the child is replaced, the previous child gets back the local Clip value it had
 * before it was attached. The one RectangleGeometry instance is reused across renders.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Commons
{
    public class ClippingBorder : Border
    {
        /// <summary>
        /// Shared geometry assigned to the child's Clip; each render changes its radius and
        /// rectangle in place.
        /// </summary>
        private readonly RectangleGeometry _clipRect = new RectangleGeometry();
        /// <summary>
        /// Local Clip value read from the current child when it was attached, kept so it can be
        /// written back when that child is detached.
        /// </summary>
        private object _oldClip;

        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();
            base.OnRender(dc);
        }

        /// <summary>
        ///     Gets or sets the single child of a Decorator. This is a dependency property.
        /// </summary>
        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                // Reference comparison, so setting the same child again does nothing and its saved
                // clip stays as it is.
                if ((object)Child != (object)value)
                {
                    if ((object)Child != null)
                    {
                        Child.SetValue(ClipProperty, _oldClip);
                    }
                    if ((object)value != null)
                    {
                        _oldClip = value.ReadLocalValue(ClipProperty);
                    }
                    else
                    {
                        _oldClip = null;
                    }
                    base.Child = value;
                }
            }
        }

        /// <summary>
        ///		 Performs the rounded clip on the child.
        /// </summary>
        protected virtual void OnApplyChildClip()
        {
            UIElement child = Child;
            if (child != null)
            {
                // Insets the radius by half the left border thickness, floored at zero.
                // CornerRadius 8 with thickness 2 gives 7, and CornerRadius 1 with thickness 4
                // gives 0, which is a square clip.
                _clipRect.RadiusY = _clipRect.RadiusX = Math.Max(0.0, CornerRadius.TopLeft - BorderThickness.Left * 0.5);
                _clipRect.Rect = new Rect(Child.RenderSize);
                child.Clip = _clipRect;
            }
        }
    }
}
