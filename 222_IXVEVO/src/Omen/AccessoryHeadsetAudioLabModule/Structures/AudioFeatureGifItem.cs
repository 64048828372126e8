/*
 * Animates a menu item frame by frame, swapping its MenuImage through a list of image paths on a
 * 30 ms render-priority dispatcher timer. MenuVisibility starts and stops the timer, and a hidden
 * item shows a fixed off image.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Collections.Generic;
using System.Windows.Threading;
using System;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Structures
{
    public class AudioFeatureGifItem : MenuItem
    {
        public string MenuOFFImage { get; set; }

        public List<string> ListPngPath { get; set; }

        private int _imageIndex = 0;

        private System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// Setting true starts the timer. Setting false stops it and restores MenuOFFImage, so the
        /// item shows the off image instead of whichever frame was current.
        /// </summary>
        public override bool MenuVisibility
        {
            get => base.MenuVisibility;
            set
            {
                base.MenuVisibility = value;
                if (value)
                {
                    this.timer.Start();
                }
                else
                {
                    this.timer.Stop();
                    this.MenuImage = this.MenuOFFImage;
                }
            }
        }
        public AudioFeatureGifItem()
        {
            // The timer is created stopped, so frames advance only after MenuVisibility is set
            // true.
            this.timer = new DispatcherTimer(DispatcherPriority.Render);
            this.timer.Interval = TimeSpan.FromMilliseconds(30);
            this.timer.Tick += new EventHandler(this.timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.ListPngPath.Count > 0)
            {
                // The index wraps before it is used. With three paths the ticks show frames 0, 1
                // and 2, then the index reaches 3 and resets to 0. An empty list leaves the image
                // unchanged.
                if (this._imageIndex == this.ListPngPath.Count)
                {
                    this._imageIndex = 0;
                }

                this.MenuImage = this.ListPngPath[this._imageIndex];
                this._imageIndex++;
            }
        }
    }
}
