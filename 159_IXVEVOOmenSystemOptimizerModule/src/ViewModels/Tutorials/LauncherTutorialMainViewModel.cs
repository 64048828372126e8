/*
 * Launcher tutorial that begins on an intro page, shown through VisibilityPage_1, with show and
 * skip commands. Show hides the intro and masks page 0 through the base class. Skip runs the base
 * ending, which stores the shown flag, and brings the intro back. Two masks mark the booster and
 * cleaner areas per page. StartTutorialFlow does not set ShowTutorial; that waits for
 * ShowTutorialCommand.
 */
using Prism.Commands;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials
{
    public class LauncherTutorialMainViewModel : BaseTutorialMainViewModel
    {
        private double _maskBooster = 0.85;
        private double _maskCleaner = 0.85;
        private bool _visibilityPage_1;

        public bool VisibilityPage_1 
        { 
            get => _visibilityPage_1;
            set => SetProperty(ref _visibilityPage_1, value);
        }
        public double MaskBooster
        {
            get => _maskBooster;
            set => SetProperty(ref _maskBooster, value);
        }
        public double MaskCleaner
        {
            get => _maskCleaner;
            set => SetProperty(ref _maskCleaner, value);
        }

        /// <summary>
        /// Both commands are created on first read. The base methods they call ignore the command
        /// parameter.
        /// </summary>
        public DelegateCommand<string> ShowTutorialCommand =>
             _showTutorialCommand ?? (_showTutorialCommand = new DelegateCommand<string>(ShowTutorialClick));
        public DelegateCommand<string> SkipTutorialCommand =>
             _skipTutorialCommand ?? (_skipTutorialCommand = new DelegateCommand<string>(SkipTutorialClick));

        private DelegateCommand<string> _showTutorialCommand;
        private DelegateCommand<string> _skipTutorialCommand;

        public LauncherTutorialMainViewModel()
        {
            ShowTutorial = false;
            VisibilityPage_1 = true;
            _tutorialKey = "TutorialLauncherPageShowed";
        }
        public override void StartTutorialFlow()
        {
            base.StartTutorialFlow();
            // Resets to the intro on every start, even if a previous run ended partway through.
            VisibilityPage_1 = true;
            TipsVM = new LauncherTips();
        }

        protected override void ShowTutorialClick(string obj)
        {
            base.ShowTutorialClick(obj);
            VisibilityPage_1 = false;
        }

        protected override void SkipTutorialClick(string obj)
        {
            base.SkipTutorialClick(obj);
            VisibilityPage_1 = true;
        }

        /// <summary>
        /// Pages 0 and 1 both put 0 on booster and 0.85 on cleaner, and page 2 swaps the two. Any
        /// other index leaves both values unchanged.
        /// </summary>
        protected override void ConfigPageMask(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        MaskBooster = 0;
                        MaskCleaner = 0.85;
                        break;
                    }
                case 1:
                    {
                        MaskBooster = 0;
                        MaskCleaner = 0.85;
                        break;
                    }
                case 2:
                    {
                        MaskBooster = 0.85;
                        MaskCleaner = 0;
                        break;
                    }
            }
        }
    }

}
