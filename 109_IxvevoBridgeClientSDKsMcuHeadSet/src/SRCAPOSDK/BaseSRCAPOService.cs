/*
 * Abstract base for headset audio-effect driver services. It holds the headset served, the driver
 * source and a native handle, and sends the shared calls to one of two native API sets chosen by
 * DriverSourceName. Each shared method calls the driver with the handle and then reads the
 * driver's last-error code, so that code matches the call only if nothing else reaches the driver
 * in between. Initialization, value get and set, reset and info are left to subclasses.
 * DriverSourceName must be set before use, because it picks the API set.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums;
using System;
using System.Text;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK
{
  internal abstract class BaseSRCAPOService
  {

    #region Constants

    /// <summary>
    /// Length of the zeroed byte buffer that receives the content-type text, so at most 512 ASCII
    /// characters come back.
    /// </summary>
    protected const int APODriverBufferSize = 512;
    protected const string APODriverFile = @"C:\windows\system32\seapo64.dll";
    protected const string APOUSB1DriverFile = @"C:\windows\system32\SECOMN64U1.dll";
    protected const string APONativeDriverFile = @"C:\windows\system32\SECOMN64.dll";

    #endregion Constants

    #region Fields

    /// <summary>
    /// Starts as IntPtr.Zero and is passed unchanged to every driver call in this class; nothing
    /// here assigns it.
    /// </summary>
    protected IntPtr _apoHandle = IntPtr.Zero;

    #endregion Fields

    #region Properties

    public OMENHeadsets OMENHeadset { get; set; }
    /// <summary>
    /// With a source other than NativeAPO or USB1, InitializeAPOSettings returns the unknown-error
    /// code without calling the driver, while the content-type methods fall through to the USB1 API
    /// set.
    /// </summary>
    public DriverSources DriverSourceName { get; set; }

    #endregion Properties


    #region Construction

    protected BaseSRCAPOService()
    {
    }

    #endregion Construction

    #region Methods

    public abstract SEAPOCOMAPI_MESSAGE InitializeAPO();
    public abstract SEAPOCOMAPI_MESSAGE InitializeAPOWithGUID(string guid);
    public abstract SEAPOCOMAPI_MESSAGE UnInitializeAPO();

    public SEAPOCOMAPI_MESSAGE InitializeAPOSettings(APOTYPE apoType)
    {
      // Stays the result when DriverSourceName matches neither case.
      SEAPOCOMAPI_MESSAGE ret = SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_ERROR_UNKNOWN;
      switch (DriverSourceName)
      {
        case DriverSources.NativeAPO:
          // The driver gets the enum member's name as text, so APOTYPE.EFX is sent as "EFX"; the
          // status is then fetched separately through GetLastError.
          Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_SetAPOType(_apoHandle, apoType.ToString());
          ret = (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_GetLastError();
          break;
        case DriverSources.USB1:
          Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_SetAPOType(_apoHandle, apoType.ToString());
          ret = (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_GetLastError();
          break;
      }
      return ret;
    }

    public abstract SEAPOCOMAPI_MESSAGE InitializeAPOSettings(APOTYPE apoType, APOIOTYPE apoIOType, APOContentType apoContentType);
    public abstract float GetAPOValue(APOParameterID parameterID);
    public abstract SEAPOCOMAPI_MESSAGE SetAPOValue(APOParameterID parameterID, float setValue);

    public SEAPOCOMAPI_MESSAGE SetAPOContentType(APOContentType contentType)
    {
      // This uses the native API set for NativeAPO and the USB1 API set for every other driver source.
      if (DriverSourceName == DriverSources.NativeAPO)
      {
        Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_SetContentType(_apoHandle, contentType.ToString());
        return (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_GetLastError();
      }
      Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_SetContentType(_apoHandle, contentType.ToString());
      return (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_GetLastError();
    }
    public SEAPOCOMAPI_MESSAGE GetAPOContentTypeString(out string typeString)
    {
      // A new zero-filled buffer for each call, so bytes the driver leaves unwritten stay NUL.
      byte[] _strOutput = new byte[APODriverBufferSize];
      SEAPOCOMAPI_MESSAGE ret;
      if (DriverSourceName == DriverSources.NativeAPO)
      {
        Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_GetContentType(_apoHandle, _strOutput);
        ret = (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APONativeAPIs.SEAPOCOMAPI_GetLastError();
      }
      else
      {
        Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_GetContentType(_apoHandle, _strOutput);
        ret = (SEAPOCOMAPI_MESSAGE)Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.ProtocolAPIs.APOUSB1APIs.SEAPOCOMAPI_GetLastError();
      }
      // Decodes all 512 bytes and trims NULs from both ends, so "OverDesk" followed by zeros
      // becomes "OverDesk"; the text is produced even when ret reports a failure.
      typeString = Encoding.ASCII.GetString(_strOutput).Trim('\0');
      return ret;
    }

    public abstract void ResetToDefault();
    public abstract ReturnValueStructure GetAPOInfo();
    
    #endregion Methods
  }
}
