/*
 * Runs a step-by-step tutorial as a Selector whose items are TutorialTip objects, with
 * SelectedIndex as the current step and -1 meaning not running. Start opens a BackgroundWindow
 * overlay and selects step 0. Each index change deactivates the previous tip, updates the shared
 * TutorialNavigationViewModel and activates the new tip, whose ShowingWithTarget event makes the
 * overlay mask that tip's target. Next, Back and closing a tip raise tracking events and then
 * either move the index or call ExitTutorial, which closes the overlay and resets the index to -1.
 * IsOpen follows this state: a negative index sets it false, and setting it false exits.
 */
using IXVEVO.Omen.Shared.UI.Extensions;
using IXVEVO.Omen.Shared.UI.ViewModels;
using IXVEVO.Omen.Shared.UI.Tutorials.Events;
using IXVEVO.Omen.Shared.UI.Views;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Input;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    public class Tutorial : Selector
    {
        private readonly TutorialNavigationViewModel _navigationViewModel;

        /// <summary>
        /// Binds two-way by default, so a bound source sees the value change when the tutorial
        /// opens or closes itself.
        /// </summary>
        public static DependencyProperty s_isOpen = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Tutorial), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        /// <summary>
        /// Static, so the scale last applied by any tutorial is reapplied by Start in every
        /// instance.
        /// </summary>
        internal static double LastScale { get; set; } = 1;

        private BackgroundWindow BackgroundWindow { get; set; }

        internal TutorialNavigationViewModel NavigationViewModel => _navigationViewModel;

        public bool IsOpen
        {
            get { return (bool)GetValue(s_isOpen); }
            set { SetValue(s_isOpen, value); }
        }

        /// <summary>
        /// The welcome dialog's title, description, image and footer; define all four or none (see TutorialWelcome).
        /// </summary>
        public string WelcomeTitle { get; set; }

        public string WelcomeDescription { get; set; }

        public System.Windows.Media.ImageSource WelcomeTutorialImage { get; set; }

        public string WelcomeFooterText { get; set; }

        /// <summary>
        /// Items is still empty at this point, so the open-state list starts empty and is sized
        /// later by OnItemsSourceChanged, OnItemsChanged and OnApplyTemplate.
        /// </summary>
        public Tutorial()
        {
            StartCommand = new DelegateCommand(Start);
            _navigationViewModel = new TutorialNavigationViewModel(Items.Count)
            {
                NextCommand = new DelegateCommand(ProgressToNextTip, () => SelectedIndex < Items.Count),
                BackCommand = new DelegateCommand(GoBackToPreviousTip, () => SelectedIndex >= 0)
            };

            // The overridden default is 0, so this assignment triggers OnSelectedIndexChanged.
            // With no items, that only updates the view model and sets IsOpen to false, which it
            // already is.
            SelectedIndex = -1;
        }
        static Tutorial()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Tutorial), new FrameworkPropertyMetadata(typeof(Tutorial)));
            // Routes every SelectedIndex change on this type through OnSelectedIndexChanged and
            // makes 0 the default.
            Selector.SelectedIndexProperty.OverrideMetadata(typeof(Tutorial), new FrameworkPropertyMetadata((object)0, new PropertyChangedCallback(OnSelectedIndexChanged)));
        }

        /// <summary>
        /// Opening from a later step does nothing. When ActivateTip opens step 0, this re-enters
        /// Start, which finds the overlay present and the index already 0, so only the scale is
        /// reapplied.
        /// </summary>
        private static void OnIsOpenChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            if (depObj is Tutorial tutorial)
            {
                if ((bool)args.NewValue)
                {
                    if (tutorial.SelectedIndex <= 0)
                    {
                        tutorial.Start();
                    }
                }
                else
                {
                    tutorial.ExitTutorial();
                }
            }
        }

        private static void OnSelectedIndexChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            (depObj as Tutorial).OnSelectedIndexChanged(args);
        }

        /// <summary>
        /// Undoes ActivateTip. It raises departing first, then unhooks the handlers, closes the tip
        /// and drops it as a logical child.
        /// </summary>
        private void DeactivateTip(TutorialTip tip)
        {
            tip.RaiseDeparting();

            tip.Closed -= OnTipClosed;

            tip.Showing -= TipShowing;

            tip.ShowingWithTarget -= Tip_ShowingWithTarget;

            tip.IsOpen = false;

            RemoveLogicalChild(tip);
        }

        /// <summary>
        /// Each activation builds a new navigation view bound to the shared view model. The Showing
        /// handlers are attached before RaiseShowing is called, and Closed is hooked only after it.
        /// </summary>
        private void ActivateTip(TutorialTip tip)
        {
            if (tip != null)
            {
                // Fake the NavigationView since this isn't positioned in the main window and has
                // an isolated data context.

                var navigationView = new TutorialNavigationView
                {
                    DataContext = _navigationViewModel
                };

                tip.NavigationControls = navigationView;

                IsOpen = true;

                // A tip that already has a logical parent is not added again, because an element
                // can have only one logical parent.
                if (tip.Parent == null)
                {
                    AddLogicalChild(tip);
                }

                tip.Showing += TipShowing;

                tip.ShowingWithTarget += Tip_ShowingWithTarget;

                tip.RaiseShowing();

                tip.Closed += OnTipClosed;

                tip.IsOpen = true;
            }
        }

        /// <summary>
        /// Returns without masking when the tip has no target or the target is not in a window. In
        /// that case the borders keep the previous step's mask.
        /// </summary>
        private void Tip_ShowingWithTarget(object sender, EventArgs e)
        {
            if (sender is TutorialTip tip)
            {
                if (tip.Target == null)
                {
                    return;
                }

                var parent = Window.GetWindow(tip.Target);
                if (parent != null)
                {
                    // Ensure we must call begin because We don't want to block this thread, in
                    // addition we need to wait to be rendered to update the position.
                    Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        // Get the target's position within its window.
                        Point offset = tip.Target.TransformToAncestor(parent).Transform(new Point(0, 0));

                        // The mask size is the target's actual size times the tip scale. For
                        // example, a 100 by 40 target with scale 1.25 leaves a 125 by 50 hole at
                        // the target's offset.
                        BackgroundWindow.MaskTarget(new Rect(offset, new Size(tip.Target.ActualWidth * tip.TutorialTipScale, tip.Target.ActualHeight * tip.TutorialTipScale)));
                    }));
                }
            }
        }

        /// <summary>
        /// Throws for indexes at or past the item count. Negative indexes are accepted, and they
        /// close the tutorial through IsOpen.
        /// </summary>
        private void OnSelectedIndexChanged(DependencyPropertyChangedEventArgs args)
        {
            int newIndex = (int)args.NewValue;

            if (newIndex >= Items.Count)
            {
                throw new ArgumentOutOfRangeException($"Tip index {newIndex} out of range of tutorial tip list (count: {Items.Count})");
            }

            int previousIndex = (int)args.OldValue;

            if (newIndex != previousIndex)
            {
                // The old index is bounds-checked because items may have been removed after it was
                // selected.
                if (previousIndex >= 0 && previousIndex < Items.Count)
                {
                    if (Items[previousIndex] is TutorialTip tip)
                    {
                        DeactivateTip(tip);
                    }
                }

                // Runs for -1 too, which clears every open flag.
                _navigationViewModel.UpdateSelectedIndex(newIndex);

                if (newIndex >= 0)
                {
                    if (Items[newIndex] is TutorialTip tip)
                    {
                        ActivateTip(tip);
                    }
                }
                else
                {
                    IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the flags with one false entry per tip, but skips an empty list.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (Items?.Count >= 1)
            {
                _navigationViewModel.InitTipOpenStates(Items.Count);
            }
        }

        private void TipShowing(object sender, EventArgs e)
        {
            if (sender is TutorialTip tutorialTip)
            {
                TutorialTrackingEvents.RaiseTutorialScreenEvent(new TutorialScreenEventArgs(tutorialTip.Name));
            }
        }

        /// <summary>
        /// Open tips that are removed are deactivated first, so their handlers and logical parent
        /// are released before the view model drops their flags.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems.OfType<TutorialTip>())
                {
                    if (item.IsOpen)
                    {
                        DeactivateTip(item);
                    }
                }

            }

            _navigationViewModel.UpdateItems(e);

            // UpdateItems cleared the flags on Reset, so they are rebuilt here with one false
            // entry per remaining item.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _navigationViewModel.InitTipOpenStates(Items.Count);
            }

            base.OnItemsChanged(e);
        }

        public ICommand StartCommand { get; }

        public event Action TutorialExited;

        /// <summary>
        /// Closing a tip counts as skipping the rest. The tracking label is the tip name, the
        /// 1-based step and the total, so the tip at index 1 of five gets its name followed by
        /// _2/5.
        /// </summary>
        public void OnTipClosed()
        {
             if (SelectedIndex >= 0)
             {
                 TutorialTrackingEvents.RaiseTutorialActionEvent(new TutorialActionEventArgs("SkipAll", $"{(Items[SelectedIndex] as TutorialTip).Name}_{SelectedIndex + 1}/{Items.Count}"));
             }
             ExitTutorial();
        }

        /// <summary>
        /// The overlay is closed and cleared first. Setting the index to -1 then deactivates the
        /// current tip and sets IsOpen false, which re-enters this method; that nested call finds
        /// no overlay and the index already at -1.
        /// </summary>
        public void ExitTutorial()
        {
            if (BackgroundWindow != null)
            {
                BackgroundWindow.Exit();
                BackgroundWindow = null;
            }

            SelectedIndex = -1;

            TutorialExited?.Invoke();

            this.GetWindow()?.Focus();
        }

        /// <summary>
        /// The overlay is created once per run and reused if Start is called again. The saved scale
        /// is applied to every tip before step 0 is selected.
        /// </summary>
        public void Start()
        {
            if (BackgroundWindow == null)
            {
                BackgroundWindow = new BackgroundWindow(this);
                BackgroundWindow.Show();
            }

            ChangeTutorialScale(LastScale);
            SelectedIndex = 0;
        }

        /// <summary>
        /// On the last step, such as index 4 of five tips, Next records completion and exits
        /// instead of advancing.
        /// </summary>
        public void ProgressToNextTip()
        {
            if (SelectedIndex < Items.Count - 1)
            {
                TutorialTrackingEvents.RaiseTutorialActionEvent(new TutorialActionEventArgs("Next", $"{(Items[SelectedIndex] as TutorialTip).Name}_{SelectedIndex + 1}/{Items.Count}"));
                ++SelectedIndex;
            }
            else
            {
                TutorialTrackingEvents.RaiseTutorialActionEvent(new TutorialActionEventArgs("TutorialCompleted", $"{(Items[SelectedIndex] as TutorialTip).Name}_{SelectedIndex + 1}/{Items.Count}"));
                ExitTutorial();
            }
        }

        /// <summary>
        /// Back on the first step counts as skipping the whole tutorial and exits.
        /// </summary>
        public void GoBackToPreviousTip()
        {
            if (SelectedIndex == 0)
            {
                TutorialTrackingEvents.RaiseTutorialActionEvent(new TutorialActionEventArgs("SkipAll", $"{(Items[SelectedIndex] as TutorialTip).Name}_{SelectedIndex + 1}/{Items.Count}"));
                ExitTutorial();
            }
            else
            {
                TutorialTrackingEvents.RaiseTutorialActionEvent(new TutorialActionEventArgs("Back", $"{(Items[SelectedIndex] as TutorialTip).Name}_{SelectedIndex + 1}/{Items.Count}"));
                --SelectedIndex;
            }
        }

        /// <summary>
        /// Rebuilds the flags for the current item count, then marks the selected step open.
        /// </summary>
        public override void OnApplyTemplate ()
        {
            base.OnApplyTemplate ();
            _navigationViewModel.InitTipOpenStates(Items.Count);
            _navigationViewModel.UpdateSelectedIndex(SelectedIndex);
        }

        /// <summary>
        /// Every item is cast to TutorialTip. The scale is stored in LastScale so the next Start
        /// reuses it.
        /// </summary>
        public void ChangeTutorialScale(double scale)
        {
            foreach (object item in Items)
            {
                ((TutorialTip)item).ChangeTutorialTipScaleAndPosition(scale, false);
            }
            LastScale = scale;
        }
    }
}
