namespace IXVEVO.Omen.Core.Common.PerformanceControl
{
    /// <summary>
    /// The limits the background power-control algorithm is applying right now. It is sent as
    /// JSON with PerformanceControlCmd.AlgorithmState so the unleashed-mode page can show the live
    /// values on its sliders while the user has not set limits of their own.
    /// </summary>
    public class AlgorithmState
    {
        public int PowerLimit1 { get; set; }

        public int PowerLimit2 { get; set; }

        public int PowerLimit4 { get; set; }

        public int IccMax { get; set; }

        public int LoadLine { get; set; }

        public int SurfaceTemp { get; set; }

        public int PerformanceModeMinimumBatteryValue { get; set; }

        public bool PerformanceModeTppMode { get; set; }

        public int PerformanceModeTppOffset { get; set; }

        public bool CtgpMode { get; set; }
    }
}
