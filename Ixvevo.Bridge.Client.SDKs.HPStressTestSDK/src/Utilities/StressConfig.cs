namespace Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities
{
    /// <summary>
    /// Settings of one stress run, sent to the stress service as JSON.
    /// </summary>
    public class StressConfig
    {
        public ushort CPUGroup { get; set; }

        public int Runs { get; set; }

        public uint Threads { get; set; }

        public bool Multithreaded { get; set; }

        public StressCatagolry StressCat { get; set; }
    }
}
