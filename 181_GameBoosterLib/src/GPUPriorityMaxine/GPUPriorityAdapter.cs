/*
 * Raises or restores the GPU scheduling priority class of the processes in ProcessManagement's GPU
 * priority white list. Boost and Resume first enable the increase-base-priority privilege on this
 * process's own token. They then call SetGPUPriority on each listed process, with the realtime or
 * the normal class. SetGPUPriority opens the target by id, reads its current class, sets the new
 * one and reads it again so the change is logged. Both support queries report false.
 */
using GameBoosterLib.ProcessOptimize;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace GameBoosterLib.GPUPriorityMaxine
{

    public class GPUPriorityAdapter
    {

        const uint TOKEN_QUERY = 0x00000008;//Needed to query information in an access token.（http://msdn.microsoft.com/en-us/library/aa374920.aspx）
        const uint TOKEN_ADJUST_PRIVILEGES = 0x00000020;//Needed to enable or disable the privileges in an access token.（http://msdn.microsoft.com/en-us/library/aa374920.aspx）
        const int SE_PRIVILEGE_ENABLED = 0x00000002;
        const int PROCESS_ALL_ACCESS = 0x001fffff;
        const string SE_DEBUG_NAME = "SeDebugPrivilege";

        const string SE_INC_BASE_PRIORITY_NAME = "SeIncreaseBasePriorityPrivilege";

        /// <summary>
        /// The numeric values are passed unchanged to the Gdi32 scheduling calls, so they must stay
        /// as listed.
        /// </summary>
        public enum D3DKMT_SCHEDULINGPRIORITYCLASS
        {
            D3DKMT_SCHEDULINGPRIORITYCLASS_IDLE = 0,
            D3DKMT_SCHEDULINGPRIORITYCLASS_BELOW_NORMAL = 1,
            D3DKMT_SCHEDULINGPRIORITYCLASS_NORMAL = 2,
            D3DKMT_SCHEDULINGPRIORITYCLASS_ABOVE_NORMAL = 3,
            D3DKMT_SCHEDULINGPRIORITYCLASS_HIGH = 4,
            D3DKMT_SCHEDULINGPRIORITYCLASS_REALTIME = 5

        }

        /// <summary>
        /// Class applied by Boost. Resume applies the normal class below, not whatever class the
        /// process had before.
        /// </summary>
        private D3DKMT_SCHEDULINGPRIORITYCLASS BOOST_PARAM = D3DKMT_SCHEDULINGPRIORITYCLASS.D3DKMT_SCHEDULINGPRIORITYCLASS_REALTIME;
        private D3DKMT_SCHEDULINGPRIORITYCLASS RESUME_PARAM = D3DKMT_SCHEDULINGPRIORITYCLASS.D3DKMT_SCHEDULINGPRIORITYCLASS_NORMAL;

        static GPUPriorityAdapter _instance;

        /// <summary>
        /// Created on first access and then kept, with the private constructor blocking other
        /// instances.
        /// </summary>
        public static GPUPriorityAdapter Instance
        {
            get
            {

                if (_instance == null)
                {
                    _instance = new GPUPriorityAdapter();
                }
                return _instance;
            }
        }

        private GPUPriorityAdapter() { }

        /// <summary>
        /// Both queries return a completed false, so callers awaiting them never see support.
        /// </summary>
        public Task<bool> GetMaxineSupport()
        {
            return Task.FromResult(false);
        }
        public Task<bool> GetSupport()
        {
            return Task.FromResult(false);
        }

        public bool Boost()
        {
            // &= evaluates both sides, so each remaining process is still handled after a failed
            // privilege step or a failed process. Any failure makes the returned flag false.
            var result = EnableTokenPrivileges();
            foreach (var item in ProcessManagement.Instance.GPUPriorityWhiteList.ProcessTable.Values)
            {
                result &= SetGPUPriority(item, BOOST_PARAM);
            }
            OMENEventSource.Log.Info("GPUPriorityMaxine Boost " + result.ToString());
            return result;
        }
        public bool Resume()
        {
            var result = EnableTokenPrivileges();
            foreach (var item in ProcessManagement.Instance.GPUPriorityWhiteList.ProcessTable.Values)
            {
                result &= SetGPUPriority(item, RESUME_PARAM);
            }
            OMENEventSource.Log.Info("GPUPriorityMaxine Resume " + result.ToString());
            return result;
        }

        /// <summary>
        /// Returns false when the token cannot be opened, the privilege name cannot be resolved, or
        /// the adjustment call fails. Each of these paths closes an opened token handle before
        /// returning.
        /// </summary>
        private static bool EnableTokenPrivileges()
        {
            bool result = true;
            IntPtr tokenHandle = IntPtr.Zero;
            try
            {
                // Opens this process's own token with the two rights the adjustment needs: adjust,
                // to change privileges, and query.
                if (!OpenProcessToken(System.Diagnostics.Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out tokenHandle))
                {
                    OMENEventSource.Log.Error("GPUPriorityMaxine open token fail");
                    return false;
                }
                // A single privilege entry, with a count of 1 and the enabled attribute. The
                // lookup below fills in its LUID.
                TokenPrivilegesLuid tp;
                tp._count = 1;
                tp._luid = 0;
                tp._attr = SE_PRIVILEGE_ENABLED;
                // A null host name resolves the privilege on the local system.
                if (!LookupPrivilegeValue(null, SE_INC_BASE_PRIORITY_NAME, ref tp._luid))
                {
                    OMENEventSource.Log.Error("GPUPriorityMaxine LookupPrivilegeValue fail");
                    if (tokenHandle != IntPtr.Zero) { CloseHandle(tokenHandle); tokenHandle = IntPtr.Zero; }
                    return false;
                }

                // Passing false for disable-all means only the listed privilege changes. A zero
                // length and null pointers mean the previous state is not returned.
                if (!AdjustTokenPrivileges(tokenHandle, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    OMENEventSource.Log.Error("GPUPriorityMaxine AdjustTokenPrivileges fail");
                    if (tokenHandle != IntPtr.Zero) { CloseHandle(tokenHandle); tokenHandle = IntPtr.Zero; }
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            if (tokenHandle != IntPtr.Zero) { CloseHandle(tokenHandle); tokenHandle = IntPtr.Zero; }
            return result;
        }

        /// <summary>
        /// Static, so it can be called without the singleton. It returns false only when an
        /// exception is thrown. The classes are read before and after solely to log a transition
        /// such as NORMAL ==&gt; REALTIME.
        /// </summary>
        public static bool SetGPUPriority(System.Diagnostics.Process process, D3DKMT_SCHEDULINGPRIORITYCLASS priority)
        {
            bool result = true;
            IntPtr proc = IntPtr.Zero;
            try
            {
                // Requests full access to the target by its id. The handle is closed after the
                // try/catch whether or not an exception occurred.
                proc = OpenProcess(PROCESS_ALL_ACCESS, false, process.Id);
                D3DKMT_SCHEDULINGPRIORITYCLASS priorityLevel0;
                D3DKMTGetProcessSchedulingPriorityClass(proc, out priorityLevel0);
                D3DKMTSetProcessSchedulingPriorityClass(proc, priority);
                D3DKMT_SCHEDULINGPRIORITYCLASS priorityLevel1;
                D3DKMTGetProcessSchedulingPriorityClass(proc, out priorityLevel1);
                string msg = "process " + process.Id + " " + process.ProcessName + " GPU priority level : " + priorityLevel0.ToString() + " ==> " + priorityLevel1.ToString();
                OMENEventSource.Log.Info("GPUPriorityMaxine " + msg);
            }
            catch (Exception ex)
            {
                result = false;
                OMENEventSource.Log.Error("GPUPriorityMaxine " + ex.ToString());
            }
            if (proc != IntPtr.Zero) { CloseHandle(proc); proc = IntPtr.Zero; }

            return result;
        }

        #region GPU priority dll define
        /// <summary>
        /// Opens an existing local process object.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms684320(v=vs.85).aspx
        /// </summary>
        /// <param name="dwDesiredAccess">dwDesiredAccess</param>
        /// <param name="bInheritHandle">bInheritHandle</param>
        /// <param name="dwProcessId">dwProcessId</param>
        /// <returns>IntPtr</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern IntPtr OpenProcess(
           int dwDesiredAccess,
           bool bInheritHandle,
           int dwProcessId
        );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool CloseHandle(
           IntPtr hHandle
        );
        //Get the priority level of a process
        [DllImport("Gdi32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern long D3DKMTGetProcessSchedulingPriorityClass(
           IntPtr processhandle,
           out D3DKMT_SCHEDULINGPRIORITYCLASS priorityLevel
        );
        //Set the priority level of a process.
        [DllImport("Gdi32.dll", CallingConvention = CallingConvention.StdCall)]
        internal static extern long D3DKMTSetProcessSchedulingPriorityClass(
           IntPtr processhandle,
           D3DKMT_SCHEDULINGPRIORITYCLASS priorityLevel
        );
        //Open the access token of a process.
        [DllImport("advapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool OpenProcessToken(
           IntPtr ProcessHandle, // handle to process
           uint DesiredAccess, // desired access to process
           out IntPtr TokenHandle // handle to open access token
        );
        //Look up the LUID of a privilege name
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool LookupPrivilegeValue(
           string host,
           string name,
           ref long pluid
        );
        //Enable or disable privileges in an access token
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(
           IntPtr htok,
           bool disall,
           ref TokenPrivilegesLuid newst,
           int len,
           IntPtr prev,
           IntPtr relen
        );
        //token privileges with a single LUID
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokenPrivilegesLuid
        {
            /// <summary>
            /// Pack = 1 puts the 8-byte LUID right after the 4-byte count, giving the 16-byte
            /// layout of a token privileges block with one LUID-and-attributes entry. Reordering or
            /// resizing these fields changes what AdjustTokenPrivileges reads.
            /// </summary>
            public int _count;
            public long _luid;
            public int _attr;
        }

        #endregion
    }
}
