using System;
using Microsoft.Win32;

namespace IXVEVO.Omen.Core.Common.PowerControl.Struct
{
    /// <summary>
    /// Raised by a performance-control settings object when one of its values changes: the
    /// setting name, the new value and how it is stored (string or number), so the listener can
    /// save it under that name.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public string Name { get; }

        public object Value { get; }

        public RegistryValueKind ValueKind { get; }

        public ValueChangedEventArgs(string name, object value, RegistryValueKind valueKind = RegistryValueKind.DWord)
        {
            Name = name;
            Value = value;
            ValueKind = valueKind;
        }
    }
}
