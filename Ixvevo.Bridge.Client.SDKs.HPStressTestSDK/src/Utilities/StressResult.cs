namespace Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities
{
    /// <summary>
    /// One progress message of a stress run: progress in percent and, at 100, the score text.
    /// </summary>
    public class StressResult
    {
        public int RuningProgress { get; set; }

        public string OutMessage { get; set; }
    }
}
