/*
 * A bindable row made of a top-level menu entry and a collection of second-level rows that can be
 * shown or hidden. It derives from BindableBase, not MenuItem.
 */
using Prism.Mvvm;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class OmenListTwoLevelMenuItem : BindableBase
    {
        private bool _menuVisibility;
        private IMenuItem _topLevelMenuItem;
        /// <summary>
        /// Typed to OmenListDataObservableCollection, so filter edits in second-level rows refresh
        /// that list with a Reset.
        /// </summary>
        private OmenListDataObservableCollection<OmenListDataMenuItem> _secondLevelMenuCollection;
        private string _topLevelToggleCommandParameter;

        public virtual bool MenuVisibility
        {
            get { return _menuVisibility; }
            set { SetProperty(ref _menuVisibility, value); }
        }

        public virtual IMenuItem TopLevelMenuItem
        {
            get { return _topLevelMenuItem; }
            set { SetProperty(ref _topLevelMenuItem, value); }
        }

        public virtual OmenListDataObservableCollection<OmenListDataMenuItem> SecondLevelMenuCollection
        {
            get { return _secondLevelMenuCollection; }
            set { SetProperty(ref _secondLevelMenuCollection, value); }
        }

        /// <summary>
        /// An auto-property with no change notification, unlike the parameter below it.
        /// </summary>
        public virtual DelegateCommand<string> TopLevelToggleCommand { get; set; }
        public virtual string TopLevelToggleCommandParameter
        {
            get { return _topLevelToggleCommandParameter; }
            set { SetProperty(ref _topLevelToggleCommandParameter, value);}
        }
    }
}
