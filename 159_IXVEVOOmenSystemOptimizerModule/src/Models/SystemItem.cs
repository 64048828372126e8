/*
 * Tree item that adds only a bindable description text to the base item.
 */
namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class SystemItem : BasicDataItem
    {
        private string _strDescription;

        public string StrDescription
        {
            get { return _strDescription; }
            set { SetProperty(ref _strDescription, value); }
        }
    }
}
