/*
 * Keeps the bindable collection of daisy-chain group menu items and the commands for the group
 * strip. The two scroll commands take a StackPanel as their parameter, find the first ScrollViewer
 * among its direct children, and step it 40 lines left or right.
 */
namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using Prism.Commands;
    using Prism.Mvvm;

    public class DaisyChainGroupsControlViewModel : BindableBase
    {
        /// <summary>
        /// Starts as an empty collection so the view can bind before any groups exist.
        /// </summary>
        private ObservableCollection<DaisyChainGroupsButtonMenuItem> _daisyChainGroupsCollection = new ObservableCollection<DaisyChainGroupsButtonMenuItem>();

        public ObservableCollection<DaisyChainGroupsButtonMenuItem> DaisyChainGroupsCollection
        {
            get => _daisyChainGroupsCollection;
            set => SetProperty(ref _daisyChainGroupsCollection, value);
        }

        private DelegateCommand<object>? _addNewGroupClickCommand;

        /// <summary>
        /// Unlike the scroll commands, this one is not created here and stays null until something
        /// assigns it.
        /// </summary>
        public DelegateCommand<object>? AddNewGroupClickCommand { get => _addNewGroupClickCommand; set => SetProperty(ref _addNewGroupClickCommand, value); }

        private DelegateCommand<object>? _scrollLeftClickedCommand;

        /// <summary>
        /// Created on first read and then reused, so every binding gets the same instance.
        /// </summary>
        public DelegateCommand<object>? ScrollLeftClickedCommand => _scrollLeftClickedCommand ??= new DelegateCommand<object>(this.ScrollLeftClicked);

        private DelegateCommand<object>? _scrollRightClickedCommand;

        public DelegateCommand<object>? ScrollRightClickedCommand => _scrollRightClickedCommand ??= new DelegateCommand<object>(this.ScrollRightClicked);

        public DaisyChainGroupsControlViewModel()
        {
        }

        private void ScrollLeftClicked(object obj)
        {
            // Any parameter other than a StackPanel makes the click do nothing.
            if (obj is not StackPanel stackPanel)
            {
                return;
            }

            var sv = stackPanel.Children.OfType<ScrollViewer>().FirstOrDefault();

            if (sv == null)
            {
                return;
            }

            // Forty one-line steps make each click move a larger fixed distance.
            for (int i = 0; i < 40; i++)
            {
                sv.LineLeft();
            }
        }

        private void ScrollRightClicked(object obj)
        {
            if (obj is not StackPanel stackPanel)
            {
                return;
            }

            var sv = stackPanel.Children.OfType<ScrollViewer>().FirstOrDefault();

            if (sv == null)
            {
                return;
            }

            // Mirrors ScrollLeftClicked, using LineRight.
            for (int i = 0; i < 40; i++)
            {
                sv.LineRight();
            }
        }
    }
}
