/*
 * Holds internal string constants: titles for the CPU, GPU and MEMORY sub-views, and pipe names
 * for the CPU and GPU monitors.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons
{
    class OMENOverclockingConsts
    {
        #region SubView Title
        internal const string SUBVIEW_TITLE_CPU = @"CPU";
        internal const string SUBVIEW_TITLE_GPU = @"GPU";
        internal const string SUBVIEW_TITLE_MEMORY = @"MEMORY";
        #endregion

        #region PipeName
        /// <summary>
        /// Each pipe name is a full type-name style string, so it stays unique per monitor view
        /// model.
        /// </summary>
        internal const string PIPE_NAME_CPU_MONITOR = "IXVEVO.Omen.OMENOverclockingModule.CPUIntel.CPUMonitorViewModel";
        internal const string PIPE_NAME_GPU_MONITOR = "IXVEVO.Omen.OMENOverclockingModule.CPUIntel.GPUMonitorViewModel";
        #endregion
    }
}
