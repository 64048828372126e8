/*
 * Holds a copy of CPU set records and classifies them by efficiency class into performance and
 * efficiency cores. Both counts are computed once, in the constructor. IsHybrid is true only when
 * both kinds exist; otherwise both counts are reported as zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameBoosterLib.CoreAffinity;

public class CpuInfo : IEnumerable<SYSTEM_CPU_SET_INFORMATION>
{
	/// <summary>
	/// This field is public, so callers can change the list's contents. LogicalCoreCount follows
	/// such changes, but the counts fixed in the constructor do not.
	/// </summary>
	public readonly List<SYSTEM_CPU_SET_INFORMATION> _list;

	private readonly bool _isHybrid;

	private readonly int _pCoreCount;

	private readonly int _ecoreCount;

	public int LogicalCoreCount => _list.Count;

	public SYSTEM_CPU_SET_INFORMATION this[int index] => _list[index];

	internal CpuInfo(List<SYSTEM_CPU_SET_INFORMATION> list)
	{
		_list = new List<SYSTEM_CPU_SET_INFORMATION>(list);
		_pCoreCount = _list.Count((SYSTEM_CPU_SET_INFORMATION e) => e.IsPCore);
		_ecoreCount = _list.Count((SYSTEM_CPU_SET_INFORMATION e) => e.IsECore);
		// Example: efficiency classes {0,0,1,1} give 2 and 2, so the system is hybrid. All classes
		// 0 give no P-cores, so the system is not hybrid and both counts become 0.
		_isHybrid = _pCoreCount > 0 && _ecoreCount > 0;
		if (!_isHybrid)
		{
			_pCoreCount = 0;
			_ecoreCount = 0;
		}
	}

	public IEnumerator<SYSTEM_CPU_SET_INFORMATION> GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	public bool IsHybrid => _isHybrid;

	public int pCoreCount => _pCoreCount;

	public int eCoreCount => _ecoreCount;
}
