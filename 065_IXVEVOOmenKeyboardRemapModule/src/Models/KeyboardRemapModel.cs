/*
 * Keeps the in-memory macro catalog and the key-to-macro links, persists changes through
 * MacrosHelper, and sends remap commands to a background helper over a named pipe. The constructor
 * loads macros for the layout language before it builds the link table, because links are resolved
 * by looking up macro ids in the loaded catalog. AddLink, DeleteLink, SaveMacro and RemoveMacro
 * update the local tables and the helper together. StartRemap and SyncData serialize LinkTable
 * into profile JSON and send it. Each send runs in the background on a fresh pipe client, after
 * waiting for the server.
 */
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class KeyboardRemapModel : IKeyboardRemapModel
    {
        /// <summary>
        /// The current process's session id is appended to this base name, giving one pipe name per
        /// Windows session.
        /// </summary>
        private const string KeyboardRemapHelperPipeName = "IXVEVO.Omen.Background.KeyboardRemapHelper";

        /// <summary>
        /// This client is static, so InitialPipe creates it once per process and every instance
        /// shares it. It is used only for the IsServerExist checks in the log lines; sends use
        /// their own client.
        /// </summary>
        private static PipeClient _pipeClient;

        /// <summary>
        /// MacroList is a snapshot rebuilt from _macroListTable.Values whenever the table changes,
        /// so a reference obtained earlier does not see later changes.
        /// </summary>
        private List<MacroItem> _macroList;
        public List<MacroItem> MacroList
        {
            get { return _macroList; }
        }
        private Dictionary<string, MacroItem> _macroListTable;
        public Dictionary<string, MacroItem> MacroTable
        {
            get { return _macroListTable; }
        }
        private Dictionary<string, MacroItem> _specialKeyTable;
        public Dictionary<string, MacroItem> SpecialKeyTable
        {
            get { return _specialKeyTable; }
        }
        /// <summary>
        /// Maps each key code to its linked macro; it is exposed as LinkTable and serialized by
        /// StartRemap and SyncData.
        /// </summary>
        private Dictionary<int, MacroItem> _keyAssignTable_light;
        public Dictionary<int, MacroItem> LinkTable
        {
            get { return _keyAssignTable_light; }
        }

        private int _languageCode;
        public int LanguageCode
        {
            get { return _languageCode; } 
            // The setter only stores the code; macros are loaded with it on the next
            // ReloadMacroList.
            set { _languageCode = value; }
        }

        public KeyboardRemapModel()
        {
            _macroList = new List<MacroItem>();
            _macroListTable = new Dictionary<string, MacroItem>();
            _keyAssignTable_light = new Dictionary<int, MacroItem>();
            _specialKeyTable = new Dictionary<string, MacroItem>();
            InitialPipe();
            _languageCode = LayoutHelper.Instance.LanguageCode;
            // This must run before ReloadLinkTable, which drops any link whose macro id is not in
            // _macroListTable.
            ReloadMacroList();
            ReloadLinkTable();
        }
        public void InitialPipe()
        {
            if (_pipeClient == null)
            {
                _pipeClient = new PipeClientV3(KeyboardRemapHelperPipeName + Process.GetCurrentProcess().SessionId.ToString());
            }
        }

        public void ReloadMacroList()
        {
            // The table is replaced and the list rebuilt from it. _specialKeyTable is passed by
            // ref so the helper can fill or replace it.
            _macroListTable = MacrosHelper.Instance.GetMacroItems(LanguageCode);
            _macroList = _macroListTable.Values.ToList();
            MacrosHelper.Instance.GetSpecialKeysList(MacroItemType.SINGLE_KEY_REMAP, ref _specialKeyTable, LanguageCode);
        }

        public void ReloadLinkTable()
        {
            try
            {
                // The link table is built fresh each time. Links to unknown macro ids are skipped,
                // and a repeated key keeps its first macro and logs an error. If the helper throws
                // partway, the entries added so far stay.
                _keyAssignTable_light = new Dictionary<int, MacroItem>();
                foreach (KeyValuePair<int, string> item in MacrosHelper.Instance.GetKeyAssignTable())
                {
                    int key = item.Key;
                    string macroId = item.Value;
                    if (_macroListTable.ContainsKey(macroId))
                    {
                        MacroItem linkedMacro = _macroListTable[macroId];
                        if (!_keyAssignTable_light.ContainsKey(key))
                        {
                            _keyAssignTable_light.Add(key, linkedMacro);
                        }
                        else
                        {
                            OMENEventSource.Log.Error($"KBREAMP ReloadLinkTable _keyAssignTable_light already has key {key}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"KBREAMP ReloadLinkTable {ex.ToString()}");
            }
        }

        public bool ClearAllLinks()
        {
            OMENEventSource.Log.Info($"KBREAMP ClearAllLinks count {LinkTable.Count}");
            // Deletes every assignment in the helper but leaves LinkTable's entries in place. A
            // false return from any deletion makes the result false; an exception is logged and
            // does not change the result.
            bool isDone = true;
            foreach (KeyValuePair<int, MacroItem> item in LinkTable)
            {
                try
                {
                    isDone &= MacrosHelper.Instance.DeleteKeyAssignment(item.Key);
                }
                catch (Exception ex)
                {
                    OMENEventSource.Log.Info($"KBREAMP ClearAllLinks {ex.ToString()}");
                }
            }
            return isDone;
        }
        public bool AddLink(KeyAssignedItem linkItem, MacroItem linkMacro)
        {
            if (linkMacro == null || linkItem == null) return false;
            int keyCode = linkItem.VKeyCode;
            // This is insert-or-replace: a new key is added, and an existing key gets the new
            // macro. The helper is updated after the table, and true is returned whenever both
            // arguments are non-null.
            if (!LinkTable.ContainsKey(keyCode))
            {
                LinkTable.Add(keyCode, null);
            }
            LinkTable[keyCode] = linkMacro;
            MacrosHelper.Instance.SetKeyAssignTable(linkItem.VKeyCode, linkMacro);
            return true;
        }
        public bool DeleteLink(KeyAssignedItem linkItem)
        {
            if (linkItem == null) return false;
            int keyCode = linkItem.VKeyCode;
            // Returns true when the key is absent afterwards, including when it was never linked;
            // the helper's result is not checked.
            if (LinkTable.ContainsKey(keyCode))
            {
                LinkTable.Remove(keyCode);
                MacrosHelper.Instance.DeleteKeyAssignment(linkItem.VKeyCode);
            }
            return !LinkTable.ContainsKey(keyCode);
        }
        public bool SaveMacro(MacroItem macro)
        {
            string macroId = macro.MacroId;
            // Only user-defined macros are stored; a predefined macro is ignored, yet true is
            // still returned. The macro id is the table key, so saving a macro with an existing id
            // replaces the stored one.
            if (macro.IsPreDefine == MacroTypeInfo.UserDefine)
            {
                if (!_macroListTable.ContainsKey(macroId))
                {
                    _macroListTable.Add(macroId, macro);
                }
                MacrosHelper.Instance.SetMacroItem(macro);
                _macroListTable[macroId] = macro;
                _macroList = _macroListTable.Values.ToList();
            }
            return true;
        }
        public bool RemoveMacro(MacroItem macro)
        {
            if (macro.IsPreDefine == MacroTypeInfo.UserDefine)
            {
                MacrosHelper.Instance.DeleteMacroItem(macro);
                _macroListTable.Remove(macro.MacroId);
                _macroList = _macroListTable.Values.ToList();
                // A new dictionary is built because removing entries from _keyAssignTable_light
                // while enumerating it would throw InvalidOperationException. Each link to the
                // removed macro is also deleted in the helper.
                Dictionary<int, MacroItem> newLinkedTable = new Dictionary<int, MacroItem>();
                foreach (KeyValuePair<int, MacroItem> item in _keyAssignTable_light)
                {
                    if (item.Value.MacroId == macro.MacroId)
                    {
                        MacrosHelper.Instance.DeleteKeyAssignment(item.Key);
                    }
                    else
                    {
                        newLinkedTable.Add(item.Key, item.Value);
                    }
                }
                _keyAssignTable_light = newLinkedTable;
            }
            return true;
        }

        #region pipe interface
        public void StartRemap()
        {
            OMENEventSource.Log.Info($"KBREMAP StartRemap  {_pipeClient.IsServerExist()}");
            // The profile JSON is built from LinkTable at call time; the send itself happens later
            // on a background task.
            string sendJson = FileIOUtility.ConvertToProfile(LinkTable).ToJsonString();
            SendPipeToBG(KBRemapActionState.START_REMAP, sendJson);
        }
        public void StopRemap()
        {
            OMENEventSource.Log.Info($"KBREMAP StopRemap  {_pipeClient.IsServerExist()}");
            // The null payload goes out as an empty string.
            SendPipeToBG(KBRemapActionState.STOP_REMAP, null);
        }
        public void SyncData()
        {
            OMENEventSource.Log.Info($"KBREMAP SyncData  {_pipeClient.IsServerExist()}");
            string sendJson = FileIOUtility.ConvertToProfile(LinkTable).ToJsonString();
            SendPipeToBG(KBRemapActionState.DATA_CHANGE, sendJson);
        }

        public void SendPipeToBG(KBRemapActionState command, object obj)
        {
            // Fire-and-forget: the caller returns at once, gets no result, and nothing awaits the
            // task.
            Task.Run(async () =>
            {
                await SendPipeToBGAsync(command, obj);
            });
        }

        private async Task SendPipeToBGAsync(KBRemapActionState command, object obj = null)
        {
            int retry = 2; // 重试次数
            int delay = 1000; // 重试延时
            int count = 0; // 当前尝试次数
            // Each send creates a new client, separate from the static _pipeClient.
            PipeClientV3 pipeClient =  new PipeClientV3(KeyboardRemapHelperPipeName + Process.GetCurrentProcess().SessionId.ToString());
            this.LogInfo($"KBREMAP pipe str {pipeClient.IsServerExist()}  {KeyboardRemapHelperPipeName + Process.GetCurrentProcess().SessionId.ToString()}");
            // The server is checked at most twice, one second apart. On count 1 it checks and then
            // waits 1000 ms; on count 2 it checks, waits again, then logs an error and returns
            // without sending. If the server is found on either check, the loop breaks and the
            // message is sent.
            while (count++ < retry)
            {
                if (pipeClient.IsServerExist())
                {
                    this.LogInfo($"KBREMAP SendPipeToBGAsync Connected: count = {count}");
                    break;
                }
                await Task.Delay(delay);
                if (count == retry)
                {
                    this.LogError("KBREMAP SendPipeToBGAsync _pipeClient server not exist");
                    return;
                }
            }
            // FuncType carries the command as an int, and SendParameter carries the payload, with
            // null replaced by an empty string.
            var pipeReq = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty,
            };
            await pipeClient.SendMsgAsync(pipeReq);
            this.LogInfo("KBREMAP Model SendPipeToBGAsync _pipeClient sendMsg " + command.ToString());
        }
        #endregion
    }
}
