using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.IntelXTUSDK.Enums;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.IntelXTUSDK

{
    /// <summary>
    /// Single boolean payload; reused by XTUUpdateSpeedOptimizerState, so its field name serves
    /// both calls.
    /// </summary>
    public struct XTUClientApplyChange
    {
        public XTUClientApplyChange(bool forceRestart)
        {
            this.forceRestart = forceRestart;
        }
        /// <summary>
        /// Lowercase name is kept so the JSON key is "forceRestart".
        /// </summary>
        public bool forceRestart { get; set; }
    }

    /// <summary>
    /// Suspend/restore options; property names become the JSON keys the service reads.
    /// </summary>
    public struct XTUClientSuspendRestoreOptionsJson
    {
        public XTUClientSuspendRestoreOptionsJson(bool restore,
            IList<uint> excludeControlList,
            IList<uint> controlList)
        {
            // Lists are stored by reference and serialized as given; null lists serialize as null.
            this.restore = restore;
            this.excludeControlList = excludeControlList;
            this.controlList = controlList;
        }

        public bool restore { get; set; }

        public IList<uint> excludeControlList { get; set; }

        public IList<uint> controlList { get; set; }
    }

    /// <summary>
    ///  structue for control id parameter
    /// </summary>
    /// 
    public struct XTUClientGetControl
    {
        /// <summary>
        /// Serializes as {"controlId": n}, the key the service expects for control queries.
        /// </summary>
        public XTUClientGetControl(uint controlId)
        {
            this.controlId = controlId;
        }
        public uint controlId { get; set; }
    }

    /// <summary>
    /// Proposals go out under the "array" key, the same shape the service uses in replies.
    /// </summary>
    public struct XTUClientTuningProposalJson
    {
        public XTUClientTuningProposalJson(IList<XTUClientTuningProposal> controls)
        {
            this.controls = controls;
        }

        [JsonProperty("array")]
        public IList<XTUClientTuningProposal> controls { get; set; }
    }

    /// <summary>
    /// A control id with the value requested for it.
    /// </summary>
    public struct XTUClientTuningProposal
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
    }

    /// <summary>
    /// Tune replies arrive as a one-element array under "array".
    /// </summary>
    public struct XTUTuneResultJson
    {
        [JsonProperty("array")]
        public IList<XTUTuneResult> results { get; set; }
    }

    public struct XTUTuneResult
    {
        public bool Reboot { get; set; }
        public bool Result { get; set; }
    }

    public struct XTUClientTuningProposalResultJson
    {
        [JsonProperty("array")]
        public IList<XTUClientTuningProposalResult> results { get; set; }
    }

    /// <summary>
    /// Per-control outcome of a proposal, including whether applying it needs a reboot.
    /// </summary>
    public struct XTUClientTuningProposalResult
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
        public bool Enabled { get; set; }
        public bool RebootRequired { get; set; }
    }

    /// <summary>
    /// a json object to wrap IList<XTUClientTuningControl> since XTU is unable to deserialize an onject like
    /// a XTUClientDeserializeJsonList IList<XTUClientTuningControl>
    /// 
    /// </summary>
    public struct XTUClientTuningControlJson
    {
        /// <summary>
        /// Control details and its supported values come back as two separate arrays, "array" and
        /// "array1", merged in XTUGetControl.
        /// </summary>
        [JsonProperty("array")]
        public IList<XTUClientTuningControl> controls { get; set; }
        [JsonProperty("array1")]
        public IList<decimal> SupportedValues { get; set; }
    }

    public struct XTUClientTuningControl
    {
        public uint Id { get; set; }
        public decimal DefaultValue { get; set; }
        public decimal ActiveValue { get; set; }
        public bool RequiresReboot { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; }
        public decimal Ratio { get; set; }
        public uint TrailLength { get; set; }
        public decimal MinPossibleValue { get; set; }
        public decimal MaxPossibleValue { get; set; }
        public IList<decimal> SupportedValues { get; set; }
    }

    /// <summary>
    /// Tuning workflow: propose changes, check proposal results, then apply; restore options decide
    /// what survives suspend.
    /// </summary>
    public static class XTUTuning
    {
        /// <summary>
        /// Function to call service to request a tunings. To apply change, call XTUApplyChange().
        /// In XTU service, it is the API of XTULib ->ChangePropose API.
        ///     Command 270
        /// </summary>
        /// <param name="proposals"> A collection of proposal </param>
        /// <returns> a collection of result of proposal </returns>
        public static async Task<IList<XTUClientTuningProposalResult>> XTUChangePropose(List<XTUClientTuningProposal> proposals)
        {
            // A null list returns null without contacting the service; an empty list is still
            // sent.
            if (proposals == null)
            {
                return null;
            }
            string message = JsonConvert.SerializeObject(new XTUClientTuningProposalJson(proposals));

            string results = await IntelXTUHelper.XTUFunctionAsync<string>(message,
                (uint)CommandTuning.CMD_CHANGE_PROPOSE);
            // A reply with no "array" key returns null.
            return JsonConvert.DeserializeObject<XTUClientTuningProposalResultJson>(results).results;

        }

        /// <summary>
        /// Function to call service to apply tuning. To pend changes for next Windows boot, call proper suspend opitons
        /// before calling XTUApplyChange() and Suspend().
        /// 
        /// To apply settings without having to reboot, call XTUApplyChange without any SuspendOptions.
        /// In XTU service, it is the API of XTULib ->XTUApplyChange API.
        ///     Command 271
        /// </summary>
        /// <param name="rebootRequired"> bool reboot required </param>
        /// <returns> bool true for success </returns>
        public static async Task<bool> XTUApplyChange(bool rebootRequired)
        {
            // The flag is sent under forceRestart.
            string message = JsonConvert.SerializeObject(new XTUClientApplyChange(rebootRequired));
            return await IntelXTUHelper.XTUFunctionAsync<bool>(message,
                (uint)CommandTuning.CMD_APPLY_CHANGE);
        }

        /// <summary>
        /// Function to call service to restart Intel watch dog. If Watch dog is not enabled, it is a no-op.
        /// In XTU service, it is the API of XTULib -> Restart API.
        ///     Command 272
        /// </summary>
        public static async Task XTURestart()
        {
            await IntelXTUHelper.XTUFunctionAsync<object>("XTURestart()", (uint)CommandTuning.CMD_RESTART);
        }

        /// <summary>
        /// Function to call service to Option whether to preserve all of the current XTU configurations 
        /// when system suspends and restores after resume.
        /// 
        /// The service  will be default to keep the configuations during a suspend
        /// 
        /// Service will call XTU API XTUSetSuspendRestoreOptions
        ///     Command 262
        /// </summary>
        /// <param name="restoreBootValueAtSuspend"> bool, true to let service keeps and restores the configuations after
        /// suspend. false to revert to default settings during system boot after a suspend.
        /// If list is not empty, then this boolean must be set to true. </param>
        public static async Task XTUSetSuspendRestoreOptions(bool restoreBootValueAtSuspend,
            List<uint> restoreExcludeControlList,
            List<uint> restoreControlList)
        {
            await IntelXTUHelper.XTUFunctionAsync<object>(JsonConvert.SerializeObject(new XTUClientSuspendRestoreOptionsJson(restoreBootValueAtSuspend,
                restoreExcludeControlList,
                restoreControlList)), (uint)CommandTuning.CMD_SET_SUSPEND_RESTORE_OPTIONS);
        }


        /// <summary>
        /// Function to call service to request capability upon requested control id. 
        /// In XTU service, it is the API of XTULib ->GetControl API.
        ///     Command 259
        /// </summary>
        /// <param name="controlId"> XTUControlID </param>
        /// <returns> a control capbility </returns>
        public static async Task<XTUClientTuningControl> XTUGetControl(uint controlId)
        {

            // control variable is a bit confusing. XTULib is using this naming control for tuning parameter
            string message = JsonConvert.SerializeObject(new XTUClientGetControl(controlId));
            // The reply is parsed straight from the call; a null or malformed reply throws here.
            XTUClientTuningControlJson jsonObj = JsonConvert.DeserializeObject<XTUClientTuningControlJson>
                (await IntelXTUHelper.XTUFunctionAsync<string>(message,
                (uint)CommandTuning.CMD_GET_CONTROL));
            // Only the first control is used; an empty array throws.
            XTUClientTuningControl controlVar = jsonObj.controls[0];
            // Copies the separate "array1" values onto the control, since the control entry does
            // not carry them.
            controlVar.SupportedValues = jsonObj.SupportedValues;

            return controlVar;
        }

        /// <summary>
        /// Function to call service to tune a single control
        ///     Command 273
        /// </summary>
        /// <param name="tuningProposal"> XTUClientTuningProposal tuningProposal </param>
        /// <returns> TuneResult that contains container operation needs a restat/reboot, a bool result </returns>
        public static async Task<XTUTuneResult> XTUTune(XTUClientTuningProposal tuningProposal)
        {

            // control variable is a bit confusing. XTULib is using this naming control for tuning parameter
            string result = await IntelXTUHelper.XTUFunctionAsync<string>
                        (JsonConvert.SerializeObject(tuningProposal), (uint)CommandTuning.CMD_TUNE);
            // Only the first result is returned; an empty array throws.
            return JsonConvert.DeserializeObject<XTUTuneResultJson>(result).results[0];
        }

        /// <summary>
        /// Function to call service to retrieve a collection of proposal change status . 
        /// In XTU service, it is the API of XTULib ->GetProposeChange API.
        ///     Command 260
        ///     
        /// </summary>
        /// <returns> a collection of change status </returns>
        public static async Task<IList<XTUClientTuningProposalResult>> XTUGetProposeChange()
        {
            string result = await IntelXTUHelper.XTUFunctionAsync<string>("XTUGetProposeChange()",
                (uint)CommandTuning.CMD_GET_PROPOSE_CHANGE);
            return JsonConvert.DeserializeObject<XTUClientTuningProposalResultJson>(result).results;
        }

        /// <summary>
        /// Function to call service to retrieve ApplyChange status. 
        /// In XTU service, it is the API of XTULib ->GetApplyChange API.
        ///     Command 261
        ///     
        /// </summary>
        /// <returns> apply change status </returns>
        public static async Task<HPApplyChangeStatus> XTUGetApplyChange()
        {
            // The raw int is cast without checking, so values outside HPApplyChangeStatus pass
            // through as undefined members.
            return (HPApplyChangeStatus) await IntelXTUHelper.XTUFunctionAsync<int>("XTUGetApplyChange()", 
                (uint)CommandTuning.CMD_GET_APPLY_CHANGE);
        }

        /// <summary>
        /// Function to call service get if   ISO is supported
        ///     Command 276
        /// </summary>
        public static async Task<bool> XTUIsIntelSpeedOptimizerSupported()
        {
            return await IntelXTUHelper.XTUFunctionAsync<bool>("XTUIsIntelSpeedOptimizerSupported()", (uint)CommandTuning.CMD_ISINTEL_SPEED_OPTIMIZER_SUPPORTED);
        }

        /// <summary>
        /// Function to call service to get ISO state 
        ///     Command 277
        /// </summary>
        /// <returns> 0 = not applied, 1= not available, 2 = applied </returns>
        public static async Task<int> XTUGetSpeedOptimizerState()
        {
            return await IntelXTUHelper.XTUFunctionAsync<int>("XTUGetSpeedOptimizerState()", (uint)CommandTuning.CMD_GET_SPEED_OPTIMIZER_STATE);
        }

        /// <summary>
        /// Function to call service to update ISO state 
        ///     Command 278
        /// </summary>
        /// <returns> 0 = not applied, 1= not available, 2 = applied </returns>
        public static async Task<int> XTUUpdateSpeedOptimizerState(bool updateState)
        {
            // Reuses the forceRestart payload, so the state travels under that key.
            string message = JsonConvert.SerializeObject(new XTUClientApplyChange(updateState));

            return await IntelXTUHelper.XTUFunctionAsync<int>(message, (uint)CommandTuning.CMD_UPDATE_SPEED_OPTIMIZER_STATE);
        }

        /// <summary>
        /// Function to call service to get ISO values 
        ///     Command 279
        /// </summary>
        /// <returns> a collection of ISO control values </returns>
        public static async Task<IList<XTUClientTuningProposal>> XTUGetSpeedOptimizerValues()
        {
            string message = "XTUGetSpeedOptimizerValues()";

            // The initial empty value is always replaced by the call's result.
            string results = string.Empty;
            results = await IntelXTUHelper.XTUFunctionAsync<string>(message, (uint)CommandTuning.CMD_GET_SPEED_OPTIMIZER_VALUES);
            // A reply with no "array" key returns null.
            return JsonConvert.DeserializeObject<XTUClientTuningProposalJson>(results).controls;
        }

    }
}
