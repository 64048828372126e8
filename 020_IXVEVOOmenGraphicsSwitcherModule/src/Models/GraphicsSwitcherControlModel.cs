/*
 * Implements the graphics-switcher control model on top of an OmenHsaClient. It writes the chosen
 * mode to the BIOS through a WMI write command and reads the current mode back through the same
 * client. It picks a default mode by searching the machine's video controllers for one hardware
 * ID. Setting the mode blocks the caller until the asynchronous BIOS call finishes, and only a
 * return code of -1 is logged as an error.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IXVEVO.Omen.GraphicsSwitcherModule.Models
{
    public class GraphicsSwitcherControlModel : IGraphicsSwitcherControlModel
    {
        private OmenHsaClient _hsaClient = new OmenHsaClient();

        /// <summary>
        /// 設定Graphics模式
        /// </summary>
        public void SetGraphicsMode(GraphicsSwitcherMode mode)
        {
            int returnCode = -1;
            // Runs the async client call on the thread pool and waits on it, so callers get a
            // plain synchronous method; returnCode keeps its -1 start value unless the call
            // assigns it.
            Task.Run(async () =>
            {
                returnCode = await _hsaClient.BiosWmiCmd_Set(
                    GraphicsSwitcherConst.WMI_CMD_WRITE_BIOS_CONFIG,
                    GraphicsSwitcherConst.WMI_CMD_TYPE,
                    new byte[] { Convert.ToByte(mode), 0, 0, 0 });
            }).Wait();

            if (returnCode == -1)
            {
                this.LogError("SetGraphicMode Error", nameof(SetGraphicsMode));
            }
        }

        public GraphicsSwitcherMode GetGraphicsMode()
        {
            return _hsaClient.GetGraphicsMode();
        }

        public GraphicsSwitcherMode GetDefaultGraphicsMode()
        {
            GraphicsSwitcherMode switcherMode = GraphicsSwitcherMode.Optimus;

            // Any controller whose PNP device ID contains the constant switches the default from
            // Optimus to Discrete; with no match, or no controllers at all, Optimus is returned.
            var query = HardwareInfo.VideoControllers.Where(i => i.PNPDeviceID.Contains(GraphicsSwitcherConst.HWID_NV_RTX2070_SUPER_MAXQ)).FirstOrDefault();
            if (query != null)
            {
                switcherMode = GraphicsSwitcherMode.Discrete;
            }

            return switcherMode;
        }

        public bool LaunchNVDDS()
        {
            return OmenHsaClient.LaunchNVDDS();
        }
    }
}
