/*
 * Takes a process snapshot through NtQuerySystemInformation and provides the filters that
 * ProcessProvider applies. GetProcesses grows its buffer until the call succeeds, then walks the
 * chained entries into a PID-keyed dictionary. CheckParent and IsSystemOrOmenProcessByName decide
 * parent links and which names to skip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.Core.Common.Utilities.ProcessMonitor
{
    /// <summary>
    /// 进程信息
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Name is decoded while the snapshot is alive; Process.ImageName.Buffer points into that
        /// native buffer, which GetProcesses frees before returning.
        /// </summary>
        public struct SystemProcess
        {
            public string Name;
            public SystemProcessInformation Process;
        }
        
        /// <summary>
        /// 获取当前用户权限下所有的进程
        /// </summary>
        public static Dictionary<int, SystemProcess> GetProcesses()
        {
            int currSize;
            Dictionary<int, SystemProcess> processes = new Dictionary<int, SystemProcess>(256);
            int size = 0x10000;
            IntPtr data = Marshal.AllocHGlobal(size);
            int loopTimes = 0;

            #region Get Buffer

            // Starts at 0x10000 bytes. On any error status the buffer is freed and reallocated at
            // twice the size the call reported, e.g. 0x30000 → 0x60000. After the fourth failure
            // the empty dictionary is returned.
            while (true)
            {
                loopTimes++;
                if ((uint)Win32.NtQuerySystemInformation(SystemInformationClass.SystemProcessInformation, data, size,
                    out currSize) >= 0xC0000000)
                {
                    Marshal.FreeHGlobal(data);
                    if (loopTimes > 3)
                    {
                        return processes;
                    }
                    size = currSize * 2;
                    data = Marshal.AllocHGlobal(size);
                }
                else
                {
                    break;
                }
            }

            #endregion

            SystemProcess sp = new SystemProcess();
            long num = 0;

            #region Loading Processes

            // Each NextEntryOffset is relative to the current entry; the last entry has 0, so it
            // is added and then the loop ends. For a repeated PID the first entry wins.
            do
            {
                sp.Process = (SystemProcessInformation)Marshal.PtrToStructure(
                    new IntPtr(data.ToInt64() + num), typeof(SystemProcessInformation));
                // A name that can't be read becomes empty instead of stopping the walk.
                try
                {
                    sp.Name = sp.Process.ImageName.Read();
                }
                catch
                {
                    sp.Name = string.Empty;
                }

                if (!processes.ContainsKey(sp.Process.ProcessId))
                {
                    processes.Add(sp.Process.ProcessId, sp);
                }

                num += sp.Process.NextEntryOffset;
            }
            while (sp.Process.NextEntryOffset != 0);

            #endregion

            Marshal.FreeHGlobal(data);

            return processes;
        }

        /// <summary>
        /// 检查两个进程父子关系
        /// </summary>
        public static bool CheckParent(SystemProcess child, SystemProcess parent)
        {
            // Accepts the claimed parent only if it started no later than the child and both have
            // the same non-empty name, compared case-sensitively. Any differently named parent
            // gives false, so HasParent ends up false.
            return
                parent.Process.CreateTime <= child.Process.CreateTime &&
                !string.IsNullOrEmpty(parent.Name) &&
                !string.IsNullOrEmpty(child.Name) &&
                parent.Name.Equals(child.Name);
        }

        /// <summary>
        /// Exact, case-sensitive match against a fixed list of shell, runtime, service-host, UWP
        /// host and vendor process names; e.g. "Explorer.EXE" does not match "explorer.exe".
        /// </summary>
        public static bool IsSystemOrOmenProcessByName(string name)
        {
            bool isSystemOrOmenProcessByName = false;
            if (name.Equals("dwm.exe") ||                                                                       // Windows Desktop Manager
                    name.Equals("csrss.exe") ||                                                                 // Client / Server Runtime
                    name.Equals("System.exe") ||
                    name.Equals("explorer.exe") ||                                                              // Windows Explorer
                    name.Equals("ShellExperienceHost.exe") ||                                                   // UWP
                    name.Equals("ApplicationFrameHost.exe") ||                                                  // UWP
                    name.Equals("SearchApp.exe") ||                                                             // UWP
                    name.Equals("svchost.exe") ||                                                               // Windows Service Host
                    name.Equals("NGenuity2Helper.exe") ||
                    name.Equals("AppHelperCap.exe") || name.Equals("NetworkCap.exe") || name.Equals("OmenCap.exe") ||
                    //Light Studio
                    name.Equals("LightStudio-background.exe") || name.Equals("LightStudio-ui.exe") || name.Equals("LightStudioHelper.exe") ||

                    //Omen Command Center
                    name.Equals("IXVEVO.Omen.OmenCommandCenter.exe") || name.Equals("OmenCommandCenterBackground.exe") ||

                    //McAfee
                    name.Equals("macmnsvc.exe") || name.Equals("macompatsvc.exe") || name.Equals("masvc.exe") ||
                    name.Equals("mcshield.exe") || name.Equals("mctray.exe") || name.Equals("mfeatp.exe") ||
                    name.Equals("mfeensppl.exe") || name.Equals("mfeesp.exe") || name.Equals("mfefw.exe") ||
                    name.Equals("mfehcs.exe") || name.Equals("mfemactl.exe") || name.Equals("mfemms.exe") ||
                    name.Equals("mfetp.exe") || name.Equals("mfevtps.exe") || name.Equals("UpdaterUI.exe") ||
                    name.Equals("McUICnt.exe") || name.Equals("mcapexe.exe") || name.Equals("mchost.exe") ||
                    name.Equals("MfeAVSvc.exe") || name.Equals("mchost.exe") || name.Equals("MMSHOST.exe") ||
                    name.Equals("MMSSHOST.exe") || name.Equals("delegate.exe") || name.Equals("ModuleCoreService.exe") ||
                    name.Equals("PEFService.exe") || name.Equals("ProtectedModuleHost.exe") || name.Equals("QcShm.exe"))
            {
                isSystemOrOmenProcessByName = true;
            }
            return isSystemOrOmenProcessByName;
        }
    }
}
