/*
 * A menu entry for a list control. It holds the row collection, the selected row and its index,
 * the dragged row, tip texts for different list states, a text length limit and a
 * selection-changed command.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class OmenListMenuItem : MenuItem
    {
        private int _textBoxMaxLength;
        /// <summary>
        /// SelectedDataIndex and SelectedData are stored separately and nothing here keeps them in
        /// step, so whoever sets one must update the other.
        /// </summary>
        private int _selectedDataIndex;

        private OmenListDataMenuItem _selectedData;
        private OmenListDataMenuItem _draggedData;
        private string _emptyTip;
        private string _nonEmptyTip;
        private string _unavailableTip;
        /// <summary>
        /// Declared as a plain ObservableCollection. Filter edits inside rows raise a Reset only
        /// when an OmenListDataObservableCollection is assigned.
        /// </summary>
        private ObservableCollection<OmenListDataMenuItem> _dataCollection;

        public virtual int TextBoxMaxLength
        {
            get { return _textBoxMaxLength; }
            set { SetProperty(ref _textBoxMaxLength, value); }
        }

        public virtual int SelectedDataIndex
        {
            get { return _selectedDataIndex; }
            set { SetProperty(ref _selectedDataIndex, value); }
        }

        public virtual OmenListDataMenuItem SelectedData
        {
            get { return _selectedData; }
            set { SetProperty(ref _selectedData, value); }
        }

        public virtual OmenListDataMenuItem DraggedData
        {
            get { return _draggedData; }
            set { SetProperty(ref _draggedData, value); }
        }

        public string EmptyTip
        {
            get { return _emptyTip; }
            set { SetProperty(ref _emptyTip, value); }
        }

        public string NonEmptyTip
        {
            get { return _nonEmptyTip; }
            set { SetProperty(ref _nonEmptyTip, value); }
        }

        public virtual string UnavailableTip
        {
            get { return _unavailableTip; }
            set { SetProperty(ref _unavailableTip, value); }
        }

        public virtual ObservableCollection<OmenListDataMenuItem> DataCollection
        {
            get { return _dataCollection; }
            set { SetProperty(ref _dataCollection, value); }
        }

        /// <summary>
        /// An auto-property with no change notification, so set it before the view binds.
        /// </summary>
        public virtual DelegateCommand<SelectionChangedEventArgs> SelectionChangedCommand { get; set; }
    }
}
