/*
 * A short mode value plus a list of short statuses, null until assigned.
 */
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDCPUCURVESTATUS
    {
        public short CPUMode;
        public List<short> CurvePerCoreStatus;
    }
}
