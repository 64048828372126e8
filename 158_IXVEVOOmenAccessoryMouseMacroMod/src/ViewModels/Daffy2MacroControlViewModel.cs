/*
 * View model for the Daffy2 macro screen. It binds the shared base view model to a Daffy2 control
 * model and exposes two wheel visibility flags, with the second wheel shown by default. It also
 * exposes left and right wheel polygon items that are each built on first read.
 */
using IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Regions;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.ViewModels;

public class Daffy2MacroControlViewModel : BaseViewModel
{
    private Visibility _v1WheelVisibility;
    private Visibility _v2WheelVisibility;
    private MeiLightingZoneMenuItem _mouseWheelLeftPolygon;
    private MeiLightingZoneMenuItem _mouseWheelRightPolygon;

    public Visibility V1WheelVisibility
    {
        get => _v1WheelVisibility;

        set => SetProperty(ref _v1WheelVisibility, value);
    }

    public Visibility V2WheelVisibility
    {
        get => _v2WheelVisibility;

        set => SetProperty(ref _v2WheelVisibility, value);
    }


    public MeiLightingZoneMenuItem MouseWheelLeftPolygon
    {
        get
        {
            if (_mouseWheelLeftPolygon == null)
            {
                // Built on the first get with the shared polygon style, a stroke of 1 and a red
                // brush. Creating it here raises no change notification; only the setter does.
                var polygon = new MeiLightingZoneMenuItem
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuVisibility = true
                };
                ((LightingZoneMenuItem)polygon).MenuPolygonBrush = new SolidColorBrush(Colors.Red);
                _mouseWheelLeftPolygon = polygon;
            }
            return _mouseWheelLeftPolygon;
        }
        set => SetProperty(ref _mouseWheelLeftPolygon, value);
    }

    public MeiLightingZoneMenuItem MouseWheelRightPolygon
    {
        get
        {
            if (_mouseWheelRightPolygon == null)
            {
                var polygon = new MeiLightingZoneMenuItem
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuVisibility = true
                };
                ((LightingZoneMenuItem)polygon).MenuPolygonBrush = new SolidColorBrush(Colors.Red);
                _mouseWheelRightPolygon = polygon;
            }
            return _mouseWheelRightPolygon;
        }
        set => SetProperty(ref _mouseWheelRightPolygon, value);
    }

    public Daffy2MacroControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService) :
        base(regionManager, analyticsService)
    {
        // The Daffy2 model is assigned right after the base constructor runs, so anything that
        // reads the native model later sees Daffy2 settings.
        _nativeModel = new Daffy2MacroControlModel();
        V1WheelVisibility = Visibility.Collapsed;
        V2WheelVisibility = Visibility.Visible;
    }

    #region Override Methods

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        this.LogInfo("[Daffy2Macro] OnNavigatedTo: Entering module...");
        // Writes a log entry first, then leaves navigation handling to the base.
        base.OnNavigatedTo(navigationContext);
    }

    #endregion
}
