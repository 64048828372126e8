/*
 * Carries the charging state and charging device that GetChargingStatus decodes from reply bytes 4
 * and 5. The state field starts at standby, so when parsing fails the returned status still
 * reports standby.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data
{
    public abstract class ChargingStatusBase
    {
        public ChargingState _state = ChargingState.CHARGING_STATE_STANDBY;
        public ChargingDevice _device;
    }

    public class ChargingStatus : ChargingStatusBase
    {
        public ChargingState State { get { return _state; } }
        public ChargingDevice Device { get { return _device; } }

        public ChargingStatus(ChargingStatusBase info)
        {

        }

        public ChargingStatus()
        {

        }
    }
}
