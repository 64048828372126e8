/*
 * Bindable state behind the welcome dialog. The constructor copies the tutorial's four welcome
 * values once, so reassigning them on the tutorial later does not update the view. Every property
 * raises change notification through BindableBase.SetProperty, so bindings follow any value set
 * after that.
 */
using System;
using System.Windows.Media;
using IXVEVO.Omen.Shared.UI.Mvvm;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    public sealed class TutorialWelcomeDialogViewModel : BindableBase
    {
        /// <summary>
        /// Alpha 204 of 255 makes the backdrop about 80 percent opaque black. It is one static
        /// instance shared by every view model.
        /// </summary>
        public static readonly SolidColorBrush BACKDROP_COLOR_BLACK
            = new SolidColorBrush(Color.FromArgb(Convert.ToByte(204), 0, 0, 0));

        private SolidColorBrush _backdropColor = BACKDROP_COLOR_BLACK;

        private string _welcomeTutorialTitle;

        private string _welcomeTutorialDescription;

        private ImageSource _welcomeTutorialImage;

        private string _welcomeFooterText;

        /// <summary>
        /// Stays at 1 until the dialog calls ChangeTutorialWelcomeScale.
        /// </summary>
        private double _tutorialWelcomeDialogScale = 1;

        /// <summary>
        /// The tutorial must not be null; its members are read with no check.
        /// </summary>
        public TutorialWelcomeDialogViewModel(Tutorial tutorial)
        {
            _welcomeTutorialTitle = tutorial.WelcomeTitle;
            _welcomeTutorialDescription = tutorial.WelcomeDescription;
            _welcomeTutorialImage = tutorial.WelcomeTutorialImage;
            _welcomeFooterText = tutorial.WelcomeFooterText;
        }

        public SolidColorBrush BackdropColor
        {
            get => _backdropColor;
            set => SetProperty(ref _backdropColor, value);
        }

        public string WelcomeTutorialTitle
        {
            get => _welcomeTutorialTitle;
            set => SetProperty(ref _welcomeTutorialTitle, value);
        }

        public string WelcomeTutorialDescription
        {
            get => _welcomeTutorialDescription;
            set => SetProperty(ref _welcomeTutorialDescription, value);
        }

        public ImageSource WelcomeTutorialImage
        {
            get => _welcomeTutorialImage;
            set => SetProperty(ref _welcomeTutorialImage, value);
        }

        public string WelcomeFooterText
        {
            get => _welcomeFooterText;
            set => SetProperty(ref _welcomeFooterText, value);
        }

        public double TutorialWelcomeDialogScale
        {
            get => _tutorialWelcomeDialogScale;
            set => SetProperty(ref _tutorialWelcomeDialogScale, value);
        }
    }
}
