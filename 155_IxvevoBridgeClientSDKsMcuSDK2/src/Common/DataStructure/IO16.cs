namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure
{
    /// <summary>
    /// 16-byte reports (headsets).
    /// </summary>
    public class IO16 : IO
    {
        public override int ReportSize => 16;
    }
}
