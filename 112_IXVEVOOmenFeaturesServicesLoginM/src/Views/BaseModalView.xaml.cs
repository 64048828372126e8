/*
 * Dialog view that names its BaseModalRegion control and binds it to the application's region
 * manager, taken from the service locator. If a region with that name is already registered, it is
 * removed first so this dialog's control can take the name. The view model reference follows
 * DataContext changes.
 */
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Prism.Regions;
using IXVEVO.UnifiedLogin.DPI;
using IXVEVO.Omen.Features.Services.Login.Modal.ViewModels;

namespace IXVEVO.Omen.Features.Services.Login.Modal.Views;

/// <summary>
/// Interaction logic for BaseModalView.
/// </summary>
public partial class BaseModalView : ScaledDialog
{
    private BaseModalViewModel _vm;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseModalView"/> class.
    /// </summary>
    public BaseModalView()
    {
        InitializeComponent();

        this.DataContext = _vm;

        var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

        if (regionManager.Regions.Any(r => r.Name == Constants.BaseModalRegionName))
        {
            // Dropping the earlier entry lets the name be registered again for this dialog's
            // control when a modal is opened more than once.
            regionManager.Regions.Remove(Constants.BaseModalRegionName);

            RegionManager.SetRegionName(BaseModalRegion, Constants.BaseModalRegionName);
            RegionManager.SetRegionManager(BaseModalRegion, regionManager);
        }
        else
        {
            RegionManager.SetRegionName(BaseModalRegion, Constants.BaseModalRegionName);
            RegionManager.SetRegionManager(BaseModalRegion, regionManager);
        }
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = this.DataContext as BaseModalViewModel;
    }
}
