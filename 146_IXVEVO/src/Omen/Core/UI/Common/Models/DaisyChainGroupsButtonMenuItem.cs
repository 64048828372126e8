/*
 * Menu item with an extra MenuGroupCount string that raises change notification through
 * SetProperty.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class DaisyChainGroupsButtonMenuItem : MenuItem
    {
        private string _menuGroupCount;

        public string MenuGroupCount
        {
            get => _menuGroupCount;
            set => SetProperty(ref _menuGroupCount, value);
        }
    }
}
