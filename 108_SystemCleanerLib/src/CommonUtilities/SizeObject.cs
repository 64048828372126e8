using System;

namespace SystemCleanerLib.CommonUtilities
{
    /// <summary>
    /// A byte count together with its display form: Size in Unit, and ShowString such as "1.5 MB".
    /// </summary>
    [Serializable]
    public class SizeObject
    {
        public long ActualSize { get; set; }
        public double Size { get; set; }
        public string Unit { get; set; }
        public string ShowString { get; set; }

        public SizeObject()
        {
        }

        public SizeObject(long actualSize, double size, string unit = "", string showString = "")
        {
            ActualSize = actualSize;
            Size = size;
            Unit = unit;
            ShowString = showString;
        }
    }
}
