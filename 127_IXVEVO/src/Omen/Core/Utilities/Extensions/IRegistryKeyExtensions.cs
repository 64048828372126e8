/*
 * Reads and writes typed settings through IRegistryKey. Booleans are stored as a DWORD 0 or 1,
 * enums as a DWORD, a QWORD or their name, and doubles and floats as strings. Each getter first
 * looks for the value name among GetValueNames, ignoring case, and returns the caller's default
 * when the name is absent. Otherwise it picks a conversion from the stored value kind. The setters
 * choose kinds that the matching getters read back, so a value written by SetBooleanValue or
 * SetEnumValue comes back through the DWORD or QWORD branch.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;

namespace IXVEVO.Omen.Core.Utilities.Extensions
{
    public static class IRegistryKeyExtensions
    {
        public static bool GetBooleanValue(this IRegistryKey registryKey, string valueName, bool defaultValue)
        {
            // Name matching ignores case, so "Enabled" finds a value stored as "ENABLED". A
            // missing name returns the default without reading the value kind.
            if (!registryKey.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase))
            {
                return defaultValue;
            }

            var registryValueKind = registryKey.GetValueKind(valueName);
            switch (registryValueKind)
            {
                case RegistryValueKind.DWord:
                {
                    // Any nonzero DWORD means true: 2 reads as true and 0 as false. The default is
                    // passed as 1 or 0 so it matches the integer read.
                    return registryKey.GetValue(valueName, defaultValue ? 1 : 0) != 0;
                }
                case RegistryValueKind.QWord:
                {
                    // QWORD values are read as long, so a 64-bit value such as 4294967296 is not
                    // truncated before the zero test.
                    return registryKey.GetValue<long>(valueName, defaultValue ? 1 : 0) != 0;
                }
                case RegistryValueKind.String:
                {
                    // Only text equal to "True", ignoring case, yields true. "true" and "TRUE"
                    // read as true, while a stored "1" or "yes" reads as false.
                    return registryKey.GetValue(valueName, defaultValue.ToString()).Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase);
                }
                case RegistryValueKind.None:
                case RegistryValueKind.Unknown:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.Binary:
                case RegistryValueKind.MultiString:
                    // Kinds with no conversion to bool raise NotSupportedException naming the
                    // value instead of falling back to the default.
                    throw new NotSupportedException($"Unexpected {nameof(RegistryValueKind)}.ValueKind: {registryValueKind}, found for {nameof(valueName)}: {valueName}");
                default:
                    // Only a kind outside the listed ones reaches here and yields the default.
                    return defaultValue;
            }
        }

        /// <summary>
        /// Reads the value as a string and parses it with double.TryParse, which uses the current
        /// culture. A missing name, or text that fails to parse such as "abc", returns the default.
        /// </summary>
        public static double GetDoubleValue(this IRegistryKey registryKey, string valueName, double defaultValue)
        {
            if (!registryKey.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase) ||
                !double.TryParse(registryKey.GetValue(valueName, string.Empty), out var value))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Integer kinds are matched against the enum's numeric values and string kinds against
        /// member names. A value that matches nothing throws InvalidEnumArgumentException rather
        /// than returning the default.
        /// </summary>
        [SuppressMessage("AsyncUsage.CSharp.Naming", "UseAsyncSuffix:Use Async Suffix", Justification = "Registry API name patterns.")]
        public static T GetEnumValue<T>(this IRegistryKey registryKey, string valueName, T defaultValue)
            where T : struct, Enum
        {
            if (!registryKey.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase))
            {
                return defaultValue;
            }

            var registryValueKind = registryKey.GetValueKind(valueName);
            switch (registryValueKind)
            {
                case RegistryValueKind.DWord:
                case RegistryValueKind.QWord:
                {
                    // GetTypeCode on an enum gives its underlying integral type, for example Int32
                    // for a plain enum, so both the default and the stored number are converted to
                    // that type. Enum.IsDefined needs a value of exactly the underlying type, and
                    // so does the unboxing cast to T below.
                    var typeCode = defaultValue.GetTypeCode();
                    var resolvedDefaultValue = Convert.ChangeType(defaultValue, typeCode);
                    var value = Convert.ChangeType(registryKey.GetValue(valueName, resolvedDefaultValue), typeCode);
                    // A flags combination such as 3, built from members 1 and 2, throws here
                    // unless 3 is itself declared.
                    if (!Enum.IsDefined(typeof(T), value))
                    {
                        throw new InvalidEnumArgumentException($"Enum {typeof(T).Name} does not contain value {value}.");
                    }

                    return (T)value;
                }
                case RegistryValueKind.String:
                {
                    var registryValue = registryKey.GetValue(valueName, defaultValue.ToString());
                    // Parsing ignores case and also accepts numeric text. "red" matches Red, and
                    // "2" parses to the value 2 even when no member has that value.
                    if (!Enum.TryParse(registryValue, ignoreCase: true, out T enumValue))
                    {
                        throw new InvalidEnumArgumentException($"Enum {typeof(T).Name} does not contain value {enumValue}.");
                    }

                    return enumValue;
                }
                case RegistryValueKind.None:
                case RegistryValueKind.Unknown:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.Binary:
                case RegistryValueKind.MultiString:
                    throw new NotSupportedException($"Unexpected {nameof(RegistryValueKind)}.ValueKind: {registryValueKind}, found for {nameof(valueName)}: {valueName}");
                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// Same flow as GetDoubleValue, but parsing with float.TryParse.
        /// </summary>
        public static float GetFloatValue(this IRegistryKey registryKey, string valueName, float defaultValue)
        {
            if (!registryKey.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase) ||
                !float.TryParse(registryKey.GetValue(valueName, string.Empty), out var value))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Writes 1 or 0 as a DWORD, which GetBooleanValue reads back through its nonzero test.
        /// </summary>
        public static void SetBooleanValue(this IRegistryKey registryKey, string valueName, bool value)
        {
            registryKey.SetValue(valueName, value ? 1 : 0, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Stored with String kind because GetDoubleValue only parses text, and the registry has no
        /// floating-point kind.
        /// </summary>
        public static void SetDoubleValue(this IRegistryKey registryKey, string valueName, double value)
        {
            registryKey.SetValue(valueName, value, RegistryValueKind.String);
        }
 
        /// <summary>
        /// Enums backed by long or ulong go to a QWORD so their full 64-bit range fits, and all
        /// others go to a DWORD. Convert.ChangeType with the enum's type code yields its underlying
        /// integer: an enum backed by byte with value 3 becomes the byte 3.
        /// </summary>
        public static void SetEnumValue(this IRegistryKey registryKey, string valueName, Enum value)
        {
            var enumType = value.GetType().GetEnumUnderlyingType();
            if (enumType == typeof(long) || enumType == typeof(ulong))
            {
                registryKey.SetValue(valueName, Convert.ChangeType(value, value.GetTypeCode()), RegistryValueKind.QWord);
                return;
            }

            registryKey.SetValue(valueName, Convert.ChangeType(value, value.GetTypeCode()), RegistryValueKind.DWord);
        }

        /// <summary>
        /// Stores the enum's ToString text, such as "Red", which GetEnumValue's String branch
        /// parses back. A value with no matching member is written as its number.
        /// </summary>
        public static void SetEnumValueAsString(this IRegistryKey registryKey, string valueName, Enum value)
        {
            registryKey.SetValue(valueName, value.ToString(), RegistryValueKind.String);
        }

        /// <summary>
        /// Written as String kind so that GetFloatValue can parse it back.
        /// </summary>
        public static void SetFloatValue(this IRegistryKey registryKey, string valueName, float value)
        {
            registryKey.SetValue(valueName, value, RegistryValueKind.String);
        }
    }
}
