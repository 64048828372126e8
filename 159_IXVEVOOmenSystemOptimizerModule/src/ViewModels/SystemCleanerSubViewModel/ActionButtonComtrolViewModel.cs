/*
 * Drives the main scan and clean action button of the system cleaner. SetStage maps each
 * ServiceOperator stage to the button's caption, the next-stage MenuData, the automation id, the
 * mask flags and the secondary cancel/back button, and for the scanning and cleaning stages it
 * starts a frame animation. InitializeActionButtons must run first, because SetStage reads
 * Progress, Btn_Cancel_Back_Action and the stage dictionary that it fills. The animation runs on a
 * BackgroundWorker that posts frames to the UI dispatcher every 25 ms, and it stops through the
 * _stopAnimation and _showComplete flags, which SetStage and Dispose set from the calling side.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    /// <summary>
    /// Inherits MenuItem so the view model itself is the main button: SetStage puts the name of the
    /// stage to request next in MenuData and controls whether it can be clicked through
    /// MenuEnabled.
    /// </summary>
    public class ActionButtonComtrolViewModel : MenuItem
    {
        // Image
        private BitmapImage _noneStageImage = null;
        private BitmapImage _completeStageImage = null;
        /// <summary>
        /// Frame list that the animation loop reads. SetAnimation replaces it, and the loop reads
        /// it again on every frame, so a new sequence takes effect without restarting the worker.
        /// </summary>
        public List<BitmapImage> _currentImageSequence { get; set; }
        private List<BitmapImage> _scanningImageSequence = new List<BitmapImage>();
        private BitmapImage _image = null;
        public BitmapImage Image
        {
            get { return _image; }
            set { SetProperty(ref _image, value); }
        }

        /// <summary>
        /// Last stage passed to SetStage, assigned only after all bindings for that stage are set.
        /// </summary>
        public ServiceOperator CurrentStage = ServiceOperator.None;
        private string _actionState;
        private MenuItem _btn_cancel_back_action = null;
        private MenuItem _progress = null;
        private bool _listMask;
        private bool _completeMask = true;
        private MenuItem _autoActionControlVM = null;
        private bool _isResetEnabled = true;
        /// <summary>
        /// Keyed by the stage in which each cancel/back button is shown. InitializeActionButtons
        /// fills it with Add, so a second call would throw on the duplicate keys.
        /// </summary>
        private Dictionary<ServiceOperator, MenuItem> _userActionDictionary = new Dictionary<ServiceOperator, MenuItem>();
        private BackgroundWorker _worker;
        /// <summary>
        /// Static, so every instance shares one lock: only one animation loop across all instances
        /// can run its frames at a time, and a second loop waits until the first exits.
        /// </summary>
        private static readonly object _animationLock = new object();

        public string ActionState
        {
            get { return _actionState; }
            set { SetProperty(ref _actionState, value); }
        }

        public DelegateCommand<string> CancelCommand { get; set; }

        public MenuItem Btn_Cancel_Back_Action
        {
            get { return _btn_cancel_back_action; }
            set { SetProperty(ref _btn_cancel_back_action, value); }
        }

        public MenuItem Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        public bool ListMask
        {
            get { return _listMask; }
            set { SetProperty(ref _listMask, value); }
        }

        public bool CompleteMask
        {
            get { return _completeMask; }
            set { SetProperty(ref _completeMask, value); }
        }

        public MenuItem AutoActionControlVM
        {
            get { return _autoActionControlVM; }
            set { SetProperty(ref _autoActionControlVM, value); }
        }

        /// <summary>
        /// Indicate whether the reset button is enabled or not.
        /// </summary>
        public bool IsResetEnabled
        {
            get { return _isResetEnabled; }
            set { SetProperty(ref _isResetEnabled, value); }
        }

        /// <summary>
        /// SetStage sets this on every call and SetAnimation clears it again, so it stays true, and
        /// ends a running loop, only for the stages that do not animate.
        /// </summary>
        private bool _stopAnimation;
        /// <summary>
        /// Makes the animation loop post the complete image and exit. It is set only for the two
        /// completed stages and is reset when the loop ends.
        /// </summary>
        private bool _showComplete = false;

        public ActionButtonComtrolViewModel()
        {
            // Create scanning animation image sequence
            for(int i = 0; i < 240; i += 2)
            {
                _scanningImageSequence.Add(new BitmapImage(new
                Uri($@"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Scan Button{i.ToString("000")}.png")));
            }

            // Complete stage image
            _completeStageImage = new BitmapImage(new Uri(@"pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/SystemCleanerImgs/Boosting.png"));
            // Default: Idle stage
            _noneStageImage = _scanningImageSequence[0];
            AutoActionControlVM = new MenuItem()
            {
                MenuEnabled = false,
                MenuName = Resources.Text_System_Clean_Complete
            };
        }
        /// <summary>
        /// Builds the four cancel/back buttons, each sending the shared command with a target
        /// stage: cancelling a scan goes to BackToNone, cancelling a clean goes to BackToClean, and
        /// both Back buttons go to None. The scanning button is shown disabled until the first
        /// SetStage enables it, and Progress is created hidden here, so this must run before
        /// SetStage or UpdateProgress.
        /// </summary>
        public void InitializeActionButtons(DelegateCommand<string> command)
        {
            _userActionDictionary.Add(ServiceOperator.Scanning, GetActionMenu(IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase, command, ServiceOperator.BackToNone));
            _userActionDictionary.Add(ServiceOperator.Completed_Scanning, GetActionMenu(IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Back_UpperCase, command, ServiceOperator.None));
            _userActionDictionary.Add(ServiceOperator.Cleaning, GetActionMenu(IXVEVO.Omen.Core.UI.Common.Properties.Resources.Text_Cancel_UpperCase, command, ServiceOperator.BackToClean));
            _userActionDictionary.Add(ServiceOperator.Completed_Cleaning, GetActionMenu(IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Back_UpperCase, command, ServiceOperator.None));
            Btn_Cancel_Back_Action = _userActionDictionary[ServiceOperator.Scanning];
            Btn_Cancel_Back_Action.MenuEnabled = false;
            Progress = new MenuItem() { MenuVisibility = false };
        }
        /// <summary>
        /// The target stage is stored in MenuData as its enum name, so it fits the string-typed
        /// command.
        /// </summary>
        private MenuItem GetActionMenu(string name, DelegateCommand<string> command, ServiceOperator action)
        {
            return new MenuItem()
            {
                MenuName = name,
                MenuCommand = command,
                MenuData = action.ToString(),
                MenuEnabled = true
            };
        }

        /// <summary>
        /// Writes the text shown in the progress item, so 45 becomes "45 %". The value is not
        /// clamped.
        /// </summary>
        public void UpdateProgress(int percentage)
        {
            Progress.MenuData = percentage.ToString() + " %";
        }
        /// <summary>
        /// Applies one stage to all bindings. Each branch pairs two stages that share a look, and
        /// MenuData is set to the stage the main button requests next: Scanning leads to
        /// Completed_Scanning, Completed_Scanning to Cleaning, Cleaning to Completed_Cleaning, and
        /// Completed_Cleaning to None. Any other value, such as None or BackToNone, leads to
        /// Scanning.
        /// </summary>
        public void SetStage(ServiceOperator action)
        {
            MenuEnabled = true;
            Btn_Cancel_Back_Action.MenuEnabled = true;
            // Stops any running animation first. SetAnimation clears the flag again for the two
            // animated stages, so the loop keeps running only through scanning and cleaning.
            _stopAnimation = true;
            switch (action)
            {
                case ServiceOperator.Scanning:
                case ServiceOperator.Scanning_Reset:
                    MenuData = ServiceOperator.Completed_Scanning.ToString();
                    MenuEnabled = false;
                    ActionState = IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Scanning_UpperCase;
                    Btn_Cancel_Back_Action = _userActionDictionary[ServiceOperator.Scanning];
                    Progress.MenuVisibility = true;
                    ListMask = false;
                    CompleteMask = false;
                    MenuAutomationId = "SCANNING";
                    SetAnimation(action, _scanningImageSequence);
                    _showComplete = false;
                    IsResetEnabled = true;
                    break;
                case ServiceOperator.Completed_Scanning:
                case ServiceOperator.BackToClean:
                    MenuData = ServiceOperator.Cleaning.ToString();
                    MenuEnabled = true;
                    ActionState = IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Clean_UpperCase;
                    Btn_Cancel_Back_Action = _userActionDictionary[ServiceOperator.Completed_Scanning];
                    Progress.MenuVisibility = false;
                    ListMask = false;
                    CompleteMask = false;
                    MenuAutomationId = "CLEAN";
                    IsResetEnabled = true;
                    break;
                case ServiceOperator.Cleaning:
                case ServiceOperator.Cleaning_KeepResult:
                    MenuData = ServiceOperator.Completed_Cleaning.ToString();
                    MenuEnabled = false;
                    ActionState = IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Cleaning_UpperCase;
                    Btn_Cancel_Back_Action = _userActionDictionary[ServiceOperator.Cleaning];
                    Progress.MenuVisibility = true;
                    // The list is masked only while cleaning runs, and reset stays disabled
                    // through cleaning and completion.
                    ListMask = true;
                    CompleteMask = false;
                    MenuAutomationId = "CLEANING";
                    SetAnimation(action, _scanningImageSequence);
                    IsResetEnabled = false;
                    break;
                case ServiceOperator.Completed_Cleaning:
                case ServiceOperator.AutoOptimization_Completed:
                    MenuData = ServiceOperator.None.ToString();
                    MenuEnabled = false;
                    ActionState = IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Complete_UpperCase;
                    Btn_Cancel_Back_Action = _userActionDictionary[ServiceOperator.Completed_Cleaning];
                    Progress.MenuVisibility = false;
                    ListMask = false;
                    CompleteMask = false;
                    MenuAutomationId = "COMPLETE";
                    // Also tells a running animation loop to post the complete image and exit. The
                    // image is set directly below as well, which covers the case where no loop is
                    // running.
                    _showComplete = true;
                    // Show boosting complete.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Image = _completeStageImage;
                    }));
                    IsResetEnabled = false;
                    break;
                default:
                    // Idle stage: the next click requests Scanning, the frame returns to the first
                    // scan image, and the cancel/back button stays present but disabled.
                    MenuData = ServiceOperator.Scanning.ToString();
                    ActionState = IXVEVO.Omen.SystemOptimizerModule.Properties.Resources.Text_Scan_UpperCase;
                    Image = _noneStageImage;
                    Btn_Cancel_Back_Action.MenuEnabled = false;
                    Progress.MenuVisibility = false;
                    ListMask = false;
                    CompleteMask = true;
                    MenuEnabled = true;
                    MenuAutomationId = "SCAN";
                    IsResetEnabled = true;
                    break;
            }
            CurrentStage = action;
        }

        /// <summary>
        /// Creates the worker once and reuses it. If the worker is still busy from an earlier
        /// stage, no new run starts; the running loop simply picks up the new sequence, because the
        /// stop flag was cleared again.
        /// </summary>
        private void SetAnimation(ServiceOperator action, List<BitmapImage> source)
        {
            _currentImageSequence = source;
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.WorkerSupportsCancellation = true;
                _worker.DoWork += AnimationFunction;
            }
            _stopAnimation = false;
            if (!_worker.IsBusy)
            {
                _worker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Worker body. While holding the shared lock, it advances a frame index that wraps to 0 at
        /// the end of the sequence and posts each frame to the UI thread every 25 ms, checking the
        /// complete flag and then the stop flag before each frame. The index is raised before it is
        /// used, so the first frame posted is index 1. Both flags are cleared on exit, so the next
        /// run starts clean.
        /// </summary>
        private void AnimationFunction(object sender, DoWorkEventArgs e)
        {
            if (_currentImageSequence == null) return;

            int index = 0;
            lock (_animationLock)
            {
                while (true)
                {
                    if (_showComplete)
                    {
                        // Show boosting complete.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Image = _completeStageImage;
                        }));
                        break;
                    }
                    if (_stopAnimation)
                    {
                        break;
                    }
                    index++;
                    //Animation logic
                    if (index >= _currentImageSequence.Count)
                    {
                        index = 0;
                    }
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // Guards against the sequence being replaced or shortened between the
                        // moment the frame is posted and the moment it runs on the UI thread.
                        if (_currentImageSequence != null && index < _currentImageSequence.Count)
                        {
                            Image = _currentImageSequence[index];
                        }
                    }));
                    System.Threading.Thread.Sleep(25);
                }
            }
            _stopAnimation = false;
            _showComplete = false;
        }

        /// <summary>
        /// The loop itself ends through _stopAnimation, while CancelAsync only marks the worker as
        /// cancelled. Any error from CancelAsync is swallowed, and the finally block disposes and
        /// releases the worker in every case.
        /// </summary>
        public void Dispose()
        {
            _stopAnimation = true;
            try
            {
                if (_worker != null && _worker.IsBusy)
                {
                    _worker?.CancelAsync();
                }
            }
            catch { }
            finally
            {
                _worker?.Dispose();
                _worker = null;
            }
        }
    }
}
