/*
 * Carries the auto-report mode and speed decoded by GetAutoReportStatus, which writes the public
 * base fields through an object initializer; the derived class exposes them as read-only
 * properties.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.MousePad.Data
{
    public abstract class AutoReportStatusBase
    {
        public AutoReportMode _mode;
        public byte _speed;
    }

    public class AutoReportStatus : AutoReportStatusBase
    {
        public AutoReportMode Mode { get { return _mode; } }
        public byte Speed { get { return _speed; } }

        public AutoReportStatus(AutoReportStatusBase info)
        {

        }

        public AutoReportStatus()
        {

        }
    }
}
