/*
 * Read-only wrapper around its own copy of a list of logical processor records. It offers an
 * indexer, enumeration and a count fixed at construction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GameBoosterLib.CoreAffinity;

public class CoreInfo : IEnumerable<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>
{
	private readonly List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> _list;

	/// <summary>
	/// Counts every record regardless of Relationship, so it is not limited to
	/// RelationProcessorCore entries.
	/// </summary>
	private readonly int _CoreCount;

	public int CoreCount => _CoreCount;

	public SYSTEM_LOGICAL_PROCESSOR_INFORMATION this[int index] => _list[index];

	internal CoreInfo(List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> list)
	{
		// Copies the caller's list, so later changes to that list do not alter this instance or
		// CoreCount.
		_list = new List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>(list);
		_CoreCount = _list.Count();
	}

	public IEnumerator<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> GetEnumerator()
	{
		return _list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _list.GetEnumerator();
	}
}
