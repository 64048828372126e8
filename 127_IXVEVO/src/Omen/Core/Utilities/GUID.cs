/*
 * Sequential layout of a 16-byte identifier: an int, two shorts and an 8-byte array marshalled
 * inline.
 */
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Utilities
{
    [StructLayout(LayoutKind.Sequential)]
    public struct GUID
    {
        private int m_data1;
        private short m_data2;
        private short m_data3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        private byte[] m_data4;
    }
}
