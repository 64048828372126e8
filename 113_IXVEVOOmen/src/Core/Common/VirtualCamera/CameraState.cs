/*
 * Holds a camera's name, streaming flag, process ID and process name, all as plain settable
 * strings.
 */
using IXVEVO.Omen.Core.Common.VirtualCamera;

namespace IXVEVO.Omen.Core.Common.VirtualCamera
{
    public class CameraState
    {
        public string CameraName { get; set; }

        public string IsStreaming { get; set; }

        public string Pid { get; set; }

        public string ProcessName { get; set; }
    }
}
