/*
 * Plain data holders for per-application performance rows. AppMenuItem carries display strings for
 * CPU, GPU, RAM and network use, the raw AppPerfItem those figures belong to, and a command typed
 * to that same item, while ProcInfoDto carries a process's id, name, private working set and
 * processor time.
 */
using System.Management;
using Prism.Commands;
using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.Core.UI.Common.Models.Homepage
{
    public class AppMenuItem
    {
        #region Variables
        #endregion

        #region Properties
        public string MenuIcon { get; set; }
        public string MenuName { get; set; }
        public string MenuData_CPU { get; set; }
        public string MenuData_GPU { get; set; }
        public string MenuData_RAM { get; set; }
        public string MenuData_NET { get; set; }
        public string Command { get; set; }
        public AppPerfItem MenuData_Raw { get; set; }
        #endregion

        #region commands
        /// <summary>
        /// Its parameter type is AppPerfItem, the same type as MenuData_Raw.
        /// </summary>
        public virtual DelegateCommand<AppPerfItem> DataCommand { get; set; }
        #endregion

    }

    public class AppPerfItem
    {
        public int PID = 0;
        public double CPU = 0;
        public double GPU = 0;
        /// <summary>
        /// RAM is an unsigned 64-bit count, unlike the double-valued CPU, GPU and Network fields.
        /// </summary>
        public ulong RAM = 0;
        public double Network = 0;
        public string Name;
        public string Path;
    }

    public class ProcInfoDto
    {
        public int PID;
        public string Name;
        public ulong PrivWorkSet;
        public ulong ProcTimeInPerc;
    }
}
