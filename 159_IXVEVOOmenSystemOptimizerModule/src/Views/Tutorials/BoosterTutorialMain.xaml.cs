/*
 * Fills the booster tutorial with the counts of items waiting to be optimized. Each time the
 * control becomes visible, it copies three count strings from the view model of the enclosing
 * GameBoosterControl into its own BoosterTutorialMainViewModel. Any exception is logged rather
 * than thrown.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels;
using IXVEVO.Omen.SystemOptimizerModule.ViewModels.Tutorials;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.Omen.SystemOptimizerModule.Views.Tutorials
{
    /// <summary>
    /// BoosterTutorialMain.xaml 的交互逻辑
    /// </summary>
    public partial class BoosterTutorialMain : UserControl
    {
        public BoosterTutorialMain()
        {
            InitializeComponent();
        }

        #region External methods

        [ExcludeFromCodeCoverage]
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // NewValue is the new IsVisible value, so the copy runs only when the control is
                // shown; hiding it leaves the strings unchanged.
                if ((bool)e.NewValue)
                {
                    // If there is no GameBoosterControl ancestor, or its DataContext is another
                    // type, parentView is null and nothing is copied.
                    var parentView = this.GetVisualParent<GameBoosterControl>()?.DataContext as GameBoosterControlViewModel;
                    if (parentView != null) {
                        var boosterTutorialMainViewModel = this.DataContext as BoosterTutorialMainViewModel;
                        if (boosterTutorialMainViewModel != null) {
                            // These are one-time assignments, so the tutorial shows the parent's
                            // values as of the moment it was shown.
                            boosterTutorialMainViewModel.ToBeOptimizedCountString1 = parentView.ToBeOptimizedCountString1;
                            boosterTutorialMainViewModel.ToBeOptimizedCountString2 = parentView.ToBeOptimizedCountString2;
                            boosterTutorialMainViewModel.ToBeOptimizedCountString3 = parentView.ToBeOptimizedCountString3;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed.
                OMENEventSource.Log.Error($"BoosterTutorialMain: {ex.Message}");
            }
        }
        #endregion
    }
}
