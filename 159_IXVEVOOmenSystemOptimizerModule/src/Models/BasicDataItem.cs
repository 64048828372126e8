/*
 * Base for the optimizer's checkable tree items: it holds an id, a nullable check state and a
 * size, and wires two string-parameter commands to virtual handlers that do nothing here.
 * Subclasses override the handlers and GetSubItemCount to give each kind of row its behaviour,
 * while MenuData reports the item id to the menu base.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class BasicDataItem : MenuItem
    {
        private DelegateCommand<string> _treeParendSelectChangeCommand;

        public DelegateCommand<string> TreeParendSelectChangeCommand
        {
            get { return _treeParendSelectChangeCommand; }
            set
            {
                SetProperty(ref _treeParendSelectChangeCommand, value);
            }
        }

        private DelegateCommand<string> _treeChildrenExpandCommand;
        public DelegateCommand<string> TreeChildrenExpandCommand
        {
            get { return _treeChildrenExpandCommand; }
            set
            {
                SetProperty(ref _treeChildrenExpandCommand, value);
            }
        }
        /// <summary>
        /// Both commands exist from construction and are bound to the virtual handlers, so a
        /// subclass override is what runs when the view fires them.
        /// </summary>
        public BasicDataItem()
        {
            _treeParendSelectChangeCommand = new DelegateCommand<string>(AsParentClick);
            _treeChildrenExpandCommand = new DelegateCommand<string>(ChildrenExpandClick);

        }

        private string _itemId;
        public string ItemId
        {
            get { return _itemId; }
            set { SetProperty(ref _itemId, value); }
        }

        /// <summary>
        /// Nullable, so three states are possible; writing this public field directly skips the
        /// notification that the property raises.
        /// </summary>
        public bool? _isItemChecked = false;

        public virtual bool? IsItemChecked
        {
            get { return _isItemChecked; }
            set { SetProperty(ref _isItemChecked, value); }
        }

        public override string MenuData
        {
            get { return _itemId; }
        }

        private SizeObject _sizeObj = new SizeObject(0, 0, "", "");
        public SizeObject SizeObj
        {
            get { return _sizeObj; }
            set { SetProperty(ref _sizeObj, value); }
        }
        /// <summary>
        /// By default an item counts as one.
        /// </summary>
        public virtual int GetSubItemCount()
        {
            return 1;
        }

        public virtual void ChildrenExpandClick(string obj)
        {
        }
        public virtual void AsParentClick(string obj)
        {

        }
        public virtual void ParentStatusChange(bool isChecked) { }
    }
}
