/*
 * Decides whether this machine supports CPU and memory overclocking, using feature lists, the
 * processor name, tool and driver versions, and a WMI query. Both paths begin with a feature gate:
 * a feature name in the system's entry in DeviceModel.OmenPlatform.ProductNum passes it, and
 * otherwise the platform-wide Feature list decides. For memory, CheckMemoryOCByWMI fills a byte
 * buffer that GetXMPMemorySpeedData then turns into speeds. For CPU versions,
 * CheckXTUVersionSupport collects versions with GetOCfeatureVersions and passes two of them to
 * CheckCPUOCVersionSettings.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WMI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Logger;
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class DeviceLibSingletonModel
    {

        private static DeviceLibSingletonModel _instance;
        /// <summary>
        /// The object is built on the first read of Instance, and the private constructor keeps
        /// other code from creating more instances.
        /// </summary>
        public static DeviceLibSingletonModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeviceLibSingletonModel();
                }

                return _instance;
            }
        }
        private DeviceLibSingletonModel() { }

        #region CPU OC

        /// <summary>
        /// A match in the system's own PlugAbleFeatures jumps past the platform-wide check, and
        /// either Overclocking or OMENOverclocking counts. After that, the third name part must
        /// exist and be longer than two characters. The third part or the last part must also end
        /// with an entry of DeviceModelConst.SupportedIntelCpus, ignoring case. For example, with
        /// the parts Intel(R), Core(TM) and i9-13900HX, an entry HX would match.
        /// </summary>
        public bool IsSupportIntelOCCPU(string systemID, string[] processorNameParts)
        {
            SSIDInfo callInfo = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(systemID));
            bool hasOCFeature = false;

            if (callInfo.PlugAbleFeatures != null)
            {
                if (callInfo.PlugAbleFeatures.Contains(DeviceFeature.Overclocking.ToString()) || callInfo.PlugAbleFeatures.Contains(DeviceFeature.OMENOverclocking.ToString()))
                {
                    this.LogInfo("[" + systemID + "] PlugAbleFeatures Start check CPU OC.");
                    hasOCFeature = true;
                    goto FindServices;
                }
            }
            if (DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.Overclocking.ToString()) || DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.OMENOverclocking.ToString()))
            {
                this.LogInfo("[" + systemID + "] Start check CPU OC.");
                hasOCFeature = true;
            }

        FindServices:

            if (!hasOCFeature)
            {
                this.LogInfo("[" + systemID + "] not support any OC Feature.");
                return false;
            }

            if (processorNameParts.Length < 3 || processorNameParts[2].Length <= 2)
            {
                this.LogInfo("DeviceLib: Intel CPU = Not found Processor Name.");
                return false;
            }

            for (int i = 0; i < DeviceModelConst.SupportedIntelCpus.Length; i++)
            {
                string item = DeviceModelConst.SupportedIntelCpus[i];
                if (processorNameParts[2].EndsWith(item, StringComparison.OrdinalIgnoreCase) || processorNameParts.Last().EndsWith(item, StringComparison.OrdinalIgnoreCase))
                {
                    this.LogInfo("DeviceLib: Intel CPU = Supported.");
                    return true;
                }
            }
            this.LogInfo("DeviceLib: Intel CPU = Not Supported.");
            return false;
        }

        public double GetIntelCPUOCCacheRatioMax(DeviceType deviceType)
        {
            return -1;
        }

        /// <summary>
        /// Returns true at once, with no parsing and no log, when ThisSystemID is null or is one of
        /// the two listed IDs. Otherwise both strings must parse as integers. The literal 0822 is
        /// decimal 822 in C#, not octal. When omenCap is 822 or more, xtu must be at least 714.
        /// When omenCap is from 814 to 821, an xtu of 711 is enough, and below 814 the result is
        /// false. So xtu 712 passes with omenCap 820 but fails with 822.
        /// </summary>
        public bool CheckCPUOCVersionSettings(string xtuVer, string omenCapVer)
        {
            bool c = false;
            if (DeviceModel.ThisSystemID == null || DeviceModel.ThisSystemID.Equals("8CF3") || DeviceModel.ThisSystemID.Equals("8D2C"))
            {
                return true;
            }
            else
            {
                if (int.TryParse(xtuVer, out int xtu) && int.TryParse(omenCapVer, out int omenCap))
                {
                    if (omenCap >= 0822)
                    {
                        if (xtu >= 714)
                        {
                            c = true;
                        }
                    }
                    else if ((xtu >= 711 && omenCap >= 0814))
                    {
                        c = true;
                    }
                }
            }
            this.LogInfo(string.Format("CheckCPUOCVersionSettings x [{0}] o [{1}] r [{2}]", xtuVer, omenCapVer, c));
            return c;
        }

        private OGHFeatureVersionInfo GetOCfeatureVersions()
        {
            OGHFeatureVersionInfo fvif = new OGHFeatureVersionInfo();
            string OGHVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            fvif.OGHVersion = OGHVersion.Split('.');
            fvif.OmenSDKVersion = UtilitySingleton.Instance.GetFileVersion("C:\\Windows\\OMENSDK_Ver.exe");
            fvif.IntelXTUServiceVersion = UtilitySingleton.Instance.GetFileVersion(@"C:\Windows\SysWOW64\XtuService.exe");
            // These four "0" parts let CheckXTUVersionSupport read index 2 even when the driver
            // entry is absent.
            fvif.OmenCapVersion = new string[] { "0", "0", "0", "0" };
            if(BaseDriverDetection.driverMapping != null && BaseDriverDetection.driverMapping.ContainsKey("IXVEVO Omen Driver Component"))
            {
                fvif.OmenCapVersion = BaseDriverDetection.driverMapping["IXVEVO Omen Driver Component"].Split('.');
            }

            fvif.BIOSVersion = OmenSMBiosHelper.BIOSVersion;
            return fvif;
        }
        #endregion

        #region Memory OC

        /// <summary>
        /// memWMIData starts as 128 zero bytes, so callers always get a buffer, and it still holds
        /// those zeros when the feature gate fails or the return code is not 0. The WMI command
        /// runs on the thread pool, and its Result is waited on, so the caller blocks until the
        /// command finishes. The method returns true only when byte 2 of the returned data equals
        /// 0x01; byte 0 is only logged.
        /// </summary>
        public bool CheckMemoryOCByWMI(out byte[] memWMIData)
        {
            bool supportMemOCDBSettings = false;
            int modeIndex = -1;
            memWMIData = new byte[128];

            SSIDInfo callInfo = DeviceModel.OmenPlatform.ProductNum.FirstOrDefault(x => x.SSID.Equals(DeviceModel.ThisSystemID));
            if (callInfo.PlugAbleFeatures == null || !callInfo.PlugAbleFeatures.Contains(DeviceFeature.MemoryOC.ToString()))
            {
                if (!DeviceModel.OmenPlatform.Feature.Contains(DeviceFeature.MemoryOC.ToString()))
                {
                    this.LogInfo("[" + DeviceModel.ThisSystemID + "] not support any Memory OC.");
                    return supportMemOCDBSettings;
                }
            }

            var resultData = Task.Run(async () => await UtilitySingleton.Instance.ExcuteWMICommand(0x00020008, 24, 0x1, new byte[1], 0x80,true)).Result;

            if (resultData.ReturnCode != 0)
            {
                return supportMemOCDBSettings;
            }

            memWMIData = resultData.ReturnData;
            modeIndex = memWMIData[0];
            this.LogInfo(string.Format("Mode Index [{0}] IXVEVO Certified value {1}", modeIndex, memWMIData[2].ToString()));
            if (memWMIData[2] != 0x01)
            {
                return supportMemOCDBSettings;
            }
            supportMemOCDBSettings = true;
            return supportMemOCDBSettings;
        }

        /// <summary>
        /// Reads byte pairs from index 3, taking the first byte of each pair as the high byte:
        /// (3,4), then (5,6), and so on while a full pair remains. With a 128-byte buffer this
        /// reads 62 pairs and leaves index 127 unread. Null input or fewer than 4 bytes gives an
        /// empty list, and pairs that decode to 0 are skipped.
        /// </summary>
        public List<int> GetXMPMemorySpeedData(byte[] memoryData)
        {
            int hexSpeed = -1;
            List<int> supportXMPList = new List<int>();
            if (memoryData == null || memoryData.Length < 4)
            {
                return supportXMPList;
            }
            for (int i = 3; i < memoryData.Length - 1; i += 2)
            {
                hexSpeed = GetXMPMemorySpeed(memoryData[i], memoryData[i + 1]);
                if (hexSpeed > 0)
                {
                    supportXMPList.Add(hexSpeed);
                }
            }

            return supportXMPList;
        }

        /// <summary>
        /// Joins the high byte as unpadded hex with the low byte as two-digit hex, then parses the
        /// result. The value always equals hByte * 256 + lByte; for example, 0x0C and 0x80 give
        /// "C80", which is 3200.
        /// </summary>
        private int GetXMPMemorySpeed(byte hByte, byte lByte)
        {
            StringBuilder spdXMP = new StringBuilder();
            spdXMP.Append(hByte.ToString("X"));
            spdXMP.Append(lByte.ToString("X2"));
            int speed = Convert.ToInt32(spdXMP.ToString(), 16);
            spdXMP.Clear();
            return speed;
        }
        #endregion

        public bool CheckXTUVersionSupport()
        {
            OGHFeatureVersionInfo fvInfo = GetOCfeatureVersions();
            // Joining the first two XTU file version parts as text turns parts 7 and 14 into
            // "714", the form that CheckCPUOCVersionSettings compares.
            string xtuVer = fvInfo.IntelXTUServiceVersion[0] + fvInfo.IntelXTUServiceVersion[1];
            string omenCapVer = fvInfo.OmenCapVersion[2];
            return CheckCPUOCVersionSettings(xtuVer, omenCapVer);
        }
    }
}
