/*
 * Tree item for a service row that adds a status text and a description to the base item; its
 * shape matches AdvancedServiceItem, and both setters notify through SetProperty.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class BasicWindowsServiceItem : BasicDataItem
    {
        private string _strStatus;
        public string StrStatus
        {
            get { return _strStatus; }
            set { SetProperty(ref _strStatus, value); }
        }

        private string _strDescription;
        public string StrDescription
        {
            get { return _strDescription; }
            set { SetProperty(ref _strDescription, value); }
        }

        public BasicWindowsServiceItem()
        {
        }
    }
}
