using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// Interaction logic for CleanerTutorialTips_1.xaml
    /// </summary>
    public partial class CleanerTutorialTips_1 : UserControl
    {
        List<BitmapImage> _cleanerImageSequence = new List<BitmapImage>();
        private bool _cleanerSequenceRunning;
        /// <summary>
        /// Loads every second frame file, 000 to 238, so the list holds 120 entries with indices 0
        /// to 119.
        /// </summary>
        public CleanerTutorialTips_1()
        {
            InitializeComponent();

            for(int index = 0; index < 240; index += 2)
            {
                _cleanerImageSequence.Add(new BitmapImage(new Uri(string.Format("pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Scan Button{0}.png", index.ToString("000")))));    // Adds cleaner images to cleanerImageSequence List 
            }

            cleanerImage.Source = _cleanerImageSequence[0];
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Starts only on a hidden-to-visible change; hiding clears the flag, and the loop
            // stops after its current delay.
            if((bool)e.NewValue == true && (bool)e.OldValue == false)
            {
                _cleanerSequenceRunning = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>    // Keeps UI thread from being blocked
                {
                    int index = 0;
                    while (_cleanerSequenceRunning)
                    {                 
                        cleanerImage.Source = _cleanerImageSequence[index];    // Changes the image to the current cleanerImageSequence index

                        // Maps indices 0 to 119 onto 0 to 100, so index 60 shows 50. Index 119
                        // would round to 99, so it is forced to 100.
                        int percentageIN = index == 119 ? 100 : Convert.ToInt16(index/ 1.2);            // Relates scan progress to percentage on the circular progress

                        textBlock_Percentage.Text = percentageIN + "%";

                        await Task.Delay(index == 0 ? 600 : 30);             // Slows down the first part of transition, speeds up the second
                        index++;

                        // The list has no entry 120, so the index resets after the 100% frame is
                        // held for 2 seconds.
                        if (index == 120)                                 // Waits 2 seconds after sequance completes to revert to the start
                        {
                            await Task.Delay(2000);
                            index = 0;
                        }

                    }
                
                }));
            }
            else
            {
                _cleanerSequenceRunning = false;
            }
        }
    }
}
