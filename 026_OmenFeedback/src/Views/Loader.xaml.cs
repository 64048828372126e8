/*
 * Frame-by-frame spinner that cycles a fixed sequence of 29 images on a DispatcherTimer. On load
 * it installs that sequence, applies Interval to the timer, hooks the tick handler and starts.
 * Each tick shows the current frame, advances the index and wraps to 0 at the end. A non-zero
 * LoopCount stops the timer after that many full cycles. Start and Stop only start and stop the
 * timer; Start also resets the cycle count but not the frame position.
 */
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System;
using System.Windows.Threading;

namespace OmenFeedback.Views
{   
    ///Loader is a user created control which enables me to add a spinning loader to my view 
    public partial class Loader : UserControl
    {
        /// <summary>
        /// Overwritten with the built-in sequence every time the control loads, so a list set
        /// beforehand is replaced.
        /// </summary>
        public List<ImageSource> ImageList { get; set; }
        public bool Autostart { get; set; }
        /// <summary>
        /// Kept across Stop and Start, so a restarted loader resumes from the frame where it
        /// stopped.
        /// </summary>
        private int index;
        /// <summary>
        /// 0, the default, means loop forever.
        /// </summary>
        public int LoopCount { get; set; }
        /// <summary>
        /// At the default 60 ms the 29 frames take about 1.74 seconds per cycle.
        /// </summary>
        private int _interval = 60;
        /// <summary>
        /// Counts completed cycles since the last Start.
        /// </summary>
        private int _CurrentCount;
        ///This is the speed/time in milisecond 'Interval' at which the loader icon will spin
        public int Interval
        {
            get
            {
                return _interval;
            }

            set
            {
                // Updates the live timer as well, so a change applies even while the animation
                // runs.
                _interval = value;
                timer.Interval = TimeSpan.FromMilliseconds(_interval);
            }
        }

        /// <summary>
        /// DispatcherTimer ticks on the UI thread, which lets Timer_Tick assign Display.Source
        /// directly.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer();
        //Getting the images and turing them into a array/list
        private readonly List<ImageSource> pngSequenceWhite = new List<ImageSource>() {
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00010.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00011.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00012.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00013.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00014.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00015.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00016.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00017.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00018.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00019.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00020.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00021.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00022.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00023.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00024.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00025.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00026.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00027.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00028.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00029.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00030.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00031.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00032.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00033.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00034.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00035.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00036.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00037.png")),
                 new BitmapImage(new Uri("pack://application:,,,/OmenFeedback;component/Resources/Images/Loader/mosaic 3_00038.png"))
         };

        /// <summary>
        /// The image list above is built per instance, so each loader loads its own BitmapImages at
        /// construction.
        /// </summary>
        public Loader()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ImageList = pngSequenceWhite;
            // Applies the current Interval here because the setter is the only other place that
            // touches timer.Interval; without this an unset Interval would leave the timer at its
            // own default.
            timer.Interval = TimeSpan.FromMilliseconds(Interval);
            timer.Tick += Timer_Tick;
            Start();
        }

        //function to get images/loader to start 
        public void Start()
        {
            // Only the cycle count is reset; the frame index continues from where it was.
            _CurrentCount = 0;
            timer.Start();
        }


        ///function to tell images/loader to stop
        public void Stop()
        {
            timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // A null or empty list makes the tick do nothing while the timer keeps running.
            if (ImageList != null && ImageList.Count > 0)
            {  //sets the images as the source for the display
                Display.Source = ImageList[index];
                index++;
                //Making sure too stop when the image sequence is done
                if (index >= ImageList.Count)

                {
                    index = 0;
                    // With LoopCount 2, the wrap after tick 58 raises the count to 2 and stops the
                    // timer, leaving frame 29 shown. A negative LoopCount stops after the first
                    // cycle because 1 >= -1.
                    if (LoopCount != 0)
                    {
                        _CurrentCount += 1;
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
