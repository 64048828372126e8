using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for BoosterTutorialTips_3.xaml
    /// </summary>
    public partial class BoosterTutorialTips_3 : UserControl
    {
        List<BitmapImage> _boostImageSequence = new List<BitmapImage>();
        private bool _boostSequenceRunning;

        /// <summary>
        /// Loads all 100 frames up front, numbered 00000 to 00099, and shows frame 0 so the page is
        /// not blank before it first becomes visible.
        /// </summary>
        public BoosterTutorialTips_3()
        {
            InitializeComponent();

            for (int index = 0; index < 100; index++)
            {
                _boostImageSequence.Add(new BitmapImage(new Uri(string.Format("pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/BoostImgs/boosted implementation_{0}.png", index.ToString("00000"))))); // Adds boost images to _boostImageSequence List 
            }

            boostImage.Source = _boostImageSequence[0];
        }

        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Starts only on a hidden-to-visible change; any other change clears the flag, and the
            // loop exits after its current delay.
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
            {
                _boostSequenceRunning = true;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>    // Keeps UI thread from being blocked
                {
                int index = 0;
                    while (_boostSequenceRunning)
                    {
                        boostImage.Source = _boostImageSequence[index];    // Changes the image to the current _boostImageSequence index

                    await Task.Delay(index == 0 ? 600 : 30);             // Slows down the first part of transition, speeds up the second
                        index++;

                        // The list holds 100 frames, so the index resets here. One cycle lasts
                        // about 600 + 99×30 + 2000 = 5570 ms.
                        if (index == 100)                                 // Waits 2 seconds after sequance completes to revert to the start
                        {
                            await Task.Delay(2000);
                            index = 0;
                        }
                    }
                }));
            }
            else
            {
                _boostSequenceRunning = false;
            }
        }
    }
}
