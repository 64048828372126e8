/*
 * Shared helpers for the auto-overclocking module, reached through one lazily created Instance.
 * The CPU check runs once and its result is cached. The BIOS link lookup matches this system's ID
 * against platform lists. Number strings are parsed with a fixed culture. GetNewAutoOCData reads
 * intelligent.json and reduces its profiles to a champion (best XtuScore) and a speed (best
 * MaxFrequency) pair. GetActiveCoreViewModel turns per-core ratios into numbered label rows.
 */
using System;
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using System.Collections.Generic;
using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
using IXVEVO.Omen.Core.Common;
using Newtonsoft.Json;
using IXVEVO.Omen.CommonData;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Profiles.Common;

namespace IXVEVO.Omen.AutoOverclockingModule.Models
{
    public sealed class AutoOverclockingSingletonModel
    {
        private const string logPrefix = "[AutoOCSingletonModel]";
        private static AutoOverclockingSingletonModel _instance;

        /// <summary>
        /// A null value means the CPU has not been checked yet; IsIntelTGLI5 fills it on first read
        /// and reuses it after that.
        /// </summary>
        private bool? _isIntelTGLI5CPU;
        public static AutoOverclockingSingletonModel Instance
        {
            get
            {
                // The first access is not locked, so two threads reading Instance at the same time
                // could each create their own object.
                if (_instance == null)
                {
                    _instance = new AutoOverclockingSingletonModel();
                }

                return _instance;
            }
        }
        public bool IsIntelTGLI5
        {
            get
            {
                if (_isIntelTGLI5CPU == null)
                {
                    _isIntelTGLI5CPU = IsIntelTGLI5CPU();
                }

                return (bool)_isIntelTGLI5CPU;
            }
        }

        private bool IsIntelTGLI5CPU()
        {
            var val = false;
            // The "I5" match is case-sensitive, and the Intel SDK is only initialized when it
            // passes. A false result is cached the same way as a true one.
            if (HardwareInfo.ProcessorNameString.Contains("I5"))
            {
                if (OmenHsaClient.InitializeIntelSDK())
                {
                    string cpuFamily = OmenHsaClient.OverclockingInfo.CPUFamily;
                    if (cpuFamily.ToLower().Equals("tigerlake"))
                    {
                        val = true;
                    }
                }
            }

            return val;
        }
        /// <summary>
        /// Returns the fallback page unless platformDict holds deviceType and a platform whose
        /// SSIDList contains thisSystemID. In that case the first such platform's UndervoltingBIOS
        /// is returned as-is, even when it is null.
        /// </summary>
        public string GetBIOSDownloadPageLink(Dictionary<DeviceEnums.DeviceType, List<PlatformInfo>> platformDict, DeviceEnums.DeviceType deviceType, string thisSystemID)
        {
            string str = "https://support.vendor.example/us-en/drivers";
            if (platformDict != null && platformDict.ContainsKey(deviceType))
            {
                PlatformInfo thisPlatformInfo = platformDict[deviceType].FirstOrDefault(x => x.DetaileInfo.SSIDList.Contains(thisSystemID));
                if (thisPlatformInfo != null)
                {
                    str = thisPlatformInfo.DetaileInfo.UndervoltingBIOS;
                }
            }

            return str;
        }

        public double GetStringToDoubleWithEN(string doubleStr)
        {
            // The pattern accepts an optional sign, digits, and an optional dot with more digits.
            // So "-12.5" parses, while "1e3", ".5" and "1,5" give NaN. Regex.IsMatch throws on a
            // null argument.
            string pattern = @"^[\+\-]?[\d]+(\.[\d]+$)?$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(doubleStr, pattern))
            {
                return double.NaN;
            }
            return double.Parse(doubleStr, AutoOverclockingConsts.MathCultureInfo);
        }

        public ObservableCollection<OcProfile> GetNewAutoOCData()
        {
            ObservableCollection<OcProfile> ocProfiles = null;
            // Returns null when the file is missing, cannot be deserialized, or holds fewer than
            // two profiles.
            string filePath = Path.Combine(CommonConsts.SystemSaveDir, "intelligent.json");
            if (File.Exists(filePath) == false)
                return ocProfiles;
            List<OcProfile> newAutoOCProfiles = null;
            try
            {
                using (StreamReader file = File.OpenText(filePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    newAutoOCProfiles = (List<OcProfile>)serializer.Deserialize(file, typeof(List<OcProfile>));
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{logPrefix} GetNewAutoOCData error [{ex.Message}]", nameof(GetNewAutoOCData));
                return ocProfiles;
            }
            // At least two profiles are needed so a distinct speed profile can be picked.
            if (newAutoOCProfiles == null || newAutoOCProfiles.Count < 2)
            {
                return ocProfiles;
            }

            // OrderBy is stable, so Last returns the last of any tied top entries in file order.
            OcProfile championProfile = newAutoOCProfiles.OrderBy(x => x.XtuScore).Last();
            OcProfile speedProfiles = newAutoOCProfiles.OrderBy(x => x.MaxFrequency).Last();
            // If the champion and speed picks match on both frequency and score, speed becomes the
            // entry at index 1 by descending frequency. For example, with (5.0, 900) and (4.8,
            // 800), both picks land on the first entry, so speed becomes the 4.8 profile. Ties can
            // make index 1 another profile at the same frequency.
            if (championProfile.MaxFrequency == speedProfiles.MaxFrequency && championProfile.XtuScore == speedProfiles.XtuScore )
            {
                speedProfiles = newAutoOCProfiles.OrderByDescending(x => x.MaxFrequency).ToList()[1];
            }
            // ValueMode 0 tags the champion and 1 tags the speed profile.
            championProfile.ValueMode = 0;
            championProfile.ImgPath = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/champion.jpg";
            // The offset is scaled down by 1000 on the deserialized object. Each call rereads the
            // file, so the scaling is not applied twice.
            championProfile.CoreVoltageOffset = championProfile.CoreVoltageOffset / 1000;

            speedProfiles.ValueMode = 1;
            speedProfiles.ImgPath = "/IXVEVO.Omen.AutoOverclockingModule;component/Assets/speed.png";
            speedProfiles.CoreVoltageOffset = speedProfiles.CoreVoltageOffset / 1000;

            ocProfiles = new ObservableCollection<OcProfile>(){
                                championProfile,
                                speedProfiles
                                };

            return ocProfiles;
        }

        /// <summary>
        /// Makes one row per ratio, numbered from 1, with a singular label on the first row and a
        /// plural label after. Small-core ratios [42, 40] give "1 Active Core (Small)"/"42" and "2
        /// Active Cores (Small)"/"40". Other titles give "1 Active Core " (with a trailing space)
        /// and "2 Active Cores". ToString("0") rounds, so 42.6 shows as "43".
        /// </summary>
        public ActiveCoreModel GetActiveCoreViewModel(string aTitle, List<decimal> activeCoreRatio)
        {
            var settings = new ActiveCoreModel()
            {
                ActiveCoreRatios = new ObservableCollection<CoreModel>()
            };

            settings.ActiveCoreTitle = aTitle;
            var _strPostFix = "Active Core";
            // The small-core label is chosen only when the title exactly equals the resource text.
            if (aTitle.Equals(Properties.Resources.Text_Small_Core_Ratio_Multiplier))
            {
                var smallText = "(Small)";
                for (var i = 0; i < activeCoreRatio.Count; i++)
                {
                    var _postfix = _strPostFix + "s " + smallText;
                    if (i == 0)
                    {
                        _postfix = _strPostFix + " " + smallText;
                    }
                    settings.ActiveCoreRatios.Add(new CoreModel()
                    {
                        PrefixText = string.Format("{0} {1}", (i + 1), _postfix),
                        PostFixText = activeCoreRatio[i].ToString("0")
                    });
                }
            }
            else
            {
                for (var i = 0; i < activeCoreRatio.Count; i++)
                {
                    var _postfix = _strPostFix + "s";
                    if (i == 0)
                    {
                        _postfix = _strPostFix + " ";
                    }
                    settings.ActiveCoreRatios.Add(new CoreModel()
                    {
                        PrefixText = string.Format("{0} {1}", (i + 1), _postfix),
                        PostFixText = activeCoreRatio[i].ToString("0")
                    });
                }
            }
            return settings;
        }
    }
    
    [Serializable]
    public class OcObject
    {
        public decimal CpuAcoresRatio;
        public decimal CacheCoreRatio;
        public decimal CoreVoltageOffset;
        public decimal BenchmarkScore;
    }

    /// <summary>
    /// Auto Overclocking settings Active Core View Model.
    /// </summary>
    public class ActiveCoreModel
    {
        public string ActiveCoreTitle { get; set; }
        public ObservableCollection<CoreModel> ActiveCoreRatios { get; set; }
    }
    /// <summary>
    /// One display row: PrefixText is the numbered core label, and PostFixText is the ratio
    /// formatted as a whole number.
    /// </summary>
    public class CoreModel
    {
        public string PrefixText { get; set; }
        public string PostFixText { get; set; }
    }
}
