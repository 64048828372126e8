/*
 * Loads and saves daisy-chain fan and fan-group settings as JSON strings in an injected key-value
 * store, and forwards fan commands to a background process over a named pipe. Each load method
 * deserializes the stored list; if that fails, it replaces the list with a fresh default and
 * writes the default back. Fan loading also merges in fans reported by SqDaisyChainControl.FanList
 * and marks a saved fan as connected only if its id is among those reported. Commands run on the
 * thread pool, and the send method returns before the message goes out.
 */
using IXVEVO.Omen.Core.Common.DaisyChain;
using IXVEVO.Omen.Core.Common.DaisyChain.Enums;
using IXVEVO.Omen.Core.Common.DaisyChain.Structs;
using IXVEVO.Omen.Core.Common.DialogAware.DaisyChain;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.PowerControl;
using IXVEVO.Omen.Core.Common.PowerControl.Struct;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Common.DaisyChain.Utilities
{
    public class DaisyChainFanUtility
    {
        private readonly IStorage _storage;
        public DaisyChainFanUtility(IStorage storage)
        {
            _storage = storage;
        }

        /// <summary>
        /// Raw JSON text. GetAllDaisyChainFanGroups overwrites it with an empty list when it cannot
        /// be parsed.
        /// </summary>
        public string DaisyChainFanGroups
        {
            get => (string)_storage.GetValue("DaisyChainFanGroups");
            set => _storage.SetValue("DaisyChainFanGroups", value);
        }

        public string DaisyChainFans
        {
            get => (string)_storage.GetValue("DaisyChainFans");
            set => _storage.SetValue("DaisyChainFans", value);
        }

        /// <summary>
        /// Returns null when nothing is stored. Otherwise the stored value's text is parsed, so
        /// anything other than "True" or "False" in any letter case makes Convert.ToBoolean throw.
        /// </summary>
        public bool? IsTemperatureC
        {
            get
            {
                bool? value = null;
                var valueObject = _storage.GetValue("IsTemperatureC");

                if (valueObject != null)
                {
                    var temValue = Convert.ToBoolean(valueObject.ToString());
                    value = temValue;
                }
                return value;
            }
            set => _storage.SetValue("IsTemperatureC", value);
        }

        /// <summary>
        /// Builds new lists on each call, so fans given the default never share one curve instance.
        /// The tables pair by index: temperature 50 maps to fan value 20, 65 to 25 and 90 to 55,
        /// and the bounds span 0 to 100 at every point.
        /// </summary>
        public static DtSwFanControlCustom GetDefaultFanCurve()
        {
            return new DtSwFanControlCustom
            {
                TemperatureTable = new List<int> { 50, 55, 60, 65, 70, 75, 80, 85, 90 },
                FanTable = new List<int> { 20, 20, 20, 25, 30, 35, 40, 45, 55 },
                UpperBound = new List<int> { 100, 100, 100, 100, 100, 100, 100, 100, 100 },
                LowerBound = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0, 0 },
                Lamda_Increase = 0.1,
                Lamda_Decrease = 0.1
            };
        }

        public List<DaisyChainGroupItem> GetAllDaisyChainFanGroups()
        {
            OMENEventSource.Log.Info("DaisyChainFanUtility GetAllDaisyChainFanGroups");
            List<DaisyChainGroupItem> daisyChainGroupItemList = new List<DaisyChainGroupItem>();
            try
            {
                bool json = false;
                try
                {
                    daisyChainGroupItemList = (List<DaisyChainGroupItem>)JsonConvert.DeserializeObject(DaisyChainFanGroups, typeof(List<DaisyChainGroupItem>), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                    json = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("DaisyChainFanUtility GetAllDaisyChainFanGroups json ex: " + e.ToString());
                    json = false;
                }

                // Any deserialization error discards the stored groups: an empty list replaces
                // them both in storage and in the returned value.
                if (!json)
                {
                    daisyChainGroupItemList = new List<DaisyChainGroupItem>();
                    string serializeToJsonStr = JsonConvert.SerializeObject(daisyChainGroupItemList, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, Formatting = Formatting.Indented });
                    DaisyChainFanGroups = serializeToJsonStr;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanUtility GetAllDaisyChainFanGroups ex: " + ex.ToString());
            }
            return daisyChainGroupItemList;
        }

        /// <summary>
        /// Example: with stored fans "11" and "12" and FanList names "11" and "21", the result has
        /// "11" connected, "12" kept but not connected, and "21" appended as "New Fan" in
        /// "Ungrouped" and connected.
        /// </summary>
        public List<DaisyChainFanControlItem> GetAllDaisyChainFans()
        {
            OMENEventSource.Log.Info("DaisyChainFanUtility GetAllDaisyChainFans");
            List<DaisyChainFanControlItem> daisyChainFanControlItemList = new List<DaisyChainFanControlItem>();
            try
            {
                bool json = false;
                try
                {
                    daisyChainFanControlItemList = (List<DaisyChainFanControlItem>)JsonConvert.DeserializeObject(DaisyChainFans, typeof(List<DaisyChainFanControlItem>), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                    List<string> curFanIdList = new List<string>();
                    foreach (var item in daisyChainFanControlItemList)
                    {
                        curFanIdList.Add(item.FanId);
                    }

                    var newFan = new DaisyChainFanControlItem();
                    // Fans reported by FanList but absent from storage are added only to the
                    // returned list; storage is written only by the rebuild below.
                    foreach (var item in SqDaisyChainControl.FanList)
                    {
                        if (!curFanIdList.Contains(item.Name))
                        {
                            newFan = new DaisyChainFanControlItem
                            {
                                FanId = item.Name,
                                FanName = "New Fan",
                                FanGroupId = "Ungrouped",
                                FanCurveInfo = GetDefaultFanCurve(),
                            };
                            daisyChainFanControlItemList.Add(newFan);
                        }
                    }
                    json = true;
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("DaisyChainFanUtility GetAllDaisyChainFans json ex: " + e.ToString());
                    json = false;
                }
                
                // The rebuild names fans by their position in FanList, so the first becomes
                // "Fan1". Every fan starts in "Ungrouped" with the default curve.
                if (!json)
                {
                    daisyChainFanControlItemList = new List<DaisyChainFanControlItem>();
                    var fan = new DaisyChainFanControlItem();
                    for (int j = 0; j < SqDaisyChainControl.FanList.Count; j++)
                    {
                        fan = new DaisyChainFanControlItem
                        {
                            FanId = SqDaisyChainControl.FanList[j].Name,
                            FanName = "Fan" + (j + 1).ToString(),
                            FanGroupId = "Ungrouped",
                            FanCurveInfo = GetDefaultFanCurve(),
                        };
                        daisyChainFanControlItemList.Add(fan);
                    }
                    string serializeToJsonStr = JsonConvert.SerializeObject(daisyChainFanControlItemList, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, Formatting = Formatting.Indented });
                    DaisyChainFans = serializeToJsonStr;
                }

                // Connection state is derived, not stored: every entry is reset and set true only
                // when its FanId matches a name currently in FanList.
                var curFanIdInBios = GetFanIdList();
                foreach (var item in daisyChainFanControlItemList)
                {
                    item.IsConnected = false;
                    if(curFanIdInBios.Contains(item.FanId))
                    {
                        item.IsConnected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanUtility GetAllDaisyChainFans ex: " + ex.ToString());
            }
            return daisyChainFanControlItemList;
        }

        /// <summary>
        /// Returns names in FanList order. If enumeration throws, it returns the names gathered so
        /// far.
        /// </summary>
        public static List<string> GetFanIdList()
        {
            OMENEventSource.Log.Info("DaisyChainFanUtility GetFanIdList");
            List<string> idList = new List<string>();
            try
            {
                foreach (var item in SqDaisyChainControl.FanList)
                {
                    idList.Add(item.Name);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("DaisyChainFanUtility GetFanIdList ex: " + ex.ToString());
            }
            return idList;
        }
        /// <summary>
        /// Created once per process on type initialization. The session id in the pipe name gives
        /// each Windows session its own pipe name.
        /// </summary>
        public static PipeClientV3 _pipeClient = new PipeClientV3($"IXVEVO.Omen.Background.DaisyChainFanBgStr{Process.GetCurrentProcess().SessionId}", null, false);
        /// <summary>
        /// Fire-and-forget: the method returns before sending, so messages from back-to-back calls
        /// are not guaranteed to reach the background process in call order. When IsServerExist
        /// reports false, the command is dropped without an error being logged, and any reply is
        /// discarded.
        /// </summary>
        public static void SendDaisyChainFanCommandToBg(DaisyChainFanCommand command, DaisyChainFanSendParameter parameter)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    OMENEventSource.Log.Info("DaisyChainFanUtility SendDaisyChainFanCommandToBg");
                    if (_pipeClient.IsServerExist())
                    {
                        // The enum's integer value selects the function, and the parameter travels
                        // as JSON text.
                        var pipeMsg = new PerseusRevMsg()
                        {
                            FuncType = (int)command,
                            SendParameter = JsonConvert.SerializeObject(parameter),
                        };
                        _ = await _pipeClient.SendMsgAsync(pipeMsg);
                    }
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Error("DaisyChainFanUtility SendDaisyChainFanCommandToBg ex: " + ex.ToString());
                }
                return;
            });
        }
    }
}
