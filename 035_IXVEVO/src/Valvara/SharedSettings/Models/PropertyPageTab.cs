/*
 * Named settings tab with a bindable active flag; the name is set in the constructor and, although
 * it can be set later, changing it raises no change notification.
 */
using IXVEVO.Omen.SharedSettings.Prism;

namespace IXVEVO.Omen.SharedSettings.Models
{
    public class PropertyPageTab : BindableBase
    {
        private bool _isPropertyPageActive;

        public PropertyPageTab(string propertyPageTabName)
        {
            PropertyPageTabName = propertyPageTabName;
        }

        public string PropertyPageTabName { get; set; }

        public bool IsPropertyPageActive
        {
            get => _isPropertyPageActive;
            set => SetProperty(ref _isPropertyPageActive, value);
        }
    }
}
