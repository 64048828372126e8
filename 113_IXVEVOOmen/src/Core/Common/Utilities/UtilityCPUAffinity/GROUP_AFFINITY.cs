using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity;

/// <summary>
/// Mask width follows pointer size, so it covers 64 processors in a 64-bit process and 32 in a
/// 32-bit one.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct GROUP_AFFINITY
{
	public nuint Mask;

	public ushort Group;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U2)]
	public ushort[] Reserved;
}
