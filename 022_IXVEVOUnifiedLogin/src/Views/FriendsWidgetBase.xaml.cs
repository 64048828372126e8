/*
 * Attaches the FriendsWidgetMainContent element to the shared Prism region manager as a region
 * named FriendsWidgetMainContent, so views can be placed into it by that name. When a region of
 * that name is already registered, it is removed first, so each newly built widget takes over the
 * name.
 */
using Prism.Regions;
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;
using System.Linq;
using CommonServiceLocator;
using System.Windows;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsWidgetBase.xaml
    /// </summary>
    public partial class FriendsWidgetBase : UserControl
    {
        public FriendsWidgetBase()
        {
            InitializeComponent();

            // Resolved from the global service locator, which must be set up before this control
            // is created.
            var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            if (!regionManager.Regions.Any(r => r.Name == "FriendsWidgetMainContent"))
            {
                RegionManager.SetRegionName(FriendsWidgetMainContent, "FriendsWidgetMainContent");
                RegionManager.SetRegionManager(FriendsWidgetMainContent, regionManager);
            }
            else
            {
                regionManager.Regions.Remove("FriendsWidgetMainContent");
                RegionManager.SetRegionName(FriendsWidgetMainContent, "FriendsWidgetMainContent");
                RegionManager.SetRegionManager(FriendsWidgetMainContent, regionManager);
            }
        }
    }
}
