using System;

namespace IXVEVO.Omen.Xaml.Exceptions
{
    /// <summary>
    /// Argument checks used across the library.
    /// </summary>
    public static class ArgumentNullExceptionExtensions
    {
        /// <summary>
        /// Throws an <see cref="ArgumentNullException" /> naming <paramref name="paramName" /> when the value is null.
        /// </summary>
        public static void ThrowIfNull<T>(this T value, string paramName)
        {
            if (value is null)
            {
                throw new ArgumentNullException(paramName);
            }
        }
    }
}
