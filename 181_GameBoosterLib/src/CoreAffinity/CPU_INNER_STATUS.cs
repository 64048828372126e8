/*
 * Decodes a raw status byte into four independent flags by testing bits 1, 2, 4 and 8.
 */
using System;

namespace GameBoosterLib.CoreAffinity;

public struct CPU_INNER_STATUS
{
	public byte Status;

	/// <summary>
	/// Example: Status 6 (binary 110) reads Allocated and AllocatedToTargetProcess true, and Parked
	/// and RealTime false.
	/// </summary>
	public bool Parked => (Status & 1) == 1;

	public bool Allocated => (Status & 2) == 2;

	public bool AllocatedToTargetProcess => (Status & 4) == 4;

	public bool RealTime => (Status & 8) == 8;

	[Flags]
	private enum CpuStatusBit
	{
		Parked = 1,
		Allocated = 2,
		AllocatedToTargetProcess = 4,
		RealTime = 8
	}
}
