/*
 * Sends keyboard-remap usage events. Each static method gets a builder from the base class under
 * the shared category, with an action from EventHitAction and a label from the caller. It then
 * returns the send task without awaiting it, so the caller decides whether to wait for it.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs.Builder;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using System.Threading.Tasks;

namespace IXVEVO.Omen.KeyboardRemapModule
{
    /// <summary>
    /// Analytics for Keyboard
    /// </summary>
    internal class KeyboardRemapAnalytics : ModuleAnalyticsBase
    {
        /// <summary>
        /// Members are sent as label text through ToString, so renaming one changes the label
        /// reported.
        /// </summary>
        internal enum ButtonHitLabel
        {
            ClearAll,
            CreateNewMacro,
            RecordMacro,
            SaveMacro,
            ClearMacro,
            TestMacro
        };

        /// <summary>
        /// Member names become the action text, and each call passes 0 as the final argument.
        /// </summary>
        internal enum EventHitAction
        {
            Clicked,
            KeySelection,
            KeyDeleted,
            KeyAssignmentNew,
            KeyAssignmentEdit
        };

        public static int CustomDimensionNameModuleName => 19;
        public const string STEP_LABEL = "NA";

        /// <summary>
        /// Category shared by all five events below.
        /// </summary>
        private const string KEY_REASSIGNMENT = "KeyAssignments";

        /// <summary>
        /// For example, ButtonHitLabel.SaveMacro sends action "Clicked" with label "SaveMacro".
        /// </summary>
        internal static Task ButtonClickAnalytics(ButtonHitLabel button)
        {
            var builder = GetOrCreateBuilder(KEY_REASSIGNMENT, EventHitAction.Clicked.ToString(), button.ToString(), 0);
            return builder.SendAsync();
        }

        internal static Task KeySelectAnalytics(string keyName)
        {
            var builder = GetOrCreateBuilder(KEY_REASSIGNMENT, EventHitAction.KeySelection.ToString(), keyName, 0);
            return builder.SendAsync();
        }


        internal static Task KeyDeleteAnalytics(string keyName)
        {
            var builder = GetOrCreateBuilder(KEY_REASSIGNMENT, EventHitAction.KeyDeleted.ToString(), keyName, 0);
            return builder.SendAsync();
        }

        /// <summary>
        /// The caller's macro type string is passed through unchanged as the label.
        /// </summary>
        internal static Task AssignNewMacroType(string macroType)
        {
            var builder = GetOrCreateBuilder(KEY_REASSIGNMENT, EventHitAction.KeyAssignmentNew.ToString(), macroType, 0);
            return builder.SendAsync();
        }

        internal static Task EditMacroType(string macroType)
        {
            var builder = GetOrCreateBuilder(KEY_REASSIGNMENT, EventHitAction.KeyAssignmentEdit.ToString(), macroType, 0);
            return builder.SendAsync();
        }
    }
}
