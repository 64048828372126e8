/*
 * Holds the surface calibration threshold and SQ bytes. The auto-report subclass adds the reported
 * calibration status.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.General.DataStructure
{
    public class SurfaceCalibrationData
    {
        public byte Threshold;
        public byte SQ;
    }

    public class SurfaceCalibrationAutoReport : SurfaceCalibrationData
    {
        public CalibrationStatus CalibrationReportStatus;
    }
}
