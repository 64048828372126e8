/*
 * Tree node for a cleanup entry. It is either a leaf or a parent, carries a reclaimable size, a
 * summary state and folder-opening data, and toggles its own expansion when it has children.
 */
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class CleanItem : ProcessItem
    {
        public string ParentCategory { get; set; }

        /// <summary>
        /// Unlike the properties, these plain fields raise no change notification when they are
        /// written.
        /// </summary>
        public bool IgnoreResentComamnd = false;


        public bool OptimizedStatus = false;

        public bool IsLeaf { get; set; } = true;

        public SizeObject Size = new SizeObject(0, 0, "", "");

        private string _menuNameSplit;

        public string MenuNameSplit
        {
            get { return _menuNameSplit; }
            set { SetProperty(ref _menuNameSplit, value); }
        }

        /// <summary>
        /// Returns the item's own actual size, or 0 when Size is null; the method is virtual, so a
        /// subclass may compute it differently.
        /// </summary>
        public virtual long GetChildsSize()
        {
            long result = 0;
            if (Size != null)
                result = Size.ActualSize;

            return result;
        }

        private bool _isShowOpenFolder;
        public bool IsShowOpenFolder
        {
            get { return _isShowOpenFolder; }
            set { SetProperty(ref _isShowOpenFolder, value); }
        }

        public SummaryPageState State;

        private FolderData _fData = new FolderData();

        public FolderData FData
        {
            get { return _fData; }
            set { SetProperty(ref _fData, value); }
        }



        public bool IsParent
        {
            get
            {
                return !IsLeaf;
            }
        }

        private bool _expandNodes = true;
        public bool ExpandNodes
        {
            get { return _expandNodes; }
            set { SetProperty(ref _expandNodes, value); }
        }

        /// <summary>
        /// Leaves ignore the expand command. A parent flips ExpandNodes, which starts true, so its
        /// first click collapses it.
        /// </summary>
        public override void ChildrenExpandClick(string obj)
        {
            if (IsLeaf == false)
            {
                ExpandNodes = !ExpandNodes;
            }
        }
    }
}
