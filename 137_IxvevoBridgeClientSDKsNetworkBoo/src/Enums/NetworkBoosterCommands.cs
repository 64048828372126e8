/*
 * Defines the hexadecimal command codes for the Network Booster commands, from Initial at 0x10 to
 * UnInitial at 0x99. Because the enum is internal, only code in the same assembly can use these
 * names.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.Enums
{
    internal enum NetworkBoosterCommands
    {
        Initial = 0x10,
        SDK_IsCrossFireEnabled = 0x11,
        SDK_DllResetDBSetting2Last = 0x12,
        SDK_GetRuleTable = 0x13,
        SDK_GetRuleCount = 0x14,
        SDK_GetProcessCount = 0x15,
        SDK_GetTableRow = 0x16,
        SDK_FirstRule = 0x17,
        SDK_FirstProcess = 0x18,
        SDK_IsShown = 0x19,
        /// <summary>
        /// Values jump from 0x19 to 0x20, so 0x1A through 0x1F are unassigned. A new member must
        /// take an unused code, because reusing one would make two names compare equal.
        /// </summary>
        SDK_ChkMemSize = 0x20,
        SDK_SetShapingRuleList = 0x21,
        SDK_SetRulePosition = 0x22,
        SDK_NextRule = 0x23,
        SDK_RuleAppName = 0x24,
        SDK_RuleSendActual = 0x25,
        SDK_RuleRecvActual = 0x26,
        SDK_RulePriority = 0x27,
        SDK_RuleBlocked = 0x28,
        SDK_GetTrafficUsage = 0x29,
        SDK_GetNetAdapterCount = 0x30,
        SDK_DllMapping2EnableAdapter = 0x31,
        SDK_DllGetSpeciNedAdapInfo = 0x32,
        SDK_DllGetAdapterActualRecv = 0x33,
        SDK_IsCrossFireSupported = 0x34,
        SDK_DllGetCRPrioprityBindAdapter = 0x35,
        SDK_SetRulePriority = 0x36,
        SDK_SetRuleBlocked = 0x37,
        SDK_SetRuleNonBlocked = 0x38,
        SDK_EnableCrossFire = 0x39,
        SDK_DllSetCRPriorityBindAdapter = 0x40,
        SDK_SaveRules = 0x41,
        SDK_DllGetAdapterActualSend = 0x42,
        UnInitial = 0x99
    }
}
