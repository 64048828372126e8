/*
 * Works out which logical processors a game process should run on, and applies that choice through
 * the Win32 affinity API. The constructor gathers three views of the CPU into static fields: CPU
 * set entries (cached as JSON in the current user's registry), cache relationships, and
 * physical-core records. BuildCPUInfo then joins these into TheCpuDict, which maps each physical
 * core to its logical processors. GetCoreMask reads those statics to derive a boost mask and a
 * down mask from CPU usage and CPU type, and SetCoreAffinity_ByProcessObj applies a mask to a
 * process. The statics are shared by every instance, so the constructor must run before
 * GetCoreMask or the Save methods.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace GameBoosterLib.CoreAffinity
{
    public class CoreAffinityUtility
    {
        /// <summary>
        /// Error code that the size-only calls below are expected to fail with; any other failure
        /// code aborts the query.
        /// </summary>
        public const uint ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("kernel32.dll")]
        public static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetProcessAffinityMask(
              IntPtr hProcess,
              ref long processAffinityMask,
              ref long systemAffinityMask);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetProcessAffinityMask(IntPtr hProcess, long dwProcessAffinityMask);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetPriorityClass(IntPtr hProcess, long dwPriorityClass);



        /// <summary>
        /// Takes a process handle, which GetSystemCPUInfo passes through. It is called twice: first
        /// with a null buffer and zero length to learn the required size, then with a buffer of
        /// that size.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetSystemCpuSetInformation(
            IntPtr InfoBuffer,
            ulong BufferLength,
            out ulong ReturnedLength,
            IntPtr Process, //NULL
            ulong Flags
        );

        /// <summary>
        /// Called twice, the same way as GetSystemCpuSetInformation: first with a null buffer to
        /// obtain the size, then with an allocated buffer to fill it.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetLogicalProcessorInformation(
            IntPtr InfoBuffer,
            out ulong ReturnedLength
        );

        /// <summary>
        /// Queried only with RelationCache in this class, so every returned record is read as a
        /// cache record.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetLogicalProcessorInformationEx(
            LOGICAL_PROCESSOR_RELATIONSHIP relationship,
            IntPtr InfoBuffer,
            out ulong ReturnedLength
        );

        /// <summary>
        /// Access rights requested from OpenProcess before the affinity of another process is
        /// changed.
        /// </summary>
        private readonly int PROCESS_ALL_ACCESS = 0x1F0FFF;

        /// <summary>
        /// Static, so every instance shares the last-built values. A new instance overwrites them
        /// for all the others.
        /// </summary>
        public static CpuInfo TheCpuInfo;
        public static CoreInfo TheCoreInfo;
        public static CacheInfo TheCacheInfo;
        /// <summary>
        /// Key is a physical core and value is the CPU set entries of its logical processors.
        /// GetCoreMask picks entries by position with ElementAt and Last, so it relies on the order
        /// in which BuildCPUInfo added the cores.
        /// </summary>
        public static Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> TheCpuDict;

        /// <summary>
        /// Mask with one bit set per logical processor. It is the upper bound that
        /// SetCoreAffinity_ByProcessObj accepts.
        /// </summary>
        public long _defaultActiveCoreMask;
        /// <summary>
        /// Both masks are recomputed from zero on each GetCoreMask call and are also returned from
        /// it.
        /// </summary>
        public long _boostActiveCoreMask;
        public long _downActiveCoreMask;
        public int _coreCount;

        public CoreAffinityUtility()
        {
            _coreCount = Environment.ProcessorCount;
            // The order matters: BuildCPUInfo needs all three results. Passing the static fields
            // as out arguments means each getter's assignment lands directly in the shared
            // statics.
            GetSystemCPUInfo(Process.GetCurrentProcess().Handle, out TheCpuInfo);
            GetSystemCPUCacheInfo(out TheCacheInfo);
            GetLogicalProcessorInfo(out TheCoreInfo);

            //Build CPU Dictionary
            TheCpuDict = new Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>>();
            // On failure BuildCPUInfo sets this ref argument to null, which leaves TheCpuDict null
            // for GetCoreMask.
            BuildCPUInfo(TheCpuInfo, TheCacheInfo, TheCoreInfo, ref TheCpuDict);

            //Reset with normal mode
            _defaultActiveCoreMask = Convert.ToInt64(Math.Pow(2, TheCpuInfo.LogicalCoreCount)) - 1;
        }

        /// <summary>
        /// Returns the Name of the last Win32_Processor instance enumerated. If WMI reports none,
        /// it returns an empty string, and GetSystemCPUInfo treats that as an error.
        /// </summary>
        public static string GetCPUName()
        {
            string cpuNameString = string.Empty;

            using (ManagementClass managClass = new ManagementClass("win32_processor"))
            {
                ManagementObjectCollection managCollec = managClass.GetInstances();
                ManagementObjectSearcher Mo = new ManagementObjectSearcher("select * from Win32_Processor");
                foreach (ManagementObject managObj in Mo.Get())
                {
                    cpuNameString = managObj["Name"].ToString();
                }
            }

            return cpuNameString;
        }

        /// <summary>
        /// Builds a mask whose lowest activeCores bits are set by summing 2^0 through
        /// 2^(activeCores-1). For example, 4 gives 1+2+4+8 = 15 (binary 1111). Zero or a negative
        /// count leaves the sum at 0, which falls back to the full default mask.
        /// </summary>
        public long GetActiveNumSum(int activeCores)
        {

            long sum = 0;

            for (double i = 0; i < activeCores; i++)
            {
                sum += Convert.ToInt64(Math.Pow(2, i));
            }

            if (sum == 0)
            {
                sum = _defaultActiveCoreMask;
            }

            return sum;
        }

        /// <summary>
        /// Returns the list [boost, down] and also stores both masks in the instance fields. The
        /// boost mask is the set of processors to favour and the down mask is the set to leave out.
        /// The threshold of 40 on cpuUsage switches the stricter choices on.
        /// </summary>
        public List<long> GetCoreMask(float cpuUsage)
        {
            StringBuilder log = new StringBuilder();
            log.Append("Core affinity API GetCoreMask, ");

            //number of logical processors in the system
            int logicalCoreCount = TheCpuInfo.LogicalCoreCount;
            //number of physical coress in the system
            int physicalCoreCount = TheCoreInfo.CoreCount;

            // On non-hybrid, non-X3D CPUs, one in every minCoreLimitation physical cores (rounded
            // down) goes into the down mask.
            int minCoreLimitation = 3;
            long ecoreMask = 0;

            _downActiveCoreMask = 0;
            _boostActiveCoreMask = 0;

            if (TheCpuInfo.IsHybrid)
            {
                log.Append($"Hybrid CPU {cpuUsage}% ");

                //Close E-Core
                foreach (var physicalCore in TheCpuDict.Where(physicalCore => physicalCore.Value.Any(exLogicalCore => exLogicalCore.CPU_SET_Info.IsECore && !exLogicalCore.IsLPECore)))
                {
                    _downActiveCoreMask |= (long)physicalCore.Key.LogicalProcessorInformation.ProcessorMask;
                }

                //Close LPE-Core
                foreach (var physicalCore in TheCpuDict.Where(physicalCore => physicalCore.Value.Any(exLogicalCore => exLogicalCore.IsLPECore)))
                {
                    ecoreMask |= (long)physicalCore.Key.LogicalProcessorInformation.ProcessorMask;
                }

                //Close the last P-Core when CPU usage > 40%
                if (cpuUsage > 40)
                {
                    // Last picks the final P-core in dictionary order, that is, the last one
                    // BuildCPUInfo added. It throws if no entry has a P-core.
                    var lastCore = TheCpuDict.Where(physicalCore => physicalCore.Value.Any(exLogicalCore => exLogicalCore.CPU_SET_Info.IsPCore)).Last();
                    _downActiveCoreMask |= (long)lastCore.Key.LogicalProcessorInformation.ProcessorMask;
                }

                // XOR clears from the default mask the bits set in the other two masks. For
                // example, with default 0xFFFF, down 0xF000 and LPE 0x0F00, the result is 0x00FF.
                _boostActiveCoreMask = _defaultActiveCoreMask ^ _downActiveCoreMask ^ ecoreMask;
            }
            else
            {
                log.Append($"NonHybrid CPU {cpuUsage}% ");

                //check if X3D CPU
                if (TheCacheInfo.X3D)
                {
                    // On X3D parts, the boost mask is made of exactly the cores that share a 3D
                    // V-cache L3, and everything else becomes the down mask.
                    foreach (var physicalCore in TheCpuDict.Where(physicalCore => physicalCore.Key.Is3DVCache)){
                        _boostActiveCoreMask |= (long)physicalCore.Key.LogicalProcessorInformation.ProcessorMask;
                    }

                    _downActiveCoreMask = _defaultActiveCoreMask ^ _boostActiveCoreMask;
                }
                else
                {
                    // With fewer than three physical cores, the second core in dictionary order
                    // (ElementAt(1)) is the one marked down. _boostActiveCoreMask is still 0 at
                    // this point, so the OR yields just that core's mask.
                    if (physicalCoreCount < minCoreLimitation)
                    {
                        _downActiveCoreMask = _boostActiveCoreMask | (long)TheCpuDict.ElementAt(1).Key.LogicalProcessorInformation.ProcessorMask;
                        _boostActiveCoreMask = cpuUsage > 40 ? _defaultActiveCoreMask ^ _downActiveCoreMask : _defaultActiveCoreMask;
                    }
                    else
                    {
                        // The first physicalCoreCount/3 cores in dictionary order go into the down
                        // mask. For example, 8 cores give 8/3 = 2. With SMT, core masks 0x3 and
                        // 0xC give down = 0xF, and usage above 40 then gives boost = 0xFFFF ^ 0xF
                        // = 0xFFF0.
                        for (int i = 0; i < (physicalCoreCount / minCoreLimitation); i++)
                        {
                            _downActiveCoreMask |= (long)TheCpuDict.ElementAt(i).Key.LogicalProcessorInformation.ProcessorMask;
                        }

                        _boostActiveCoreMask = cpuUsage > 40 ? _defaultActiveCoreMask ^ _downActiveCoreMask : _defaultActiveCoreMask; //close HT when cpu > 40%
                    }
                }
            }

            // Padding only ensures at least 32 characters, so masks wider than 32 bits are still
            // printed in full.
            var boostCore = Convert.ToString(_boostActiveCoreMask, 2).PadLeft(32, '0');
            var downCore = Convert.ToString(_downActiveCoreMask, 2).PadLeft(32, '0');
            log.Append($"  boostMask:" + boostCore + $"   downMask:" + downCore);

            OMENEventSource.Log.Info(log.ToString());

            return new List<long>() { _boostActiveCoreMask, _downActiveCoreMask };
        }

        /// <summary>
        /// Applies the given mask to the process through a fresh handle opened by process id.
        /// Returns false for a mask numerically above the default mask, a null process, a failed
        /// affinity call, or any exception.
        /// </summary>
        public bool SetCoreAffinity_ByProcessObj(Process process, long activeCores)
        {
            if (activeCores > _defaultActiveCoreMask)
            {
                return false;

            }
            else
            {
                if (process == null) return false;
                string name = "";
                bool val = true;
                IntPtr pHandle = IntPtr.Zero;//process.Handle根本拿不到handle    但一定要給handle

                try
                {
                    name = process.ProcessName;
                    // If OpenProcess fails it returns a zero handle, so SetProcessAffinityMask
                    // returns false and that case is logged below.
                    pHandle = OpenProcess(
                        PROCESS_ALL_ACCESS,
                        false,
                        process.Id);
                    val = SetProcessAffinityMask(pHandle, activeCores);

                    if (val == false)
                    {
                        OMENEventSource.Log.Info($"GetCoreAffinity_ByProcessObj : 1.1 false with process name {name} {process.Id}");
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"SetCoreAffinity_ByProcessObj : name = {name} {process.Id} with {e.ToString()}");
                    val = false;
                }

                // The handle is closed after the try/catch, so it is released whether the affinity
                // call succeeded or threw.
                if (pHandle != IntPtr.Zero)
                {
                    CloseHandle(pHandle); // close process last
                    pHandle = IntPtr.Zero;
                }

                return val;
            }
        }

        /// <summary>
        /// Keeps only RelationProcessorCore records, which gives one entry per physical core in the
        /// order Windows returns them. If the first call succeeds with no buffer, the list stays
        /// empty.
        /// </summary>
        public static void GetLogicalProcessorInfo(out CoreInfo coreInfo)
        {
            coreInfo = null;
            ulong returnedLength;
            List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION> logicalProcessorInformationList = new List<SYSTEM_LOGICAL_PROCESSOR_INFORMATION>();

            if (!GetLogicalProcessorInformation(IntPtr.Zero, out returnedLength))
            {
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                {
                    OMENEventSource.Log.Error("\t\tError : Fail to call Win32 API GetLogicalProcessorInformation for required buffer size");
                    coreInfo = null;
                    return;
                }

                //Allocate buffer
                IntPtr logicalProcessorInformationPtr = Marshal.AllocHGlobal((int)returnedLength);

                //Retrieve relationship information
                if (!GetLogicalProcessorInformation(logicalProcessorInformationPtr, out returnedLength))
                {
                    OMENEventSource.Log.Error("\t\tError : Fail to call Win32 API GetLogicalProcessorInformation to get Logical ProcessorInfo");
                    coreInfo = null;
                    return;
                }

                try
                {
                    //Iterate through SYSTEM_LOGICAL_PROCESSOR_INFORMATION structs
                    int size = Marshal.SizeOf(typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));
                    // The record count is the returned byte length divided by the fixed struct
                    // size. For example, 480 bytes at 32 bytes each gives 15 records.
                    int offset = (int)returnedLength / size;
                    IntPtr ptr = logicalProcessorInformationPtr;
                    for (int i = 0; i < offset; i++)
                    {
                        SYSTEM_LOGICAL_PROCESSOR_INFORMATION logicalProcessorInfo = (SYSTEM_LOGICAL_PROCESSOR_INFORMATION)Marshal.PtrToStructure(
                            ptr, typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION));

                        //Filter Core information
                        if (logicalProcessorInfo.Relationship == LOGICAL_PROCESSOR_RELATIONSHIP.RelationProcessorCore)
                        {
                            logicalProcessorInformationList.Add(logicalProcessorInfo);
                        }
                        ptr += size;
                    }
                }
                finally
                {
                    //Free buffer
                    Marshal.FreeHGlobal(logicalProcessorInformationPtr);
                }
            }
            // This assigns the static field rather than the out parameter. Through the constructor
            // both are the same field, so the result still reaches TheCoreInfo.
            TheCoreInfo = new CoreInfo(logicalProcessorInformationList);
        }

        /// <summary>
        /// The CPU set list is cached in HKCU\Software\&lt;cpu name&gt;, value CpuInfo. A cached
        /// entry is deserialized and used as is; otherwise the list is read from the API and
        /// written back as JSON for later runs.
        /// </summary>
        public static void GetSystemCPUInfo(IntPtr procHandle, out CpuInfo cpuInfo)
        {
            cpuInfo = null;
            ulong returnedLength;

            //retrieve from registry
            List<SYSTEM_CPU_SET_INFORMATION> cpuSetInfos = new List<SYSTEM_CPU_SET_INFORMATION>();
            string cpuName = GetCPUName();
            if (!string.IsNullOrEmpty(cpuName))
            {
                string CPURegPath = "Software\\" + cpuName;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(CPURegPath, true);
                if (key != null)
                {
                    cpuSetInfos = JsonConvert.DeserializeObject<List<SYSTEM_CPU_SET_INFORMATION>>(key.GetValue("CpuInfo").ToString());
                }
                else
                {
                    // The size query fails with insufficient buffer on a normal run, which is why
                    // that error is allowed to continue into the allocation.
                    if (!GetSystemCpuSetInformation(IntPtr.Zero, 0, out returnedLength, procHandle, 0) && Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                    {
                        OMENEventSource.Log.Error("\t\tError : Fail to call Win32 API GetSystemCpuSetInformation for required buffer size");
                        cpuInfo = null;
                        return;
                    }

                    //Allocate buffer
                    IntPtr systemCpuSetInformationPtr = Marshal.AllocHGlobal((int)returnedLength);

                    //Retrieve relationship information
                    if (!GetSystemCpuSetInformation(systemCpuSetInformationPtr, returnedLength, out ulong writtenLength, procHandle, 0))
                    {
                        OMENEventSource.Log.Error("\t\tError : Fail to call Win32 API GetSystemCpuSetInformation to get CPU Set Info");
                        cpuInfo = null;
                        return;
                    }

                    try
                    {
                        int size = Marshal.SizeOf(typeof(SYSTEM_CPU_SET_INFORMATION));
                        // The entry count is again the byte length divided by the marshalled
                        // struct size, so each entry is assumed to be that fixed size.
                        int offset = (int)returnedLength / size;
                        IntPtr ptr = systemCpuSetInformationPtr;

                        for (int i = 0; i < offset; i++)
                        {
                            SYSTEM_CPU_SET_INFORMATION cpuSetInfo = (SYSTEM_CPU_SET_INFORMATION)Marshal.PtrToStructure(ptr, typeof(SYSTEM_CPU_SET_INFORMATION));
                            cpuSetInfos.Add(cpuSetInfo);
                            ptr += size;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(systemCpuSetInformationPtr);
                    }

                    string jsonString = JsonConvert.SerializeObject(cpuSetInfos);
                    key = Registry.CurrentUser.CreateSubKey(CPURegPath);
                    key.SetValue("CpuInfo", jsonString);
                }
            }
            else
            {
                OMENEventSource.Log.Error("\t\tError : GetSystemCPUInfo cpu name is NULL or Empty.");
            }

            // An empty CPU name or a missing API result leaves cpuSetInfos empty, and CpuInfo is
            // built from that empty list.
            TheCpuInfo = new CpuInfo(cpuSetInfos);
        }

        /// <summary>
        /// Pairs each physical core with the next one or two CPU set entries, taken from the front
        /// of a working list, so CPU set entries must come in the same order as the cores. It also
        /// tags each core as 3D V-cache and each E-core as LPE. A zero count or an exception leaves
        /// the dictionary null.
        /// </summary>
        public static void BuildCPUInfo(CpuInfo cpuInfo, CacheInfo cacheInfo, CoreInfo coreInfo, ref Dictionary<SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX, List<SYSTEM_CPU_SET_INFORMATION_EX>> cpuDict)
        {
            if (cpuInfo.LogicalCoreCount == 0 ||  coreInfo.CoreCount == 0)
            {
                OMENEventSource.Log.Error("\t\tError : Unable to summarize CPU Info");
                cpuDict = null;
                return;
            }

            try
            {
                CpuInfo tempCpuInfo = new CpuInfo(cpuInfo._list);
                int coreCount;
                for (int i = 0; i < coreInfo.CoreCount; i++)
                {
                    // Flags equal to 1 marks a core with simultaneous multithreading. That core
                    // consumes two CPU set entries; any other value consumes one.
                    if (coreInfo[i].ProcessorInformation.ProcessorCore.Flags.Equals((byte)0x1))
                    {
                        coreCount = 2;  // HT
                    }
                    else
                    {
                        coreCount = 1;
                    }

                    //Get all SYSTEM_CPU_SET_INFORMATION with same LogicalProcessorInformation
                    List<SYSTEM_CPU_SET_INFORMATION> cpuSetInfoList = tempCpuInfo._list.Take(coreCount).ToList();

                    List<SYSTEM_CPU_SET_INFORMATION_EX> logicalInfoList = new List<SYSTEM_CPU_SET_INFORMATION_EX>();

                    var cpuEx = new SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX();

                    //Set is 3DVcahe
                    cpuEx.LogicalProcessorInformation = coreInfo[i];
                    cpuEx.Is3DVCache = false;

                    if (cacheInfo.X3D)
                    {
                        //Loop 3DVCache List to check is 3D V-cache core
                        //if ((CPU core)logical processor group mask & (CPU cache) & (bitmask and 32 bit))== CPU core)
                        foreach (var cache in cacheInfo._X3DCacheList)
                        {
                            // The core counts as under this cache when all of its mask bits lie
                            // inside the cache's group mask, using the low 32 bits only. For
                            // example, core 0x3 and cache 0xFF give 0x3 & 0xFF = 0x3, a match;
                            // core 0x300 gives 0 and no match.
                            if ((((UIntPtr)coreInfo[i].ProcessorMask).ToUInt32() & (ulong)cache.GroupMask.Mask.ToUInt32()) == ((UIntPtr)coreInfo[i].ProcessorMask).ToUInt32())
                            {
                                cpuEx.Is3DVCache = true;
                            }
                        }

                        foreach (var cpuSetInfo in cpuSetInfoList)
                        {
                            SYSTEM_CPU_SET_INFORMATION_EX ex = new SYSTEM_CPU_SET_INFORMATION_EX(cpuSetInfo, false);
                            logicalInfoList.Add(ex);
                        }
                    }
                    else
                    {
                        //Loop L3Cache List to check is LPE-Core
                        bool anyMatch = false;
                        foreach (var cache in cacheInfo._L3CacheList)
                        {
                            // The same containment test is run against each L3 cache. An E-core
                            // whose core sits under no L3 cache is marked LPE below.
                            if ((((UIntPtr)coreInfo[i].ProcessorMask).ToUInt32() & (ulong)cache.GroupMask.Mask.ToUInt32()) == ((UIntPtr)coreInfo[i].ProcessorMask).ToUInt32())
                            {
                                anyMatch = true;
                            }
                        }

                        foreach (var cpuSetInfo in cpuSetInfoList)
                        {
                            SYSTEM_CPU_SET_INFORMATION_EX ex = new SYSTEM_CPU_SET_INFORMATION_EX();
                            ex.CPU_SET_Info = cpuSetInfo;
                            if (cpuSetInfo.IsECore)
                                ex.IsLPECore = !anyMatch;
                            else
                                ex.IsLPECore = false;

                            logicalInfoList.Add(ex);
                        }
                    }

                    cpuDict.Add(cpuEx, logicalInfoList);
                    // Drops the entries just assigned, so the next core starts at the right
                    // position in the working list.
                    tempCpuInfo._list.RemoveRange(0, coreCount);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error(ex.ToString());
                // Clears the shared static even though cpuDict was passed by ref; through the
                // constructor these are the same field.
                TheCpuDict = null;
            }

        }

        /// <summary>
        /// Lowercases each Win32_Processor Manufacturer value and returns at the first one
        /// containing "intel" or "amd". It returns "Unknown" only if no instance matches.
        /// </summary>
        public static string GetCpuManufacturer()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Manufacturer FROM Win32_Processor");
            foreach (var item in searcher.Get())
            {
                string manufacturer = item["Manufacturer"].ToString().ToLower();
                if (manufacturer.Contains("intel"))
                {
                    return "Intel";
                }
                else if(manufacturer.Contains("amd"))
                {
                    return "AMD";
                }
            }

            return "Unknown";
        }

        /// <summary>
        /// Uses the same two-call pattern with RelationCache and passes each cache record to
        /// CacheInfo, which decides X3D and the cache lists used by BuildCPUInfo. Errors here go to
        /// the console, not to the event log.
        /// </summary>
        public static void GetSystemCPUCacheInfo(out CacheInfo cacheInfo)
        {
            //Query Cache Info
            ulong returnedLength = 0;

            List<CACHE_RELATIONSHIP> cacheInfos = new List<CACHE_RELATIONSHIP>();

            if (!GetLogicalProcessorInformationEx(LOGICAL_PROCESSOR_RELATIONSHIP.RelationCache, IntPtr.Zero, out returnedLength))
            {
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                {
                    Console.WriteLine("\t\tError : Fail to call Win32 API GetLogicalProcessorInformationEx for required buffer size");
                    cacheInfo = null;
                    return;
                }

                //Allocate buffer
                IntPtr logicalProcessorInformationExPtr = Marshal.AllocHGlobal((int)returnedLength);

                //Retrieve relationship information
                if (!GetLogicalProcessorInformationEx(LOGICAL_PROCESSOR_RELATIONSHIP.RelationCache, logicalProcessorInformationExPtr, out returnedLength))
                {
                    Console.WriteLine("\t\tError : Fail to call Win32 API GetLogicalProcessorInformationEx to get Cache Info");
                    cacheInfo = null;
                    return;
                }

                try
                {
                    // Records are stepped at a fixed marshalled size. Each one is still checked
                    // for RelationCache before its Cache part is kept.
                    int size = Marshal.SizeOf(typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE));
                    int offset = (int)returnedLength / size;
                    IntPtr ptr = logicalProcessorInformationExPtr;

                    for (int i = 0; i < offset; i++)
                    {
                        SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE logicalProcessorInfo = (SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE)Marshal.PtrToStructure(
                            ptr, typeof(SYSTEM_LOGICAL_PROCESSOR_INFORMATION_EX_CACHE));

                        //Filter cache information
                        if (logicalProcessorInfo.RealationShip == LOGICAL_PROCESSOR_RELATIONSHIP.RelationCache)
                        {
                            cacheInfos.Add(logicalProcessorInfo.Cache);
                        }
                        ptr += size;
                    }
                }
                finally
                {
                    //Free buffer
                    Marshal.FreeHGlobal(logicalProcessorInformationExPtr);
                }
            }

            OMENEventSource.Log.Info($"GetSystemCPUCacheInfo Cache count: {cacheInfos.Count}");
            foreach (var item in cacheInfos)
            {
                OMENEventSource.Log.Info($"GetSystemCPUCacheInfo Cache size: {item.CacheSize}, Level: {item.Level}");
            }
            cacheInfo = new CacheInfo(cacheInfos);
            OMENEventSource.Log.Info($"GetSystemCPUCacheInfo Is X3D: {cacheInfo.X3D}");
        }

        /// <summary>
        /// Uses an empty marker file, IsHybridCore under Program Files\IXVEVO, whose presence means
        /// hybrid. The file is deleted, then recreated only for a hybrid CPU. Returns true when the
        /// stored state changed: for example, a file was present (old true) and the CPU is now
        /// non-hybrid (new false). Any exception returns false.
        /// </summary>
        public bool SaveCPUInfo()
        {
            try
            {
                string RegDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO"), "IsHybridCore");
                OMENEventSource.Log.Info("SaveCPUInfo save path: " + RegDir);
                bool oldValue = false;
                bool newValue = false;

                if (File.Exists(RegDir))
                {
                    oldValue = true; // old value if true
                    File.Delete(RegDir);
                }

                if (TheCpuInfo.IsHybrid)
                {
                    newValue = true; // true if Hybrid
                    File.Create(RegDir).Close();
                }

                return oldValue != newValue;    // true if old value != new value;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.ToString());
                return false;
            }
           
        }

        /// <summary>
        /// Writes an empty marker file, IsSupportCoreAffinity, when core affinity is supported.
        /// That means every non-hybrid CPU, and hybrid CPUs with at least as many P-cores as
        /// E-cores; for example, 6 P and 8 E fails the test. The old file is deleted first, so an
        /// unsupported CPU leaves no file.
        /// </summary>
        public void SaveSupportInfo()
        {
            try
            {
                string RegDir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "IXVEVO"), "IsSupportCoreAffinity");               
                OMENEventSource.Log.Info("SaveSupportInfo save path: " + RegDir);

                if (File.Exists(RegDir))
                {
                    File.Delete(RegDir);
                }

                bool IsSupport = false;
                if (TheCpuInfo.IsHybrid)
                {
                    if (TheCpuInfo.pCoreCount >= TheCpuInfo.eCoreCount)
                    {
                        IsSupport = true;
                    }
                }
                else
                {
                    IsSupport = true;
                }

                if (IsSupport)
                {
                    File.Create(RegDir).Close();
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(e.ToString());
                
            }
        }

    }
}
