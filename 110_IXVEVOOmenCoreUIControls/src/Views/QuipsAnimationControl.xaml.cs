/*
 * Rotates short text lines by cross-fading between two stacked text elements, Text1 and Text2,
 * from the XAML. A read timer waits 2.1 seconds. Then the FadeOut and FadeIn storyboards are
 * retargeted so the visible element fades out while the other fades in. When the fade-out
 * completes, the element that just faded gets a random quip for its next turn, the active flag
 * flips, and the timer restarts if the animation is still running. The Quip font dependency
 * properties copy their values onto both elements, so either one looks the same when shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Controls.Views
{
    /// <summary>
    /// Interaction logic for QuipsAnimationControl.xaml
    /// </summary>
    public partial class QuipsAnimationControl : UserControl
    {
        private Storyboard _fadeOut;
        private Storyboard _fadeIn;

        private DispatcherTimer _timerShuffle = new DispatcherTimer();
        private DispatcherTimer _timerShuffleDuration = new DispatcherTimer();
        private DispatcherTimer _timerRead = new DispatcherTimer();

        private Random _random = new Random();
        /// <summary>
        /// True while Text1 is the element being shown. It flips after each fade-out completes.
        /// </summary>
        private bool _isFirstActive = true;

        // True between StartAnimation and StopAnimation.
        private bool _isRunning = false;

        // List of strings that are the possible sentences to use for the quip animation
        private List<string> _quips = new List<string>();

        // Constructor
        public QuipsAnimationControl()
        {
            InitializeComponent();

            // Only the fade-out completion is handled, because that is the point where the hidden
            // element can be refilled and the next wait started.
            _fadeOut = (Storyboard)FindResource("FadeOut");
            _fadeOut.Completed += FadeOut_Completed;

            _fadeIn = (Storyboard)FindResource("FadeIn");

            // 2 seconds plus 100 milliseconds gives 2100 ms of reading time between fades, counted
            // from the end of each fade-out.
            _timerRead.Interval = new TimeSpan(0, 0, 0, 2, 100);
            _timerRead.Tick += new EventHandler(_readTimer_Tick);
        }

        // Public Method to start the animation.
        // It will return false if not enough quips.
        public bool StartAnimation()
        {
            // With fewer than three quips this returns false and leaves the text elements and the
            // timer untouched.
            if (_quips.Count < 3)
            {
                return false;
            }

            // Any exception from filling the texts or starting the timer makes the method return
            // false instead of throwing.
            try
            {
                ShuffleQuips();

                _isRunning = true;
                _timerRead.Start();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void StopAnimation()
        {
            _isRunning = false;
            _timerRead.Stop();
        }

        void _readTimer_Tick(object sender, EventArgs e)
        {
            // Stopped here so no second tick fires during the fade. FadeOut_Completed starts it
            // again.
            _timerRead.Stop();

            // Both storyboards are shared by the two elements, so they are retargeted on every
            // cycle before Begin.
            Storyboard.SetTarget(_fadeOut, _isFirstActive ? Text1 : Text2);
            Storyboard.SetTarget(_fadeIn, _isFirstActive ? Text2 : Text1);

            _fadeOut.Begin();
            _fadeIn.Begin();
        }

        void FadeOut_Completed(object sender, EventArgs e)
        {
            // The pick is uniform over all quips and can repeat the text that is currently
            // visible.
            int tmpIndex = _random.Next(0, _quips.Count);

            (_isFirstActive ? Text1 : Text2).Text = _quips[tmpIndex];

            _isFirstActive = !_isFirstActive;

            // After StopAnimation, a fade already in progress still completes, but the timer is
            // not restarted.
            if (_isRunning)
            {
                _timerRead.Start();
            }
        }
        // Shuffle the quips
        private void ShuffleQuips()
        {
            int index1 = _random.Next(0, _quips.Count);

            Text1.Text = _quips[index1];

            // Text2 starts on the quip after Text1's, wrapping at the end, so the first two texts
            // shown differ.
            Text2.Text = _quips[NextSafeIndex(index1)];
        }

        /// <summary>
        /// Returns index + 1, or 0 once past the last quip; for example, with 3 quips an index of 2
        /// gives 0.
        /// </summary>
        private int NextSafeIndex(int index)
        {
            index++;

            if (index >= _quips.Count)
            {
                index = 0;
            }
            return index;
        }
        /// <summary>
        /// A replaced list is used at the next pick. StartAnimation checks the size only when it is
        /// called.
        /// </summary>
        public List<string> Quips
        {
            get { return _quips; }
            set { _quips = value; }
        }

        #region Dependency properties
        public static readonly DependencyProperty QuipFontStyleProperty =
DependencyProperty.Register("QuipFontStyle", typeof(FontStyle), typeof(QuipsAnimationControl), new UIPropertyMetadata(default(FontStyle), OnQuipFontStyleChanged));

        public FontStyle QuipFontStyle
        {
            get { return (FontStyle)GetValue(QuipFontStyleProperty); }
            set { SetValue(QuipFontStyleProperty, value); }
        }

        /// <summary>
        /// Each font callback writes to both Text1 and Text2, so the hidden element matches the
        /// visible one when it fades in.
        /// </summary>
        private static void OnQuipFontStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((QuipsAnimationControl)d).Text1.FontStyle = (FontStyle)e.NewValue;
            ((QuipsAnimationControl)d).Text2.FontStyle = (FontStyle)e.NewValue;
        }

        public static readonly DependencyProperty QuipFontFamilyProperty =
DependencyProperty.Register("QuipFontFamily", typeof(FontFamily), typeof(QuipsAnimationControl), new UIPropertyMetadata(new FontFamily(), OnQuipFontFamilyChanged));

        public FontFamily QuipFontFamily
        {
            get { return (FontFamily)GetValue(QuipFontFamilyProperty); }
            set { SetValue(QuipFontFamilyProperty, value); }
        }

        private static void OnQuipFontFamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((QuipsAnimationControl)d).Text1.FontFamily = e.NewValue as FontFamily;
            ((QuipsAnimationControl)d).Text2.FontFamily = e.NewValue as FontFamily;
        }

        public static readonly DependencyProperty QuipFontWeightProperty =
DependencyProperty.Register("QuipFontWeight", typeof(FontWeight), typeof(QuipsAnimationControl), new UIPropertyMetadata(default(FontWeight), OnQuipFontWeightChanged));

        public FontWeight QuipFontWeight
        {
            get { return (FontWeight)GetValue(QuipFontWeightProperty); }
            set { SetValue(QuipFontWeightProperty, value); }
        }

        private static void OnQuipFontWeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((QuipsAnimationControl)d).Text1.FontWeight = (FontWeight)e.NewValue;
                ((QuipsAnimationControl)d).Text2.FontWeight = (FontWeight)e.NewValue;
            }
        }

        /// <summary>
        /// Change callbacks only run when a value changes, so the 1.0 default is never pushed onto
        /// the text elements. They keep their own font size until this property is set.
        /// </summary>
        public static readonly DependencyProperty QuipFontSizeProperty =
DependencyProperty.Register("QuipFontSize", typeof(double), typeof(QuipsAnimationControl), new PropertyMetadata(1.0, OnQuipFontSizeChanged));

        public double QuipFontSize
        {
            get { return (double)GetValue(QuipFontSizeProperty); }
            set { SetValue(QuipFontSizeProperty, value); }
        }

        private static void OnQuipFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((QuipsAnimationControl)d).Text1.FontSize = (double)e.NewValue;
            ((QuipsAnimationControl)d).Text2.FontSize = (double)e.NewValue;
        }
        #endregion
    }
}
