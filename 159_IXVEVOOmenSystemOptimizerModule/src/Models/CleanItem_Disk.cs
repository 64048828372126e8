/*
 * Disk entry for the defragment step. Its setters keep drive type, fragmentation text and defrag
 * progress consistent with each other, and the file also holds a summary leaf that records a disk
 * as done. Setting IsSSD picks the drive label and one of two status texts, and setting
 * DefragmentPercentage rewrites its display string.
 */
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class CleanItem_Disk : CleanItem
    {
        private bool _isSSD;

        public bool IsSSD
        {
            get { return _isSSD; }
            set
            {
                // StrFragStatus copies whichever status text is set at this moment, so
                // StrSSDStatus and StrHDDStatus must be assigned before IsSSD; a later change to
                // them is not reflected here.
                SetProperty(ref _isSSD, value);
                StrDriveType = value ? "(SSD)" : "(HDD)";
                StrFragStatus = value ? StrSSDStatus : StrHDDStatus;
            }
        }

        private string _strHDDStatus;

        public string StrHDDStatus
        {
            get { return _strHDDStatus; }
            set { SetProperty(ref _strHDDStatus, value); }
        }

        private string _strSSDStatus;

        public string StrSSDStatus
        {
            get { return _strSSDStatus; }
            set { SetProperty(ref _strSSDStatus, value); }
        }

        private string _strDriveType;
        public string StrDriveType
        {
            get { return _strDriveType; }
            set { SetProperty(ref _strDriveType, value); }
        }

        private string _strFragStatus;
        public string StrFragStatus
        {
            get { return _strFragStatus; }
            set { SetProperty(ref _strFragStatus, value); }
        }

        private bool _isDefragment;
        public bool IsDefragment
        {
            get { return _isDefragment; }
            set
            {
                // Only the switch from false to true resets progress to 0, so setting true again
                // keeps the current percentage.
                if (value && false == _isDefragment)
                {
                    DefragmentPercentage = 0;
                }
                SetProperty(ref _isDefragment, value);
            }
        }

        private string _strStatus;

        public string StrStatus
        {
            get { return _strStatus; }
            set { SetProperty(ref _strStatus, value); }
        }

        private string _strDefragPercentageStatus;

        public string StrDefragPercentageStatus
        {
            get { return _strDefragPercentageStatus; }
            set { SetProperty(ref _strDefragPercentageStatus, value); }
        }

        private int _defragmentPercentage;
        public int DefragmentPercentage
        {
            get { return _defragmentPercentage; }
            set
            {
                SetProperty(ref _defragmentPercentage, value);
                // For example, 42 becomes "42 %".
                StrDefragPercentageStatus = value.ToString() + " %";
            }
        }
    }

    public class SummaryTreeItemLeaf_Disk : CleanItem_Disk
    {
        public SummaryTreeItemLeaf_Disk(CleanItem_Disk origin)
        {
            MenuName = origin.MenuName;
            // Setting IsSSD recomputes StrFragStatus from this new object's still-empty status
            // texts, so the origin's drive type and status are copied afterwards to overwrite that
            // result.
            IsSSD = origin.IsSSD;
            StrDriveType = origin.StrDriveType;
            StrFragStatus = origin.StrFragStatus;

            IsDefragment = false;
            StrStatus = Resources.Text_Optimized;
            // The state chosen here is the key for the icon lookup below, so it must be set first.
            State = SummaryPageState.ITEM_CLAEN_DONE;

            MenuDescription = Resources.Text_Summary_Item_Done_defragment;
            MenuImage = SystemOptimizerConsts.SummaryIconTable[State];
        }
    }
}
