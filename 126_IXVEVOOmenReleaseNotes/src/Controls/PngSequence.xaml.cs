/*
 * Plays an animation by swapping the Display image source to the next ImageList frame on each
 * dispatcher timer tick. Start resets the completed-loop count and starts the timer, and Stop
 * halts it. Setting Interval changes the timer period at once. A nonzero LoopCount stops the timer
 * after that many full passes, while zero loops forever.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace IXVEVO.Omen.ReleaseNotes.Controls
{
    /// <summary>
    /// Interaction logic for PngSequence.xaml
    /// </summary>
    public partial class PngSequence : UserControl
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private int _currentCount;
        /// <summary>
        /// Start does not reset this, so a restart resumes from the frame after the last one shown.
        /// </summary>
        private int _index;
        private int _interval = 60;

        public PngSequence()
        {
            this.InitializeComponent();
            this._timer.Interval = TimeSpan.FromMilliseconds(Interval);
            this._timer.Tick +=
                new EventHandler(Timer_Tick);

            if (Autostart)
            {
                this._timer.Start();
            }
        }

        public bool Autostart
        {
            get;
            set;
        }

        public IReadOnlyList<ImageSource> ImageList
        {
            get;
            set;
        }

        public int Interval
        {
            get => this._interval;

            set
            {
                this._interval = value;
                this._timer.Interval = TimeSpan.FromMilliseconds(this._interval);
            }
        }

        public int LoopCount
        {
            get;
            set;
        }

        public void Start()
        {
            this._currentCount = 0;
            this._timer.Start();
        }

        public void Stop() => this._timer.Stop();

        private void Timer_Tick(object sender, EventArgs e)
        {
            // A null or empty ImageList makes each tick do nothing, and the timer keeps running.
            if (this.ImageList?.Count > 0)
            {
                this.Display.Source = this.ImageList[this._index];

                this._index++;

                if (this._index >= this.ImageList.Count)
                {
                    this._index = 0;

                    // With three images and LoopCount 2, the timer stops on the sixth tick and the
                    // last frame stays shown.
                    if (this.LoopCount != 0)
                    {
                        this._currentCount++;

                        if (this._currentCount >= this.LoopCount)
                        {
                            this._timer.Stop();
                        }
                    }
                }
            }
        }
    }
}
