/*
 * Takes the default picture mode from the monitor itself rather than from configuration. It reads
 * VCP code 0xDE once and maps the reported value through the picture code map. It caches the mode
 * only when a matching entry is found, so failed reads are tried again on the next call.
 */
using System.Linq;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using static IXVEVO.Omen.Core.Common.Monitor.MonitorVCPConfiguration;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Models
{
    public class EwokPictureControlModel : JawaPictureControlModel
    {
        public EwokPictureControlModel(string rootName, DisplayProductEnum displayProduct) : base(rootName, displayProduct)
        {
        }

        public override PictureModes GetDefaultData()
        {
            // A cached non-NONE value skips the hardware read entirely.
            if (_defaultData != PictureModes.NONE)
            {
                return _defaultData;
            }

            uint _vcpcode = 0x00DE;
            uint _currentValue = 0x00;
            uint _maxValue = 0x00;

            // Starts as a failure, so a missing display or an exception reaches the logging branch
            // below.
            NtStatus result = NtStatus.STATUS_INVALID_PARAMETER;
            try
            {
                var handle = GetConnectedDisplay();
                if (handle != null)
                {
                    result = GetVCPFeature(handle.Value, _vcpcode, out _currentValue, out _maxValue);
                }
            }
            catch (System.Exception e)
            {
                this.LogError(AccessoryMonitorPictureConst.ExceptionMessage, "GetDefaultData");
                this.LogError(e.ToString(), "GetDefaultData");
            }

            if (result != NtStatus.STATUS_SUCCESS)
            {
                this.LogError(string.Format(AccessoryMonitorPictureConst.VCPGetMessage,
                    _vcpcode, result.ToString(), _currentValue, _maxValue), "GetDefaultData");
                // Nothing is cached on failure, so the next call reads from the monitor again.
                return 0;
            }

            // A reported value that is not in the picture map returns 0 and caches nothing.
            if (!_pictureModeData.Any(i => i.Value == _currentValue))
            {
                return 0;
            }
            // When several modes share the reported value, the first in dictionary order is
            // cached.
            _defaultData = _pictureModeData.Where(i => i.Value == _currentValue).First().Key;
            return _defaultData;
        }
    }
}
