/*
 * Bindable view model that exposes one logo polygon item for the Drake2 image. The item is created
 * on first read with the shared polygon style, a stroke of 1 and a red brush. Assigning the
 * property raises change notification.
 */
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.ViewModels;

public class Drake2ImageControlViewModel : BindableBase
{
    private MeiLightingZoneMenuItem _mouseLogoPolygon;

    public Drake2ImageControlViewModel()
    {

    }
    public MeiLightingZoneMenuItem MouseLogoPolygon
    {
        get
        {
            if (_mouseLogoPolygon == null)
            {
                // Lazy creation inside the getter does not notify bindings, because the field is
                // set directly and not through SetProperty.
                var polygon = new MeiLightingZoneMenuItem
                {
                    MenuStyle = Application.Current.Resources["MeiLightingZonePolygonStyle"] as Style,
                    MenuStrokeThickness = 1,
                    MenuVisibility = true
                };
                ((LightingZoneMenuItem)polygon).MenuPolygonBrush = new SolidColorBrush(Colors.Red);
                _mouseLogoPolygon = polygon;
            }
            return _mouseLogoPolygon;
        }
        set => SetProperty(ref _mouseLogoPolygon, value);
    }
}
