using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;

namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public interface IVirtualAudioModel
    {
        /// <summary>
        /// For get support capture device list
        /// </summary>
        List<string> GetSupportedCaptureDevice();

        /// <summary>
        /// For get support render device list
        /// </summary>
        List<string> GetSupportedRenderDevice();

        /// <summary>
        /// For sending command to helper
        /// </summary>
        void SendPipeToHelper(PipeCommand command, object obj = null);
    }
}
