/*
 * Keeps a copy of the CPU set entries, one per logical processor, and sorts them into P and E
 * cores by efficiency class. It reports the CPU as hybrid only when both kinds are present, and
 * LogicalCoreCount is the number of entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    class CpuInfo : IEnumerable
    {
        #region Fields
        public readonly List<SYSTEM_CPU_SET_INFORMATION> _list;
        private readonly bool _isHybrid;
        private readonly int _pCoreCount;
        private readonly int _ecoreCount;
        #endregion

        #region Constructors
        internal CpuInfo(List<SYSTEM_CPU_SET_INFORMATION> list)
        {
            _list = new List<SYSTEM_CPU_SET_INFORMATION>(list);
            _pCoreCount = _list.Count(e => e.IsPCore);
            _ecoreCount = _list.Count(e => e.IsECore);
            _isHybrid = (_pCoreCount > 0) && (_ecoreCount > 0);
            // Non-hybrid CPUs report zero for both counts; for example, 8 entries that are all
            // class 0 give e=8 and p=0, which is not hybrid, so both become 0, whereas 8 entries
            // of class 1 plus 8 of class 0 keep 8 and 8.
            if (!_isHybrid) { _pCoreCount = 0; _ecoreCount = 0; }
        }
        #endregion

        #region Properties
        public int LogicalCoreCount => _list.Count;
        #endregion

        #region indexer
        public SYSTEM_CPU_SET_INFORMATION this[int index] => _list[index];
        #endregion

        #region Interface IEnumerable
        public IEnumerator<SYSTEM_CPU_SET_INFORMATION> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        public bool IsHybrid => _isHybrid;

        public int pCoreCount => _pCoreCount;
        public int eCoreCount => _ecoreCount;
    }
}
