/*
 * Shows a gauge made of 100 prebuilt frames and picks the frame from numbers received over a named
 * pipe. The pipe callback parses each message, clamps it to 0–99 and switches the image on the UI
 * dispatcher, since the pipe does not call back on that thread.
 */
using IXVEVO.Omen.Core.Common.PipeUtility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.SystemOptimizerModule.Views
{
    /// <summary>
    /// BoosterDegreeControl.xaml 的互動邏輯
    /// </summary>
    public partial class BoosterDegreeControl : UserControl
    {

        private List<BitmapImage> _boostImageSequence = new List<BitmapImage>();
        private PipeServer pipeServer;
        public BoosterDegreeControl()
        {
            InitializeComponent();
            pipeServer = new PipeServer("GameBoosterUpdatePointerDegree", receiveMsg, false, 3);
            pipeServer.StartServer();


            for(int i = 0; i < 100; i++)
            {
                // Frame names use five-digit zero-padded indexes, so i = 7 loads "..._00007.png".
                _boostImageSequence.Add(new BitmapImage(new Uri(string.Format("pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/BoostImgs/boosted implementation_{0}.png", i.ToString("00000")))));
            }
            boostImg.Source = _boostImageSequence[0];
        }

        private void receiveMsg(object Msg)
        {

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                int imgIndex = 0;
                // A message that is not an integer leaves imgIndex at 0, showing the first frame;
                // clamping maps "150" to 99 and "-5" to 0.
                int.TryParse(Msg.ToString(), out imgIndex);
                if (imgIndex < 0)
                {
                    imgIndex = 0;
                }
                if (imgIndex >= 100)
                {
                    imgIndex = 99;
                }

                boostImg.Source = _boostImageSequence[imgIndex];
            }));
           
        }
    }
}
