/*
 * Animates the game booster gauge. A Degree value clamped to 0–100 becomes the shared target. Each
 * assignment starts a task that steps the integer Progress one unit at a time toward that target,
 * sleeping between steps. Each Progress change is sent to the UI dispatcher, which swaps Image to
 * one of 100 preloaded PNG frames. The target and the last started task are static, so all
 * instances share them, and any running loop sees a newer target on its next step.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class BoosterDegreeControlViewModel : BindableBase
    {
        /// <summary>
        /// Static, so a Degree set on any instance changes the target that every running
        /// UpdateProgress loop reads.
        /// </summary>
        private static double _targetValue;
        private double _degree;
        private static Task _updateDegreeTask;
        private BitmapImage _image;
        private int _progress;

        public double Degree
        {
            get => _degree;
            set
            {
                // Clamps the value before storing it, so 150 becomes 100 and -5 becomes 0.
                if (value >= 100)
                {
                    value = 100;
                }

                if (value < 0)
                {
                    value = 0;
                }

                SetProperty(ref _degree, value);
                _targetValue = _degree;
                try
                {
                    // Each set starts a new task. A task started earlier keeps running, and both
                    // tasks read the same _targetValue.
                    _updateDegreeTask = new Task(() =>
                    {
                        UpdateProgress();
                    });
                    _updateDegreeTask.Start();
                }
                catch (Exception e)
                {
                    this.LogError("Progress Degree exception " + e);
                }
            }
        }

        public BitmapImage Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public int Progress
        {
            get => _progress;
            set
            {
                SetProperty(ref _progress, value);
                try
                {
                    // Progress is set from the UpdateProgress background task, and BitmapImage is
                    // a UI object, so the image swap is posted to the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var index = value;
                        if (index < 0) index = 0;
                        // There are 100 frames, indices 0–99, so a progress of 100 shows frame 99.
                        if (index >= 100) index = 99;
                        Image = _boostImageSequence[index];
                        }));
                }
                catch(Exception e)
                {
                    this.LogError("Progress image update exception " + e);
                }
            }
        }

        private List<BitmapImage> _boostImageSequence = new List<BitmapImage>();

        public BoosterDegreeControlViewModel()
        {
            for (int i = 0; i < 100; i++)
            {
                // The frame number is padded to five digits; for example, frame 7 uses the suffix
                // 00007.
                _boostImageSequence.Add(new BitmapImage(new Uri(string.Format(@"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/BoostImgs/boosted implementation_{0}.png", i.ToString("00000")))));
            }

            Image = _boostImageSequence[0];
        }

        public void UpdateProgress()
        {
            try
            {
                // The loop starts from the value currently shown, so a new target continues
                // smoothly from wherever the gauge is.
                var beginValue = Progress;
                // Progress is an int while the target is a double, so the loop stops at the whole
                // part of the target; a fractional target such as 42.5 ends at 42.
                while (beginValue != (int)_targetValue)
                {
                    var sleepTime = 100;
                    // Steps are 30 ms while the target is more than 15 away and 100 ms after that.
                    // For example, going from 10 to 40, steps 10→25 run at 30 ms each and steps
                    // 25→40 run at 100 ms each.
                    if (_targetValue > beginValue)
                    {
                        if (_targetValue - beginValue > 15)
                        {
                            sleepTime = 30; //speed up ui progress bar update 
                        }

                        beginValue += 1;
                    }

                    // This is checked after the upward step. After an increment, beginValue has
                    // not passed the target, so each iteration moves by only one.
                    if (_targetValue < beginValue)
                    {
                        if (beginValue - _targetValue > 15)
                        {
                            sleepTime = 30; //speed up ui progress bar update
                        }

                        beginValue -= 1;
                    }

                    Thread.Sleep(sleepTime);
                    // Setting Progress posts the frame change to the UI, so the gauge shows every
                    // intermediate value.
                    Progress = beginValue;
                }
            }
            catch (Exception e)
            {
                this.LogError("Game Booster progress update " + e);
            }
        }
    }
}
