/*
 * Creates the power-control implementation that matches the detected platform settings type. It
 * caches the object in a static field, so later calls return the same object.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.PerformanceControl
{
    public class PowerControlFactory
    {
        static PowerControlBase _instance;
        public static PowerControlBase Get()
        {
            if (_instance == null)
            {
                var psType = PerformanceControlHelper.GetPlatformSettingsType();
                OMENEventSource.Log.Info($"PowerControlFactory::Get - psType={psType}");
                // A type outside these four cases leaves the field null, so null is returned and
                // detection runs again on the next call.
                switch (psType)
                {
                    case PlatformSettingsType.Desktop:
                        _instance = new DynamicFanCurve();
                        break;
                    case PlatformSettingsType.NotebookV0:
                        _instance = new AdaptivePowerControl();
                        break;
                    case PlatformSettingsType.NotebookV1:
                        _instance = new AdaptivePowerControlV1();
                        break;
                    case PlatformSettingsType.None:
                        // Even the None type gets a constructed object, so that case still returns
                        // non-null.
                        _instance = new DummyPowerControl();
                        break;
                }
            }
            return _instance;
        }
    }
}
