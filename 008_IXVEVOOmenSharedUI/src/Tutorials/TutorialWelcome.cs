using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using IXVEVO.Omen.Shared.UI.Enums;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    /// <summary>
    /// The dialog is kept in a static field so ScaleTutorialWelcomeDialog can reach it while it is
    /// open; only one dialog is tracked at a time.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class TutorialWelcome
    {
        internal static TutorialWelcomeDialog _tutorialWelcomeDialog;

        /// <summary>
        /// Call this from the shell to show the welcome dialog
        /// </summary>
        public static TutorialWelcomeResults ShowTutorialWelcomeDialog(Tutorial tutorial, double initialScale = 1)
        {
            // If no WelcomeTitle, WelcomeDescription, WelcomeTutorialImage, or WelcomeFooterText is defined, we do nothing
            // (You should define all 4 properties or none of them)
            if (string.IsNullOrEmpty(tutorial.WelcomeTitle) && string.IsNullOrEmpty(tutorial.WelcomeDescription) && string.IsNullOrEmpty(tutorial.WelcomeFooterText)
                && tutorial.WelcomeTutorialImage == null)
                return TutorialWelcomeResults.NoWelcome;

            // check that ALL of the welcome elements are defined
            if (string.IsNullOrEmpty(tutorial.WelcomeTitle) || string.IsNullOrEmpty(tutorial.WelcomeDescription) || string.IsNullOrEmpty(tutorial.WelcomeFooterText)
                || tutorial.WelcomeTutorialImage == null)
                return TutorialWelcomeResults.InvalidInput;

            // create the dialog
            _tutorialWelcomeDialog = new TutorialWelcomeDialog(tutorial, initialScale);
            
            // show the welcome screen dialog
            try
            {
                // set owner element
                _tutorialWelcomeDialog.Owner = Application.Current.MainWindow;
                // set height and width to match MainWindow width and height
                _tutorialWelcomeDialog.Width = Application.Current.MainWindow.ActualWidth;
                // The size is read from ActualWidth and ActualHeight, so it is zero if the main
                // window has not been laid out yet.
                _tutorialWelcomeDialog.Height = Application.Current.MainWindow.ActualHeight;
            }
            // the MainWindow could not be accessed
            catch (InvalidOperationException e)
            {
                // If the owner cannot be set, the dialog still opens but keeps its own size and
                // has no owner to centre on.
                Console.WriteLine(e);
            }
            // ShowDialog blocks until one of the handlers sets DialogResult, which closes the
            // window.
            _tutorialWelcomeDialog.ShowDialog();
            return _tutorialWelcomeDialog.TutorialWelcomeDialogResults;
        }

        /// <summary>
        /// This does nothing when no dialog has been created; after a dialog closes, the field
        /// still holds it.
        /// </summary>
        internal static void ScaleTutorialWelcomeDialog(double scale)
        {
            _tutorialWelcomeDialog?.ChangeTutorialWelcomeScale(scale);
        }
    }
}
