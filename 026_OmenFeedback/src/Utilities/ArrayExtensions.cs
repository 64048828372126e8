/*
 * Extension checks for whether an array has no elements or some elements; a null array throws.
 */
namespace OmenFeedback.Utilities
{
    public static class ArrayExtensions
    {
        public static bool IsEmpty<T>(this T[] array) => array.Length == 0;
        public static bool IsNotEmpty<T>(this T[] array) => array.Length > 0;
    }
}
