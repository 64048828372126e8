/*
 * Keeps a helper process in the same Windows session in step with the active profile's key
 * assignments. Initial subscribes to profile changes. Each change rebuilds a table from key to
 * macro, using the key links and macro list from MacrosHelper. The table is then serialized to
 * JSON and sent over a named pipe. Sending runs on a background task, so the profile-change
 * handler returns without waiting for the helper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;

namespace IXVEVO.Omen.Background.KeyboardRemapBg
{
    public class Entry : BaseEntry
    {
        private Dictionary<string, MacroItem> _macroListTable;
        private Dictionary<int, MacroItem> _keyAssignTable_light;
        /// <summary>
        /// Returns true once the profile-changed subscription is registered; reloading and sending
        /// happen only when a profile change arrives.
        /// </summary>
        public override bool Initial()
        {
            OMENEventSource.Log.Info("KBREMAP BG Initial TRUE");
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            return true;
        }

        private void OnProfileChanged()
        {
            OMENEventSource.Log.Info("KBREMAP BG OnProfileChanged");
            // Must run first, because the conversion below reads the table that this call
            // replaces.
            ReloadLinkTable();
            var profileStr = FileIOUtility.ConvertToProfile(_keyAssignTable_light).ToJsonString();
            SendPipeToHelper(KBRemapActionState.PROFILE_CHANGE, profileStr);
        }

        public void ReloadLinkTable()
        {
            // A new dictionary is built on every reload, so assignments from the previous profile
            // never carry over.
            _keyAssignTable_light = new Dictionary<int, MacroItem>();
            _macroListTable = MacrosHelper.Instance.GetMacroItems();
            var linkTable = MacrosHelper.Instance.GetKeyAssignTable();
            OMENEventSource.Log.Info(
                $"KBREAMP BG {nameof(ReloadLinkTable)}  link table count is {linkTable.Count}");
            foreach (var item in linkTable)
            {
                try
                {
                    var key = item.Key;
                    var linkkey = item.Value;
                    // Links that name a macro missing from the macro list are dropped without
                    // logging.
                    if (_macroListTable.ContainsKey(linkkey))
                    {
                        MacroItem macroitem = _macroListTable[linkkey];
                        _keyAssignTable_light.Add(key, macroitem);
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("KBREAMP BG ReloadLinkTable  parse link table error " + e.ToString());
                    continue;
                }
            }
        }

        public void SendPipeToHelper(KBRemapActionState command, object obj)
        {
            // Fire-and-forget: the caller gets no result and is not told whether delivery
            // succeeded.
            Task.Run(async () => { await SendPipeToHelperAsync(command, obj); });
        }

        private async Task SendPipeToHelperAsync(KBRemapActionState command, object obj = null)
        {
            int retry = 2;
            int delay = 1000;
            int count = 0;
            // The pipe name ends with this process's session id, so it reaches only a helper in
            // the same session.
            var _pipeClient =
                new PipeClientV3($"IXVEVO.Omen.Background.KeyboardRemapHelper{System.Diagnostics.Process.GetCurrentProcess().SessionId}");

            this.LogInfo(
                $"KBREMAP pipe str {_pipeClient.IsServerExist()}  IXVEVO.Omen.Background.KeyboardRemapHelper{System.Diagnostics.Process.GetCurrentProcess().SessionId}");

            // With retry = 2 the server is checked at most twice. If the first check fails, it
            // waits 1 s and checks again. If the second check also fails, it waits another 1 s,
            // logs an error and returns without sending, about 2 s in all.
            while (count++ < retry)
            {
                if (_pipeClient.IsServerExist())
                {
                    this.LogInfo($"KBREMAP SendPipeToBGAsync Connected: {nameof(count)} = " + count);
                    break;
                }

                await Task.Delay(delay);

                if (count == retry)
                {
                    this.LogError($"KBREMAP SendPipeToBGAsync _pipeClient server not exist");
                    return;
                }
            }

            var msgObj = new PerseusRevMsg
            {
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty
            };
            await _pipeClient.SendMsgAsync(msgObj);
            this.LogInfo($"KBREMAP Model SendPipeToBGAsync _pipeClient sendMsg {command.ToString()}");
        }
    }
}
