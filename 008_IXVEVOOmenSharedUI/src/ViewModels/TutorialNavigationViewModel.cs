/*
 * Holds the state behind the tutorial navigation controls: the Next and Back commands, plus one
 * boolean per tip that is true only for the selected tip. Tutorial keeps the flag list in step
 * with its items through InitTipOpenStates and UpdateItems, and marks the current tip through
 * UpdateSelectedIndex. Every change to the list re-raises MultiTipVisibility, which is Visible
 * only for two or more tips. IsLastTipSelected follows the last flag.
 */
using IXVEVO.Omen.Shared.UI.Mvvm;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Shared.UI.ViewModels
{
    public class TutorialNavigationViewModel : BindableBase
    {
        private ICommand _nextCommand;
        private ICommand _skipCommand;
        private readonly ObservableCollection<bool> _tipOpenStates;

        private bool _isLastTipSelected;

        public TutorialNavigationViewModel(int tipCount)
        {
            SetProperty(ref _tipOpenStates, new ObservableCollection<bool>(Enumerable.Repeat(false, tipCount)));

            // Fires on every add, remove, replace or clear, so MultiTipVisibility is re-read on
            // flag changes and not only when the count changes.
            TipOpenStates.CollectionChanged += (s, e) => RaisePropertyChanged(nameof(MultiTipVisibility));
        }

        public ICommand NextCommand
        {
            get { return _nextCommand; }
            set { SetProperty(ref _nextCommand, value); }
        }

        public ICommand BackCommand
        {
            get { return _skipCommand; }
            set { SetProperty(ref _skipCommand, value); }
        }

        public ObservableCollection<bool> TipOpenStates {
            get { return _tipOpenStates; }
        }

        public Visibility MultiTipVisibility
        {
            get
            {
                if ((TipOpenStates?.Count ?? 0) > 1)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
        public bool IsLastTipSelected
        {
            get { return _isLastTipSelected; }
            private set => SetProperty(ref _isLastTipSelected, value);
        }

        /// <summary>
        /// With no tips, the previous value is kept rather than reset.
        /// </summary>
        private void UpdateIsLastTipSelected()
        {
            if (TipOpenStates.Any())
            {
                IsLastTipSelected = TipOpenStates[TipOpenStates.Count - 1];
            }
        }

        /// <summary>
        /// Clears and refills the existing collection instead of replacing it, so bindings to
        /// TipOpenStates and the CollectionChanged handler stay attached.
        /// </summary>
        public void InitTipOpenStates(int tipCount)
        {
            TipOpenStates.Clear();

            for (int i = 0; i < tipCount; ++i)
            {
                TipOpenStates.Add(false);
            }
        }

        public void UpdateItems(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Inserts one false flag per added item at the matching positions. For
                    // example, two items added at index 1 insert flags at 1 and 2.
                    for (int i = e.NewStartingIndex; i < e.NewStartingIndex + e.NewItems.Count; ++i)
                    {
                        TipOpenStates.Insert(i, false);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removes at the starting index each time, because every removal shifts the
                    // next flag down into that slot. For example, removing two items from index 1
                    // deletes index 1 twice.
                    for (int i = e.OldStartingIndex; i < e.OldStartingIndex + e.OldItems.Count; ++i)
                    {
                        TipOpenStates.RemoveAt(e.OldStartingIndex);
                    }
                    break;
                // Replace and Move actions leave the flags unchanged.
                case NotifyCollectionChangedAction.Reset:
                    TipOpenStates.Clear();
                    break;
            }

            UpdateIsLastTipSelected();
        }

        /// <summary>
        /// Sets the flag at index to true and all others to false. Only entries that actually
        /// change are written, so each write raises one notification. An index of -1 or past the
        /// end clears every flag.
        /// </summary>
        public void UpdateSelectedIndex(int index)
        {
            for (int i = 0; i < TipOpenStates.Count; ++i)
            {
                if (i == index)
                {
                    if (!TipOpenStates[i])
                    {
                        TipOpenStates[i] = true;
                    }
                }
                else if (TipOpenStates[i])
                {
                    TipOpenStates[i] = false;
                }
            }

            UpdateIsLastTipSelected();
        }
    }
}
