/*
 * Takes a copy of the cache relationship entries, picks out the level 3 caches, and marks as X3D
 * those L3 caches that are larger than the smallest one. This check only runs on AMD processors
 * that have more than one L3 cache. The manufacturer comes from a WMI query in CPUBases that runs
 * on every construction, and the copied list can be read by index or by enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Common.Utilities.UtilityCPUAffinity
{
    public class CacheInfo : IEnumerable<CACHE_RELATIONSHIP>
    {
        #region Fields
        public List<CACHE_RELATIONSHIP> _list;
        private readonly bool _X3D;
        private readonly int _L3CacheCount;
        /// <summary>
        /// Stays empty unless the AMD path with more than one L3 cache finds a larger cache.
        /// </summary>
        public List<CACHE_RELATIONSHIP> _X3DCacheList = new List<CACHE_RELATIONSHIP>();
        public List<CACHE_RELATIONSHIP> _L3CacheList = new List<CACHE_RELATIONSHIP>();
        #endregion

        #region Constructors
        internal CacheInfo(List<CACHE_RELATIONSHIP> list)
        {
            _list = new List<CACHE_RELATIONSHIP>(list);
            _L3CacheCount = _list.Where(Cache => Cache.Level == 3).Count();
            _L3CacheList = _list.Where(Cache => Cache.Level == 3).ToList();
            if (CPUBases.GetCpuManufacturer() != "AMD") { _X3D = false; }
            else
            {
                if (_L3CacheCount <= 1) { _X3D = false; }
                else
                {
                    // Holds the smallest L3 size; for example, L3 sizes of 32 MB and 96 MB give 32
                    // MB here, so only the 96 MB cache is added and X3D becomes true, while
                    // equal-sized caches add none and leave X3D false.
                    uint maxL3 = _L3CacheList.Min(Cache => Cache.CacheSize);

                    foreach (CACHE_RELATIONSHIP L3Cache in _L3CacheList)
                    {
                        if (L3Cache.CacheSize > maxL3)
                        {
                            _X3DCacheList.Add(L3Cache);
                        }
                    }

                    if (_X3DCacheList.Count != 0)
                    {
                        _X3D = true;
                    }
                }
            }
        }
        #endregion

        #region Properties
        public int L3CacheCount => _L3CacheCount;
        public bool X3D => _X3D;
        #endregion

        #region indexer
        public CACHE_RELATIONSHIP this[int index] => _list[index];
        #endregion

        #region Interface IEnumerable
        public IEnumerator<CACHE_RELATIONSHIP> GetEnumerator()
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
