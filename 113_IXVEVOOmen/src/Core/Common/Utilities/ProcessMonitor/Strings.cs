using IXVEVO.Omen.Core.Common.Enums;
using System;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// Represents an ANSI (ASCII) string. This is the structural equivalent of an ANSI_STRING structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AnsiString : IDisposable
    {
        /// <summary>
        /// Length counts bytes without the terminator; MaximumLength is the buffer's size in bytes.
        /// </summary>
        public ushort Length;
        public ushort MaximumLength;
        public IntPtr Buffer;

        /// <summary>
        /// Initializes an instance of the AnsiString structure.
        /// </summary>
        /// <param name="str">The string to base the instance on.</param>
        /// <returns>The instance of the AnsiString structure.</returns>
        public AnsiString(string str)
        {
            // The temporary Unicode copy is freed on leaving the using block; the conversion gives
            // this instance its own buffer.
            using (UnicodeString unicodeString = new UnicodeString(str))
            {
                this = unicodeString.ToAnsiString();
            }
        }

        /// <summary>
        /// Frees all memory used by the AnsiString by calling RtlFreeAnsiString.
        /// </summary>
        public void Dispose()
        {
            // A zero Buffer means nothing is allocated or it was already freed. Only this copy's
            // Buffer is cleared, so other copies of the struct still hold the freed pointer and
            // exactly one copy should be disposed.
            if (Buffer == IntPtr.Zero)
                return;

            Win32.RtlFreeAnsiString(ref this);

            Buffer = IntPtr.Zero;
        }

        /// <summary>
        /// Converts the AnsiString into a UnicodeString.
        /// </summary>
        /// <returns>The duplicate UnicodeString structure.</returns>
        public UnicodeString ToUnicodeString()
        {
            UnicodeString unicodeString = new UnicodeString();

            // Passing true makes the runtime allocate the destination, which the caller must
            // Dispose.
            NtStatus status = Win32.RtlAnsiStringToUnicodeString(ref unicodeString, ref this, true);

            // NTSTATUS values from 0xC0000000 upward are errors.
            if ((uint)status >= 0xC0000000)
            {
                throw new Exception("ToUnicodeString error " + status.ToString());
            }

            return unicodeString;
        }

        /// <summary>
        /// Returns the string of the AnsiString instance.
        /// </summary>
        /// <returns>The string of the AnsiString instance.</returns>
        public override string ToString()
        {
            // This reads up to the first NUL instead of using Length.
            return this.Length != 0 ? Marshal.PtrToStringAnsi(Buffer) : string.Empty;
        }
    }

    /// <summary>
    /// Represents a counted Unicode string. This is the structural equivalent of a UNICODE_STRING structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UnicodeString : IEquatable<UnicodeString>, IComparable<UnicodeString>, IDisposable
    {
        public ushort Length;
        public ushort MaximumLength;
        public IntPtr Buffer;

        /// <summary>
        /// Initializes an instance of the UnicodeString structure.
        /// </summary>
        /// <param name="str">The string to base the instance on.</param> 
        public UnicodeString(string str)
        {
            // A null input gives an empty string with no buffer, for which Dispose does nothing;
            // the native call returns false only when it can't allocate.
            if (str != null)
            {
                if (!Win32.RtlCreateUnicodeString(out UnicodeString result, str))
                {
                    throw new OutOfMemoryException();
                }
                this = result;
            }
            else
            {
                Length = 0;
                MaximumLength = 0;
                Buffer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Performs a comparison of either case-sensitive or case-insensitive nature.
        /// </summary>
        /// <param name="unicodeString">The Unicode string to compare with the current instance.</param>
        /// <param name="caseInsensitive">true for a case-insensitive comparison; otherwise, false.</param>
        /// <returns>0 if the 2 strings are equal; a negative number if the current instance is smaller than the unicodeString parameter; otherwise, a positive number.</returns>
        public int CompareTo(UnicodeString unicodeString, bool caseInsensitive)
        {
            // Comparison uses Length, not a terminator.
            return Win32.RtlCompareUnicodeString(ref this, ref unicodeString, caseInsensitive);
        }

        /// <summary>
        /// Performs a comparison of case-sensitive nature.
        /// </summary>
        /// <param name="unicodeString">The Unicode string to compare with the current instance.</param>
        /// <returns>0 if the 2 strings are equal; a negative number if the current instance is smaller than the unicodeString parameter; otherwise, a positive number.</returns>
        public int CompareTo(UnicodeString unicodeString)
        {
            return this.CompareTo(unicodeString, false);
        }

        /// <summary>
        /// Frees the UnicodeString structure instance.
        /// </summary>
        public void Dispose()
        {
            if (Buffer == IntPtr.Zero)
                return;

            Win32.RtlFreeUnicodeString(ref this);

            this.Buffer = IntPtr.Zero;
        }

        /// <summary>
        /// Duplicates the currently initialized UnicodeString structure.
        /// </summary>
        /// <returns>The duplicate UnicodeString structure.</returns>
        public UnicodeString Duplicate()
        {
            UnicodeString unicodeString;

            // The copy is null-terminated and gets a buffer even when the source is empty; the
            // caller owns it and must Dispose it.
            NtStatus status = Win32.RtlDuplicateUnicodeString(RtlDuplicateUnicodeStringFlags.NullTerminate |
                    RtlDuplicateUnicodeStringFlags.AllocateNullString, ref this, out unicodeString);

            if ((uint)status >= 0xC0000000)
            {
                throw new Exception("Duplicate error : " + status.ToString());
            }

            return unicodeString;
        }

        /// <summary>
        /// Determines whether 2 strings are equal, either case-insensitive or case-sensitive.
        /// </summary>
        /// <param name="unicodeString">The Unicode string to compare with the current instance.</param>
        /// <param name="caseInsensitive">true for a case-insensitive comparison; otherwise, false.</param>
        /// <returns>true if the unicodeString parameter is equal to the current instance; otherwise, false.</returns>
        public bool Equals(UnicodeString unicodeString, bool caseInsensitive)
        {
            return Win32.RtlEqualUnicodeString(ref this, ref unicodeString, caseInsensitive);
        }

        /// <summary>
        /// Determines whether 2 strings are equal, which is case-sensitive.
        /// </summary>
        /// <param name="unicodeString">The Unicode string to compare with the current instance.</param>
        /// <returns>true if the unicodeString parameter is equal to the current instance; otherwise, false.</returns>
        public bool Equals(UnicodeString unicodeString)
        {
            return this.Equals(unicodeString, false);
        }

        /// <summary>
        /// Returns the hash for the UnicodeString.
        /// </summary>
        /// <returns>The hash of the UnicodeString as an integer.</returns>
        public override int GetHashCode()
        {
            // Case-sensitive with the default scheme, matching Equals(UnicodeString); it throws if
            // the native hash fails.
            return this.Hash();
        }

        /// <summary>
        /// Generates a case-sensitive or case-insensitive hash value for the string using the specified hashing scheme.
        /// </summary>
        /// <param name="algorithm">The hashing scheme used to generate the hash value.</param>
        /// <param name="caseInsensitive">true to generate a hash value for a case-insensitive form; otherwise, false.</param>
        /// <returns>Returns the generated hash value.</returns>
        public int Hash(HashStringAlgorithm algorithm, bool caseInsensitive)
        {
            int result;

            NtStatus status;

            if ((uint)(status = Win32.RtlHashUnicodeString(ref this, caseInsensitive, algorithm, out result)) >= 0xC0000000)
            {
                throw new Exception(string.Format("Hash error : {0}", status));
            }

            return result;
        }

        /// <summary>
        /// Generates a case-sensitive hash value for the string using the specified hashing scheme.
        /// </summary>
        /// <param name="algorithm">The hashing scheme used to generate the hash value.</param>
        /// <returns>Returns the generated hash value.</returns>
        public int Hash(HashStringAlgorithm algorithm)
        {
            return this.Hash(algorithm, false);
        }

        /// <summary>
        /// Generates a case-sensitive hash value for the string using the default hashing scheme.
        /// </summary>
        /// <returns>Returns the generated hash value.</returns>
        public int Hash()
        {
            return this.Hash(HashStringAlgorithm.Default);
        }

        /// <summary>
        /// Reads the contents of the Unicode string.
        /// </summary>
        public string Read()
        {
            // Length is in bytes, so 18 gives 9 characters. A zero Length returns "" without
            // touching Buffer.
            return Length == 0 ? "" : Marshal.PtrToStringUni(Buffer, Length / 2);
        }

        /// <summary>
        /// Determines whether or not the current string starts with the specified prefix.
        /// </summary>
        /// <param name="unicodeString">The prefix to test for.</param>
        /// <param name="caseInsensitive">true for a case-insensitive comparison; otherwise, false.</param>
        /// <returns>true if the current string starts with the specified prefix; otherwise, false.</returns>
        public bool StartsWith(UnicodeString unicodeString, bool caseInsensitive)
        {
            return Win32.RtlPrefixUnicodeString(ref this, ref unicodeString, caseInsensitive);
        }

        /// <summary>
        /// Determines whether or not the current string starts with the specified case-sensitive prefix.
        /// </summary>
        /// <param name="unicodeString">The case-sensitive prefix to test for.</param>
        /// <returns>true if the current string starts with the specified prefix; otherwise, false.</returns>
        public bool StartsWith(UnicodeString unicodeString)
        {
            return this.StartsWith(unicodeString, false);
        }

        /// <summary>
        /// Converts the UnicodeString to its single-byte ANSI equivalent.
        /// </summary>
        /// <returns>The converted AnsiString structure.</returns>
        public AnsiString ToAnsiString()
        {
            AnsiString ansiString = new AnsiString();

            if ((uint)Win32.RtlUnicodeStringToAnsiString(ref ansiString, ref this, true) >= 0xC0000000)
            {
                throw new Exception("ToAnsiString error {status}");
            }

            return ansiString;
        }
        /// <summary>
        /// Returns the string of the UnicodeString.
        /// </summary>
        /// <returns>The string of the UnicodeString.</returns>
        public override string ToString()
        {
            return this.Read();
        }

        /// <summary>
        /// Converts the UnicodeString to its upper-cased single-byte ANSI equivalent.
        /// </summary>
        /// <returns>The converted AnsiString structure.</returns>
        public AnsiString ToUpperAnsiString()
        {
            AnsiString ansiString = new AnsiString();

            // Passing true allocates the upper-cased copy, which the caller must Dispose.
            if ((uint)Win32.RtlUpcaseUnicodeStringToAnsiString(ref ansiString, ref this, true) >= 0xC0000000)
            {
                throw new Exception("ToUpperAnsiString error {status}");
            }

            return ansiString;
        }
    }
}
