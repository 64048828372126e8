/*
 * Maps the current device type to the name of a matching string constant in OmenDeviceConst. The
 * device type comes from a replaceable IOmenDeviceTypeHelper, which lazily falls back to a wrapper
 * over DeviceModel. GetOmenDeviceTypeString gets all public static string constants by reflection
 * and returns one whose value appears inside the enum value's name. It returns an empty string
 * when no type is known or no constant matches.
 */
using IXVEVO.Omen.Core.Common.Storage.Const;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public static class OmenDeviceTypeHelper
    {
        private static IOmenDeviceTypeHelper _helperInterface;

        /// <summary>
        /// Assigning a different implementation changes where the device type comes from. Assigning
        /// null makes the next read create the default wrapper again.
        /// </summary>
        public static IOmenDeviceTypeHelper HelperInterface
        {
            set
            {
                _helperInterface = value;
            }
            get
            {
                if (_helperInterface == null)
                {
                    _helperInterface = new OmenDeviceTypeHelperWrapper();
                }

                return _helperInterface;
            }
        }

        public static string GetOmenDeviceTypeString()
        {
            if (!HelperInterface.DeviceType.HasValue)
            {
                return string.Empty;
            }

            List<string> deviceTypes = GetConstantValues<string>(typeof(OmenDeviceConst));
            string enumString = HelperInterface.DeviceType.ToString();
            string result = string.Empty;

            // Each matching constant overwrites the previous match, so the last match in
            // reflection order wins. For example, if the enum name contains two constants, the one
            // reflected later is returned.
            foreach (var item in deviceTypes)
            {
                if (enumString.Contains(item))
                {
                    result = item;
                }
            }

            return result;
        }

        private static List<T> GetConstantValues<T>(Type type)
        {
            // FlattenHierarchy also brings in public static constants declared on base types.
            var bindingFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            // IsLiteral together with !IsInitOnly keeps only const fields, so static readonly
            // strings are skipped.
            return type
                .GetFields(bindingFlags)
                .Where(fieldInfo => fieldInfo.IsLiteral && !fieldInfo.IsInitOnly && fieldInfo.FieldType == typeof(T))
                .Select(fi => (T)fi.GetRawConstantValue())
                .ToList();
        }
    }
}
