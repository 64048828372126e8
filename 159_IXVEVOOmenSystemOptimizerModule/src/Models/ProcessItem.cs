/*
 * Tree item for a process row with icon, memory usage and description texts; the icon shows only
 * once an icon value has been set.
 */
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class ProcessItem : BasicDataItem
    {
        public string _strIcon;
        public virtual string StrIcon
        {
            get { return _strIcon; }
            set { SetProperty(ref _strIcon, value);
                // This only turns visibility on; a later null or empty icon leaves IconVisibility
                // as it was.
                if(value != null  && value != "")
                {
                    IconVisibility = true;
                }
            }
        }
        /// <summary>
        /// Hidden by default until StrIcon supplies a value.
        /// </summary>
        public bool _iconVisibility = false;
        public bool IconVisibility
        {
            get { return _iconVisibility; }
            set { SetProperty(ref _iconVisibility, value); }
        }
       
        private string _strMemoryUsage;

        public string StrMemoryUsage
        {
            get { return _strMemoryUsage; }
            set { SetProperty(ref _strMemoryUsage, value); }
        }

        private string _strDescription;
        public string StrDescription
        {
            get { return _strDescription; }
            set { SetProperty(ref _strDescription, value); }
        }
    }
}
