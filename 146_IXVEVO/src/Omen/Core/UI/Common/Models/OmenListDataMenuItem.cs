/*
 * A menu entry for one row of an editable list. It adds favorite and rename state, a drag margin,
 * an untyped payload, indicator and hover collections, and commands for favorite, mouse and rename
 * events. Inside OmenListDataObservableCollection, the row's Filter collection is watched, so
 * edits to it refresh the whole list.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class OmenListDataMenuItem : MenuItem
    {
        private Thickness _draggedMargin;
        private bool _isFavorite;
        private bool _isMenuNameReadOnly;
        /// <summary>
        /// Holds the row's underlying data as object, so readers must cast it back to the type that
        /// was stored.
        /// </summary>
        private object _rawData;
        private ObservableCollection<string> _filter;
        private ObservableCollection<IMenuItem> _indicatorCollection;
        private ObservableCollection<IMenuItem> _hoverCollection;
        public virtual Thickness DraggedMargin
        {
            get { return _draggedMargin; }
            set { SetProperty(ref _draggedMargin, value); }
        }
        public virtual bool IsFavorite
        {
            get { return _isFavorite; }
            set { SetProperty(ref _isFavorite, value); }
        }
        /// <summary>
        /// The command properties in this class are auto-properties with no change notification, so
        /// assign them before the view binds.
        /// </summary>
        public virtual DelegateCommand<object> FavoriteCommand { get; set; }
        public virtual bool IsMenuNameReadOnly
        {
            get { return _isMenuNameReadOnly; }
            set { SetProperty(ref _isMenuNameReadOnly, value); }
        }

        public virtual object RawData
        {
            get { return _rawData; }
            set { SetProperty(ref _rawData, value); }
        }

        // filter for the data matching
        public virtual ObservableCollection<string> Filter
        {
            get { return _filter; }
            // Must be non-null before the item is added to OmenListDataObservableCollection, which
            // subscribes to it. A collection assigned here afterwards is not subscribed by that
            // list.
            set { SetProperty(ref _filter, value); }
        }

        public virtual ObservableCollection<IMenuItem> IndicatorCollection
        {
            get { return _indicatorCollection; }
            set { SetProperty(ref _indicatorCollection, value); }
        }
        public virtual ObservableCollection<IMenuItem> HoverCollection
        {
            get { return _hoverCollection; }
            set { SetProperty(ref _hoverCollection, value); }
        }

        public virtual DelegateCommand<MouseEventArgs> MouseEventCommand { get; set; }

        public virtual DelegateCommand<KeyEventArgs> RenameKeyUpCommand { get; set; }

        public virtual DelegateCommand<RoutedEventArgs> RenameLostFocusCommand { get; set; }
    }
}
