/*
 * Serves per-product default data for accessory monitors: picture codes, per-picture-mode
 * settings, overlay, display, lighting and audio defaults, colour lists, gear-switch tables and a
 * few fixed values. Most getters switch on DisplayProductEnum to pick an embedded JSON resource,
 * load it through ConvertJsonObject on first use and keep the result in a static field. Later
 * calls return that same cached instance, so a caller that changes a returned object or collection
 * changes the defaults every later caller sees. Several getters send unlisted products to a
 * fallback table. SettingsDefaultConfiguration also relies on PictureDefaultConfiguration when the
 * requested picture mode has no entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor
{
    /// <summary>
    /// 輔助判斷預設螢幕數據之類
    /// </summary>
    public class AccessoryMonitorDefaultConfigHelper
    {
        /// <summary>
        /// Three crosshair colour lists, filled lazily by CrosshairColorList; each product group in
        /// that method reads exactly one of them, and Type1 is the fallback.
        /// </summary>
        private static List<string> _crosshairColorListType1;   
        private static List<string> _crosshairColorListType2;
        private static List<string> _crosshairColorListType3;
        /// <summary>
        /// Three static lighting colour lists, filled lazily by LightingStaticColorList; Type1 is
        /// shared by the first product group and by the fallback path, so both paths load and
        /// return the same list.
        /// </summary>
        private static List<string> _lightingStaticColorListType1;
        private static List<string> _lightingStaticColorListType2;
        private static List<string> _lightingStaticColorListType3;
        
        ////////////////////Kimura part////////////////////
        
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _kimuraDefaultLightingInfo;
        /// <summary>
        /// Picture-code table that GetPictureCode also returns for any product it does not list, so
        /// it doubles as the fallback table.
        /// </summary>
        private static Dictionary<PictureModes, int> _kimuraPictureCode;

        ////////////////////Turbulence part////////////////////

        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _turbulenceDefaultLightingInfo;
        /// <summary>
        /// Lighting defaults and picture codes for Turbulence; each field stays null until its
        /// getter first runs.
        /// </summary>
        private static Dictionary<PictureModes, int> _turbulencePictureCode;

        ////////////////////Jawa part/////////////////////
        private static DisplayDataInfo _jawaDefaultConfiguration;
        /// <summary>
        /// Jawa lighting and picture-code caches; the Jawa display configuration above is also the
        /// default branch of DisplayDefaultConfiguration.
        /// </summary>
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _jawaDefaultLightingInfo;
        private static Dictionary<PictureModes, int> _jawaPictureCode;
        
        ////////////////////Ewok part/////////////////////
        private static DisplayDataInfo _ewokDefaultConfiguration;
        /// <summary>
        /// Ewok caches, filled on first request by LightingDefaultConfiguration and GetPictureCode.
        /// </summary>
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _ewokDefaultLightingInfo;
        private static Dictionary<PictureModes, int> _ewokPictureCode;

        ////////////////////Cirrus part/////////////////////
        private static DisplayDataInfo _cirrusDefaultConfiguration;
        /// <summary>
        /// Cirrus and Rath keep only picture codes and a display configuration;
        /// LightingDefaultConfiguration sends both products to the Kimura lighting table.
        /// </summary>
        private static Dictionary<PictureModes, int> _cirrusPictureCode;
        
        ////////////////////Rath part/////////////////////
        private static DisplayDataInfo _rathDefaultConfiguration;
        private static Dictionary<PictureModes, int> _rathPictureCode;

        ////////////////////Hypno part/////////////////////
        private static OverlayDataInfo _hypnoOverlayDefaultConfiguration;
        /// <summary>
        /// Per-picture-mode setting defaults; SettingsDefaultConfiguration hands this dictionary to
        /// SelectSettingDefaultConfiguration, which picks one entry from it. It is also the table
        /// for products not listed there.
        /// </summary>
        private static Dictionary<PictureModes, SettingDataInfo> _hypnoSettingDefaultConfiguration;
        private static Dictionary<PictureModes, int> _hypnoPictureCode;
        
        ////////////////////villager part/////////////////////
        private static OverlayDataInfo _villagerOverlayDefaultConfiguration;
        /// <summary>
        /// One set of caches shared by every product in the Redd, Nook, KKSlider, Gulliver,
        /// Isabelle, Blathers and Resetti group.
        /// </summary>
        private static Dictionary<PictureModes, SettingDataInfo> _villagerSettingDefaultConfiguration;
        private static Dictionary<PictureModes, int> _villagerPictureCode;

        ////////////////////Jynx part///////////////////////
        private static Dictionary<PictureModes, SettingDataInfo> _jynxSettingDefaultConfiguration;
        /// <summary>
        /// Jynx caches; Jynx has no lighting table of its own and falls to the Kimura one.
        /// </summary>
        private static OverlayDataInfo _jynxOverlayDefaultConfiguration;
        private static Dictionary<PictureModes, int> _jynxPictureCode;
        
        ////////////////////Mew part///////////////////////
        private static Dictionary<PictureModes, int> _mewPictureCode;
        /// <summary>
        /// Mew caches, including its own lighting defaults, unlike Hypno, Jynx and the villager
        /// group.
        /// </summary>
        private static Dictionary<PictureModes, SettingDataInfo> _mewSettingDefaultConfiguration;
        private static OverlayDataInfo _mewOverlayDefaultConfiguration;
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _mewDefaultLightingInfo;
        
        ////////////////////ASP part///////////////////////
        private static Dictionary<PictureModes, int> _allStarsPictureCode;
        /// <summary>
        /// Caches for the Raiden-to-Sackboy group (AllStars) and for MegaDrive, which has its own
        /// resource for every table and the only gear-switch, EQ and USB-port data.
        /// </summary>
        private static Dictionary<PictureModes, int> _megaDrivePictureCode;
        private static Dictionary<PictureModes, SettingDataInfo> _allStarsSettingDefaultConfiguration;
        private static Dictionary<PictureModes, SettingDataInfo> _megaDriveSettingDefaultConfiguration;
        /// <summary>
        /// Four overlay variants for the AllStars group; OverlayDefaultConfiguration picks one by
        /// product, so each is loaded only if a product mapped to it is asked for.
        /// </summary>
        private static OverlayDataInfo _allStarsOverlayDefaultConfiguration_4K;
        private static OverlayDataInfo _allStarsOverlayDefaultConfiguration_FHD;
        private static OverlayDataInfo _allStarsOverlayDefaultConfiguration_UWQHD;
        private static OverlayDataInfo _allStarsOverlayDefaultConfiguration_WQHD;
        private static OverlayDataInfo _megaDriveOverlayDefaultConfiguration;
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _allStarsDefaultLightingInfo;
        private static Dictionary<LightingMode, AccessoryMonitorLightingInfo> _megaDriveDefaultLightingInfo;
        private static AudioDataInfo _allStarsAudioDefaultConfiguration;
        private static AudioDataInfo _megaDriveAudioDefaultConfiguration;
        /// <summary>
        /// Maps raw EQ values to converted ones; EQDataConverter looks up every input element in
        /// this table.
        /// </summary>
        private static Dictionary<int, int> _megaDriveAudioEQInterval;
        private static Dictionary<PictureModes, PictureDataInfo> _megaDrivePictureSettingsDefaultInfo;
        private static GearSwitchDataInfo _megaDriveGearSwitchDefaultData;
        /// <summary>
        /// Speed-to-code table loaded from one resource and returned by RandomColorSpeedCode on
        /// every call.
        /// </summary>
        private static Dictionary<AnimationSpeed, uint> _randomColorSpeedCodeType1;
        private static Dictionary<int, USBDevicePorts> _megaDriveUSBPortCode;
        /// <summary>
        /// Built in code rather than from JSON, on the first call to GetHotkeyActions with
        /// MegaDrive.
        /// </summary>
        private static Dictionary<GearSwitchHotkeys, GearSwitchHotkeyActions> _megaDriveHotkeyAction;
        private static GearSwitchDevicesScanList _megaDriveScanDeviceList;
        
        /// <summary>
        /// 依據不同宲品去拿到他的預設螢幕亮暗虛實
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳預設亮暗虛實</returns>
        public static PictureModes PictureDefaultConfiguration(DisplayProductEnum dPE)
        {
            // Products in the first group default to GAMING, Cirrus and Rath to NEUTRAL, MegaDrive
            // to ECO. Any other value, e.g. Kimura, Turbulence, Jawa or Ewok, leaves the switch
            // and gets STANDARD. SelectSettingDefaultConfiguration uses this result as its
            // fallback key, so each product's settings JSON must hold an entry for the mode
            // returned here.
            switch (dPE)
            {
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:            
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                case DisplayProductEnum.Jynx:
                case DisplayProductEnum.Mew:
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                    return PictureModes.GAMING;
                case DisplayProductEnum.Cirrus:
                case DisplayProductEnum.Rath:
                    return PictureModes.NEUTRAL;
                case DisplayProductEnum.MegaDrive:
                    return PictureModes.ECO;
            }
            // Reached by every product without a case above; no lookup happens here, so an unknown
            // enum value still yields a mode.
            return PictureModes.STANDARD;
        }

        /// <summary>
        /// 請求不同產品的對應圖片表
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns></returns>
        public static Dictionary<PictureModes, int> GetPictureCode(DisplayProductEnum dPE)
        {
            // Each branch loads its JSON resource once when its field is null and then returns the
            // cached dictionary. Products that share a table share one instance.
            switch (dPE)
            {
                case DisplayProductEnum.Kimura:
                // default is stacked with Kimura, so an unlisted product gets the Kimura picture
                // codes instead of null or an exception.
                default:
                    if (_kimuraPictureCode == null)
                    {
                        // First call reads and parses the embedded resource; a missing resource
                        // makes ConvertJsonObject throw, the field stays null and the next call
                        // tries again.
                        _kimuraPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Kimura.DisplayPictureCodeData.json");
                    }
                    return _kimuraPictureCode;
                case DisplayProductEnum.Turbulence:
                    if (_turbulencePictureCode == null)
                    {
                        _turbulencePictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Turbulence.DisplayPictureCodeData.json");
                    }
                    return _turbulencePictureCode;
                case DisplayProductEnum.Jawa:
                    if (_jawaPictureCode == null)
                    {
                        _jawaPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jawa.DisplayPictureCodeData.json");
                    }
                    return _jawaPictureCode;
                case DisplayProductEnum.Ewok:
                    if (_ewokPictureCode == null)
                    {
                        _ewokPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Ewok.DisplayPictureCodeData.json");
                    }
                    return _ewokPictureCode;
                case DisplayProductEnum.Cirrus:
                    if (_cirrusPictureCode == null)
                    {
                        _cirrusPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Cirrus.DisplayPictureCodeData.json");
                    }
                    return _cirrusPictureCode;
                case DisplayProductEnum.Rath:
                    if (_rathPictureCode == null)
                    {
                        _rathPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Rath.DisplayPictureCodeData.json");
                    }
                    return _rathPictureCode;
                case DisplayProductEnum.Hypno:
                    if (_hypnoPictureCode == null)
                    {
                        _hypnoPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Hypno.DisplayPictureCodeData.json");
                    }
                    return _hypnoPictureCode;
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                    // All seven products in this group share one dictionary, so a change made
                    // through one product's result is seen by the others.
                    if (_villagerPictureCode == null)
                    {
                        _villagerPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Villagers.DisplayPictureCodeData.json");
                    }
                    return _villagerPictureCode;
                case DisplayProductEnum.Jynx:
                    if (_jynxPictureCode == null)
                    {
                        _jynxPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jynx.DisplayPictureCodeData.json");
                    }
                    return _jynxPictureCode;
                case DisplayProductEnum.Mew:
                    if (_mewPictureCode == null)
                    {
                        _mewPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Mew.DisplayPictureCodeData.json");
                    }
                    return _mewPictureCode;
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                    // Ten products share this one table, even though their overlay defaults are
                    // split across four resources.
                    if (_allStarsPictureCode == null)
                    {
                        _allStarsPictureCode = ConvertJsonObject<Dictionary<PictureModes, int>>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayPictureCodeData.json");
                    }
                    return _allStarsPictureCode;
                case DisplayProductEnum.MegaDrive:
                    if (_megaDrivePictureCode == null)
                    {
                        _megaDrivePictureCode =
                            ConvertJsonObject<Dictionary<PictureModes, int>>(
                                "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayPictureCodeData.json");
                    }
                    return _megaDrivePictureCode;
            }
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的預設螢幕設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳預設設定數值</returns>
        public static SettingDataInfo SettingsDefaultConfiguration(DisplayProductEnum dPE, PictureModes mode = PictureModes.NONE)
        {
            // Picks the per-mode settings dictionary for the product and passes it on with mode.
            // With the default mode NONE the result depends on the fallback in
            // SelectSettingDefaultConfiguration.
            switch (dPE)
            {
                case DisplayProductEnum.Hypno:
                // default is stacked with Hypno, so Kimura, Turbulence, Jawa, Ewok, Cirrus and
                // Rath all read the Hypno settings table. The fallback key for them is still found
                // from their own dPE: for Cirrus, PictureDefaultConfiguration gives NEUTRAL, so
                // the Hypno table needs a NEUTRAL entry when mode is missing.
                default:
                    if (_hypnoSettingDefaultConfiguration == null)
                    {
                        _hypnoSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Hypno.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _hypnoSettingDefaultConfiguration, mode);
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                    if (_villagerSettingDefaultConfiguration == null)
                    {
                        _villagerSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Villagers.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _villagerSettingDefaultConfiguration, mode);
                case DisplayProductEnum.Jynx:
                    if (_jynxSettingDefaultConfiguration == null)
                    {
                        _jynxSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jynx.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _jynxSettingDefaultConfiguration, mode);
                case DisplayProductEnum.Mew:
                    if (_mewSettingDefaultConfiguration == null)
                    {
                        _mewSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Mew.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _mewSettingDefaultConfiguration, mode);
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                    if (_allStarsSettingDefaultConfiguration == null)
                    {
                        _allStarsSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _allStarsSettingDefaultConfiguration,mode);
                case DisplayProductEnum.MegaDrive:
                    if (_megaDriveSettingDefaultConfiguration == null)
                    {
                        _megaDriveSettingDefaultConfiguration = ConvertJsonObject<Dictionary<PictureModes, SettingDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplaySettingsDefaultSetting.json");
                    }
                    return SelectSettingDefaultConfiguration(dPE, _megaDriveSettingDefaultConfiguration, mode);
            }
        }


        /// <summary>
        /// Returns the entry for mode when the dictionary has that key. Otherwise it uses the
        /// product's default picture mode as the key. Example: MegaDrive with mode NONE and no NONE
        /// entry → PictureDefaultConfiguration returns ECO → the ECO entry is returned. If that key
        /// is also absent the indexer throws KeyNotFoundException.
        /// </summary>
        private static SettingDataInfo SelectSettingDefaultConfiguration(DisplayProductEnum dPE, Dictionary<PictureModes, SettingDataInfo> defaultSettings,PictureModes mode)
        {
            // ContainsKey is tested first so a requested mode the product's JSON lacks falls back
            // quietly instead of throwing.
            if(defaultSettings.ContainsKey(mode))
                return defaultSettings[mode];
            // The fallback entry is the same object held in the cache, so changing it changes the
            // default for later calls.
            return defaultSettings[PictureDefaultConfiguration(dPE)];
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的預設螢幕OSD設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳預設OSD設定</returns>
        public static OverlayDataInfo OverlayDefaultConfiguration(DisplayProductEnum dPE)
        {
            // Returns the cached overlay defaults, loading on first use. Unlisted products get the
            // Hypno overlay through the default label.
            switch (dPE)
            {
                case DisplayProductEnum.Hypno:
                default:
                    if (_hypnoOverlayDefaultConfiguration == null)
                    {
                        _hypnoOverlayDefaultConfiguration = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Hypno.DisplayOverlayDefaultSetting.json");
                    }

                    return _hypnoOverlayDefaultConfiguration;
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                    if (_villagerOverlayDefaultConfiguration == null)
                    {
                        _villagerOverlayDefaultConfiguration = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Villagers.DisplayOverlayDefaultSetting.json");
                    }

                    return _villagerOverlayDefaultConfiguration;
                case DisplayProductEnum.Jynx:
                    if (_jynxOverlayDefaultConfiguration == null)
                    {
                        _jynxOverlayDefaultConfiguration = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jynx.DisplayOverlayDefaultSetting.json");
                    }

                    return _jynxOverlayDefaultConfiguration;
                case DisplayProductEnum.Mew:
                    if (_mewOverlayDefaultConfiguration == null)
                    {
                        _mewOverlayDefaultConfiguration = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Mew.DisplayOverlayDefaultSetting.json");
                    }

                    return _mewOverlayDefaultConfiguration;
                // The AllStars products are split over four overlay resources by suffix: Raiden,
                // Spyro and Crash use _FHD; PaRappa, Ratchet, Clank, Spike and Sackboy use _WQHD;
                // Drake uses _UWQHD; Sly uses _4K.
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.Crash:
                    if (_allStarsOverlayDefaultConfiguration_FHD == null)
                    {
                        _allStarsOverlayDefaultConfiguration_FHD = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayOverlayDefaultSetting_FHD.json");
                    }

                    return _allStarsOverlayDefaultConfiguration_FHD;
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sackboy:
                    if (_allStarsOverlayDefaultConfiguration_WQHD == null)
                    {
                        _allStarsOverlayDefaultConfiguration_WQHD = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayOverlayDefaultSetting_WQHD.json");
                    }

                    return _allStarsOverlayDefaultConfiguration_WQHD;
                case DisplayProductEnum.Drake:
                    if (_allStarsOverlayDefaultConfiguration_UWQHD == null)
                    {
                        _allStarsOverlayDefaultConfiguration_UWQHD = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayOverlayDefaultSetting_UWQHD.json");
                    }

                    return _allStarsOverlayDefaultConfiguration_UWQHD;
                case DisplayProductEnum.Sly:
                    if (_allStarsOverlayDefaultConfiguration_4K == null)
                    {
                        _allStarsOverlayDefaultConfiguration_4K = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayOverlayDefaultSetting_4K.json");
                    }
                    return _allStarsOverlayDefaultConfiguration_4K;
                // MegaDrive has an overlay resource of its own, separate from all four AllStars
                // variants.
                case DisplayProductEnum.MegaDrive:
                    if (_megaDriveOverlayDefaultConfiguration == null)
                    {
                        _megaDriveOverlayDefaultConfiguration = ConvertJsonObject<OverlayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayOverlayDefaultSetting.json");
                    }
                    return _megaDriveOverlayDefaultConfiguration;
            }
        }

        /// <summary>
        /// 依據不同產品去拿到他的預設螢幕設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳預設設定數值</returns>
        public static DisplayDataInfo DisplayDefaultConfiguration(DisplayProductEnum dPE)
        {
            // Only Jawa, Ewok, Cirrus and Rath have their own display defaults; every other
            // product, Kimura and Hypno included, reaches the default label and gets the Jawa
            // configuration.
            switch (dPE)
            {
                case DisplayProductEnum.Jawa:
                default:
                    if (_jawaDefaultConfiguration == null)
                    {
                        _jawaDefaultConfiguration = ConvertJsonObject<DisplayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jawa.DisplayDefaultSetting.json");
                    }
                    return _jawaDefaultConfiguration;
                case DisplayProductEnum.Ewok:
                    if (_ewokDefaultConfiguration == null)
                    {
                        _ewokDefaultConfiguration = ConvertJsonObject<DisplayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Ewok.DisplayDefaultSetting.json");
                    }

                    return _ewokDefaultConfiguration;
                case DisplayProductEnum.Cirrus:
                    if (_cirrusDefaultConfiguration == null)
                    {
                        _cirrusDefaultConfiguration = ConvertJsonObject<DisplayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Cirrus.DisplayDefaultSetting.json");
                    }

                    return _cirrusDefaultConfiguration;
                case DisplayProductEnum.Rath:
                    if (_rathDefaultConfiguration == null)
                    {
                        _rathDefaultConfiguration = ConvertJsonObject<DisplayDataInfo>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Rath.DisplayDefaultSetting.json");
                    }

                    return _rathDefaultConfiguration;
            }
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的螢幕燈效預設設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳燈效預設設定</returns>
        public static Dictionary<LightingMode,AccessoryMonitorLightingInfo> LightingDefaultConfiguration(DisplayProductEnum dPE)
        {
            // The switch has no default label. Listed products with their own table return from
            // inside it. The products that break, and any value not listed, fall through to the
            // Kimura table below.
            switch (dPE)
            {
                case DisplayProductEnum.Turbulence:
                    if (_turbulenceDefaultLightingInfo == null)
                    {
                        _turbulenceDefaultLightingInfo = ConvertJsonObject<Dictionary<LightingMode,AccessoryMonitorLightingInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Turbulence.DisplayLightingDefaultSetting.json");
                    }

                    return _turbulenceDefaultLightingInfo;
                case DisplayProductEnum.Jawa:
                    if (_jawaDefaultLightingInfo == null)
                    {
                        _jawaDefaultLightingInfo = ConvertJsonObject<Dictionary<LightingMode,AccessoryMonitorLightingInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Jawa.DisplayLightingDefaultSetting.json");
                    }
                    return _jawaDefaultLightingInfo;
                case DisplayProductEnum.Ewok:
                    if (_ewokDefaultLightingInfo == null)
                    {
                        _ewokDefaultLightingInfo =
                            ConvertJsonObject<Dictionary<LightingMode, AccessoryMonitorLightingInfo>>(
                                "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Ewok.DisplayLightingDefaultSetting.json");
                    }

                    return _ewokDefaultLightingInfo;
                case DisplayProductEnum.Kimura:
                case DisplayProductEnum.Cirrus:
                case DisplayProductEnum.Rath:
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                case DisplayProductEnum.Jynx:
                    // break rather than return: these twelve products share the Kimura lighting
                    // table loaded after the switch.
                    break;
                case DisplayProductEnum.Mew:
                    if (_mewDefaultLightingInfo == null)
                    {
                        _mewDefaultLightingInfo =
                            ConvertJsonObject<Dictionary<LightingMode, AccessoryMonitorLightingInfo>>(
                                "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Mew.DisplayLightingDefaultSetting.json");
                    }

                    return _mewDefaultLightingInfo;
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                    if (_allStarsDefaultLightingInfo == null)
                    {
                        _allStarsDefaultLightingInfo =
                            ConvertJsonObject<Dictionary<LightingMode, AccessoryMonitorLightingInfo>>(
                                "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayLightingDefaultSetting.json");
                    }

                    return _allStarsDefaultLightingInfo;
                case DisplayProductEnum.MegaDrive:
                    if (_megaDriveDefaultLightingInfo == null)
                    {
                        _megaDriveDefaultLightingInfo =
                            ConvertJsonObject<Dictionary<LightingMode, AccessoryMonitorLightingInfo>>(
                                "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayLightingDefaultSetting.json");
                    }

                    return _megaDriveDefaultLightingInfo;
            }
            // Kimura load path, reached after the switch. It is the only shared fallback here, so
            // any new product without a case in the switch gets Kimura lighting.
            if (_kimuraDefaultLightingInfo == null)
            {
                _kimuraDefaultLightingInfo = ConvertJsonObject<Dictionary<LightingMode,AccessoryMonitorLightingInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.Kimura.DisplayLightingDefaultSetting.json");
            }
            return _kimuraDefaultLightingInfo;
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的螢幕音訊預設設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳音訊預設設定</returns>
        public static AudioDataInfo AudioDefaultConfiguration(DisplayProductEnum dPE)
        {
            // default is stacked with the AllStars group, so every product except MegaDrive, even
            // ones outside that group, gets the AllStars audio defaults.
            switch (dPE)
            {
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                default:
                    if (_allStarsAudioDefaultConfiguration == null)
                    {

                        _allStarsAudioDefaultConfiguration =
                            ConvertJsonObject<AudioDataInfo>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.AllStars.DisplayAudioDefaultSetting.json");
                    }
                    return _allStarsAudioDefaultConfiguration;
                case DisplayProductEnum.MegaDrive:
                    if (_megaDriveAudioDefaultConfiguration == null)
                    {
                        _megaDriveAudioDefaultConfiguration =
                            ConvertJsonObject<AudioDataInfo>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayAudioDefaultSetting.json");
                    }
                    return _megaDriveAudioDefaultConfiguration;
            }
        }

        /// <summary>
        /// Loads the MegaDrive EQ interval table once from its resource and returns that same
        /// dictionary on every call. EQDataConverter calls this once for each element it converts.
        /// </summary>
        public static Dictionary<int,int> AudioEQIntervalTable(DisplayProductEnum dPE)
        {
            if (_megaDriveAudioEQInterval == null)
            {
                _megaDriveAudioEQInterval =
                    ConvertJsonObject<Dictionary<int, int>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayAudioEQIntervalTable.json");
            }
            return _megaDriveAudioEQInterval;
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的螢幕OSD色彩設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳上螢幕色彩設定</returns>
        public static Dictionary<PictureModes,PictureDataInfo> PictureSettingsDefaultConfiguration(DisplayProductEnum dPE)
        {
            // Loads the MegaDrive per-picture-mode picture defaults once and returns the cached
            // dictionary on every call.
            if (_megaDrivePictureSettingsDefaultInfo == null)
            {
                _megaDrivePictureSettingsDefaultInfo = ConvertJsonObject<Dictionary<PictureModes,PictureDataInfo>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayPictureDefaultSetting.json");
            }

            return _megaDrivePictureSettingsDefaultInfo;
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的switch gear預設設定
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳switch gear預設設定數值</returns>
        public static GearSwitchDataInfo GearSwitchDefaultData(DisplayProductEnum dPE)
        {
            // Loads the MegaDrive gear-switch defaults once; later calls return the same instance.
            if (_megaDriveGearSwitchDefaultData == null)
            {
                _megaDriveGearSwitchDefaultData = ConvertJsonObject<GearSwitchDataInfo>(
                    "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayGearSwitchDefaultData.json");
            }
            return _megaDriveGearSwitchDefaultData;
        }
        
        /// <summary>
        /// 依據不同產品去拿到他的螢幕ch顏色清單
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳準心顏色清單</returns>
        public static List<string> CrosshairColorList(DisplayProductEnum dPE)
        {
            // Ewok through Resetti read list 2. Jynx, Mew, the AllStars group and MegaDrive read
            // list 3. Kimura, Turbulence, Jawa and any unlisted product leave the switch and read
            // list 1.
            switch (dPE)
            {
                case DisplayProductEnum.Ewok:
                case DisplayProductEnum.Cirrus:
                case DisplayProductEnum.Rath:
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                    if (_crosshairColorListType2 == null)
                    {
                        _crosshairColorListType2 = ConvertJsonObject<List<string>>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.CrosshairColorList2.json");
                    }
                    return _crosshairColorListType2;
                case DisplayProductEnum.Jynx:
                case DisplayProductEnum.Mew:
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.MegaDrive:
                case DisplayProductEnum.Sackboy:
                   if (_crosshairColorListType3 == null)
                   {
                       _crosshairColorListType3 = ConvertJsonObject<List<string>>(
                           "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.CrosshairColorList3.json");
                   }
                   return _crosshairColorListType3;
            }
            // Fallback path; loads list 1 only the first time a product outside both groups asks.
            if (_crosshairColorListType1 == null)
            {
                _crosshairColorListType1 = ConvertJsonObject<List<string>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.CrosshairColorList1.json");
            }
            return _crosshairColorListType1;
        }

        /// <summary>
        /// 依據不同產品去拿到他的螢幕燈效顏色清單
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳燈效顏色清單</returns>
        public static List<string> LightingStaticColorList(DisplayProductEnum dPE)
        {
            // List 1 serves both the first group and the fallback after the switch, from one
            // shared cache field. Ewok alone uses list 2; Mew, the AllStars group and MegaDrive
            // use list 3.
            switch (dPE)
            {
                case DisplayProductEnum.Turbulence:
                case DisplayProductEnum.Jawa:
                case DisplayProductEnum.Cirrus:
                case DisplayProductEnum.Rath:
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.Redd:
                case DisplayProductEnum.Nook:
                case DisplayProductEnum.KKSlider:
                case DisplayProductEnum.Gulliver:
                case DisplayProductEnum.Isabelle:
                case DisplayProductEnum.Blathers:
                case DisplayProductEnum.Resetti:
                case DisplayProductEnum.Jynx:
                    if (_lightingStaticColorListType1 == null)
                    {
                        _lightingStaticColorListType1 = ConvertJsonObject<List<string>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.LightingStaticColorList1.json");
                    }
                    return _lightingStaticColorListType1;
                case DisplayProductEnum.Ewok:
                    if (_lightingStaticColorListType2 == null)
                    {
                        _lightingStaticColorListType2 = ConvertJsonObject<List<string>>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.LightingStaticColorList2.json");
                    }
                    return _lightingStaticColorListType2;
                case DisplayProductEnum.Mew:
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.MegaDrive:
                case DisplayProductEnum.Sackboy:
                    if (_lightingStaticColorListType3 == null)
                    {
                        _lightingStaticColorListType3 = ConvertJsonObject<List<string>>(
                            "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.LightingStaticColorList3.json");
                    }
                    return _lightingStaticColorListType3;
            }
            // Reached by Kimura and any unlisted product. The cache was possibly already filled by
            // the first group, in which case no new load happens.
            if (_lightingStaticColorListType1 == null)
            {
                _lightingStaticColorListType1 = ConvertJsonObject<List<string>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.LightingStaticColorList1.json");
            }
            return _lightingStaticColorListType1;
        }

        /// <summary>
        /// 依據不同產品去拿到他的螢幕燈效速度顏色清單
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳螢幕燈效速度顏色清單</returns>
        public static Dictionary<AnimationSpeed, uint> RandomColorSpeedCode(DisplayProductEnum dPE)
        {
            // Loads one speed-code table once and returns it for every product.
            if (_randomColorSpeedCodeType1 == null)
            {
                _randomColorSpeedCodeType1 = ConvertJsonObject<Dictionary<AnimationSpeed, uint>>("IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.RandomColorSpeedCode1.json");
            }
            return _randomColorSpeedCodeType1;
        }

        /// <summary>
        /// 依據不同產品去拿到他的螢幕準心圖片顯示大小(pixel)
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳準心圖片顯示大小</returns>
        public static int GetCrosshairPicturePixelSize(DisplayProductEnum dPE)
        {
            // Pixel size per product: 54 for the AllStars group, 106 for MegaDrive, 140 for
            // everything else. Example: Sly → 54, Kimura → 140.
            switch (dPE)
            {
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.Sackboy:
                    return 54;
                case DisplayProductEnum.MegaDrive:
                    return 106;
            }
            return 140;
        }

        /// <summary>
        /// 依據不同產品去確認該產品是否具有準心位置移動功能
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns>回傳該產品具有準心位置移動功能</returns>
        public static bool CrosshairMoveSupportCheck(DisplayProductEnum dPE)
        {
            // True only for the fourteen listed products: Hypno, Jynx, Mew, the AllStars group and
            // MegaDrive.
            switch (dPE)
            {
                case DisplayProductEnum.Hypno:
                case DisplayProductEnum.Jynx:
                case DisplayProductEnum.Mew:
                case DisplayProductEnum.Raiden:
                case DisplayProductEnum.Spyro:
                case DisplayProductEnum.PaRappa:
                case DisplayProductEnum.Ratchet:
                case DisplayProductEnum.Clank:
                case DisplayProductEnum.Drake:
                case DisplayProductEnum.Crash:
                case DisplayProductEnum.Spike:
                case DisplayProductEnum.Sly:
                case DisplayProductEnum.MegaDrive:
                case DisplayProductEnum.Sackboy:
                    return true;
            }

            // Every product not listed, including the villager group, Kimura, Turbulence, Jawa,
            // Ewok, Cirrus and Rath, reports no support.
            return false;
        }

        /// <summary>
        /// 請求不同產品的對應GS出口代號
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns></returns>
        public static Dictionary<int, USBDevicePorts> GetUSBPortCode(DisplayProductEnum dPE)
        {
            // Loads the MegaDrive USB port code table once and returns that same dictionary on
            // every call.
            if (_megaDriveUSBPortCode == null)
            {
                _megaDriveUSBPortCode = ConvertJsonObject<Dictionary<int, USBDevicePorts>>(
                    "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayGearSwitchUSBPortCode.json");
            }

            return _megaDriveUSBPortCode;
        }
        
        /// <summary>
        /// Loads the MegaDrive device scan list once from its resource; every later call returns
        /// the cached instance.
        /// </summary>
        public static GearSwitchDevicesScanList GetGearSwitchDevicesScanList(DisplayProductEnum dPE)
        {
            if (_megaDriveScanDeviceList == null)
            {
                _megaDriveScanDeviceList = ConvertJsonObject<GearSwitchDevicesScanList>(
                    "IXVEVO.Omen.Core.Model.DataStructure.JSON.AccessoryDisplay.MegaDrive.DisplayGearSwitchDeviceScanList.json");
            }
            return _megaDriveScanDeviceList;
        }
        
        /// <summary>
        /// 請求不同產品的對應GS鍵盤組合指令
        /// </summary>
        /// <param name="dPE"></param>
        /// <returns></returns>
        public static Dictionary<GearSwitchHotkeys, GearSwitchHotkeyActions> GetHotkeyActions(DisplayProductEnum dPE)
        {
            // Non-MegaDrive products get null, so callers must check for null before looking up a
            // hotkey.
            if (dPE != DisplayProductEnum.MegaDrive)
                return null;
            if (_megaDriveHotkeyAction == null)
            {
                // Built once and cached. Ctrl+Alt+1 through 7 each map to a distinct action; 3 to
                // 7 map to port switches 2 to 6, one number lower than the key.
                _megaDriveHotkeyAction = new Dictionary<GearSwitchHotkeys, GearSwitchHotkeyActions>
                {
                    {GearSwitchHotkeys.CtrlAlt1,GearSwitchHotkeyActions.GlobalSwitch},
                    {GearSwitchHotkeys.CtrlAlt2,GearSwitchHotkeyActions.SwitchMousePort},
                    {GearSwitchHotkeys.CtrlAlt3,GearSwitchHotkeyActions.SwitchPort2},
                    {GearSwitchHotkeys.CtrlAlt4,GearSwitchHotkeyActions.SwitchPort3},
                    {GearSwitchHotkeys.CtrlAlt5,GearSwitchHotkeyActions.SwitchPort4},
                    {GearSwitchHotkeys.CtrlAlt6,GearSwitchHotkeyActions.SwitchPort5},
                    {GearSwitchHotkeys.CtrlAlt7,GearSwitchHotkeyActions.SwitchPort6},
                   
                };
            }
            return _megaDriveHotkeyAction;
        }

        /// <summary>
        /// Builds a new list of the same length and order as oriData by looking each element up in
        /// the EQ interval table. Example: if the table maps 3 to 7 and 5 to 9, input [3, 5, 3]
        /// gives [7, 9, 7]. A value missing from the table throws KeyNotFoundException, and a null
        /// oriData throws before any lookup. An empty input returns an empty list.
        /// </summary>
        public static List<int> EQDataConverter(DisplayProductEnum dPE, List<int> oriData)
        {
            List<int> outputList = new List<int>();
            foreach (var curData in oriData)
            {
                // AudioEQIntervalTable is called per element but loads only on the first call, so
                // the loop reuses the cached table.
                outputList.Add(AudioEQIntervalTable(dPE)[curData]);
            }

            return outputList;
        }
        
        /// <summary>
        /// Returns a fixed module name string for each product; the switch holds one case per
        /// product.
        /// </summary>
        public static string GetGAModuleName(DisplayProductEnum dPE)
        {
            switch (dPE)
            {
                case DisplayProductEnum.Kimura:
                    return "D&A_X_65";
                case DisplayProductEnum.Turbulence:
                    return "D&A_OMEN_X_25f";
                case DisplayProductEnum.Ewok:
                    return "D&A_OMEN_27i";
                case DisplayProductEnum.Jawa:
                    return "D&A_OMEN_X_27";
                case DisplayProductEnum.Cirrus:
                    return "D&A_OMEN_X_24c";
                case DisplayProductEnum.Rath:
                    return "D&A_HP_X24ih";
                case DisplayProductEnum.Hypno:
                    return "D&A_OMEN_25i";
                case DisplayProductEnum.Redd:
                    return "D&A_HP_X27";
                case DisplayProductEnum.Nook:
                    return "D&A_HP_X27q";
                case DisplayProductEnum.Isabelle:
                    return "D&A_HP_X27c";
                case DisplayProductEnum.Blathers:
                    return "D&A_HP_X27qc";
                case DisplayProductEnum.KKSlider:
                    return "D&A_HP_X32";
                case DisplayProductEnum.Resetti:
                    return "D&A_HP_X32c";
                case DisplayProductEnum.Gulliver:
                    return "D&A_HP_X34";
                case DisplayProductEnum.Jynx:
                    return "D&A_OMEN_27c";
                case DisplayProductEnum.Mew:
                    return "D&A_OMEN_27u";
                case DisplayProductEnum.Raiden:
                    return "D&A_OMEN_24";
                case DisplayProductEnum.Spyro:
                    return "D&A_OMEN_27";
                case DisplayProductEnum.PaRappa:
                    return "D&A_OMEN_27q";
                case DisplayProductEnum.Ratchet:
                    return "D&A_OMEN_32q";
                case DisplayProductEnum.Clank:
                    return "D&A_OMEN_32c";
                case DisplayProductEnum.Drake:
                    return "D&A_OMEN_34c";
                case DisplayProductEnum.Crash:
                    return "D&A_OMEN_27s";
                case DisplayProductEnum.Spike:
                    return "D&A_OMEN_27qs";
                case DisplayProductEnum.Sly:
                    return "D&A_OMEN_27k";
                case DisplayProductEnum.MegaDrive:
                    return "D&A_OMEN_TRANSCEND_32";
                case DisplayProductEnum.Sackboy:
                    return "D&A_OMEN_27qz";
            }

            // Any product without a case gets this generic name instead of null.
            return "D&A_Display_Product";
        }
        
        /// <summary>
        /// 一個比較好的把JSON檔案轉成類別的做法，轉換泛型可以在一個方法裏面進行各類項目的檔案轉換
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>回傳指定類型</returns>
        private static T ConvertJsonObject<T>(string path)
        {
            // Reads the JSON as a resource embedded in the running assembly; path must be the full
            // manifest resource name. If it is absent the stream is null and the StreamReader
            // below throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
            {
                // Null values in the JSON are skipped and keys with no matching property are
                // ignored, so properties left out of a resource keep their default values.
                var settings = new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                var jsonString = new StreamReader(stream).ReadToEnd();
                // Lighting dictionaries need a second pass because each entry's Data is
                // polymorphic and the first deserialization cannot know its concrete type.
                if (typeof(T) ==
                    typeof(Dictionary<LightingMode, AccessoryMonitorLightingInfo>))
                {
                    // The pattern match both checks the result is non-null and names it dic; a
                    // JSON null gives no dictionary and the else branch parses the text again.
                    if (JsonConvert.DeserializeObject<T>(jsonString,settings) is  Dictionary<LightingMode, AccessoryMonitorLightingInfo> dic)
                    {
                        foreach (var item in dic)
                        {
                            // Serializes the loosely typed Data back to JSON text so it can be
                            // read again as a concrete class.
                            var jsonobj = JsonConvert.SerializeObject(item.Value.Data);
                            // The entry's Mode picks the type: Animation entries become
                            // AnimationInfo, every other mode becomes ColorDataInfo.
                            if (item.Value.Mode == LightingMode.Animation)
                            {
                                item.Value.Data = JsonConvert.DeserializeObject<AnimationInfo>(jsonobj);
                            }

                            else
                            {
                                item.Value.Data =
                                    JsonConvert.DeserializeObject<ColorDataInfo>(jsonobj);
                            }
                        }
                        // dic is already of type T, so this hands back the same dictionary with
                        // its Data values now typed.
                        return (T) Convert.ChangeType(dic,typeof(T));
                    }
                    else 
                        return JsonConvert.DeserializeObject<T>(jsonString,settings);
                }
                else 
                    return JsonConvert.DeserializeObject<T>(jsonString,settings);
            }
        }

    }
}
