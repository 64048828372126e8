/*
 * Wraps a list of available challenges in a WPF control, passing the list's selection-changed
 * event through to outside handlers and selecting the first item whenever the items change while
 * nothing is selected.
 */
using System.Collections.Specialized;
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Controls
{
    /// <summary>
    /// Interaction logic for V3AvailableRewardsControl.xaml
    /// </summary>
    public sealed partial class V3AvailableRewardsControl : UserControl
    {
        public V3AvailableRewardsControl()
        {
            InitializeComponent();

            ((INotifyCollectionChanged)AvailableChallengesList.Items).CollectionChanged += AvailableChallengesList_CollectionChanged;
        }
        public event SelectionChangedEventHandler ChallengeSelectionChanged
        {
            add
            {
                // Handlers added while the list is null are silently dropped, not kept for later.
                if(AvailableChallengesList is null)
                {
                    return;
                }
                AvailableChallengesList.SelectionChanged += value;
            }
            remove
            {
                if(AvailableChallengesList is null)
                {
                    return;
                }
                AvailableChallengesList.SelectionChanged -= value;
            }
        }
        #region Events 
        private void AvailableChallengesList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For example, when a first item arrives in an empty list, the index is -1 and the
            // count is 1, so index 0 is chosen and the passed-through selection event fires.
            if (AvailableChallengesList.SelectedIndex == -1 && AvailableChallengesList.Items.Count > 0)
            {
                // set the default selection to be the first element
                AvailableChallengesList.SelectedIndex = 0;
            }
        }
        #endregion
    }
}
