/*
 * Carries the amber and white LED flags read by GetIndicatorState. Each flag is true when its
 * reply byte is zero: byte 4 for amber, byte 5 for white.
 */
namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data
{
    public abstract class IndicatorStateBase
    {
        public bool _amberLED;
        public bool _whiteLED;
    }

    public class IndicatorState : IndicatorStateBase
    {
        public bool AmberLED { get { return _amberLED; } }
        public bool WhiteLED { get { return _whiteLED; } }

        public IndicatorState(IndicatorStateBase info)
        {

        }

        public IndicatorState()
        {

        }
    }
}
