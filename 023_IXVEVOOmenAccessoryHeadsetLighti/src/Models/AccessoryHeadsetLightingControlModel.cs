/*
 * Drives the lighting of HID-attached headsets and earbuds through AccessoryHeadSetHelper.
 * Initialize must run first: it stores the headset info, resolves the HID index from PID, VID and
 * compare string, and opens profile storage, and every later call addresses the device by that
 * index. SetHeadsetLED turns one lighting setting into one helper call chosen by mode, after
 * scaling green and blue and adjusting the colors for some headset types. GetFWHIDInfo reads
 * firmware data only to log it. SetInitializeLightingColor reads the product number to give
 * matching earbuds a white default static color. Several calls block on helper tasks through
 * Result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Enums;
using Ixvevo.Bridge.Client.SDKs.McuHeadSetSDK.Structures;
using IXVEVO.Omen.Core.Common.Extensions;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models.AudioDevice;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.AudioDevice.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Windows.Media;
using System.Text;

using Ixvevo.Bridge.Client.SDKs.McuSDK2;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;


namespace IXVEVO.Omen.AccessoryHeadsetLightingModule.Models
{
    using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting;
    public class AccessoryHeadsetLightingControlModel : BaseHeadsetLightingModel, IAccessoryHeadsetLightingControlModel
    {
        public void Initialize(HeadsetInformation headsetInfo)
        {
            _headsetInfoData = headsetInfo;
            // Blocks on the helper task; an index of -1 means no matching device was found.
            _headsetInfoData.HIDIndex = AccessoryHeadSetHelper.Initialize(_headsetInfoData.PID,
                _headsetInfoData.VID,
                _headsetInfoData.CompareString).Result;
            // HeadsetAttached is only set to true here and never cleared, so a failed lookup
            // leaves whatever value it had before.
            if (_headsetInfoData.HIDIndex != -1)
            {
                HeadsetAttached = true;
            }
            _storage = ProfileService.ProfileFactory.CreateProfileStorage(GetHeadsetRegRootPath());
        }

        public async Task<HeadSetErrorCode> SetHeadsetLED(HeadsetLightingData headsetSettings)
        {
            // While a profile change is in progress the request is refused with IS_BUSY and
            // nothing is sent to the device.
            if (IsProfileChanged)
            {
                return HeadSetErrorCode.IS_BUSY;
            }
            HeadSetErrorCode result = HeadSetErrorCode.Success;
            List<HeadSetRGBColor> colors = new List<HeadSetRGBColor>();
            // Red passes through unchanged, while green and blue are scaled by colorGShift and
            // colorBShift and rounded back to a byte.
            foreach (var color in headsetSettings.LEDColors)
            {
                colors.Add(new HeadSetRGBColor()
                {
                    R = color.R,
                    G = (byte)Math.Round(color.G * colorGShift),
                    B = (byte)Math.Round(color.B * colorBShift)
                });
            }
            switch (headsetSettings.LEDMode)
            {
                case HeadsetLightingEnum.Static:


                    // Only the first color is used; an empty LEDColors list makes First throw
                    // InvalidOperationException.
                    var setColor = colors.First();
                    // An all-black static color is sent as 1,1,1 instead of 0,0,0, so choosing
                    // black still sends the lowest nonzero level on every channel.
                    if (setColor.R == 0 && setColor.G == 0 && setColor.B == 0)
                    {
                        setColor.R = 1;
                        setColor.G = 1;
                        setColor.B = 1;
                    }
                    result = await AccessoryHeadSetHelper.SetHeadsetStaticColorAsync(_headsetInfoData.HIDIndex, setColor);
                    break;
                case HeadsetLightingEnum.Breathing:
                    result = await AccessoryHeadSetHelper.SetHeadsetAnimationAsync(_headsetInfoData.HIDIndex,
                               HeadsetAnimation.Blinking,
                               colors, headsetSettings.LEDinterval);
                    break;
                case HeadsetLightingEnum.ColorShift:
                    // Earbuds given a single color get a copy of it appended, so the animation
                    // call receives two identical entries, for example [red] becomes [red, red].
                    if (_headsetInfoData.HeadsetType == OMENHeadsets.OMEN_EARBUDS &&
                        colors.Count == 1)
                    {
                        colors.Add(new HeadSetRGBColor()
                        {
                            R = colors[0].R,
                            G = colors[0].G,
                            B = colors[0].B
                        });
                    }
                    result = await AccessoryHeadSetHelper.SetHeadsetAnimationAsync(_headsetInfoData.HIDIndex,
                              HeadsetAnimation.Blinking,
                              colors, headsetSettings.LEDinterval);
                    break;
                case HeadsetLightingEnum.OFF:
                    // Cordless headsets are turned off by sending the static color 1,1,1; other
                    // types get an LED stop command.
                    if (_headsetInfoData.HeadsetType == OMENHeadsets.OMEN_CORDLESS)
                    {
                        result = await AccessoryHeadSetHelper.SetHeadsetStaticColorAsync(_headsetInfoData.HIDIndex, new HeadSetRGBColor()
                        {
                            R = 1,
                            G = 1,
                            B = 1
                        });
                    }
                    else
                    {
                        result = await AccessoryHeadSetHelper.SetHeadsetLEDStopAsync(_headsetInfoData.HIDIndex);
                    }
                    break;
            }
            // Results for Static mode are not logged; every other mode logs its mode and result.
            if (headsetSettings.LEDMode != HeadsetLightingEnum.Static)
                this.LogInfo($"AccessoryHeadSet SetHeadSetLED {headsetSettings.LEDMode}, {result}"
                    , nameof(SetHeadsetLED));

            return result;
        }
        public void GetFWHIDInfo()
        {
            // Headset types ordered before OMEN_EARBUDS in the enum skip every firmware query.
            if(_headsetInfoData.HeadsetType < OMENHeadsets.OMEN_EARBUDS)
                return;
            var tag = $"AccessoryHeadSet Get {_headsetInfoData.HeadsetType}";
            // Each of the three reads starts from "Error", so a failed read logs that word next to
            // its return code.
            string arrayString = "Error";
            HIDReturnData hidData;
            hidData = AccessoryHeadSetHelper.GetProductNumberAsync(_headsetInfoData.HIDIndex).Result;
            if (hidData.ReturnCode == HeadSetErrorCode.Success)
            {
                // The product number bytes are decoded as ASCII text.
                arrayString = Encoding.ASCII.GetString((byte[])hidData.ReturnValue);
            }
            this.LogInfo
            (
              $"{tag} Product Number {arrayString} {hidData.ReturnCode}",
              nameof(GetFWHIDInfo)
            );
            arrayString = "Error";
            hidData = AccessoryHeadSetHelper.GetSerialNumberAsync(_headsetInfoData.HIDIndex).Result;
            if (hidData.ReturnCode == HeadSetErrorCode.Success)
            {
                arrayString = Encoding.ASCII.GetString((byte[])hidData.ReturnValue);
            }
            this.LogInfo
            (
              $"{tag} Serial Number {arrayString} {hidData.ReturnCode}",
              nameof(GetFWHIDInfo)
            );
            arrayString = "Error";
            hidData = AccessoryHeadSetHelper.GetUserDataAsync(_headsetInfoData.HIDIndex).Result;
            if (hidData.ReturnCode == HeadSetErrorCode.Success)
            {
                arrayString = string.Empty;
                var tempByte = (byte[])hidData.ReturnValue;
                // Only the first six bytes of user data are logged, each as two-digit hex; bytes
                // 26 and 255 give "0x1A 0xFF ".
                for (int i = 0; i < 6; ++i)
                {
                    arrayString += "0x" + tempByte[i].ToString("X2") + " ";
                }
            }
            this.LogInfo
            (
              $"{tag} User Data {arrayString} {hidData.ReturnCode}",
              nameof(GetFWHIDInfo)
            );
        }

        public IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType GetHeadsetType()
        {
            // Returns Headset for every headset type, earbuds included.
            IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType retVal = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset;
            if (_headsetInfoData.HeadsetType == OMENHeadsets.OMEN_EARBUDS)
                retVal = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums.AccessoryType.Headset;
            return retVal;
        }

        protected override void SetInitializeLightingColor(LightingData lightingSet)
        {
            // Only earbuds are checked; for other types the lighting set is left unchanged.
            if (_headsetInfoData.HeadsetType == OMENHeadsets.OMEN_EARBUDS)
            {
                var productNumberInfo = AccessoryHeadSetHelper.GetProductNumberAsync(_headsetInfoData.HIDIndex).Result;
                // The product number must read successfully, be non-null and contain
                // PRODUCT_NUMBER_ZAZU_WHITE as ASCII text before the default is changed.
                if (productNumberInfo.ReturnCode == HeadSetErrorCode.Success &&
                   productNumberInfo.ReturnValue != null &&
                   Encoding.ASCII.GetString((byte[])productNumberInfo.ReturnValue).Contains(PRODUCT_NUMBER_ZAZU_WHITE))
                {
                    // The static mode's color list is replaced with one white entry, 255,255,255
                    // taken from Brushes.White.
                    lightingSet.HeadsetLightingDatas[HeadsetLightingEnum.Static].LEDColors =
                       new List<HeadSetRGBColor>() { new HeadSetRGBColor()
                          {
                             R = Brushes.White.Color.R,
                             G = Brushes.White.Color.G,
                             B = Brushes.White.Color.B
                          },
                       };
                }
            }



        }

    }
}
