/*
 * Wraps a remote networking service in static async methods that call
 * RpcClientUtil.RunCustomCapabilityCommandAsync over one shared RpcClient. Most of them send
 * either a fixed text or a JSON-serialized request object along with a numeric command id, then
 * reshape the reply into the SDK's JsonObjects types. GetAppList walks a table of rule handles,
 * changes priority or block state by mode, and returns AppList entries whose AppOrder is the
 * handle that SetAppPriority and SetAppBlock later take back as AppIndex. Mode and
 * CurrentForeground are static state shared by all callers: SetTopProcess stores a process name
 * that the next GetAppList in mode 1 matches against rule paths. GetDualforceInfo and SetDualforce
 * translate between positions in the adapter binding table and the adapter values the service
 * uses.
 */
namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK
{
    using System.Threading.Tasks;
    using Client.Error;
    using Client.SDKs.RealtekNetworkingSDK.Enums;
    using Client.SDKs.RealtekNetworkingSDK.JsonObjects;
    using Client.Utils;
    using Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The Helper class for Realtek Networking Service.
    /// </summary>
    public static class RealtekNetworkingHelper
    {
        /// <summary>
        /// RealtekNetworkingService name.
        /// </summary>
        private const string RealtekNetworkingServiceName = "RealtekNetworkingService";

        /// <summary>
        /// Expected endpoint name.
        /// </summary>
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";

        /// <summary>
        /// Rpc client instance.
        /// </summary>
        private static RpcClient client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);

        /// <summary>
        /// The Rpc error helper.
        /// </summary>
        private static RpcErrorHelper errorHelper = new RpcErrorHelper(
            RealtekNetworkingServiceErrors.ErrorMessages);

        /// <summary>
        /// The logger.
        /// </summary>
        private static OmenEventSource logger = OmenEventSource.Log;

        /// <summary>
        /// The Util helper instance.
        /// </summary>
        private static UtilHelper utilHelper = new UtilHelper(logger, RealtekNetworkingServiceErrors.ErrorMessages);

        /// <summary>
        /// Single mode/Team mode
        /// </summary>
        private static int Mode = Constants.DefaultZero;

        /// <summary>
        /// Foreground process name.
        /// </summary>
        private static string CurrentForeground = "";

        /// <summary>
        /// RTK_Initial
        /// Initial setting
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<int> Initial()
        {
            // The request is a fixed text rather than a serialized object; it is sent with command
            // id 16 and the reply, read as an int, is returned unchanged.
            string JsonRequest = "RTK_Initial()";

            int result = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                16u);

            return result;
        }

        /// <summary>
        /// RTK_UnInitial
        /// Release setting
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<int> UnInitial()
        {
            // Same pattern as Initial, with command id 153; the int reply is passed straight back
            // to the caller.
            string JsonRequest = "RTK_UnInitial()";

            int result = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                153u);

            return result;
        }

        /// <summary>
        /// RTK_GetDualforceState
        /// Get Dualforce Setting
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<bool> GetDualforceState()
        {
            // The reply is read directly as a bool, unlike GetDualforceInfo, which decodes a
            // packed status word.
            string JsonRequest = "RTK_GetDualforceState()";

            bool result = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                17u);

            return result;
        }

        /// <summary>
        /// RTK_GetForeground
        /// Refresh Foregound Process
        /// </summary>
        /// <param name="foreground">Foreground Process.</param>
        /// <returns>Result.</returns>
        public static async Task<bool> SetTopProcess(string foreground)
        {
            // There is no await here, so the task completes synchronously and always reports true.
            bool result = true;

            // Stored in shared static state that GetAppList reads in mode 1. Pass an empty string,
            // not null, to clear it: GetAppList skips the path match only for "", and
            // String.IndexOf throws ArgumentNullException for a null value.
            CurrentForeground = foreground;

            return result;
        }

        /// <summary>
        /// RTK_GetAppList
        /// Get APP list
        /// </summary>
        /// <param name="mode">For UI</param>
        /// <returns>Result.</returns>
        public static async Task<AppList[]> GetAppList(int mode)
        {
            // Copied once so that a SetTopProcess call made during the many awaits below cannot
            // change the match partway through the walk.
            string autoProcess = CurrentForeground;
            string JsonRequest = "RTK_GetAppList_DllResetDBSetting2Last()";

            // The command 18 request is sent only on a change into mode 2. Mode starts at 0, so
            // the first call with 2 sends it; repeating mode 2, or switching to 0 or 1, does not.
            if (mode !=  Mode)
            {
                if (mode == 2)
                {
                    bool ReturnValue;

                    ReturnValue = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        JsonRequest,
                        18u);

                }
            }
            // Mode is stored before the walk, so the next call compares against this mode even if
            // a later command in this call throws.
            Mode = mode;

            int nSRcount = 0;
            JsonRequest = "RTK_GetAppList_GetRuleTable()";

            // pqRuleTable is an opaque long handle; it is never interpreted here, only passed back
            // in each SetIdxRequest of the outer loop.
            long pqRuleTable = await RpcClientUtil.RunCustomCapabilityCommandAsync<long>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        JsonRequest,
                        19u);
            int nSRMax = 0;

            JsonRequest = "RTK_GetAppList";
            int RuleCount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 20u);
            // nSRMax is the sum of the replies to commands 20 and 21, both sent with the same
            // text; for example 12 + 3 = 15. It caps how many accepted rules are processed, and
            // with 0 the walk below does nothing and an empty array is returned.
            nSRMax = (RuleCount + await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 21u));

            RequestIntValue inputRule = new RequestIntValue();
            inputRule.IValue = nSRMax;
            // The cap is wrapped in RequestIntValue and sent with command 32 before any rule is
            // read.
            JsonRequest = JsonConvert.SerializeObject(inputRule);
            bool ReturnAllocate;

            ReturnAllocate = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                32u);

            System.Collections.Generic.List<AppList> result = new System.Collections.Generic.List<AppList>();

            // At most 32 (DefaultSize) slots of the table are visited, and the loop stops early
            // once nSRcount reaches nSRMax.
            for (int i = Constants.DefaultZero; i < Constants.DefaultSize && nSRcount < nSRMax; i++)
            {
                SetIdxRequest inputSetIdxRequest = new SetIdxRequest();
                inputSetIdxRequest.RuleIdx = pqRuleTable;
                inputSetIdxRequest.InValue = i;
                JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);

                // The table handle plus slot number i yield PreIndex through command 22; command
                // 23 then turns that into the first rule handle of the slot, where zero means the
                // slot is empty.
                long PreIndex = await RpcClientUtil.RunCustomCapabilityCommandAsync<long>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    22u);

                RequestRule inputRule2 = new RequestRule();
                inputRule2.RuleIdx = PreIndex;
                JsonRequest = JsonConvert.SerializeObject(inputRule2);

                long psrRule = await RpcClientUtil.RunCustomCapabilityCommandAsync<long>(
                   client,
                   utilHelper,
                   logger,
                   RealtekNetworkingServiceName,
                   JsonRequest,
                   23u);

                // Walks a chain of rule handles: the bottom of the loop fetches the next handle
                // through command 35, and a zero handle or reaching the cap ends the chain.
                while (psrRule != Constants.DefaultZero && nSRcount < nSRMax)
                {
                    inputRule2.RuleIdx = psrRule;
                    JsonRequest = JsonConvert.SerializeObject(inputRule2);

                    // Both checks are sent with the same rule request; only a rule for which both
                    // replies are true is counted and may be listed.
                    bool IsFirstProcess = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 24u);
                    bool IsEnable = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 25u);

                    if (IsFirstProcess && IsEnable)
                    {
                        inputSetIdxRequest = new SetIdxRequest();
                        inputSetIdxRequest.RuleIdx = psrRule;
                        // The position sent is nSRcount, the running count of accepted rules, so
                        // accepted rules receive consecutive positions 0, 1, 2 and so on in walk
                        // order.
                        inputSetIdxRequest.InValue = nSRcount;
                        JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);
                        bool ReturnSetPosB2PosA = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            JsonRequest,
                            33u);

                        inputRule2.RuleIdx = psrRule;
                        JsonRequest = JsonConvert.SerializeObject(inputRule2);

                        // RulePath is fetched before the mode switch because mode 1 matches the
                        // foreground name against it.
                        string RulePath = await RpcClientUtil.RunCustomCapabilityCommandAsync<string>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            JsonRequest,
                            36u);

                        // In mode 0 every accepted rule is set to MediumPri (3) and unblocked with
                        // command 56. In mode 1 it is unblocked, then set to HighPri or LowPri.
                        // Any other mode, such as 2, leaves priority and block state as they are.
                        switch (mode)
                        {
                            case Constants.DefaultZero:
                                inputSetIdxRequest = new SetIdxRequest();
                                inputSetIdxRequest.RuleIdx = psrRule;
                                inputSetIdxRequest.InValue = Constants.MediumPri;
                                JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);

                                bool ReturnSetPri = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    JsonRequest,
                                    54u);

                                inputRule2.RuleIdx = psrRule;
                                JsonRequest = JsonConvert.SerializeObject(inputRule2);

                                bool ReturnResetBlock = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                    client,
                                    utilHelper,
                                    logger,
                                    RealtekNetworkingServiceName,
                                    JsonRequest,
                                    56u);
                                break;
                            case 1:
                                inputRule2.RuleIdx = psrRule;
                                JsonRequest = JsonConvert.SerializeObject(inputRule2);
                                bool ReturnResetBlock2 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 56u);

                                // Case-insensitive substring match: with autoProcess "game.exe"
                                // and RulePath "C:\Apps\Game.exe", IndexOf returns a position of 0
                                // or more, so the rule gets HighPri (1). With an empty autoProcess
                                // every rule gets LowPri (0).
                                if (autoProcess != "" && RulePath.IndexOf(autoProcess, System.StringComparison.OrdinalIgnoreCase) >= Constants.DefaultZero)
                                {
                                    inputSetIdxRequest = new SetIdxRequest();
                                    inputSetIdxRequest.RuleIdx = psrRule;
                                    inputSetIdxRequest.InValue = Constants.HighPri;
                                    JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);

                                    bool ReturnSetPri2 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                        client,
                                        utilHelper,
                                        logger,
                                        RealtekNetworkingServiceName,
                                        JsonRequest,
                                        54u);
                                }
                                else
                                {
                                    inputSetIdxRequest = new SetIdxRequest();
                                    inputSetIdxRequest.RuleIdx = psrRule;
                                    inputSetIdxRequest.InValue = Constants.LowPri;
                                    JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);

                                    bool ReturnSetPri3 = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                                        client,
                                        utilHelper,
                                        logger,
                                        RealtekNetworkingServiceName,
                                        JsonRequest,
                                        54u);
                                }
                                break;
                        }

                        // Only paths containing a backslash become AppList entries, yet nSRcount
                        // still grows for accepted rules without one, so those rules still use up
                        // part of nSRMax.
                        if (RulePath.Contains("\\"))
                        {
                            AppList applist = new AppList();
                            // AppName is the text after the last backslash: "C:\Apps\x.exe" gives
                            // "x.exe", and a path ending in a backslash gives an empty name.
                            applist.AppName = RulePath.Substring(RulePath.LastIndexOf("\\") + 1);
                            applist.AppPath = RulePath;

                            // The rate queries send a request built from inputRule2, which
                            // holds this rule's handle.
                            inputRule2.RuleIdx = psrRule;
                            JsonRequest = JsonConvert.SerializeObject(inputRule2);
                            int GetUP = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 37u);
                            applist.AppUP = GetUP;
                            // Integer math, truncated: the reply is multiplied by 8 and divided by
                            // 1024, so 2048 becomes 16 and 100 becomes 0.
                            applist.AppUP = applist.AppUP * 8 / Constants.DefaultUnit;

                            int GetDW = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 38u);
                            applist.AppDW = GetDW;
                            applist.AppDW = applist.AppDW * 8 / Constants.DefaultUnit;

                            // Priority and block state are read after the mode switch, so they
                            // reflect any changes that were just made to this rule.
                            int GetPri = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 39u);
                            applist.AppPri = GetPri;

                            int GetBlk = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 40u);
                            applist.AppBlk = GetBlk;
                            // The rule handle itself is kept as AppOrder; SetAppPriority and
                            // SetAppBlock send AppIndex to the same commands that this method
                            // sends rule handles to.
                            applist.AppOrder = psrRule;

                            result.Add(applist);
                            applist = new AppList();
                        }

                        nSRcount += 1;
                    }
                    else
                    {
                        // A rule that fails either check is sent with position -1 (DefaultPos)
                        // through command 34 and is not counted toward nSRMax.
                        inputSetIdxRequest = new SetIdxRequest();
                        inputSetIdxRequest.RuleIdx = psrRule;
                        inputSetIdxRequest.InValue = Constants.DefaultPos;
                        JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);
                        bool ReturnSetPosC2PosA = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 34u);
                    }

                    // The request is rebuilt from the current handle because the branches above
                    // replaced JsonRequest with other requests before command 35 is sent.
                    inputRule2.RuleIdx = psrRule;
                    JsonRequest = JsonConvert.SerializeObject(inputRule2);
                    psrRule = await RpcClientUtil.RunCustomCapabilityCommandAsync<long>(
                        client,
                        utilHelper,
                        logger,
                        RealtekNetworkingServiceName,
                        JsonRequest,
                        35u);
                }
            }

            // Entries are in walk order: slot by slot, and chain order within each slot.
            return result.ToArray();
        }

        /// <summary>
        /// RTK_GetBandwidthUsage
        /// GetTotalBandwidthUsage
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<TotalBandwidth> GetBandwidthUsage()
        {
            // The fixed text is sent with command 41, and the JToken reply is mapped onto
            // TotalBandwidth by its property names.
            string JsonRequest = "test";
            JToken Result = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                41u);

            var result = Result.ToObject<TotalBandwidth>();
            // Each rate is multiplied by 8, divided by 1024 twice, and rounded to 2 decimals:
            // 131072 becomes 1.0, and 1,000,000 becomes 7.63 (8,000,000 / 1,048,576 = 7.629).
            result.Total_UP = System.Math.Round((result.Total_UP * 8d / Constants.DefaultUnit / Constants.DefaultUnit), 2);
            result.Total_DW = System.Math.Round((result.Total_DW * 8d / Constants.DefaultUnit / Constants.DefaultUnit), 2);
            // The total is built from the already rounded rates, so it always equals them added:
            // 7.63 + 1.0 = 8.63.
            result.Total_Bandwidth = System.Math.Round((result.Total_UP + result.Total_DW), 2);

            return result;
        }

        /// <summary>
        /// RTK_GetAdapterInfo
        /// GetAdapterInfo
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<AdapterInfo[]> GetAdapterInfo()
        {
            string JsonRequest = "test";
            // The adapter count from command 48 sizes the result array; with 0 the array is empty
            // and no further per-adapter calls are made.
            int NumOfAdapter = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 48u);
            int m_AdpCount = NumOfAdapter;

            // The binding table from command 49 is read for the first m_AdpCount entries, so it
            // must hold at least as many entries as the count reports.
            JToken arrayResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 49u);

            var arrayResult2 = arrayResult.ToObject<int[]>();

            int[] AdapterBindingTable = arrayResult2;

            AdapterInfo[] result = new AdapterInfo[m_AdpCount];

            for (int i = 0; i < m_AdpCount; i++)
            {
                RequestIntValue AdapterIdx = new RequestIntValue();
                // Adapter details are requested by the binding-table value, whereas the two speed
                // commands below are keyed by the position i.
                AdapterIdx.IValue = AdapterBindingTable[i];
                JsonRequest = JsonConvert.SerializeObject(AdapterIdx);

                JToken ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 50u);
                // The reply fills every AdapterInfo property, but AdaSpeed is overwritten just
                // below.
                result[i] = ReturnResult.ToObject<AdapterInfo>();

                RequestIntValue inputAdapterIdx = new RequestIntValue();
                inputAdapterIdx.IValue = i;
                JsonRequest = JsonConvert.SerializeObject(inputAdapterIdx);

                int GetResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 51u);

                int recvResult = GetResult;
                RequestIntValue inputAdapterIdx2 = new RequestIntValue();
                inputAdapterIdx2.IValue = i;
                JsonRequest = JsonConvert.SerializeObject(inputAdapterIdx2);

                try
                {
                    // Speed is the sum of the replies to commands 51 and 66, for example 1000 + 0
                    // = 1000. If command 66 throws, the catch keeps only the command 51 value; a
                    // failure of command 51 itself is not caught.
                    int GetResult2 = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(
                            client,
                            utilHelper,
                            logger,
                            RealtekNetworkingServiceName,
                            JsonRequest,
                            66u);
                    result[i].AdaSpeed = recvResult + GetResult2;
                }
                catch
                {
                    result[i].AdaSpeed = recvResult;
                }
            }

            return result;
        }

        /// <summary>
        /// RTK_GetDualforceSetting
        /// GetDualforceSetting
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<DualforceInfo> GetDualforceInfo()
        {
            RequestIntValue inputPriorityIdx = new RequestIntValue();
            DualforceInfo result = new DualforceInfo();

            string JsonRequest = "test";
            // Read as uint so that the shift below is logical and the top four bits give a value
            // from 0 to 15.
            uint Result = await RpcClientUtil.RunCustomCapabilityCommandAsync<uint>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                52u);

            // The top nibble selects the branch: 0x30000000 >> 28 = 3, which counts as supported.
            // Any top nibble other than 1, 3, 5, 10 or 11 falls to the default branch.
            switch (Result >> Constants.ShiftNum)
            {
                case Constants.Hex_1:
                case Constants.Hex_3:
                case Constants.Hex_5:
                case Constants.Hex_10:
                case Constants.Hex_11:
                    result.IsSupport = Constants.DF_SUPPORTED;
                    // The binding table and adapter count come from the same commands as in
                    // GetAdapterInfo, so the DF_ values below are positions in that method's array
                    // order.
                    JToken arrayResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 49u);

                    var arrayResult2 = arrayResult.ToObject<int[]>();
                    int[] AdapterBindingTable = arrayResult2;
                    int m_AdpCount = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 48u);

                    // Priorities are queried in the order High (1), Medium (3), Low (0); each is
                    // sent as IValue to command 53, whose int reply is an adapter value.
                    int[] PriorityIdx = new int[3] { Constants.HighPri, Constants.MediumPri, Constants.LowPri };

                    foreach (var index in PriorityIdx)
                    {
                        inputPriorityIdx.IValue = index;
                        JsonRequest = JsonConvert.SerializeObject(inputPriorityIdx);

                        int AdpIdx = await RpcClientUtil.RunCustomCapabilityCommandAsync<int>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 53u);

                        // 0xFF (UNDEFINED_VALUE) remains if no binding entry equals the reply.
                        // Because the loop does not break, the last matching position wins when
                        // several entries match.
                        int Adapter_idx = Constants.UNDEFINED_VALUE;
                        for (int i = Constants.DefaultZero; i < m_AdpCount; i++)
                        {
                            if (AdapterBindingTable[i] == AdpIdx)
                            {
                                Adapter_idx = i;
                            }
                        }

                        // The three priority constants are distinct, so each pass through the loop
                        // fills exactly one of the three fields.
                        if (index == Constants.HighPri)
                        {
                            result.DF_High = Adapter_idx;
                        }

                        if (index == Constants.MediumPri)
                        {
                            result.DF_Medium = Adapter_idx;
                        }

                        if (index == Constants.LowPri)
                        {
                            result.DF_Low = Adapter_idx;
                        }
                    }

                    break;
                default:
                    // The low nibble is examined only when the top nibble is not a supported one.
                    // For example, 0x0000000C gives 12, which maps to DF_WIFI_NOTLINK, while
                    // 0x00000003 gives DF_NOT_SUPPORTED. Hex_10 here tests the low nibble, not the
                    // top nibble as in the outer switch.
                    switch (Result & Constants.ANDNum)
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

                    break;
            }

            // Outside the supported branch, DF_High, DF_Medium and DF_Low keep the struct default
            // of 0, which is also a valid position, so read them only when IsSupport is
            // DF_SUPPORTED.
            return result;
        }

        /// <summary>
        /// RTK_SetPriority
        /// SetAppPriority
        /// </summary>
        /// <param name="request">Request.</param>
        /// <returns>Result.</returns>
        public static async Task<bool> SetAppPriority(SetAppRequest request)
        {
            // AppIndex becomes RuleIdx and AppValue becomes InValue, and the request goes to
            // command 54, which GetAppList uses with HighPri, MediumPri or LowPri on a rule
            // handle.
            SetIdxRequest inputSetIdxRequest = new SetIdxRequest();
            inputSetIdxRequest.RuleIdx = request.AppIndex;
            inputSetIdxRequest.InValue = request.AppValue;
            string JsonRequest = JsonConvert.SerializeObject(inputSetIdxRequest);
            bool SIdx2CorePri = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 54u);

            // A fixed text is then sent with command 65, and the method returns the reply to this
            // step.
            JsonRequest = "RTK_SetPriority_SaveRule";
            bool SaveRule = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                65u);

            return SaveRule;
        }

        /// <summary>
        /// RTK_SetBlock
        /// SetAppBlock
        /// </summary>
        /// <param name="request">Request.</param>
        /// <returns>Result.</returns>
        public static async Task<bool> SetAppBlock(SetAppRequest request)
        {
            bool ReturnResult = true;
            RequestRule inputRule = new RequestRule(request.AppIndex);
            string JsonRequest = JsonConvert.SerializeObject(inputRule);

            // isApply
            if (request.AppValue == 1)
            {
                // Only an AppValue of exactly 1 sends command 55. Any other value, such as 0 or 2,
                // takes the else path, which sends command 56, the command GetAppList uses to
                // reset a rule's block.
                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    55u);
                // Both paths end with command 65 but with different texts; ReturnResult is
                // overwritten, so the method reports the reply to this last step.
                JsonRequest = "RTK_SetBlock_SaveRule";

                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    65u);
            }
            else
            {
                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 56u);
                JsonRequest = "RTK_SetNonBlock_SaveRule";

                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    65u);
            }

            return ReturnResult;
        }

        /// <summary>
        /// RTK_SetDualforce
        /// SetDualforceSetting
        /// </summary>
        /// <param name="request">Request.</param>
        /// <returns>Result.</returns>
        public static async Task<bool> SetDualforce(SetDualforceRequest request)
        {
            bool ReturnResult = true;
            // Only a value of 0 switches off, sending false with command 57; any other value,
            // including a negative one, takes the mapping path.
            if (request.ONnOFF == Constants.DefaultZero)
            {
                RequestBoolValue inputRequestBool = new RequestBoolValue(false);
                string JsonRequest = JsonConvert.SerializeObject(inputRequestBool);

                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    57u);
            }
            else
            {
                string JsonRequest = "test";
                // The binding table is fetched again to turn caller positions, in the same order
                // GetDualforceInfo reports, into adapter values.
                JToken arrayResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<JToken>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 49u);

                var arrayResult2 = arrayResult.ToObject<int[]>();
                int[] AdapterBindingTable = arrayResult2;
                int[] inputAdapterIdx = new int[3] { request.AdaIndex_High, request.AdaIndex_Medium, request.AdaIndex_Low };
                int[] PriIdxArray = new int[3] { Constants.HighPri, Constants.MediumPri, Constants.LowPri };

                int i = Constants.DefaultZero;
                foreach (int index in inputAdapterIdx)
                {
                    int AdapterValue = Constants.UNDEFINED_VALUE;
                    // A position outside the table, such as -1 or the table length, leaves 0xFF
                    // and that priority is skipped; a table entry that itself equals 0xFF is
                    // skipped the same way.
                    if (index >= 0 && index < AdapterBindingTable.Length)
                    {
                        AdapterValue = AdapterBindingTable[index];
                    }

                    if (AdapterValue != Constants.UNDEFINED_VALUE)
                    {
                        // i follows the position in inputAdapterIdx, so each adapter is paired
                        // with the matching priority: AdaIndex_High = 1 with table [7, 9] sends
                        // PriorityIdx 1 and AdapterIdx 9.
                        MappingRequest inputMappingRequest = new MappingRequest()
                        {
                            PriorityIdx = PriIdxArray[i],
                            AdapterIdx = AdapterValue,
                        };

                        JsonRequest = JsonConvert.SerializeObject(inputMappingRequest);

                        ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(client, utilHelper, logger, RealtekNetworkingServiceName, JsonRequest, 64u);
                    }

                    // i advances even when a priority is skipped, which keeps the pairing with
                    // PriIdxArray aligned.
                    i++;
                }

                RequestBoolValue inputRequestBool = new RequestBoolValue(true);
                JsonRequest = JsonConvert.SerializeObject(inputRequestBool);

                // The enable request with true is sent after the mappings, even if none were sent,
                // and ReturnResult reflects only this final call.
                ReturnResult = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                    client,
                    utilHelper,
                    logger,
                    RealtekNetworkingServiceName,
                    JsonRequest,
                    57u);
            }

            return ReturnResult;
        }

        /// <summary>
        /// RTK_ChkReallocateMem
        /// ChkReallocateMem
        /// </summary>
        /// <returns>Result.</returns>
        public static async Task<bool> ChkReallocateMem()
        {
            // The fixed value 50, wrapped in TestIntValue, is sent with command 32, the same
            // command GetAppList sends with nSRMax wrapped in RequestIntValue.
            TestIntValue inputTestInt = new TestIntValue(50);
            string JsonRequest = JsonConvert.SerializeObject(inputTestInt);

            bool ReturnAllocate = await RpcClientUtil.RunCustomCapabilityCommandAsync<bool>(
                client,
                utilHelper,
                logger,
                RealtekNetworkingServiceName,
                JsonRequest,
                32u);

            return ReturnAllocate;
        }
    }
}
