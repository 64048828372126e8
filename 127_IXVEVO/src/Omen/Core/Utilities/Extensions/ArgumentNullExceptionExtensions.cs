using System;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Core.Utilities.Extensions
{
	/// <summary>
	/// Contains extension methods for argument null checks.
	/// </summary>
	public static class ArgumentNullExceptionExtensions
    {
        /// <summary>
        /// Checks to see if the provided parameter is null and if so, it will throw
        /// and <see cref="ArgumentNullException"/> exception using the supplied name
        /// for the argument name.
        /// </summary>
        /// <param name="parameter">The parameter you are checking for null.</param>
        /// <param name="parameterName">The name of the parameter variable used in the method signature.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ThrowIfNull(this object parameter, string parameterName)
        {
            // Boxing a null Nullable<T> yields null, so this also throws for empty nullable
            // structs.
            if (null == parameter)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
