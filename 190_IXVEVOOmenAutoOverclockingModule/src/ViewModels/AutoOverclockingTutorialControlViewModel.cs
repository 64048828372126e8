/*
 * Runs a three-step tutorial overlay for automatic overclocking. The CurrentStep setter is the one
 * place that shows a step panel, sets its subtitle, checks the matching step icon and swaps Next
 * for Finish on the last step, so both collections must exist before it is first set. Next logs
 * the step being left and advances. View Later and Finish share one command that logs, hides the
 * overlay and navigates FeatureRegion to the main control view, using the region manager passed in
 * through navigation. Entering the view resets it to step 0 and shows the overlay; leaving hides
 * the overlay and resets it again.
 */
using IXVEVO.Omen.AutoOverclockingModule.Models;
using IXVEVO.Omen.AutoOverclockingModule.Properties;
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class AutoOverclockingTutorialControlViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Number of tutorial steps; GetStepIconCollection creates one icon per step, and the
        /// setter's switch handles steps 0 to 2.
        /// </summary>
        private const int TotalStep = 3;

        private IAutoOverclockingControlModel _aocModel;

        /// <summary>
        /// Not injected: it is filled from the RegionManager navigation parameter in OnNavigatedTo
        /// and used by OnFinishClick.
        /// </summary>
        private IRegionManager _regionManager;

        #region Bindable Property

        private Visibility _tutorialVisibility;
        public Visibility TutorialVisibility
        {
            get
            {
                return this._tutorialVisibility;
            }
            set
            {
                SetProperty<Visibility>(ref this._tutorialVisibility, value, nameof(TutorialVisibility));
            }
        }

        private Visibility _tutorialStep1;
        public Visibility TutorialStep1
        {
            get
            {
                return this._tutorialStep1;
            }
            set
            {
                SetProperty<Visibility>(ref this._tutorialStep1, value, nameof(TutorialStep1));
            }
        }

        private Visibility _tutorialStep2;
        public Visibility TutorialStep2
        {
            get
            {
                return this._tutorialStep2;
            }
            set
            {
                SetProperty<Visibility>(ref this._tutorialStep2, value, nameof(TutorialStep2));
            }
        }

        private Visibility _tutorialStep3;
        public Visibility TutorialStep3
        {
            get
            {
                return this._tutorialStep3;
            }
            set
            {
                SetProperty<Visibility>(ref this._tutorialStep3, value, nameof(TutorialStep3));
            }
        }

        private String _subTitle;
        public String SubTitle
        {
            get
            {
                return this._subTitle;
            }
            set
            {
                SetProperty<String>(ref this._subTitle, value, nameof(SubTitle));
            }
        }
        private int _currentStep;
        public int CurrentStep
        {
            get
            {
                return _currentStep;
            }
            // There is no equality check, so assigning the same step applies its layout again. The
            // value indexes StepIconCollection before the switch runs.
            set
            {
                this._currentStep = value;
                StepIconCollection[this._currentStep].MenuChecked = true;
                switch (this._currentStep)
                {
                    // Step 0 shows Next (index 1) and hides Finish (index 2); View Later at index
                    // 0 stays visible.
                    case 0:
                        this.TutorialStep1 = Visibility.Visible;
                        this.TutorialStep2 = Visibility.Hidden;
                        this.TutorialStep3 = Visibility.Hidden;
                        this.SubTitle = Resources.Text_Tutorial_Step1_Subtitle;
                        CommonButtonCollection[1].MenuVisibility = true;
                        CommonButtonCollection[2].MenuVisibility = false;
                        break;
                    // Step 1 leaves the button visibility as the previous step set it.
                    case 1:
                        this.TutorialStep1 = Visibility.Hidden;
                        this.TutorialStep2 = Visibility.Visible;
                        this.TutorialStep3 = Visibility.Hidden;
                        this.SubTitle = Resources.Text_Tutorial_Step2_Subtitle;
                        break;
                    // On the last step, Finish replaces Next.
                    case 2:
                        this.TutorialStep1 = Visibility.Hidden;
                        this.TutorialStep2 = Visibility.Hidden;
                        this.TutorialStep3 = Visibility.Visible;
                        this.SubTitle = Resources.Text_Tutorial_Step3_Subtitle;
                        CommonButtonCollection[1].MenuVisibility = false;
                        CommonButtonCollection[2].MenuVisibility = true;
                        break;
                    default:
                        break;
                }
            }
        }

        private ObservableCollection<IMenuItem> _stepIconCollection;
        public ObservableCollection<IMenuItem> StepIconCollection
        {
            get
            {
                return _stepIconCollection;
            }
            set
            {
                SetProperty(ref _stepIconCollection, value);
            }
        }

        private ObservableCollection<IMenuItem> _commonButtonCollection;
        public ObservableCollection<IMenuItem> CommonButtonCollection
        {
            get
            {
                return _commonButtonCollection;
            }
            set
            {
                SetProperty(ref _commonButtonCollection, value);
            }
        }

        private string _textTutorialStep2Description;
        public string TextTutorialStep2Description
        {
            get
            {
                // Built on first read and then cached, so the model's running time is read only
                // once.
                if (_textTutorialStep2Description == null)
                {
                    string Steptime = _aocModel.GetRunningTimeForAutoOC();
                    _textTutorialStep2Description = string.Format(Resources.Text_Tutorial_Step2_Description, Steptime);
                }

                return _textTutorialStep2Description;
            }
        }

        #endregion

        #region Commands

        private DelegateCommand<string> nextCommand;
        public DelegateCommand<string> NextCommand
        {
            get
            {
                return this.nextCommand ?? (this.nextCommand = new DelegateCommand<string>(this.OnNextClick));
            }
        }

        private DelegateCommand<string> finishCommand;
        public DelegateCommand<string> FinishCommand
        {
            get
            {
                return this.finishCommand ?? (this.finishCommand = new DelegateCommand<string>(this.OnFinishClick));
            }
        }

        /// <summary>
        /// Logs with the step before the increment: at step 0, for example, HPA_TutorialNext
        /// receives 0 and the view moves to step 1.
        /// </summary>
        private void OnNextClick(string obj)
        {
            if (this.CurrentStep != TotalStep)
            {
                _aocModel.HPA_TutorialNext(this.CurrentStep);
            }
            else
            {
                _aocModel.HPA_TutorialFinish();
            }
            this.CurrentStep++;
        }

        /// <summary>
        /// View Later and Finish both call this with the step reached; it needs _regionManager,
        /// which only OnNavigatedTo sets.
        /// </summary>
        private void OnFinishClick(string obj)
        {
            _aocModel.HPA_TutorialViewLater(this.CurrentStep);

            TutorialVisibility = Visibility.Collapsed;
            _regionManager.RequestNavigate("FeatureRegion", "AutoOverclockingControl");
        }

        #endregion

        /// <summary>
        /// Order matters: the CurrentStep setter indexes both CommonButtonCollection and
        /// StepIconCollection, so both are built before CurrentStep = 0. The step collection is
        /// assigned to its field, so no change notification is raised for it.
        /// </summary>
        public AutoOverclockingTutorialControlViewModel(IAutoOverclockingControlModel model)
        {
            _aocModel = model;
            TutorialVisibility = Visibility.Collapsed;

            CommonButtonCollection = GetCommonButtonCollection();
            _stepIconCollection = GetStepIconCollection();
            CurrentStep = 0;
        }

        private ObservableCollection<IMenuItem> GetStepIconCollection()
        {
            ObservableCollection<IMenuItem> list = new ObservableCollection<IMenuItem>();

            for (int i = 0; i < TotalStep; ++i)
            {
                list.Add(new MenuItem()
                {
                    MenuGroupName = "AutoOcTutorialBtns",
                    MenuChecked = false
                });
            }
            return list;
        }

        /// <summary>
        /// The CurrentStep setter relies on this button order: 0 View Later, 1 Next, 2 Finish
        /// (hidden at first). View Later and Finish both bind FinishCommand and differ only in
        /// MenuData.
        /// </summary>
        private ObservableCollection<IMenuItem> GetCommonButtonCollection()
        {
            return new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuName = Resources.Text_View_Later,
                    MenuStyle = Application.Current.Resources["StyleRestoreDefault"] as Style,
                    MenuCommand = this.FinishCommand,
                    MenuData = Core.UI.Common.Enums.CommonButtonAction.SaveSetting.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },new MenuItem
                {
                    MenuName = Resources.Text_Next,
                    MenuStyle = Application.Current.Resources["AutoOcTutorialButtonStyle"] as Style,
                    MenuCommand = this.NextCommand,
                    MenuData = Core.UI.Common.Enums.CommonButtonAction.Continue.ToString(),
                    MenuVisibility = true,
                    MenuEnabled = true
                },new MenuItem
                {
                    MenuName = Resources.Text_Finish,
                    MenuStyle = Application.Current.Resources["AutoOcTutorialButtonStyle"] as Style,
                    MenuCommand = this.FinishCommand,
                    MenuData = Core.UI.Common.Enums.CommonButtonAction.Complete.ToString(),
                    MenuVisibility = false,
                    MenuEnabled = true
                },

            };
        }


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// The step panels are reset through their fields, which bypasses notification. The
        /// CurrentStep = 0 that follows then sets step 1 to Visible and the other two to Hidden
        /// through their properties, which raises notification for all three.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.TutorialVisibility = Visibility.Collapsed;
            this._tutorialStep1 = Visibility.Collapsed;
            this._tutorialStep2 = Visibility.Collapsed;
            this._tutorialStep3 = Visibility.Collapsed;
            CurrentStep = 0;
        }

        /// <summary>
        /// Reads the region manager from the parameters; if the parameter is missing,
        /// _regionManager stays null.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            NavigationParameters p = navigationContext.Parameters;
            _regionManager = p["RegionManager"] as IRegionManager;
            CurrentStep = 0;
            this.TutorialVisibility = Visibility.Visible;
            this._tutorialStep1 = Visibility.Visible;
        }
    }
}
