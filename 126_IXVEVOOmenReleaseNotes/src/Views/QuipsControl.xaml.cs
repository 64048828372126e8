/*
 * Cycles the view model's quips through two overlapping text blocks. Every 2.1 seconds the timer
 * cross-fades the visible block out and the hidden one in. When the fade-out completes, the view
 * model advances to the next quip, and the timer restarts if animation is still on.
 * IsQuipsAnimating drives StartAnimation and StopAnimation, and Dispose stops the timer and
 * removes both handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IXVEVO.Omen.ReleaseNotes.ViewModels;

namespace IXVEVO.Omen.ReleaseNotes.Views
{
  public partial class QuipsControl : UserControl, IDisposable
  {
    public static readonly DependencyProperty IsQuipsAnimatingProperty =
        DependencyProperty.Register(nameof(IsQuipsAnimating), typeof(bool), typeof(QuipsControl),
        new PropertyMetadata(false, OnQuipingChanged));

    private readonly Storyboard _fadeOut;
    private readonly Storyboard _fadeIn;

    private const int MIN_QUIPS_LENGTH = 3;
    private readonly DispatcherTimer _timerRead = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2.1) };
    private readonly QuipsControlViewModel _vm;
    private bool _isAnimating;

    public QuipsControl()
    {
      InitializeComponent();

      _fadeOut = FindResource("FadeOut") as Storyboard;
      _fadeOut.Completed += FadeOut_Completed;
      _fadeIn = FindResource("FadeIn") as Storyboard;

      _timerRead.Tick += ReadTimer_Tick;

      // apply data bindings
      DataContext = _vm = new QuipsControlViewModel();
    }

    public bool StartAnimation()
    {
      // With fewer than three quips this returns false and the timer never starts, so setting
      // IsQuipsAnimating to true has no visible effect.
      if (_vm.Quips.Length < MIN_QUIPS_LENGTH)
      {
        return false;
      }

      _isAnimating = true;
      _timerRead.Start();
      return true;
    }

    public void StopAnimation()
    {
      _isAnimating = false;
      _timerRead.Stop();
    }

    private void ReadTimer_Tick(object sender, EventArgs e)
    {
      // The timer is stopped so no further tick fires during the fade. FadeOut_Completed restarts
      // it.
      _timerRead.Stop();

      // Targets are chosen before ShowNextQuip flips IsFirstQuipVisible, so the block now showing
      // fades out and the other fades in.
      Storyboard.SetTarget(_fadeOut, _vm.IsFirstQuipVisible ? Text1 : Text2);
      Storyboard.SetTarget(_fadeIn, _vm.IsFirstQuipVisible ? Text2 : Text1);

      _fadeOut.Begin();
      _fadeIn.Begin();
    }

    private void FadeOut_Completed(object sender, EventArgs e)
    {
      _vm.ShowNextQuip();
      // If StopAnimation runs mid-fade, this completion still advances the quip but leaves the
      // timer off.
      if (_isAnimating)
      {
        _timerRead.Start();
      }
    }

    public bool IsQuipsAnimating
    {
      get => (bool)GetValue(IsQuipsAnimatingProperty);
      set => SetValue(IsQuipsAnimatingProperty, value);
    }

    private static void OnQuipingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var qs = d as QuipsControl;
      if ((bool)e.NewValue)
      {
        qs?.StartAnimation();
      }
      else
      {
        qs?.StopAnimation();
      }

    }

    public void Dispose()
    {
      _timerRead.Stop();
      _timerRead.Tick -= ReadTimer_Tick;
      _fadeOut.Completed -= FadeOut_Completed;
    }
  }
}
