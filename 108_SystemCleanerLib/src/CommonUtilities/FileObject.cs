using System;

namespace SystemCleanerLib.CommonUtilities
{
    /// <summary>
    /// One junk file found by a scan; FileCatagory is the cache type name it was found under.
    /// </summary>
    [Serializable]
    public class FileObject
    {
        public string FileCatagory { get; set; }
        public string FileFullName { get; set; }
        public SizeObject Size { get; set; }
    }
}
