/*
 * Keeps a private copy of the logical processor information entries it is given, so later changes
 * to the caller's list do not show through, and exposes them by index and by enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    public class CoreInfo : IEnumerable<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>
    {
        #region Fields
        private readonly List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> _list;
        private readonly int _CoreCount;
        #endregion

        #region Constructors
        internal CoreInfo(List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> list)
        {
            _list = new List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>(list);
            // Counts every entry passed in without filtering by relationship type, so what
            // CoreCount means depends on what the caller supplied.
            _CoreCount = _list.Count();
        }
        #endregion

        #region Properties
        public int CoreCount => _CoreCount;
        #endregion

        #region indexer
        public SYSTEM_LOGICAL_PROCESSOR_INFORMATION this[int index] => _list[index];
        #endregion

        #region Interface IEnumerable
        public IEnumerator<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }
}
