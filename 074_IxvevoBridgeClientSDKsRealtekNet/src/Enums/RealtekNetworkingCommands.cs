/*
 * Assigns numeric codes to the operations requested of the Realtek networking service, in blocks
 * that start at 0x10, 0x20, 0x30 and 0x40.
 */
namespace Ixvevo.Bridge.Client.SDKs.RealtekNetworkingSDK.Enums
{
    internal enum RealtekNetworkingCommands
    {
        /// <summary>
        /// Members after this one without an explicit value count up by one, so
        /// SDK_IsCrossFireEnabled is 0x11 and SDK_IsShown is 0x19.
        /// </summary>
        Initial = 0x10,
        SDK_IsCrossFireEnabled,
        SDK_DllResetDBSetting2Last,
        SDK_GetRuleTable,
        SDK_GetRuleCount,
        SDK_GetProcessCount,
        SDK_GetTableRow,
        SDK_FirstRule,
        SDK_FirstProcess,
        SDK_IsShown,

        /// <summary>
        /// Restarts the count, so SDK_GetTrafficUsage is 0x29; a seventh member added after
        /// SDK_IsShown would also get 0x20, and C# allows that duplicate without error.
        /// </summary>
        SDK_ChkMemSize = 0x20,
        SDK_SetShapingRuleList,
        SDK_SetRulePosition,
        SDK_NextRule,
        SDK_RuleAppName,
        SDK_RuleSendActual,
        SDK_RuleRecvActual,
        SDK_RulePriority,
        SDK_RuleBlocked,
        SDK_GetTrafficUsage,

        SDK_GetNetAdapterCount = 0x30,
        SDK_DllMapping2EnableAdapter,
        SDK_DllGetSpeciNedAdapInfo,
        SDK_DllGetAdapterActualRecv,
        SDK_IsCrossFireSupported,
        SDK_DllGetCRPrioprityBindAdapter,
        SDK_SetRulePriority,
        SDK_SetRuleBlocked,
        SDK_SetRuleNonBlocked,
        SDK_EnableCrossFire,

        SDK_DllSetCRPriorityBindAdapter = 0x40,
        SDK_SaveRules,
        SDK_DllGetAdapterActualSend,

        /// <summary>
        /// Hexadecimal 0x99, decimal 153.
        /// </summary>
        UnInitial = 0x99,
    }
}
