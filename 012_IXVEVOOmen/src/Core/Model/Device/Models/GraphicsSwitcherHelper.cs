using Newtonsoft.Json.Linq;//For legacy BIOS support
using System;
using System.Windows;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    /// <summary>
    /// Works out once per process which graphics-switching modes the firmware reports, trying the
    /// newer command first and the legacy one only if that gives nothing.
    /// </summary>
    public class GraphicsSwitcherHelper
    {
        static byte? _SupportedModes = null;

        public const byte SupportMode_None = 0;            //No DDS, no switcher        
        public const byte SupportMode_Legacy = 0x06;       //DDS using legacy APIs(instead of HSA APIs)
        public const byte SupportMode_DiscrerteUMA = 0x05; //DDS which on discrete graphics, switch desktop to UMA before sleep or shut down
        public const byte SupportMode_HybridUMA = 0x03;    //DDS which on MUX Dynamic, switch desktop to UMA before sleep or shut down
        public const byte SupportMode_DDS = 0x08;          //DDS have no limitation
        public const byte SupportMode_Discrete = 0x04;     //Graphic switcher only provide discrete graphics mode
        public const byte SupportMode_Hybrid = 0x02;       //Graphic switcher only provide hybrid graphics mode
        public const byte SupportMode_UMA = 0x01;          //Graphic switcher only provide UMA mode

        //New HSA WMI APIs
        const string WMI_RETURN_CODE = "returnCode";
        const string WMI_RETURN_DATA = "returnData";

        #region INVALID_COMMAND_ERROR
        /// <summary>
        /// command is invalid, not exist commandID or commandType
        /// -- previous design intent : commands is ready after Power-On (return data 1 means ok)
        /// -- actual                 : commands is not ready after Power-On (return data INVALID_COMMAND_VALUE = 3, INVALID_COMMAND_TYPE = 4)
        /// This code is to map this situations to be considered "not-ready" (we want retry during those situation)
        /// </summary>
        const int INVALID_COMMAND_VALUE = 3;
        const int INVALID_COMMAND_TYPE = 4;
        #endregion

        /// <summary>
        /// Get supported HgPixMode if current System and OS supports it
        /// </summary>
        public static byte SupportedModes
        {
            get
            {
                // Only a result other than SupportMode_None is cached, so a not-ready firmware
                // at first query is asked again on a later read.
                if (!_SupportedModes.HasValue)
                {
                    byte modes = SupportMode_None;
                    JObject jobj = null;

                    //a. new method, check WMI HPCommandBuffer support
                    bool bNeedLegacy = true;
                    try
                    {
                        jobj = OmenHsaClient.ExecuteBiosWmiCommand(131080, 40, 4, new byte[4], 128);
                    }
                    catch (Exception exp)
                    {
                        OMENEventSource.Log.Error("GraphicsSwitcherHelper: SupportedModes (new) error " + exp.Message);
                        VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GraphicsSwitcherHelper: SupportedModes (new) error " + exp.Message);
                        // Records whether the failure was the capability module being unable to
                        // load, so other code can tell that apart from a plain command error.
                        Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = exp.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                    }

                    if( jobj != null)
                    {
                        byte swmode = CheckSupport(false, jobj[WMI_RETURN_CODE].ToObject<int>(), jobj[WMI_RETURN_DATA].ToObject<byte[]>());
                        // None here means not-ready or unsupported, so the legacy command is still
                        // tried.
                        if (swmode != SupportMode_None)
                        {
                            modes = swmode;
                            bNeedLegacy = false;
                        }
                    }

                    //b. Old method, compatible for legacy BIOS rich notification
                    if (bNeedLegacy)
                    {
                        JObject jobj1 = null;
                        try
                        {
                            jobj1 = OmenHsaClient.ExecuteBiosWmiCommand(1, 82, 0, null, 4);
                        }
                        catch (Exception exp1)
                        {
                            OMENEventSource.Log.Error("GraphicsSwitcherHelper: SupportedModes (legacy) error " + exp1.Message);
                            VSAppCenterLogger.Instance.SendEvent("RpcCallEvent", "GraphicsSwitcherHelper: SupportedModes (legacy) error " + exp1.Message);
                            Application.Current.Properties[OmenHsaConsts.CAP_MODULE_CANT_LOAD] = exp1.HResult.Equals(OmenHsaConsts.CAP_MODULE_CANT_LOAD_ERROR);
                        }

                        if ( jobj1 != null )
                        {
                            // The legacy path overwrites modes, which is still None at this point,
                            // so nothing from the new path is lost.
                            modes = CheckSupport(true, jobj1[WMI_RETURN_CODE].ToObject<int>(), jobj1[WMI_RETURN_DATA].ToObject<byte[]>());
                        }
                    }

                    if (modes == SupportMode_None)
                    {
                        return modes;
                    }
                    _SupportedModes = modes;
                }

                return _SupportedModes.Value;
            }
        }

        /// <summary>
        /// Check support from WMI call reutrn code and data
        /// </summary>
        public static byte CheckSupport(bool legacy, int code, byte[] data)
        {
            OMENEventSource.Log.Info(string.Format("GraphicsSwitcherHelper: CheckSupport, legacy = {0} , code = {1}, data = {2}", legacy, code, string.Join(" ", data)));

            // Codes 3 and 4 mean the commands are not ready yet after power-on and are treated as
            // no support.
            if (code == INVALID_COMMAND_VALUE || code == INVALID_COMMAND_TYPE)
            {
                return SupportMode_None; // Not-ready
            }
            else if (legacy)
            {
                // Any other code on the legacy path counts as legacy support, without reading the
                // data.
                return SupportMode_Legacy;
            }
            else //New WMI 20MIX
            {
                // The mode byte sits at offset 7, so data must hold at least 8 bytes or this
                // throws.
                return data[7];
            }
        }
        /// <summary>
        /// Support UMA by Graphic Switcher in hardware design only
        /// </summary>
        public static bool SupportedUMAmode
        {
            get
            {
                bool result = false;

                // UMA needs both the platform feature flag and the UMA bit in the firmware modes;
                // either alone gives false.
                if (DeviceModel.OmenPlatform.Feature.Contains(DeviceEnums.DeviceFeature.UMAmode.ToString()))
                {
                    result = (SupportedModes & GraphicsSwitcherHelper.SupportMode_UMA) != 0;
                }
                return result;
            }
        }
    }
}
