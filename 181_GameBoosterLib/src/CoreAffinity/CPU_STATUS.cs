namespace GameBoosterLib.CoreAffinity;

/// <summary>
/// AllFlags is the raw byte; CpuStatus decodes the following byte's bits.
/// </summary>
public struct CPU_STATUS
{
	public byte AllFlags;

	public CPU_INNER_STATUS CpuStatus;
}
