/*
 * Tree item that adds a status text and a description to the base item's id, check state, size and
 * commands; both setters notify through the inherited SetProperty.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class AdvancedServiceItem : BasicDataItem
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
        public AdvancedServiceItem()
        {

        }
    }

}
