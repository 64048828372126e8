/*
 * Wraps a CPU set record with helpers that classify it by efficiency class. A second struct pairs
 * such a record with a settable low-power E-core flag.
 */
namespace GameBoosterLib.CoreAffinity;

public struct SYSTEM_CPU_SET_INFORMATION
{
	public uint Size;

	public CPU_SET_INFORMATION_TYPE Type;

	public CPU_SET Set;

	public override string ToString()
	{
		// Example: logical processor 3 in efficiency class 1 prints "3: 1".
		return $"{Set.LogicalProcessorIndex}: {Set.EfficiencyClass}";
	}

	public int Index => Set.LogicalProcessorIndex;

	/// <summary>
	/// Any nonzero class counts as a P-core and only class 0 as an E-core, so exactly one of the
	/// two holds.
	/// </summary>
	public bool IsPCore => Set.EfficiencyClass >= 1;

	public bool IsECore => Set.EfficiencyClass == 0;
}

/// <summary>
/// The primary-constructor parameters only seed the two settable properties.
/// </summary>
public struct SYSTEM_CPU_SET_INFORMATION_EX(SYSTEM_CPU_SET_INFORMATION _CPU_SET_Info, bool _IsLPECore)
{
	public SYSTEM_CPU_SET_INFORMATION CPU_SET_Info
	{
		get;
		set;
	} = _CPU_SET_Info;


	public bool IsLPECore
	{
		get;
		set;
	} = _IsLPECore;
}
