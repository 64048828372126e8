/*
 * Three integers, Min, Max and Current, passed by value as a struct.
 */
namespace SystemCleanerLib.CommonUtilities
{
    public struct ProgressArg
    {
        public int Min;
        public int Max;
        public int Current;
    }
}
