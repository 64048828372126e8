/*
 * Code-behind for the modal welcome window. Each constructor builds a view model from the
 * tutorial, binds it as the DataContext and sets the starting scale through it. The close X,
 * Escape and Skip all go through Close, which records the result, marks the tutorial closed and
 * raises a "SkipAll" tracking event. Next records Next and raises "StartTutorial" instead, leaving
 * the tutorial open. In every path, setting DialogResult ends the ShowDialog call, and the caller
 * then reads TutorialWelcomeDialogResults.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Shared.UI.Enums;
using IXVEVO.Omen.Shared.UI.Tutorials.Events;
using Key = System.Windows.Input.Key;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    [ExcludeFromCodeCoverage]
    public partial class TutorialWelcomeDialog
    {
        /// <summary>
        /// Same as the two-argument constructor with a scale of 1.
        /// </summary>
        public TutorialWelcomeDialog(Tutorial tutorial)
        {
            InitializeComponent();

            Tutorial = tutorial;

            ViewModel = new TutorialWelcomeDialogViewModel(tutorial);
            DataContext = ViewModel;

            ChangeTutorialWelcomeScale(1);
        }

        public TutorialWelcomeDialog(Tutorial tutorial, double initialScale)
        {
            InitializeComponent();

            Tutorial = tutorial;

            ViewModel = new TutorialWelcomeDialogViewModel(tutorial);
            DataContext = ViewModel;

            // Runs after ViewModel is assigned, because the scale is written through it.
            ChangeTutorialWelcomeScale(initialScale);
        }

        public Tutorial Tutorial { get; set; }

        private TutorialWelcomeDialogViewModel ViewModel { get; }

        public TutorialWelcomeResults TutorialWelcomeDialogResults { get; set; }

        private void CloseX_OnClick(object sender, RoutedEventArgs e)
        {
            Close(TutorialWelcomeResults.Close);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Close, this leaves Tutorial.IsOpen unchanged, so the tutorial can continue.
            DialogResult = true;
            TutorialWelcomeDialogResults = TutorialWelcomeResults.Next;

            TutorialTrackingEvents.RaiseTutorialActionEvent(
                new TutorialActionEventArgs("StartTutorial", "NA"));
        }

        private void SkipButton_Click(object sender, RoutedEventArgs e)
        {
            Close(TutorialWelcomeResults.Skip);
        }

        /// <summary>
        /// The one exit path for close X, Skip and Escape; a null Tutorial only skips the IsOpen
        /// update.
        /// </summary>
        private void Close(TutorialWelcomeResults result)
        {
            DialogResult = true;
            TutorialWelcomeDialogResults = result;

            if (Tutorial != null)
            {
                Tutorial.IsOpen = false;
            }

            // Raised for every result passed here, including a plain Close.
            TutorialTrackingEvents.RaiseTutorialActionEvent(
                new TutorialActionEventArgs("SkipAll", "NA"));
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close(TutorialWelcomeResults.Close);
            }
        }

        /// <summary>
        /// The scale lives only in the view model; the dialog keeps no copy.
        /// </summary>
        internal double GetTutorialWelcomeScale()
        {
            return ViewModel.TutorialWelcomeDialogScale;
        }

        internal void ChangeTutorialWelcomeScale(double scale)
        {
            ViewModel.TutorialWelcomeDialogScale = scale;
        }
    }
}
