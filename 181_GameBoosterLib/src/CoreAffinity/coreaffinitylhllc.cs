/*
 * Decides whether per-core affinity boosting may run, and describes a processor's cache layout.
 * CheckSupport reads the first processor's name from the registry and rejects a name that contains
 * the vendor substring checked there. If the name passes, it also requires the marker file that
 * IsCoreAffinitySupport looks for. CacheInfo keeps a copy of a list of cache relationship records
 * and works out the level-3 count and the X3D flag once, in its constructor. It makes its own
 * vendor comparison through CoreAffinityUtility.GetCpuManufacturer.
 */
using GameBoosterLib.CoreAffinity;
using GameBoosterLib.ProcessOptimize;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GameBoosterLib.CoreAffinity
{
    public static class CoreAffinityCheck
    {
        /// <summary>
        /// Runs synchronously and returns a task that is already complete. Either rejection returns
        /// false; otherwise control falls through to true. The name test ignores case because the
        /// name is lower-cased first.
        /// </summary>
        public static Task<bool> CheckSupport()
        {
            try
            {
                string cpuName = string.Empty;
                // Subkey 0 describes the first logical processor. If the key is missing, the
                // null-conditional leaves cpuName null, and the empty check below then skips the
                // vendor test.
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
                {
                    cpuName = key?.GetValue("ProcessorNameString").ToString();
                }
                if (!string.IsNullOrEmpty(cpuName) && cpuName.ToLowerInvariant().Contains("amd"))
                {
                    OMENEventSource.Log.Info("Core affinity CoreAffinityCheck with " + cpuName + ", disable coreaffinity now");
                    return Task.FromResult(false);
                }
                if (!IsCoreAffinitySupport())
                {
                    OMENEventSource.Log.Info("CoreAffinityCheck Core affinity is disabled");
                    return System.Threading.Tasks.Task.FromResult(false);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("CoreAffinityCheck CheckSupport " + ex.Message);
            }
            return System.Threading.Tasks.Task.FromResult(true);
        }


        /// <summary>
        /// Checks to see if core affinity is supported on the machine
        /// </summary>
        /// <returns>true if supported, otherwise false</returns>
        public static bool IsCoreAffinitySupport()
        {
            // Only tests whether the file exists and never reads its contents. In a 32-bit process
            // on 64-bit Windows, ProgramFiles resolves to the x86 folder, so the marker is looked
            // for there.
            string specialPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string savePath = System.IO.Path.Combine(specialPath, "IXVEVO");
            string filePath = System.IO.Path.Combine(savePath, "IsSupportCoreAffinity");
            return System.IO.File.Exists(filePath);
        }
    }
    public class CacheInfo : IEnumerable<CACHE_RELATIONSHIP>
    {
        public List<CACHE_RELATIONSHIP> _list;

        /// <summary>
        /// True only when the vendor matches, there is more than one level-3 cache, and at least
        /// one level-3 cache is larger than the smallest. Otherwise it keeps its default of false.
        /// </summary>
        private readonly bool _X3D;
        /// <summary>
        /// Holds the level-3 caches that are larger than the smallest one. It stays empty when all
        /// level-3 sizes are equal.
        /// </summary>
        public List<CACHE_RELATIONSHIP> _X3DCacheList = new List<CACHE_RELATIONSHIP>();
        private readonly int _L3CacheCount;
        public List<CACHE_RELATIONSHIP> _L3CacheList = new List<CACHE_RELATIONSHIP>();


        internal CacheInfo(List<CACHE_RELATIONSHIP> list)
        {
            _list = new List<CACHE_RELATIONSHIP>(list);
            _L3CacheCount = _list
                .Where(Cache => Cache.Level == 3)
                .Count();
            _L3CacheList = _list
                .Where(Cache => Cache.Level == 3)
                .ToList();

            if (!string.Equals(CoreAffinityUtility.GetCpuManufacturer(), "AMD", StringComparison.OrdinalIgnoreCase))
            {
                _X3D = false;
            }
            else
            {
                if (_L3CacheCount <= 1)
                {
                    _X3D = false;
                }
                else
                {
                    // Example: level-3 sizes of 32 MB and 96 MB give a minimum of 32 MB, so only
                    // the 96 MB entry is added and X3D becomes true. Two 32 MB entries add
                    // nothing.
                    uint minL3CacheSize = _L3CacheList.Min(Cache => Cache.CacheSize);
                    foreach (var myCache in _L3CacheList)
                    {
                        if (myCache.CacheSize > minL3CacheSize)
                        {
                            _X3DCacheList.Add(myCache);
                        }
                    }

                    if (_X3DCacheList.Count != 0)
                    {
                        _X3D = true;
                    }
                }
            }
        }
        public int L3CacheCount
        {
            get
            {
                return this._L3CacheCount;
            }
        }

        public bool X3D
        {
            get
            {
                return this._X3D;
            }
        }

        /// <summary>
        /// Indexes the copied list, so an index outside 0..Count-1 throws, as List does.
        /// </summary>
        public CACHE_RELATIONSHIP this[int index]
        {
            get
            {
                return _list[index];
            }
        }
        #region Enumeration

        public IEnumerator<CACHE_RELATIONSHIP> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }


}
