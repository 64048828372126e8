/*
 * Code-behind for the deals widget. It handles hover effects, hover analytics and button sizing.
 * Entering the inner border blurs the image and starts a 300 ms timer. If the pointer is still
 * there and the view model has a current deal, one hover event is reported and the timer stops.
 * Leaving removes the blur and stops the timer. The two buttons are kept at the same width, and
 * tooltips of the hovered element are closed when the pointer leaves it.
 */
namespace IXVEVO.Omen.Features.Services.Deals.Module.Views;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Features.Services.Deals.Module.Commons;
using IXVEVO.Omen.Features.Services.Deals.Module.ViewModels.Widget;

public partial class DealsWidget : UserControl
{
    /// <summary>
    /// Identifies the <see cref="CTAButtonWidth" /> dependency property.
    /// </summary>
    public static readonly DependencyProperty CTAButtonWidthProperty = DependencyProperty.Register(
        nameof(CTAButtonWidth), typeof(double), typeof(DealsWidget), new PropertyMetadata(0.0));

    private readonly BlurEffect _blurEffect;

    // GA fires in 300ms if mouse is on the widget
    private readonly DispatcherTimer _gaTimer;

    /// <summary>
    /// Initializes a new instance of the <see cref="DealsWidget"/> class.
    /// </summary>
    public DealsWidget()
    {
        this.InitializeComponent();

        // A single blur instance is created once and reused on every hover.
        this._blurEffect = new BlurEffect { Radius = 10 };

        // DispatcherTimer ticks on the UI thread, so the handler can read DataContext directly.
        this._gaTimer = new DispatcherTimer();
        this._gaTimer.Tick += this.GATimer_Tick;
        this._gaTimer.Interval = TimeSpan.FromMilliseconds(300);
    }

    /// <summary>
    /// Get the CTA button width.
    /// </summary>
    public double CTAButtonWidth
    {
        get => (double)this.GetValue(CTAButtonWidthProperty);
        set => this.SetValue(CTAButtonWidthProperty, value);
    }

    private void Path_MouseLeave(object sender, MouseEventArgs e)
    {
        var inn = sender as DependencyObject;
        // Only a ToolTip object is closed; a tooltip given as plain content is not a ToolTip and
        // is ignored.
        var toolTip = ToolTipService.GetToolTip(inn) as ToolTip;
        if (toolTip != null)
        {
            toolTip.IsOpen = false;
        }
    }

    private void BorderInner_MouseEnter(object sender, MouseEventArgs e)
    {
        this.image.Effect = this._blurEffect;
        this._gaTimer.Start();
    }

    private void BorderInner_MouseLeave(object sender, MouseEventArgs e)
    {
        this.image.Effect = null;
        this._gaTimer.Stop();
    }

    private void GATimer_Tick(object sender, EventArgs e)
    {
        // With no current deal, the timer keeps ticking every 300 ms until a deal appears or the
        // pointer leaves. As a result, at most one hover is reported per entry.
        if (this.DataContext is DealsWidgetViewModel vm)
        {
            var deal = vm.CurrentDealsItem;
            if (deal != null)
            {
                DealsWidgetModuleAnalytics.WidgetHoverd(deal!.CodeName);
                this._gaTimer.Stop();
            }
        }
    }

    private void Button_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Both buttons must already be measured. The narrower one is widened to the wider one's
        // width, for example 90 becomes 120 when the other is 120. When the widths are equal,
        // BtnAction is the one assigned.
        if (this.BtnAction.ActualWidth > 0 && this.BtnNavAllDeals.ActualWidth > 0)
        {
            var largeButton = this.BtnAction.ActualWidth > this.BtnNavAllDeals.ActualWidth ? this.BtnAction : this.BtnNavAllDeals;
            var smallButton = this.BtnAction.ActualWidth > this.BtnNavAllDeals.ActualWidth ? this.BtnNavAllDeals : this.BtnAction;
            smallButton.Width = largeButton.ActualWidth;
        }
    }
}
