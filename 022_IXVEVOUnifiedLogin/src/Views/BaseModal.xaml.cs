/*
 * Generic modal dialog that loads localized resources, then binds its BaseModalRegion element to
 * the shared region manager under the name "BaseModalRegion". Any previously registered region
 * with that name is removed first, so each new modal takes over the name.
 */
using System.Linq;
using Prism.Regions;
using System.Windows;
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class BaseModal : DPI.ScaledDialog
    {
        public BaseModal()
        {
            // Runs before InitializeComponent so the localized resources are in place when the
            // markup is loaded.
            LocalizationUtility.LoadLocalizedResourceDictionary();
            InitializeComponent();
            var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            if (!regionManager.Regions.Any(r => r.Name == "BaseModalRegion"))
            {
                RegionManager.SetRegionName(BaseModalRegion, "BaseModalRegion");
                RegionManager.SetRegionManager(BaseModalRegion, regionManager);
            }
            else
            {
                // Drops the region left by an earlier modal so the name can be bound to this
                // instance's element.
                regionManager.Regions.Remove("BaseModalRegion");
                RegionManager.SetRegionName(BaseModalRegion, "BaseModalRegion");
                RegionManager.SetRegionManager(BaseModalRegion, regionManager);
            }
        }
    }
}
