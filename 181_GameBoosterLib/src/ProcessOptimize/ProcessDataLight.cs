namespace GameBoosterLib.ProcessOptimize
{
    /// <summary>
    /// Serializable view of a process sent to the UI as JSON.
    /// </summary>
    public class ProcessDataLight
    {
        public string Name { get; set; }
        public string ShowName { get; set; }
        public string FilePath { get; set; }
        public long SizeInBytes { get; set; }
    }
}
