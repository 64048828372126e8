/*
 * Single shared helper that keeps one driver service per headset type and turns headset-level
 * requests into driver parameter reads and writes. Each headset is first mapped to a driver
 * source: sources ordered before NativeAPO are refused with -1, NativeAPO gets an SRCNativeAPO and
 * the USB1 headsets get an SRCUSB1APO. InitializeSDK or InitializeSDKWithGuid must succeed before
 * the feature, equalizer, info and reset calls, which look up the service in the shared list and
 * return -1 when none is found. UnInitializeSDK drops the service, so the next initialization
 * builds a new one.
 */
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using System;
using System.Collections.Generic;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.CMediaSDK.Structures;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.SRCAPOSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;

namespace Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.VendorHelpers
{
  internal class SRCAPOHelper : IVendorHelper
  {
    #region Fields

    /// <summary>
    /// Holds at most one service per OMENHeadset, because a new service is added only after
    /// FindIndex finds none for that headset.
    /// </summary>
    private List<BaseSRCAPOService> listAPOService;

    #endregion Fields

    #region Instance 

    private static SRCAPOHelper _instance;
    public static SRCAPOHelper Instance
    {
      get
      {
        // Created on first access and reused afterwards; the list of services therefore lives as
        // long as the process.
        return _instance ?? (_instance = new SRCAPOHelper());
      }
    }

    private SRCAPOHelper() { listAPOService = new List<BaseSRCAPOService>(); }

    #endregion Instance

    #region Private methods

    /// <summary>
    /// Offset added to an EqualizerBands value to reach its APOParameterID, so a band with value 0
    /// maps to parameter 6.
    /// </summary>
    private const int EQBAND_SHIFT = 6;
    private const int VALUE_MULTIPLE = 100;
    /// <summary>
    /// Midpoint of the 0..100 scale that corresponds to a flat (0) equalizer band.
    /// </summary>
    private const double EQ_GAP = 50;
    private const double UI_GAP = 18;
    /// <summary>
    /// Headsets not named in the switch keep the Cmedia default.
    /// </summary>
    private DriverSources GetDriverSourceFromHeadsetType(OMENHeadsets _headset)
    {
      DriverSources driverSource = DriverSources.Cmedia;
      switch (_headset)
      {
        case OMENHeadsets.NativeAPO:
          driverSource = DriverSources.NativeAPO;
          break;
        case OMENHeadsets.MimzyHP:
        case OMENHeadsets.Incredisonic:
        case OMENHeadsets.Poly:
          driverSource = DriverSources.USB1;
          break;
      }
      return driverSource;
    }

    #endregion Private methods

    #region Public methods
    public int InitializeSDK(OMENHeadsets headset)
    {
      BaseSRCAPOService realAPOService = null;
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      // Refuses any source that sorts before NativeAPO in DriverSources; the check depends on that
      // enum's numeric order.
      if (driverSrouce < DriverSources.NativeAPO)
        return -1;
      int findIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      // An existing service is only re-initialized; the EFX settings step below runs only for a
      // newly created service.
      if (findIndex >= 0)
        return (int)listAPOService[findIndex].InitializeAPO();

      switch (driverSrouce)
      {
        case DriverSources.NativeAPO:
          realAPOService = new SRCNativeAPO()
          {
            OMENHeadset = headset,
            DriverSourceName = driverSrouce
          };
          break;
        case DriverSources.USB1:
          realAPOService = new SRCUSB1APO()
          {
            OMENHeadset = headset,
            DriverSourceName = driverSrouce
          };
          break;
      }
      if (realAPOService == null)
        return -1;
      // The service is listed before it is initialized and taken off the list again if
      // initialization fails, so a later call creates a fresh one and applies the EFX settings.
      listAPOService.Add(realAPOService);
      SEAPOCOMAPI_MESSAGE initApoRet = realAPOService.InitializeAPO();
      if (initApoRet != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_SUCCESS)
      {
        listAPOService.Remove(realAPOService);
        return (int)initApoRet;
      }

      // Sets the APO type to EFX only after the driver has initialized.
      initApoRet = realAPOService.InitializeAPOSettings(APOTYPE.EFX);
      if (initApoRet != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_SUCCESS)
      {
        // The driver is uninitialized, the service is taken off the list, and the settings error
        // code is returned.
        realAPOService.UnInitializeAPO();
        listAPOService.Remove(realAPOService);
      }


      return (int)initApoRet;
    }
    public int InitializeSDKWithGuid(OMENHeadsets headset, Guid guid)
    {
      BaseSRCAPOService realAPOService = null;
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return -1;
      int findIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (findIndex >= 0)
        return (int)listAPOService[findIndex].InitializeAPOWithGUID("{" + guid.ToString() + "}");

      switch (driverSrouce)
      {
        case DriverSources.NativeAPO:
          realAPOService = new SRCNativeAPO()
          {
            OMENHeadset = headset,
            DriverSourceName = driverSrouce
          };
          break;
        case DriverSources.USB1:
          realAPOService = new SRCUSB1APO()
          {
            OMENHeadset = headset,
            DriverSourceName = driverSrouce
          };
          break;
      }
      if (realAPOService == null)
        return -1;
      // Same order as InitializeSDK: the service is added, removed if GUID initialization fails,
      // and uninitialized and removed if the EFX settings fail.
      listAPOService.Add(realAPOService);
      SEAPOCOMAPI_MESSAGE initApoRet = realAPOService.InitializeAPOWithGUID("{" + guid.ToString() + "}");
      if (initApoRet != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_SUCCESS)
      {
        listAPOService.Remove(realAPOService);
        return (int)initApoRet;
      }

      initApoRet = realAPOService.InitializeAPOSettings(APOTYPE.EFX);
      if (initApoRet != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_SUCCESS)
      {
        realAPOService.UnInitializeAPO();
        listAPOService.Remove(realAPOService);
      }


      return (int)initApoRet;
    }
    public int UnInitializeSDK(OMENHeadsets headset)
    {
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return -1;
      int ret = -1;
      int findIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (findIndex == -1)
        return ret;
      // Returns the driver's uninitialize code, while the service is removed from the list
      // whatever that code is.
      ret = (int)listAPOService[findIndex].UnInitializeAPO();
      listAPOService.RemoveAt(findIndex);
      return ret;
    }
    public ReturnValueStructure GetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName)
    {
      // Stays -1 for an unsupported headset, a headset with no service, or an unlisted feature.
      ReturnValueStructure retStruct = new ReturnValueStructure { ReturnCode = -1 };
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return retStruct;

      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return retStruct;
      float featureValue = listAPOService[serviceIndex].GetAPOValue(APOParameterID.Global_EQ_settings);

      switch (featureName)
      {
        case SpeakerFeatures.Equalizer:
          featureValue = listAPOService[serviceIndex].GetAPOValue(APOParameterID.Enable_EQ);
          break;
        case SpeakerFeatures.Surround:
          featureValue = listAPOService[serviceIndex].GetAPOValue(APOParameterID.Surround);
          break;
        case SpeakerFeatures.UnderOnDesk:
          string typeString;
          var ret = listAPOService[serviceIndex].GetAPOContentTypeString(out typeString);
          if (ret != SEAPOCOMAPI_MESSAGE.SEAPOCOMAPI_SUCCESS)
            featureValue = 0;
          else
          {
            // Enum.Parse throws ArgumentException when the driver text names no APOContentType
            // member.
            APOContentType type = (APOContentType)Enum.Parse(typeof(APOContentType), typeString);
            // OverDesk reads as enabled (1); any other content type reads as 0.
            featureValue = (type == APOContentType.OverDesk) ? 1 : 0;
          }
          break;
        default:
          return retStruct;
      }
      retStruct.ReturnCode = 0;
      // A negative driver value is treated as an error and copied into ReturnCode, and it is still
      // reported as text in ReturnValue.
      if (featureValue < 0)
        retStruct.ReturnCode = (int)featureValue;
      retStruct.ReturnValue = featureValue.ToString();
      return retStruct;
    }
    public ReturnValueStructure SetSpeakerFeatureEnable(OMENHeadsets headset, SpeakerFeatures featureName, bool enable)
    {
      ReturnValueStructure retStruct = new ReturnValueStructure { ReturnCode = -1 };
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return retStruct;
      // Maps the flag to the driver's 1/0 form.
      float setValue = 0;
      if (enable)
        setValue = 1;

      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return retStruct;
      // Global EQ settings are switched on before any feature change, including for an unlisted
      // feature that then returns -1.
      listAPOService[serviceIndex].SetAPOValue(APOParameterID.Global_EQ_settings, 1);
      switch (featureName)
      {
        case SpeakerFeatures.Equalizer:
          listAPOService[serviceIndex].SetAPOValue(APOParameterID.Enable_EQ, setValue);
          break;
        case SpeakerFeatures.Surround:
          listAPOService[serviceIndex].SetAPOValue(APOParameterID.Surround, setValue);
          break;
        case SpeakerFeatures.UnderOnDesk:
          // Disabling restores AnyContent; enabling selects OverDesk.
          APOContentType type = APOContentType.AnyContent;
          if (enable)
            type = APOContentType.OverDesk;
          listAPOService[serviceIndex].SetAPOContentType(type);
          break;
        default:
          return retStruct;
      }
      // Set once the matching case has run; the status codes from the set calls are not checked
      // here.
      retStruct.ReturnCode = 0;
      return retStruct;
    }
    public ReturnValueStructure GetDriverInfo(OMENHeadsets headset)
    {
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return new ReturnValueStructure { ReturnCode = -1 };

      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return new ReturnValueStructure { ReturnCode = -1 };

      // Hands back the service's own info structure, including its return code.
      return listAPOService[serviceIndex].GetAPOInfo();
    }

    /// <summary>
    /// Equalizer UI: Lowest –50 dB/0.0 dB/Highest +50 dB
    /// HP Key: 0 -> +2400
    /// APO: 0.36
    /// </summary>
    public ReturnValueStructure GetEqualizerValue(OMENHeadsets headset, EqualizerBands Band)
    {
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return new ReturnValueStructure { ReturnCode = -1 };
      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return new ReturnValueStructure { ReturnCode = -1 };
      int retValue = 0;
      // Adjsut the APO valus to the range of EQ UI display, and to avoid the APO value bigger than 1
      double gapValue = 0.36;
      // Gets the band's driver parameter from the band value plus EQBAND_SHIFT.
      APOParameterID _parmID = (APOParameterID)((int)Band + EQBAND_SHIFT);
      var realValue = listAPOService[serviceIndex].GetAPOValue(_parmID) * VALUE_MULTIPLE;
      // The driver value runs 0 to 1. It is scaled to 0..100, centred on 50 and multiplied by
      // 0.36. So 0.0 gives -18, 0.5 gives 0, 0.75 gives 9 and 1.0 gives 18. Round gives the
      // nearest whole step, so 0.6 gives 3.6 and is reported as 4.
      if (realValue == EQ_GAP)
        retValue = 0;
      else
        retValue = (int)Math.Round((realValue - EQ_GAP) * gapValue);
        

      return new ReturnValueStructure
      {
        ReturnCode = 0,
        ReturnValue = retValue.ToString()
      };
    }

    /// <summary>
    /// Equalizer UI: Lowest –50 dB/0.0 dB/Highest +50 dB
    /// HP Key: 0 -> +2400
    /// APO: 0.36
    /// </summary>
    public ReturnValueStructure SetEqualizerValue(OMENHeadsets headset, EqualizerBands Band, int value)
    {
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return new ReturnValueStructure { ReturnCode = -1 };
      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return new ReturnValueStructure { ReturnCode = -1 };
      APOParameterID _parmID = (APOParameterID)((int)Band + EQBAND_SHIFT);
      // Adjsut the APO valus to the range of EQ UI display, and to avoid the APO value bigger than 1
      double gapValue = 100 / 36.0; 
      float setValue = 0;
      // Inverse of GetEqualizerValue with factor 100/36 ≈ 2.778: 9 gives 50 + 25 = 75, sent as
      // 0.75; -18 gives 0; 18 gives 100, sent as 1.0. Values beyond ±18 are passed on unclamped,
      // so 27 becomes 1.25.
      if (value == 0)
        setValue = (float)EQ_GAP;
      else if (value > 0)
        setValue = (float)(EQ_GAP + value * gapValue);
      else
        setValue = (float)(EQ_GAP - Math.Abs(value) * gapValue);
      
      listAPOService[serviceIndex].SetAPOValue(_parmID, setValue / VALUE_MULTIPLE);
      return new ReturnValueStructure
      {
        ReturnCode = 0
      };
    }
    public ReturnValueStructure SetAPOValueToDefault(OMENHeadsets headset)
    {
      DriverSources driverSrouce = GetDriverSourceFromHeadsetType(headset);
      if (driverSrouce < DriverSources.NativeAPO)
        return new ReturnValueStructure { ReturnCode = -1 };
      int serviceIndex = listAPOService.FindIndex(x => x.OMENHeadset == headset);
      if (serviceIndex == -1)
        return new ReturnValueStructure { ReturnCode = -1 };
      // The reset values are defined by the service subclass; this method always reports 0 once a
      // service exists.
      listAPOService[serviceIndex].ResetToDefault();
      return new ReturnValueStructure
      {
        ReturnCode = 0
      };
    }
    #endregion Public methods
  }
}
