/*
 * Plays a list of images as a frame animation in the Display element. A dispatcher timer drives
 * playback, and each tick shows the current frame and moves the index on. Start and Stop control
 * the timer, Interval sets the frame time in milliseconds, and LoopCount limits how many full
 * passes run before the timer stops itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Controls.Views
{
    /// <summary>
    /// Interaction logic for PngSequence.xaml
    /// </summary>
    public partial class PngSequence : UserControl
    {
        public List<ImageSource> ImageList { get; set; }

        public bool Autostart { get; set; }
        /// <summary>
        /// Zero means loop forever. Any other value stops the timer after that many full passes;
        /// for example, 2 with 29 frames stops on the 58th tick.
        /// </summary>
        public int LoopCount { get; set; }

        private int _interval = 60;

        /// <summary>
        /// Milliseconds per frame. The setter also updates the timer, so a change takes effect even
        /// while it is running.
        /// </summary>
        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;

                timer.Interval = TimeSpan.FromMilliseconds(_interval);
            }
        }

        private DispatcherTimer timer = new DispatcherTimer();
        private int index = 0;
        private int _CurrentCount = 0;

        public PngSequence()
        {
            InitializeComponent();

            timer.Interval = TimeSpan.FromMilliseconds(Interval);
            timer.Tick += Timer_Tick;

            if (Autostart)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Resets only the pass counter, not the frame index, so a restart continues from the frame
        /// where playback stopped.
        /// </summary>
        public void Start()
        {
            _CurrentCount = 0;
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            timer.Interval = TimeSpan.FromMilliseconds(Interval);
            timer.Tick += Timer_Tick;

            if (Autostart)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Shows the frame at index and then advances. On the wrap to 0 a pass is counted, so the
        /// last frame stays on screen when the loop limit stops the timer. Does nothing while
        /// ImageList is null or empty.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (ImageList != null && ImageList.Count > 0)
            {
                Display.Source = ImageList[index];

                index++;
                if (index >= ImageList.Count)
                {
                    index = 0;

                    if (LoopCount != 0)
                    {
                        _CurrentCount++;
                        if (_CurrentCount >= LoopCount)
                        {
                            timer.Stop();
                        }
                    }
                }
            }
        }
    }
}
