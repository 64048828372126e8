/*
 * Picks an embedded JSON resource from the device type and, for one device group, the keyboard
 * lighting type. It chooses between the US and JP variants through KbType and parses the file into
 * three nested lists of numbers. The result is cached in a static field on the first read of
 * ZoneList, so KbType and the device must be settled before that read.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IXVEVO.Omen.Core.Common.WMI;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;
using DeviceType = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums.DeviceType;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneKeyboardConsts
    {
        /// <summary>
        /// Every resource array is indexed by (int)KbType: entry 0 holds the US map and entry 1,
        /// when present, the JP map.
        /// </summary>
        private static readonly string[] _marlinsJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.MarlinsUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.MarlinsJP.json"
        };

        private static readonly string[] _piratesJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.PiratesUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.PiratesJP.json"
        };

        /// <summary>
        /// This model has only a US map, so a JP KbType falls back to the US entry.
        /// </summary>
        private static readonly string[] _gamoraJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.GamoraUS.json"
        };

        private static readonly string[] _starmadeJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.StarmadeUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.StarmadeJP.json"
        };

        private static readonly string[] _starmadeNumpadJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.StarmadeNumpadUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.StarmadeNumpadJP.json"
        };

        private static readonly string[] _cybugJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.CybugUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.CybugJP.json"
        };

        private static readonly string[] _oneZoneJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.OneZoneUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.OneZoneJP.json"
        };

        private static readonly string[] _oneZoneNumpadJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.OneZoneNumpadUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.OneZoneNumpadJP.json"
        };

        private static readonly string[] _vocoJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.VocoUS.json",
            "IXVEVO.Omen.FourZoneModule.JSON.VocoJP.json"
        };

        /// <summary>
        /// US-only like the Gamora map; a JP KbType falls back to the US entry.
        /// </summary>
        private static readonly string[] _dojoJsonFile = new string[]
        {
            "IXVEVO.Omen.FourZoneModule.JSON.DojoUS.json"
        };

        /// <summary>
        /// Filled once by ZoneList and never cleared, so later changes to KbType or the device do
        /// not reload it.
        /// </summary>
        private static List<List<List<double>>> _zoneList = null;

        public static List<List<List<double>>> ZoneList
        {
            get
            {
                if (_zoneList == null)
                {
                    // The device type picks the resource array; an unlisted device falls through
                    // to the default case and gets the Gamora map.
                    var keyboardType = DeviceModel.Instance.GetDevice();

                    string[] kbList = null;
                    switch (keyboardType)
                    {
                        case DeviceType.MoonRiver:
                            kbList = _marlinsJsonFile;
                            break;
                        case DeviceType.LakeSide:
                            kbList = _piratesJsonFile;
                            break;

                        case DeviceType.Plover:
                        case DeviceType.Trambo:
                        case DeviceType.Ares:
                        case DeviceType.Poran:
                        case DeviceType.Wahoo:
                        case DeviceType.Talon:
                        case DeviceType.Shark:
                        case DeviceType.Avenger:
                        case DeviceType.Mike:
                        case DeviceType.Gohan:
                        case DeviceType.Ash:
                        case DeviceType.Oryx:
                        case DeviceType.Saba:
                        case DeviceType.Cobalt:
                        case DeviceType.Malachite:
                            // Within this device group the lighting type decides the file; an
                            // unrecognized lighting type uses the four-zone numpad map.
                            switch (StarmadeKeyboardHelper.KeyboardLightingType)
                            {
                                case NbKeyboardLightingType.FourZoneWithNumpad:
                                    kbList = _starmadeNumpadJsonFile;
                                    break;

                                case NbKeyboardLightingType.FourZoneWithoutNumpad:
                                    kbList = _starmadeJsonFile;
                                    break;

                                case NbKeyboardLightingType.OneZoneWithoutNumpad:
                                    kbList = _oneZoneJsonFile;
                                    break;

                                case NbKeyboardLightingType.OneZoneWithNumpad:
                                    kbList = _oneZoneNumpadJsonFile;
                                    break;

                                default:
                                    kbList = _starmadeNumpadJsonFile;
                                    break;
                            }
                            break;

                        case DeviceType.Draco:
                            kbList = _vocoJsonFile;
                            break;

                        case DeviceType.MagicTalent:
                            kbList = _cybugJsonFile;
                            break;

                        case DeviceType.Kyogre:
                        case DeviceType.FlyingDutchman:
                            kbList = _dojoJsonFile;
                            break;

                        default:
                            kbList = _gamoraJsonFile;
                            break;
                    }

                    // Read Json File and parse into _zoneList
                    if (kbList != null)
                    {
                        // The index falls back to 0 when the array is too short: a JP KbType (1)
                        // against the one-entry Gamora array fails 1 < 1 and loads GamoraUS. The
                        // name must match an embedded resource, because a null stream makes the
                        // StreamReader constructor throw.
                        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(kbList[(int)KbType < kbList.Length ? (int)KbType : 0]))
                        using (var reader = new StreamReader(stream))
                        {
                            var json = reader.ReadToEnd();
                            // A JSON literal of null leaves the cache null, so the next read of
                            // ZoneList repeats the lookup.
                            _zoneList = JsonConvert.DeserializeObject<List<List<List<double>>>>(json);
                        }
                    }
                }

                return _zoneList;
            }
        }

        /// <summary>
        /// KbType stores the current KeyboardLayou value after reading from
        /// SMBIOS. If the value is not read or the value is US it should set to
        /// zero but if the value is JP set to 1
        /// </summary>
        public static SKU_CONFIG KbType { get; set; }

        /// <summary>
        /// Member order matters because KbType is cast to int as an array index: US is 0 and JP is
        /// 1, and an unset KbType defaults to US.
        /// </summary>
        public enum SKU_CONFIG
        {
            US,
            JP
        }

    }
}
