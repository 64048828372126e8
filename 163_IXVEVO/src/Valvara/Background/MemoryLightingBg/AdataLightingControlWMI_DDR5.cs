/*
 * Builds the module address list at construction from the board's DIMM slot labels and the device
 * type; every lighting command is later sent to these addresses.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Background.MemoryLightingBg
{
    public partial class AdataLightingControlWMI_DDR5 : MemoryLightingControl
    {

        /// <summary>
        /// Reads the slot labels synchronously. A null result falls back to all four addresses 0xe0
        /// to 0xe6 and returns; otherwise each non-empty label adds one address. Transceiver
        /// desktops map only DIMM 1 to 0xe4 and DIMM 2 to 0xe0, while other devices map DIMM 1 to 4
        /// onto 0xe0, 0xe2, 0xe4 and 0xe6. Unknown labels add nothing, and a label seen twice adds
        /// its address twice.
        /// </summary>
        public AdataLightingControlWMI_DDR5() : base()
        {
            List<string> dimmLocalizations = Task.Run(async () => await SMBiosCmd_GetLocalizationCodeAsync()).Result;
            if (dimmLocalizations == null)
            {
                _slaveAddrList = new List<byte> { 0xe0, 0xe2, 0xe4, 0xe6 };
                this.LogWarn("Memory Lighting AdataLightingControlWMI_DDR5, _slaveAddrList is null, so set a default value.");
                return;
            }

            this.LogInfo($"Memory Lighting AdataLightingControlWMI_DDR5 Current device name = {DeviceModel.DeviceType.ToString()}, SSID = {DeviceModel.ThisSystemID}");

            // An empty result list leaves no addresses, so later sends reach no module.
            foreach (var dimm in dimmLocalizations)
            {
                this.LogInfo($"Memory lighting AdataLightingControlWMI_DDR5 DIMM: {dimm}");
                if (string.IsNullOrEmpty(dimm))
                {
                    continue;
                }

                switch (DeviceModel.DeviceType)
                {
                    case DeviceType.OmenTransceiverDesktopPC:
                    case DeviceType.OmenTransceiverDesktopPCT2:
                        switch (dimm)
                        {
                            case "DIMM 1":
                                _slaveAddrList.Add(0xe4); //DDR Slot 1
                                break;
                            case "DIMM 2":
                                _slaveAddrList.Add(0xe0); //DDR Slot 2
                                break;
                        }
                        break;
                    default:
                        switch (dimm)
                        {
                            case "DIMM 1":
                                _slaveAddrList.Add(0xe0); //DDR Slot 1
                                break;
                            case "DIMM 2":
                                _slaveAddrList.Add(0xe2); //DDR Slot 2
                                break;
                            case "DIMM 3":
                                _slaveAddrList.Add(0xe4); //DDR Slot 3
                                break;
                            case "DIMM 4":
                                _slaveAddrList.Add(0xe6); //DDR Slot 4
                                break;

                        }
                        break;
                }
            }


        }
    }
}
