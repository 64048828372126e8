/*
 * Reads and writes a monitor's picture mode through VCP feature codes, translating between
 * PictureModes values and the numeric codes each display product uses. The constructor loads the
 * mode-to-code map once. GetCurrentData reads code 0xDC and looks up the matching mode.
 * SetPictureData writes either the mapped code to 0xDC, or the enhance level to 0xDD for
 * HP_ENHANCE. Each hardware call is followed by a wait of CommandDelayTime milliseconds. Product
 * subclasses override the virtual members to change codes, defaults, delays and profile handling.
 */
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Models;
using System;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class AccessoryMonitorPictureBaseModel : AccessoryMonitorBaseModel, IAccessoryMonitorPictureControlModel
    {
        /// <summary>
        /// Maps each mode to the value the monitor reports or accepts on code 0xDC. SetPictureData
        /// indexes it directly, so writing a mode with no entry throws KeyNotFoundException;
        /// HP_ENHANCE is the exception in this class, because it never indexes the map.
        /// </summary>
        protected Dictionary<PictureModes, int> _pictureModeData;

        /// <summary>
        /// Milliseconds to wait after each VCP command before returning; subclasses override it for
        /// slower displays.
        /// </summary>
        public virtual int CommandDelayTime => 80;

        /// <summary>
        /// When true, CirrusPictureControlModel.SetPictureData also reads back brightness and
        /// contrast into the profile after a mode switch.
        /// </summary>
        public virtual bool IsSettingDataInfo => false;
        public virtual bool IsResetByManually => false;
        public virtual bool SupportDataByEachMode => false;

        public virtual bool SupportUserDefinedMode => false;

        public AccessoryMonitorPictureBaseModel(DisplayProductEnum displayProduct) : base(displayProduct)
        {
            // The virtual GetPictureModeData runs here, before any derived constructor body, so an
            // override must not depend on state that a derived constructor sets.
            _pictureModeData = GetPictureModeData();
        }

        protected virtual Dictionary<PictureModes, int> GetPictureModeData()
        {
            return AccessoryMonitorDefaultConfigHelper.GetPictureCode(_displayProduct);
        }


        /// <summary>
        /// GetCurrentData
        /// </summary>
        virtual public async Task<PictureModes> GetCurrentData()
        {
            uint _vcpcode = 0x00DC;
            uint _currentValue = 0x00;
            uint _maxValue = 0x00;

            // Starting from a failure status means that a missing display or an exception both
            // fall through to the error branch below.
            NtStatus result = NtStatus.STATUS_INVALID_PARAMETER;
            try
            {
                var handle = GetConnectedDisplay();
                if (handle != null)
                {
                    result = GetVCPFeature(handle.Value, _vcpcode, out _currentValue, out _maxValue);
                    await Task.Delay(CommandDelayTime);
                }
            }
            catch (Exception e)
            {
                this.LogError(AccessoryMonitorPictureConst.ExceptionMessage, "GetCurrentData");
                this.LogError(e.ToString(), "GetCurrentData");
            }

            // On failure the method returns the enum value 0 and logs the code, status and
            // whatever current and max values were read.
            if (result != NtStatus.STATUS_SUCCESS)
            {
                this.LogError(string.Format(AccessoryMonitorPictureConst.VCPGetMessage,
                    _vcpcode, result.ToString(), _currentValue, _maxValue), "GetCurrentData");
                return 0;
            }

            // If the monitor reports a value missing from the map, this returns the enum value 0. If two modes
            // share a value, whichever comes first in the dictionary wins.
            return _pictureModeData.Where(i => i.Value == _currentValue).FirstOrDefault().Key;
        }

        /// <summary>
        /// GetDefaultData
        /// </summary>
        virtual public PictureModes GetDefaultData()
        {
            // ResetDeviceToDefault writes whatever this returns; subclasses replace it with
            // configured or monitor-reported defaults.
            return PictureModes.VIVID;
        }

        /// <summary>
        /// Switch display picture mode according to input mode
        /// </summary>
        virtual public async Task SetPictureData(PictureModes data, HPEnhanceLevel level = HPEnhanceLevel.HIGH)
        {
            // Example: SetPictureData(HP_ENHANCE, LOW) writes (uint)LOW to 0xDD and never touches
            // the map, while SetPictureData(VIVID) writes _pictureModeData[VIVID] to 0xDC.
            uint _vcpcode = data == PictureModes.HP_ENHANCE ? (uint)0xDD : (uint)0xDC;
            uint _value = data == PictureModes.HP_ENHANCE ? (uint)level : (uint)_pictureModeData[data];

            SetVCPValue(_vcpcode, _value);
            await Task.Delay(CommandDelayTime);
        }

        /// <summary>
        /// Reset the display picture mode to its default
        /// </summary>
        virtual public async Task ResetDeviceToDefault(HPEnhanceLevel level = HPEnhanceLevel.HIGH)
        {
            await SetPictureData(GetDefaultData(), HPEnhanceLevel.HIGH);
        }

        /// <summary>
        /// Set IXVEVO Media Enhance Level
        /// </summary>
        virtual public Task SetHPEnhanceLevel(HPEnhanceLevel level)
        {
            // Products with an enhance level override this; on the base model callers get
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get IXVEVO Media Enhance Level
        /// </summary>
        virtual public Task<HPEnhanceLevel> GetHPEnhanceLevel()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// GetCustomPictureName
        /// </summary>
        virtual public async Task<string> GetCustomPictureName(PictureModes mode, IntPtr? handle = null)
        {
            // The optional handle is first resolved by GetTargetDisplayHandle, and the static
            // configuration helper is then queried for that display.
            var targetHandle = await GetTargetDisplayHandle(handle);

            return MonitorVCPConfiguration.GetCustomPictureName(mode, targetHandle);
        }

        /// <summary>
        /// GetCustomPictureSupport
        /// </summary>
        virtual public async Task<List<PictureModes>> GetCustomPictureSupport(IntPtr? handle = null)
        {
            // Resolves the display the same way as GetCustomPictureName before asking which custom
            // picture modes it supports.
            var targetHandle = await GetTargetDisplayHandle(handle);

            return MonitorVCPConfiguration.GetCustomPictureSupport(targetHandle);
        }
    }
}
