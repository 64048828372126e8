/*
 * Gives the mouse a typed view over raw byte fields held by the shared DeviceInfo base. Version
 * and ID arrays are read-only properties, while lighting, report rate, DPI level and lift cut-off
 * are read and written as enums. These enums are cast to and from single bytes.
 */
using Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Enum;

namespace Ixvevo.Bridge.Client.SDKs.McuSDK2.Mouse.Data
{
  public class DeviceInfo:Ixvevo.Bridge.Client.SDKs.McuSDK2.Common.DataStructure.DeviceInfo
  {
    /// <summary>
    /// The stored array itself is returned, so a caller writing into it changes this object's data.
    /// </summary>
    public byte[] FirmwareVer
    {
      get
      {
        return _firmwareVer;
      }
    }
    public byte[] Dongo_USB_FirmwareVer
    {
      get
      {
        return _dongo_USB_firmwareVer;
      }
    }
    public byte[] Dongo_RF_FirmwareVer
    {
      get
      {
        return _dongo_RF_firmwareVer;
      }
    }

    public byte[] DeviceID
    {
      get
      {
        return _deviceID;
      }
    }
    public byte ProfileNo
    {
      get
      {
        return _profileNo;
      }
    }

    /// <summary>
    /// The getter casts any stored byte to the enum, including values with no named member. The
    /// setter keeps only the low byte of the enum value.
    /// </summary>
    public IndexLightingEffect LogoEffect
    {
      get
      {
        return (IndexLightingEffect)_logoEffect;
      }
      set
      {
        _logoEffect = (byte)value;
      }
    }

    public IndexLightingEffect WheelEffect
    {
      get
      {
        return (IndexLightingEffect)_wheelEffect;
      }
      set
      {
        _wheelEffect = (byte)value;
      }
    }

    public ReportRateLv ReportRateLv
    {
      get
      {
        return (ReportRateLv)_reportRateLevel;
      }
      set
      {
        _reportRateLevel = (byte)value;
      }
    }
    public DPILv DPILv
    {
      get
      {
        return (DPILv)_resolutionLevel;
      }
      set
      {
        _resolutionLevel = (byte)value;
      }
    }
    public LiftCutOffLv LiftCutOffLv
    {
      get
      {
        return (LiftCutOffLv)_liftCutOffLevel;
      }
      set
      {
        _liftCutOffLevel = (byte)value;
      }
    }
  }
}
