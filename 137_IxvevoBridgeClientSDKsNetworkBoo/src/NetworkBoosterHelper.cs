/*
 * Wraps a remote networking service behind static async methods. Each method either serializes a
 * small request object or sends fixed text, sends it with a command code through one shared RPC
 * client, and reshapes the reply into the objects callers use. Every call goes through
 * RpcClientUtil.RunCustomCapabilityCommandAsync with the same client, error helper, logger and
 * service name, so only the payload and the command code vary. GetAppList walks the service's rule
 * table row by row and rule by rule, setting mode-dependent priorities as it builds the app list.
 * SetTopProcess and SetAutoHighPriorityProcesses only store values in static state, and these take
 * effect on the next GetAppList call. The multi-force methods translate between positions in the
 * adapter binding table and the adapter ids the service uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects;
using Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.Enums;
using Ixvevo.Bridge.Client.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixvevo.Bridge.Logging;

namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK
{
    /// <summary>
    /// Only AutoHighPriorityProcesses is guarded by a lock. Mode and CurrentForeground are plain
    /// static fields, read and written by any caller.
    /// </summary>
    public static class NetworkBoosterHelper
    {
        /// <summary>
        /// Passed as the service name on every command this class sends.
        /// </summary>
        private const string RealtekNetworkingServiceName = "NetworkBoosterService";
        /// <summary>
        /// Used only once, by the static constructor, to obtain the shared client.
        /// </summary>
        private const string RpcClientEndPointName = "HPAppHelperRpcEndpoint";

        private static RpcClient client;
        private static ApplicationHelperEventSource logger = ApplicationHelperEventSource.Log;
        private static UtilHelper utilHelper = new UtilHelper(logger, NetworkBoosterServiceErrors.ErrorMessages);
        /// <summary>
        /// Last mode passed to GetAppList. It starts at 0, so a first call with mode 0 counts as no
        /// change and never triggers the reset command.
        /// </summary>
        private static int Mode = 0;
        /// <summary>
        /// Set by SetTopProcess. In Auto mode it is matched against rule paths as a substring,
        /// ignoring case. Empty means there is no foreground match.
        /// </summary>
        private static string CurrentForeground = "";
        /// <summary>
        /// Process names that Auto mode raises to high priority. SetAutoHighPriorityProcesses
        /// replaces the whole list, and it is read under AutoHighPriorityProcessesLock.
        /// </summary>
        private static List<string> AutoHighPriorityProcesses = new List<string>();
        private static object AutoHighPriorityProcessesLock = new object();

        /// <summary>
        /// Runs once before the class is first used, so every method below works with the same
        /// client instance.
        /// </summary>
        static NetworkBoosterHelper()
        {
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        /// <summary>
        /// Closes the shared client. No other client is ever created, because the field is only
        /// assigned in the static constructor.
        /// </summary>
        public static void CloseRPCConnection()
        {
            client.CloseConnection();
        }

        /// <summary>
        /// Sends the initial command with fixed text as the payload and returns the integer result
        /// unchanged.
        /// </summary>
        public static async Task<int> Initial()
        {
            string jsonString = "RTK_Initial()";
            int rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.Initial
            );
            return rtn;
        }

        /// <summary>
        /// Counterpart of Initial, sent the same way, with the integer result returned unchanged.
        /// </summary>
        public static async Task<int> UnInitial()
        {
            string jsonString = "RTK_UnInitial()";
            int rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.UnInitial
            );
            return rtn;
        }

        /// <summary>
        /// Asks the service whether multi-force is currently enabled and returns its boolean
        /// unchanged.
        /// </summary>
        public static async Task<bool> GetMultiForceState()
        {
            string jsonString = "RTK_GetDualforceState()";
            bool rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.SDK_IsCrossFireEnabled
            );
            return rtn;
        }

        /// <summary>
        /// Only records the name; nothing is sent. GetAppList reads it once at its start, so a
        /// change made during a listing applies from the next listing on.
        /// </summary>
        public static async Task<bool> SetTopProcess(string foreground)
        {
            CurrentForeground = foreground;
            return true;
        }

        /// <summary>
        /// Returns true once the new list is in place, and false if any exception occurs.
        /// </summary>
        public static bool SetAutoHighPriorityProcesses(List<string> processes)
        {
            try
            {
                lock (AutoHighPriorityProcessesLock)
                {
                    // The new list is assigned before AddRange runs. If processes is null,
                    // AddRange throws, the catch returns false, and the list is left empty rather
                    // than keeping its old entries.
                    AutoHighPriorityProcesses = new List<string>();
                    AutoHighPriorityProcesses.AddRange(processes);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the app list through a long chain of sequential calls. It resets when switching
        /// into Custom mode, fetches the rule table handle, and sizes the listing as rules plus
        /// processes. It then visits at most DefaultSize (32) table rows, following each row's rule
        /// chain from SDK_FirstRule through SDK_NextRule until the handle is 0. An exception at any
        /// step becomes a one-element array whose single entry is null.
        /// </summary>
        public static async Task<AppList[]> GetAppList(int mode)
        {
            try
            {
                // Taken before any await, so the whole walk uses the foreground that was set when
                // the call began.
                string autoProcess = CurrentForeground;
                string jsonString = "RTK_GetAppList_DllResetDBSetting2Last()";
                // The reset command is sent only when the mode changes and the new mode is Custom.
                // Staying in Custom, or moving to any other mode, sends nothing here.
                if (mode != Mode)
                {
                    if (mode == (int)RealtekNetworkingMode.Custom)
                    {
                        bool rtn_b = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            jsonString,
                            (int)NetworkBoosterCommands.SDK_DllResetDBSetting2Last
                        );
                    }
                }
                // Stored even when unchanged, and before the walk starts, so a failure later still
                // leaves the new mode recorded.
                Mode = mode;
                int nSRcount = 0;

                jsonString = "RTK_GetAppList_GetRuleTable()";
                // Handle of the rule table. Every SDK_GetTableRow request below passes it as
                // RuleIdx, with the row number as InValue.
                Int64 pqRuleTable = await RpcClientUtil.RunCustomCapabilityCommandAsync<Int64>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetRuleTable
                );

                int nSRMax = 0;
                int RuleCount = 0;

                // The same fixed text is sent for both the rule count query and the process count
                // query.
                jsonString = "RTK_GetAppList";
                RuleCount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetRuleCount
                );
                int backgroudcount;
                backgroudcount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetProcessCount
                );
                // Upper bound on counted entries. For example, 10 rules and 4 background processes
                // give 14, and both loops stop once 14 shown rules have been counted. If both
                // counts are 0, the outer loop body never runs and an empty array is returned.
                nSRMax = RuleCount + backgroudcount;

                RequestIntValue request_IValue = new RequestIntValue();
                request_IValue.IValue = nSRMax;
                jsonString = JsonConvert.SerializeObject(request_IValue);
                // The result is not checked; the walk continues whatever the service answers.
                bool result_bool = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_ChkMemSize
                );
                List <AppList> result = new List <AppList>();
                // Rows are visited by index 0 through 31. The condition also stops the loop early
                // once nSRMax shown rules have been counted.
                for (int i = 0; (i < Constants.DefaultSize) && (nSRcount < nSRMax); i++)
                {
                    SetIdxRequest request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = pqRuleTable, InValue = i };
                    jsonString = JsonConvert.SerializeObject(request_tRPCSetIdxIn);
                    // Row address, which SDK_FirstRule turns into the first rule handle of that
                    // row's chain.
                    Int64 ruleAddr = await RpcClientUtil.RunCustomCapabilityCommandAsync<Int64>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_GetTableRow
                    );

                    RequestRule request_RequestRule = new RequestRule();
                    request_RequestRule.RuleIdx = ruleAddr;
                    jsonString = JsonConvert.SerializeObject(request_RequestRule);
                    Int64 psrRule = await RpcClientUtil.RunCustomCapabilityCommandAsync<Int64>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_FirstRule
                    );
                    // A handle of 0 ends the chain for this row. The count check can also stop the
                    // loop mid-chain once the bound is reached.
                    while ((psrRule != 0L) && (nSRcount < nSRMax))
                    {
                        // request_RequestRule is reused across iterations, so its RuleIdx is reset
                        // to the current handle before each use.
                        request_RequestRule.RuleIdx = psrRule;
                        jsonString = JsonConvert.SerializeObject(request_RequestRule);
                        bool IsFirstProcess = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            jsonString,
                            (int)NetworkBoosterCommands.SDK_FirstProcess
                        );
                        bool IsProcessSupport = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            jsonString,
                            (int)NetworkBoosterCommands.SDK_IsShown
                        );

                        // Only rules that are both first for their process and reported as shown
                        // get a list position and are processed. Every other rule goes to the else
                        // branch.
                        if (IsFirstProcess && IsProcessSupport)
                        {
                            // Gives the rule its position in the shaping list, numbered from 0 in
                            // visiting order; nSRcount is the next free position.
                            request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = nSRcount };
                            jsonString = JsonConvert.SerializeObject(request_tRPCSetIdxIn);
                            bool bRet = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                client,
                                utilHelper,
                                logger,
                                RealtekNetworkingServiceName,
                                jsonString,
                                (int)NetworkBoosterCommands.SDK_SetShapingRuleList
                            );

                            request_RequestRule.RuleIdx = psrRule;
                            jsonString = JsonConvert.SerializeObject(request_RequestRule);
                            // Full application path of the rule. It is used for foreground
                            // matching, to derive the app name, and to decide whether the entry is
                            // listed.
                            string RulePath = await RpcClientUtil.RunCustomCapabilityCommandAsync<string>(
                                client,
                                utilHelper,
                                logger,
                                RealtekNetworkingServiceName,
                                jsonString,
                                (int)NetworkBoosterCommands.SDK_RuleAppName
                            );
                            // Balanced and Auto rewrite priority and clear the block on each shown
                            // rule. Any other mode, Custom included, leaves the rule's stored
                            // settings alone.
                            switch (mode)
                            {
                                case (int)RealtekNetworkingMode.Balanced:
                                    // Balanced puts every shown rule at MediumPri (3), then clears
                                    // its blocked flag.
                                    request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = Constants.MediumPri };
                                    SetIdxRequest request_RPCSetIdxIn_Balanced = request_tRPCSetIdxIn;
                                    jsonString = JsonConvert.SerializeObject(request_RPCSetIdxIn_Balanced);
                                    bool bRetSetProcessPriority_Balanced = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                        client,
                                        utilHelper,
                                        logger,
                                        RealtekNetworkingServiceName,
                                        jsonString,
                                        (int)NetworkBoosterCommands.SDK_SetRulePriority
                                    );

                                    request_RequestRule.RuleIdx = psrRule;
                                    jsonString = JsonConvert.SerializeObject(request_RequestRule);
                                    bool bRetStoreProcessSetting_Balanced = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                        client,
                                        utilHelper,
                                        logger,
                                        RealtekNetworkingServiceName,
                                        jsonString,
                                        (int)NetworkBoosterCommands.SDK_SetRuleNonBlocked
                                    );
                                    break;
                                case (int)RealtekNetworkingMode.Auto:
                                    // Auto first clears the blocked flag of every shown rule, then
                                    // picks a priority from the foreground name and the auto list.
                                    request_RequestRule.RuleIdx = psrRule;
                                    jsonString = JsonConvert.SerializeObject(request_RequestRule);
                                    bool bRetNextProcess = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                        client,
                                        utilHelper,
                                        logger,
                                        RealtekNetworkingServiceName,
                                        jsonString,
                                        (int)NetworkBoosterCommands.SDK_SetRuleNonBlocked
                                    );

                                    // Substring match that ignores case: with foreground
                                    // "game.exe", a path ending in "\Game.exe" matches and the
                                    // rule gets HighPri (1). If autoProcess is non-empty and
                                    // RulePath is null, IndexOf throws and the whole call falls
                                    // into the catch.
                                    if (!String.IsNullOrEmpty(autoProcess) && RulePath.IndexOf(autoProcess, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = Constants.HighPri };
                                        SetIdxRequest request_RPCSetIdxIn_Auto1 = request_tRPCSetIdxIn;
                                        jsonString = JsonConvert.SerializeObject(request_RPCSetIdxIn_Auto1);
                                        bool bRetSetProcessPriority_Auto1 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                            client,
                                            utilHelper,
                                            logger,
                                            RealtekNetworkingServiceName,
                                            jsonString,
                                            (int)NetworkBoosterCommands.SDK_SetRulePriority
                                        );
                                    }
                                    else if(!String.IsNullOrEmpty(RulePath))
                                    {
                                        // Reached only when the foreground did not match. A rule
                                        // with an empty path gets no priority call at all in Auto
                                        // mode.
                                        List<string> fullList = null;
                                        lock (AutoHighPriorityProcessesLock)
                                        {
                                            // Collected under the lock so a concurrent
                                            // SetAutoHighPriorityProcesses cannot swap the list
                                            // mid-scan. Any entry found inside the path counts,
                                            // and an empty entry matches every path because
                                            // IndexOf of an empty string returns 0.
                                            fullList = AutoHighPriorityProcesses.FindAll(item => RulePath.ToLower().IndexOf(item.ToLower(), StringComparison.OrdinalIgnoreCase) >= 0);
                                        }
                                        // FindAll never returns null, so the null check never
                                        // decides the outcome. A single match is enough for
                                        // HighPri.
                                        if (fullList != null && fullList.Any())
                                        {
                                            request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = Constants.HighPri };
                                            SetIdxRequest request_RPCSetIdxIn_Auto1 = request_tRPCSetIdxIn;
                                            jsonString = JsonConvert.SerializeObject(request_RPCSetIdxIn_Auto1);
                                            bool bRetSetProcessPriority_Auto1 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                                client,
                                                utilHelper,
                                                logger,
                                                RealtekNetworkingServiceName,
                                                jsonString,
                                                (int)NetworkBoosterCommands.SDK_SetRulePriority
                                            );
                                        }
                                        else
                                        {
                                            // A rule with no match in the auto list drops to
                                            // LowPri (5). So in Auto mode every shown rule with a
                                            // non-empty path ends at either 1 or 5.
                                            request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = Constants.LowPri };
                                            SetIdxRequest request_RPCSetIdxIn_Auto1 = request_tRPCSetIdxIn;
                                            jsonString = JsonConvert.SerializeObject(request_RPCSetIdxIn_Auto1);
                                            bool bRetSetProcessPriority_Auto1 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                                client,
                                                utilHelper,
                                                logger,
                                                RealtekNetworkingServiceName,
                                                jsonString,
                                                (int)NetworkBoosterCommands.SDK_SetRulePriority
                                            );
                                        }
                                    }
                                    break;
                            }
                            // Only paths containing a backslash are listed. A shown rule without
                            // one still takes a list position and counts toward nSRMax, but
                            // produces no entry. A null path throws here.
                            if (RulePath.Contains("\\"))
                            {
                                AppList applist;
                                applist = new AppList();
                                // The name is the text after the last backslash; for example,
                                // "C:\Apps\tool.exe" gives "tool.exe".
                                applist.AppName = RulePath.Substring(RulePath.LastIndexOf("\\") + 1);
                                applist.AppPath = RulePath;
                                int up;
                                // The four counter queries reuse the last serialized payload. In
                                // every branch above, that payload carries psrRule as RuleIdx.
                                up = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    jsonString,
                                    (int)NetworkBoosterCommands.SDK_RuleSendActual
                                );
                                applist.AppUP = up;
                                // Multiplied by 8, then divided by 1024. For example, a raw value
                                // of 2560 gives 20480 / 1024 = 20.
                                applist.AppUP = applist.AppUP * Constants.Hex_8 / Constants.DefaultUnit;
                                int down;
                                down = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    jsonString,
                                    (int)NetworkBoosterCommands.SDK_RuleRecvActual
                                );
                                applist.AppDW = down;
                                // Same scaling as the upload value; for example, 1280 becomes 10.
                                applist.AppDW = applist.AppDW * Constants.Hex_8 / Constants.DefaultUnit;
                                int pri;
                                pri = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    jsonString,
                                    (int)NetworkBoosterCommands.SDK_RulePriority
                                );
                                // The priority as the service reports it, with no scaling or
                                // mapping.
                                applist.AppPri = pri;
                                int bloc;
                                bloc = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    jsonString,
                                    (int)NetworkBoosterCommands.SDK_RuleBlocked
                                );

                                applist.AppBlk = bloc;
                                // The rule handle, which every per-rule call in this loop sends as
                                // RuleIdx.
                                applist.AppOrder = psrRule;
                                result.Add(applist);
                            }
                            // Counted whether or not an entry was added, which keeps positions in
                            // step with the SDK_SetShapingRuleList numbering.
                            nSRcount++;
                        }
                        else
                        {
                            // Rules that are not shown, or not first for their process, get
                            // position -1.
                            request_tRPCSetIdxIn = new SetIdxRequest() { RuleIdx = psrRule, InValue = -1 };
                            jsonString = JsonConvert.SerializeObject(request_tRPCSetIdxIn);
                            bool bRet = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                client,
                                utilHelper,
                                logger,
                                RealtekNetworkingServiceName,
                                jsonString,
                                (int)NetworkBoosterCommands.SDK_SetRulePosition
                            );
                        }


                        request_RequestRule.RuleIdx = psrRule;
                        jsonString = JsonConvert.SerializeObject(request_RequestRule);
                        // Moves to the next rule in the chain; a handle of 0 ends the inner loop.
                        psrRule = await RpcClientUtil.RunCustomCapabilityCommandAsync<Int64>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            jsonString,
                            (int)NetworkBoosterCommands.SDK_NextRule
                        );
                    }
                }
                // Entries come out in walking order: row by row, then in chain order within each
                // row.
                return result.ToArray();
            }
            catch
            {
                // The array has length 1 and its only element is null, so after a failure callers
                // see one slot rather than an empty list.
                return new AppList[1];
            }
        }

        /// <summary>
        /// Fetches total traffic, converts both directions with the same formula and adds them
        /// together. A failure returns a fresh TotalBandwidth with default fields.
        /// </summary>
        public static async Task<TotalBandwidth> GetBandwidthUsage()
        {
            try
            {                
                string jsonString = "test";
                JToken resultToken = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetTrafficUsage
                );
                TotalBandwidth totalBandwidth = resultToken.ToObject<TotalBandwidth>();
                // Multiplied by 8, divided by 1024 twice, then rounded to 2 decimals. For example,
                // 1,310,720 gives 10,485,760 / 1,048,576 = 10.
                totalBandwidth.Total_UP = Math.Round(totalBandwidth.Total_UP * 8 / Constants.DefaultUnit / Constants.DefaultUnit, 2);
                totalBandwidth.Total_DW = Math.Round(totalBandwidth.Total_DW * 8 / Constants.DefaultUnit / Constants.DefaultUnit, 2);
                // Sum of the two already-rounded values, rounded again.
                totalBandwidth.Total_Bandwidth = Math.Round(totalBandwidth.Total_UP + totalBandwidth.Total_DW, 2);
                return totalBandwidth;
            }
            catch
            {
                return new TotalBandwidth();
            }
        }

        /// <summary>
        /// Gets the adapter count and the binding table. For each adapter it asks for the details,
        /// then stores the sum of its receive and send counters in AdaSpeed.
        /// </summary>
        public static async Task<AdapterInfo[]> GetAdapterInfo()
        {
            try
            {
                string jsonString = "test";
                int m_AdpCount = 0;
                m_AdpCount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetNetAdapterCount
                );

                JToken resultToken = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_DllMapping2EnableAdapter
                );
                // Maps list positions to adapter ids. It is indexed up to m_AdpCount - 1, so a
                // shorter table throws and the catch returns a one-element array holding null.
                int[] AdapterBindingTable = resultToken.ToObject<int[]>();
                AdapterInfo[] result = new AdapterInfo[m_AdpCount];
                for (int i = 0; i < m_AdpCount; i++)
                {
                    RequestIntValue request_IValue = new RequestIntValue();
                    request_IValue.IValue = AdapterBindingTable[i];
                    jsonString = JsonConvert.SerializeObject(request_IValue);
                    // Details are requested by the adapter id taken from the binding table.
                    JToken resultToken_AdaInfo = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_DllGetSpeciNedAdapInfo
                    );
                    result[i] = resultToken_AdaInfo.ToObject<AdapterInfo>();

                    // The receive and send counters are requested by the position i, not by the
                    // table entry.
                    request_IValue.IValue = i;
                    jsonString = JsonConvert.SerializeObject(request_IValue);
                    int recvResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_DllGetAdapterActualRecv
                    );
                    request_IValue.IValue = i;
                    jsonString = JsonConvert.SerializeObject(request_IValue);
                    int sendSpeed = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_DllGetAdapterActualSend
                    );
                    // Replaces whatever AdaSpeed the details reply contained with the sum of the
                    // two counters.
                    result[i].AdaSpeed = recvResult + sendSpeed;
                }
                return result;
            }
            catch
            {
                return new AdapterInfo[1];
            }
        }

        /// <summary>
        /// Reads the multi-force support word. When bit 28 is set, it reports support and, for each
        /// of the three priorities, which binding-table position is bound to it. Otherwise it maps
        /// the low four bits to a reason code. There is no try/catch, so a failed call or a short
        /// binding table throws to the caller.
        /// </summary>
        public static async Task<MultiForceInfo> GetMultiForceInfo()
        {
            MultiForceInfo result = new MultiForceInfo();
            string jsonString = "test";
            uint ulDFresult = await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.SDK_IsCrossFireSupported
            );
            // Bit_28 is 0x10000000, which equals 1 << ShiftNum. The low bits are examined only
            // when this bit is clear.
            if ((ulDFresult & Constants.Bit_28) != 0)
            {
                result.IsSupport = Constants.DF_SUPPORTED;
                JToken resultToken = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_DllMapping2EnableAdapter
                );
                int[] AdapterBindingTable = resultToken.ToObject<int[]>();
                int m_AdpCount = 0;
                m_AdpCount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_GetNetAdapterCount
                );


                int[] PriorityArray = { Constants.HighPri, Constants.MediumPri, Constants.LowPri }; //1, 3, 5
                for (int i = 0; i < PriorityArray.Length; i++)
                {
                    RequestIntValue request_IValue = new RequestIntValue();
                    request_IValue.IValue = PriorityArray[i];
                    jsonString = JsonConvert.SerializeObject(request_IValue);
                    // Adapter id the service has bound to this priority.
                    int ndAdaIndex = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_DllGetCRPrioprityBindAdapter
                    );
                    // Stays UNDEFINED_VALUE (0xFF) when no table entry holds that id. If several
                    // entries hold it, the last matching position wins.
                    int mappedIndex = Constants.UNDEFINED_VALUE;
                    for (int j = 0; j < m_AdpCount; j++)
                    {
                        if (AdapterBindingTable[j] == ndAdaIndex)
                        {
                            mappedIndex = j;
                        }
                    }
                    // Stores the table position, not the adapter id, so SetMultiForce can take the
                    // same values back and map them through the table.
                    switch (PriorityArray[i])
                    {
                        case Constants.HighPri:
                            result.DF_High = mappedIndex;
                            break;
                        case Constants.MediumPri:
                            result.DF_Medium = mappedIndex;
                            break;
                        case Constants.LowPri:
                            result.DF_Low = mappedIndex;
                            break;
                    }
                }
            }
            else
            {
                // Only the low 4 bits decide: 0x4 gives the NIC error, 0x8 the WiFi error, 0xC
                // WiFi not linked and 0xA NIC not linked. For example, 0x0000000C gives
                // DF_WIFI_NOTLINK (3). Any other value, including 0, gives DF_NOT_SUPPORTED (5).
                switch (ulDFresult & Constants.ANDNum)
                {
                    case Constants.Hex_4:
                        result.IsSupport = Constants.DF_NIC_ERROR;
                        break;
                    case Constants.Hex_8:
                        result.IsSupport = Constants.DF_WIFI_ERROR;
                        break;
                    case Constants.Hex_12:
                        result.IsSupport = Constants.DF_WIFI_NOTLINK;
                        break;
                    case Constants.Hex_10:
                        result.IsSupport = Constants.DF_NIC_NOTLINK;
                        break;
                    default:
                        result.IsSupport = Constants.DF_NOT_SUPPORTED;
                        break;
                }

            }
            return result;
        }

        /// <summary>
        /// Sets one rule's priority, then saves the rules. The first call's result is overwritten,
        /// so the return value reflects only the save. Any exception gives false.
        /// </summary>
        public static async Task<bool> SetAppPriority(SetAppRequest request)
        {
            try
            {
                // AppIndex is sent as the rule handle and AppValue as the priority value.
                string jsonString = JsonConvert.SerializeObject(new SetIdxRequest() { RuleIdx = request.AppIndex, InValue = request.AppValue });
                bool rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SetRulePriority
                );
                jsonString = "RTK_SetPriority_SaveRule";
                rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SaveRules
                );
                return rtn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// AppValue 1 blocks the rule; any other value unblocks it. Either way the rules are then
        /// saved, and only the save result is returned. There is no try/catch, so failures reach
        /// the caller.
        /// </summary>
        public static async Task<bool> SetAppBlock(SetAppRequest request)
        {
            bool rtn = true;
            string jsonString = JsonConvert.SerializeObject(new RequestRule(request.AppIndex));
            if (request.AppValue == 1)
            {
                rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SetRuleBlocked
                );
                jsonString = "RTK_SetBlock_SaveRule";
                rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SaveRules
                );
            }
            else
            {
                rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SetRuleNonBlocked
                );
                jsonString = "RTK_SetNonBlock_SaveRule";
                rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    jsonString,
                    (int)NetworkBoosterCommands.SDK_SaveRules
                );
            }
            return rtn;
        }

        /// <summary>
        /// Request indexes are positions in the binding table, in High, Medium, Low order, and are
        /// looked up there to get the adapter ids. An out-of-range index throws here, because the
        /// method has no try/catch. Slots set to or bound to UNDEFINED_VALUE are skipped.
        /// </summary>
        public static async Task<bool> SetMultiForce(SetMultiForceRequest request)
        {
            // The binding table is fetched fresh on each call rather than cached.
            string jsonString = "test";
            JToken resultToken = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.SDK_DllMapping2EnableAdapter
            );
            int[] AdapterBindingTable = resultToken.ToObject<int[]>();
            int[] request_AdapterIndexArray = { request.AdaIndex_High, request.AdaIndex_Medium, request.AdaIndex_Low };
            int[] PriIdxArray = { Constants.HighPri, Constants.MediumPri, Constants.LowPri };
            int i = 0;
            // i runs alongside the foreach, so the first request slot binds to HighPri, the second
            // to MediumPri and the third to LowPri.
            foreach (int AdaIdex in request_AdapterIndexArray)
            {
                int ndAdapterIdx = Constants.UNDEFINED_VALUE;
                // An index equal to UNDEFINED_VALUE skips the table lookup; for example,
                // AdaIndex_Medium = 0xFF sends no binding for MediumPri.
                if (AdaIdex != Constants.UNDEFINED_VALUE)
                    ndAdapterIdx = AdapterBindingTable[AdaIdex];
                // Also skips a slot whose table entry is itself UNDEFINED_VALUE.
                if (ndAdapterIdx != Constants.UNDEFINED_VALUE)
                {
                    jsonString = JsonConvert.SerializeObject(new MappingRequest() { PriorityIdx = PriIdxArray[i], AdapterIdx = ndAdapterIdx});
                    // Binding results are not checked; only the final enable call decides the
                    // return value.
                    bool rtn = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        jsonString,
                        (int)NetworkBoosterCommands.SDK_DllSetCRPriorityBindAdapter
                    );
                }
                i++;
            }
            // ONnOFF 0 disables multi-force and any other value enables it. This is sent only
            // after every binding call has completed.
            jsonString = JsonConvert.SerializeObject(request.ONnOFF == 0 ? new RequestBoolValue(false) : new RequestBoolValue(true));
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.SDK_EnableCrossFire
            );
        }

        /// <summary>
        /// Sends SDK_ChkMemSize with a fixed TestIntValue of 50 and returns the service's answer.
        /// GetAppList sends the same command with its computed entry count instead.
        /// </summary>
        public static async Task<bool> ChkReallocateMem()
        {
            string jsonString = JsonConvert.SerializeObject( new TestIntValue(50));
            return await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                jsonString,
                (int)NetworkBoosterCommands.SDK_ChkMemSize
            );
        }
    }
}
