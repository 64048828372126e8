/*
 * Loads macro and key-remap definitions from JSON resources embedded in the assembly. It merges in
 * user-made macros, which are stored one JSON file per macro in a per-user local app data folder.
 * It also keeps a key-code-to-macro-id table in profile storage opened under a registry-style root
 * path. GetAllTypeMacroItems builds one dictionary per type from the embedded resources and adds
 * the current language's special keys to single-key remaps. For key combinations it reloads the
 * predefined set together with the macros on disk, and GetMacroItems flattens all of this by id.
 * Writes and deletes act only on items whose IsPreDefine is 0. Almost every method logs exceptions
 * and returns an empty result or false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using ProfileService = IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;

namespace IXVEVO.Omen.KeyboardRemapUtility
{
    public class MacrosHelper
    {
        /// <summary>
        /// The folder that holds user macros, one file per macro, named by its MacroId.
        /// GetCacheFolder creates it when it is missing.
        /// </summary>
        public static string SHARE_DATA_CACHE_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Publishers\\v10z8vjag6ke6\\KBREMAP");
        /// <summary>
        /// The root handed to the profile storage factory. Key assignments are stored as values
        /// under the KeyAssignedRoot group inside it.
        /// </summary>
        private const string MacrosV3RootGlobalFullPath = @"SOFTWARE\IXVEVO\VALVARA Ally\MacrosV3";
        private const string KeyAssignedRoot = "KeyAssignedRoot";
        /// <summary>
        /// Shared by every MacrosHelper instance and created on first use by the ProfileStorage
        /// getter.
        /// </summary>
        private static IStorage _profileStorage = null;
        private static MacrosHelper _instance = null;

        /// <summary>
        /// Maps each macro type to the name of its embedded resource. Types not listed here,
        /// including NONE, are skipped by GetAllTypeMacroItems, and GetMacrosList and
        /// GetSpecialKeysList return early for them.
        /// </summary>
        private Dictionary<MacroItemType, string> _predefinePathTable = new Dictionary<MacroItemType, string>
        {
            { MacroItemType.SINGLE_KEY_REMAP, "IXVEVO.Omen.KeyboardRemapUtility.JSON.0_PreDefineSingleKey.json" },
            { MacroItemType.SHORTCUT, "IXVEVO.Omen.KeyboardRemapUtility.JSON.1_PreDefineShortcut.json" },
            { MacroItemType.KEY_COMBINATION, "IXVEVO.Omen.KeyboardRemapUtility.JSON.2_PreDefineMacros.json" },
            { MacroItemType.MEDIA, "IXVEVO.Omen.KeyboardRemapUtility.JSON.3_PreDefineMedia.json" },
        };

        /// <summary>
        /// Keyed by language id. GetSpecialKeysList uses entry 0 when an id is not listed, so id 30
        /// loads the entry for 0.
        /// </summary>
        private Dictionary<int, string> _specialKeyTable = new Dictionary<int, string>
        {
            // using this table to make a "new" lang support faster
            { 0, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.0_US.json" },
            { 1, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.1_Thailand.json" },
            { 2, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.2_Spanish.json" },
            { 3, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.3_UK.json" },
            { 4, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.4_Romaian.json" },
            { 5, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.5_Bulgarian.json" },
            { 6, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.6_Czech_Slovkian.json" },
            { 7, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.7_Portuguese.json" },
            { 8, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.8_Nordic.json" },
            { 9, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.9_LatinAmerican.json" },
            { 10, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.10_Brazilian.json" },  
            { 11, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.11_Turkısh.json" },
            { 12, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.12_Greek.json" },
            { 13, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.13_Hebrew.json" },
            { 14, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.14_Italian.json" },
            { 15, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.15_Swiss.json" },
            { 16, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.16_German.json" },
            { 17, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.17_Hungarian.json" },
            { 18, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.18_Slovenian.json" },
            { 19, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.19_Belgian.json" },
            { 20, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.20_French.json" },
            { 21, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.21_RU.json" },
            { 22, "IXVEVO.Omen.KeyboardRemapUtility.JSON.SpecialKey.22_Arabic.json" },
            
        };

        private IStorage ProfileStorage
        {
            get
            {
                if (_profileStorage == null)
                {
                    // Built once with the root path and a null second argument, then cached in the
                    // static field for every later access.
                    _profileStorage = ProfileService.ProfileFactory.CreateProfileStorage(MacrosV3RootGlobalFullPath, null);
                }
                return _profileStorage;
            }
        }

        /// <summary>
        /// Singlton Instance
        /// </summary>
        /// <returns></returns>
        public static MacrosHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created on first access. The public constructor can still make other
                    // instances, but they share the same static profile storage.
                    _instance = new MacrosHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MacrosHelper()
        {
        }

        #region Read / Write JSon

        /// <summary>
        /// read all pre define macros from embedded json file
        /// </summary>
        /// <param name="path">embedded source path</param>
        /// <returns>MacrosList</returns>
        public Dictionary<string, MacroItem> GetPreDefineMacros(string path)
        {
            // Returned even when reading fails, so an unknown resource name gives an empty
            // dictionary. An error partway through the list gives the items added so far.
            var target = new Dictionary<string, MacroItem>();

            try
            {
                // read json source
                string embdedSourcePath = string.Format(path);
                // GetManifestResourceStream returns null for a name that is not embedded. The
                // StreamReader constructor then throws, and the catch below logs the exception.
                Stream embdedSource = Assembly.GetExecutingAssembly().GetManifestResourceStream(embdedSourcePath);
                TextReader tr1 = new StreamReader(embdedSource);
                // The resource is read in full and parsed as a JSON array of macro items.
                var listOut = JsonConvert.DeserializeObject<List<MacroItem>>(tr1.ReadToEnd());

                // release disource
                embdedSource.Dispose();
                tr1.Dispose();

                // save into target
                foreach (var item in listOut)
                {
                    // init convert
                    item.ConvertToAction(item.ActionString);

                    // When two items share a MacroId, the first one in file order is kept and
                    // later ones are dropped without a log entry.
                    if (!target.ContainsKey(item.MacroId))
                    {
                        target.Add(item.MacroId, item);
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper GetPreDefineMacros " + ex.ToString());
            }
            return target;
        }

        /// <summary>
        /// read all marco and key items [predefine & extend macros]
        /// return dictnary
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, MacroItem> GetMacroItems(int languageId = 0)
        {
            // Filled from the per-type dictionaries and returned empty if building them throws.
            Dictionary<string, MacroItem> target = new Dictionary<string, MacroItem>();
            try
            {
                // get All markor and key items
                var allMapMarcos = GetAllTypeMacroItems(languageId);

                // add into dictionary<name, macroitem>
                foreach (var type in allMapMarcos)
                {
                    foreach (var kv in type.Value)
                    {
                        var macroName = kv.Key;
                        var macticItem = kv.Value;
                        // An id that already exists in an earlier type is skipped, so the type
                        // that was added to the per-type dictionary first wins.
                        if (!target.ContainsKey(macroName))
                        {
                            target.Add(macroName, macticItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper GetMacroItems " + ex.ToString());
            }

            return target;
        }

        /// <summary>
        /// read all marco and key items [predefine & extend macros]
        /// return dictnary
        /// </summary>
        /// <returns></returns>
        public Dictionary<MacroItemType, Dictionary<string, MacroItem>> GetAllTypeMacroItems(int languageId = 0)
        {
            Dictionary<MacroItemType, Dictionary<string, MacroItem>> target = new Dictionary<MacroItemType, Dictionary<string, MacroItem>>();
            // Enum.GetValues returns the values in ascending numeric order, which sets the order
            // in which types are loaded.
            foreach (var type in Enum.GetValues(typeof(MacroItemType)))
            {
                // skip the NONE type
                if ((MacroItemType)type != MacroItemType.NONE && _predefinePathTable.ContainsKey((MacroItemType)type))
                {
                    // these three present the pre define value
                    target.Add((MacroItemType)type, GetPreDefineMacros(_predefinePathTable[(MacroItemType)type]));

                    // get special key List
                    if ((MacroItemType)type == MacroItemType.SINGLE_KEY_REMAP)
                    {
                        // Copied to a local because a dictionary indexer cannot be passed by ref.
                        // The merged result is stored back afterwards.
                        var temp = target[(MacroItemType)type];
                        // The language's special keys are added after the predefined single keys,
                        // so a predefined id wins over a special key with the same id.
                        GetSpecialKeysList(MacroItemType.SINGLE_KEY_REMAP, ref temp, languageId);
                        target[(MacroItemType)type] = temp;
                    }

                    // user defined value
                    if ((MacroItemType)type == MacroItemType.KEY_COMBINATION)
                    {
                        var temp = target[(MacroItemType)type];
                        // GetMacrosList replaces temp with a new load of the same predefined
                        // resource plus the disk macros. The dictionary added just above is
                        // therefore thrown away for this type.
                        GetMacrosList(MacroItemType.KEY_COMBINATION, ref temp);
                        target[(MacroItemType)type] = temp;
                    }
                    OMENEventSource.Log.Info("KBREAMP GetAllTypeMacroItems " + ((MacroItemType)type).ToString() +" done");
                }
            }

            return target;
        }

        /// <summary>
        /// get Macros or Key define [no contains function]
        /// </summary>
        /// <param name="type">MacroItemType</param>
        /// <param name="target">Dictionary<string, MacroItem></param>
        public void GetMacrosList(MacroItemType type, ref Dictionary<string, MacroItem> target)
        {
            try
            {
                // For an unlisted type, target is left exactly as the caller passed it.
                if (!_predefinePathTable.ContainsKey(type))
                {
                    OMENEventSource.Log.Info("KBREAMP GetMacrosList " + type.ToString() + " predefinePath didn't contains this key");
                    return;
                }

                // first add pre-define marco
                target = GetPreDefineMacros(_predefinePathTable[type]);

                // get local marco form disk
                if (type == MacroItemType.KEY_COMBINATION)
                {
                    // check the json path exists
                    DirectoryInfo d = new DirectoryInfo(GetCacheFolder());
                    // Every file in the folder is parsed as a macro whatever its extension. The
                    // file name, not the item's MacroId field, becomes its key.
                    foreach (var file in d.GetFiles())
                    {
                        // Each file has its own try block, so a malformed or unreadable file is
                        // logged and skipped without stopping the rest.
                        try
                        {
                            // new MacroItem
                            var macroId = file.Name;
                            MacroItem diskMacroItem = JsonConvert.DeserializeObject<MacroItem>(File.ReadAllText(file.FullName));
                            // Keeps the action string exactly as read from disk, before
                            // ConvertToAction is called on it.
                            diskMacroItem.ActionStringOrigin = diskMacroItem.ActionString;
                            diskMacroItem.ConvertToAction(diskMacroItem.ActionString);

                            // add into target
                            if (target.ContainsKey(macroId))
                            {
                                OMENEventSource.Log.Error("KBREAMP GetMacrosList ADD FAIL "+ macroId +":: "+ diskMacroItem.Name + ", already have the valud");
                            }
                            else
                            {
                                target.Add(macroId, diskMacroItem);
                                OMENEventSource.Log.Info("KBREAMP GetMacrosList ADD "+ macroId +":: "+ diskMacroItem.Name);
                            }
                        }
                        catch (Exception ex)
                        {
                            OMENEventSource.Log.Error("KBREAMP GetMacrosList GetMacrosList IO json file " + ex.ToString());

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper GetMacrosList " + ex.ToString());
            }   
        }

        /// <summary>
        /// get Special Key List [no contains function]
        /// </summary>
        /// <param name="type">MacroItemType</param>
        /// <param name="target">Dictionary<string, MacroItem></param>
        public void GetSpecialKeysList(MacroItemType type, ref Dictionary<string, MacroItem> target, int languageId = 0)
        {
            try
            {
                if (!_predefinePathTable.ContainsKey(type))
                {
                    OMENEventSource.Log.Info("KBREAMP GetSpecialKeysList " + type.ToString() + " predefinePath didn't contains this key");
                    return;
                }
                // A null dictionary is replaced with a new one, which reaches the caller through
                // the ref parameter.
                if (target == null)
                {
                    target = new Dictionary<string, MacroItem>();
                }
                // get the target path
                string path = _specialKeyTable[0];
                if (_specialKeyTable.ContainsKey(languageId))
                {
                    path = _specialKeyTable[languageId];
                }

                var embededData = GetPreDefineMacros(path);
                // Only ids not already present are added, so entries the caller already holds win
                // over special keys with the same id.
                foreach (var item in embededData)
                {
                    if (!target.ContainsKey(item.Key))
                    {
                        target.Add(item.Key, item.Value);
                    }
                }

                OMENEventSource.Log.Info("KBREAMP MacrosHelper GetSpecialKeysList done [Count="+ embededData.Count + "] [Path=" + path + "] ");

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper GetSpecialKeysList " + ex.ToString());
            }
        }

        /// <summary>
        /// Get the path of LocalAppData
        /// </summary>
        /// <returns>Path of LocalAppData</returns>
        public string GetCacheFolder()
        {
            // Logs whether the folder exists and creates it if it does not, so callers can read or
            // write files there right after this returns.
            DirectoryInfo d = new DirectoryInfo(SHARE_DATA_CACHE_FOLDER);
            OMENEventSource.Log.Info("KBREAMP MacrosHelper GetCacheFolder EXIST=" + d.Exists.ToString() +"  "+ SHARE_DATA_CACHE_FOLDER.ToString());

            if (!d.Exists)
            {
                // create the direcoty
                Directory.CreateDirectory(d.FullName);
            }

            return d.FullName;
        }

        /// <summary>
        /// Save the user defined macro items into the cache folder
        /// </summary>
        /// <param name="items">macro items</param>
        /// <returns>If all items are saved returns true, otherwise returns false</returns>
        public bool SetMacroItems(List<MacroItem> items)
        {
            bool success = true;
            try
            {
                foreach (var item in items)
                {
                    // The &= keeps the loop going after a failed item, so every item is attempted
                    // and any single failure makes the result false. An empty list returns true.
                    success &= SetMacroItem(item);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper SetMacroItems " + ex.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Save a user defined macro item into the cache folder
        /// </summary>
        /// <param name="item">macro item</param>
        /// <returns>If the file is written or the item is predefined returns true, otherwise returns false</returns>
        public bool SetMacroItem(MacroItem item)
        {
            try
            {
                // Predefined items are not written, but they still return true.
                if (item.IsPreDefine == 0)
                {
                    // generate full path
                    string jsonFullPath = Path.Combine(GetCacheFolder(), item.MacroId);
                    // The file is named by MacroId, so GetMacrosList later keys this macro by the
                    // same id.
                    string json = JsonConvert.SerializeObject(item);

                    File.WriteAllText(jsonFullPath, json);
                    OMENEventSource.Log.Info("KBREAMP SetMacroItem " + jsonFullPath + " done");
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper SetMacroItems " + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete a user defined macro item from the cache folder
        /// </summary>
        /// <param name="item">macro item</param>
        /// <returns>If the file no longer exists returns true, otherwise returns false</returns>
        public bool DeleteMacroItem(MacroItem item)
        {
            bool success = true;
            try
            {
                if (item.IsPreDefine == 0)
                {
                    // generate full path
                    string jsonFullPath = Path.Combine(GetCacheFolder(), item.MacroId);
                    // A file that is already missing counts as deleted, and the method returns
                    // true.
                    if (File.Exists(jsonFullPath))
                    {
                        File.Delete(jsonFullPath);
                        OMENEventSource.Log.Info("KBREAMP DeleteMacroItem " + jsonFullPath + " done");
                    }

                    // Checked again after the delete, so the result shows whether the file is
                    // really gone.
                    if (File.Exists(jsonFullPath))
                    {
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper DeleteMacroItem " + ex.ToString());
                success = false;
            }

            return success;
        }

        #endregion Read / Write JSon

        #region Read / Write regedit

        /// <summary>
        /// Gets key & action from regedit
        /// </summary>
        /// <returns>return Dictionary[key] = action_name </returns>
        public Dictionary<int, string> GetKeyAssignTable()
        {
            Dictionary<int, string> keyTable = new Dictionary<int, string>();
            try
            {
                // Each value name under KeyAssignedRoot is a key code as text, and its value is
                // the assigned macro id.
                var keys = ProfileStorage.GetValueNames(KeyAssignedRoot).ToList();
                OMENEventSource.Log.Info(string.Format("KBREAMP {0} GetKeyAssignTable count is {1}", nameof(MacrosHelper), keys.Count));

                foreach (var key in keys)
                {
                    object action = ProfileStorage.GetValue(KeyAssignedRoot, key);
                    if (action != null)
                    {
                        try
                        {
                            int convertedKey;
                            // The TryParse result is not checked, so a name that is not a number
                            // maps to key 0. Two names for the same number, such as "65" and
                            // "065", also collide. On a collision, Add throws and the catch
                            // removes that value from storage.
                            int.TryParse(key, out convertedKey);
                            keyTable.Add(convertedKey, action.ToString());
                        }
                        catch (Exception ex)
                        {
                            OMENEventSource.Log.Error("KBREAMP MacrosHelper GetKeyAssignTable " + ex.ToString());
                            // If the key can't be added, delete it from the storage and discard it
                            ProfileStorage.DeleteValue(KeyAssignedRoot, key);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper GetKeyAssignTable " + ex.ToString());
            }

            return keyTable;
        }

        /// <summary>
        /// Save Key & Action
        /// </summary>
        /// <param name="keyCode">Key</param>
        /// <param name="item">Action</param>
        public bool SetKeyAssignTable(int keyCode, MacroItem item)
        {
            bool success = true;
            try
            {
                // The key code's decimal text is the value name and the item's MacroId is the
                // value, so key 65 is stored under "65". The result is whatever the storage
                // reports.
                success = ProfileStorage.SetValue(KeyAssignedRoot, keyCode.ToString(), item.MacroId);
                OMENEventSource.Log.Info("KBREAMP SetKeyAssignTable " + keyCode.ToString() + " + " + item.MacroId + " done");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper SetKeyAssignTable " + ex.ToString());
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Delete Key & Action
        /// </summary>
        /// <param name="keyCode">Key</param>
        public bool DeleteKeyAssignment(int keyCode)
        {
            bool success = true;
            try
            {
                // Removes the value named by the key code's decimal text and returns what the
                // storage reports for that delete.
                success = ProfileStorage.DeleteValue(KeyAssignedRoot, keyCode.ToString());
                OMENEventSource.Log.Info("KBREAMP DeleteKeyAssignment " + keyCode.ToString() + " done");
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("KBREAMP MacrosHelper DeleteKeyAssignment " + ex.ToString());
                success = false;
            }
            return success;
        }

        #endregion Read / Write regedit
    }
}
