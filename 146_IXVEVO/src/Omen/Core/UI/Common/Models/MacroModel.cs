/*
 * Records analytics events for the keyboard and mouse macro screens. Module name, event category
 * and creator mode live in static fields shared by every method, so TrackViewMacroCreator or
 * Track_ModuleCategory has to run before the event methods, or those methods report empty strings
 * for module and category. Each event method builds a CustomDimensionsForSingleCall on the
 * analytics service it is given. It adds the module name plus whichever step, mode, delay, loop or
 * function dimensions apply, then hands category, action, label and a value of 1 to
 * SetCustomDimensionsAndTrackEvent. Within this class, mode changes only in TrackViewMacroCreator,
 * Common_EditMacroClick and Common_CreateNewClick.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.CommonUiAnalytics;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Collections.Generic;

public class MacroModel
{
    /// <summary>
    /// Shared module name that every event method sends as dimension cd19; it starts empty and is
    /// set by TrackViewMacroCreator or Track_ModuleCategory.
    /// </summary>
    public static string ModuleName
    {
        get => _moduleName;
        set => _moduleName = value;
    }

    /// <summary>
    /// Shared event category that every event method passes when tracking; it is an empty string
    /// until one of the two setup methods has run.
    /// </summary>
    public static string Category
    {
        get => _category;
        set => _category = value;
    }

    internal const int HpaDefaultEventValue = 1;

    //Modules Name for Keyboard Macros
    public static readonly string ModuleName_Keyboard = GaConstants.AccessoryKeyboardMacrosModuleName;

    //Modules Name for Mouse Macros
    public static readonly string ModuleName_Mouse = GaConstants.AccessoryMouseModuleName;

    private static string _moduleName = string.Empty;

    //Category
    public static readonly string Category_Keyboard = GaConstants.CategoryKeyboard;

    public static readonly string Category_Mouse = GaConstants.CategoryMouse;
    private static string _category = string.Empty;

    /// <summary>
    /// View name handed to TrackMacroModelView; it is private, so it changes only inside
    /// TrackViewMacroCreator.
    /// </summary>
    private static string TrackingViewStr
    {
        get => _trackingViewStr;
        set => _trackingViewStr = value;
    }

    //View
    private static readonly string ViewTrack_Keyboard = GaConstants.ViewTrack_Keyboard;

    private static readonly string ViewTrack_Mouse = GaConstants.ViewTrack_Mouse;
    private static string _trackingViewStr = string.Empty;

    //Track "Mode"
    //<-At multikey creator view, there are two mode for "NEW" and "EDIT", tracking will contain this information->
    internal static Mode CurrentMode
    {
        get => _mode;
        set => _mode = value;
    }

    /// <summary>
    /// Mode.ToString() yields "New" or "Edit", and that text is what gets sent as dimension cd72.
    /// </summary>
    public enum Mode
    { New, Edit }

    //Step
    //<-Step contains Macro creator's state->
    internal static string Step_MacroCreator = "MacroCreator";

    /// <summary>
    /// Values for dimension cd73: Step_MacroCreator for Save and Cancel, and these three for
    /// before, during and after recording.
    /// </summary>
    internal static string Step_PreRecord = "MacroCreator-prerecord";
    internal static string Step_Recording = "MacroCreator-recording";
    internal static string Step_PostRecord = "MacroCreator-postrecord";

    /// <summary>
    /// The creator starts in New mode until a view or edit call changes it.
    /// </summary>
    private static Mode _mode = Mode.New;
    private static Dictionary<AccessoryMacroType, string> _macroTypeDictionary;

    /// <summary>
    /// Maps each macro type to the label text used by the Save and Cancel events.
    /// </summary>
    internal static Dictionary<AccessoryMacroType, string> MacroTypeDictionary
    {
        get
        {
            // The map is built on first read and reused afterwards. It holds seven entries, so a
            // macro type outside them makes the indexer in Save or Cancel throw
            // KeyNotFoundException.
            if (_macroTypeDictionary == null)
            {
                _macroTypeDictionary = new Dictionary<AccessoryMacroType, string>
                {
                    {AccessoryMacroType.Shortcut, "Shortcut"},
                    {AccessoryMacroType.Multikey, "Multikey"},
                    {AccessoryMacroType.Launcher, "Launcher"},
                    {AccessoryMacroType.Text, "Text"},
                    {AccessoryMacroType.MediaKey, "MediaKey"},
                    {AccessoryMacroType.DPI, "DPI"},
                    {AccessoryMacroType.Mouse, "Mouse"}
                };
            }
            return _macroTypeDictionary;
        }
    }

    public enum LaunchFrom
    {
        Keyboard,
        Mouse
    }

    /// <summary>
    /// Sets category and module name directly, for callers that don't go through
    /// TrackViewMacroCreator; the mode and the tracking view are left unchanged.
    /// </summary>
    public static void Track_ModuleCategory(string category, string moduleName)
    {
        Category = category;
        ModuleName = moduleName;
    }

    /// <summary>
    /// Prepares the shared state for the macro creator and reports the view. Keyboard values are
    /// set first as the default. They are replaced only when launchFrom equals
    /// "AccessoryMouseMacroControl" exactly, using an ordinal, case-sensitive comparison.
    /// launchFrom must not be null, because Equals is called on it.
    /// </summary>
    public static void TrackViewMacroCreator(string launchFrom, string macroName)
    {
        TrackingViewStr = ViewTrack_Keyboard;
        ModuleName = ModuleName_Keyboard;
        Category = Category_Keyboard;

        if (launchFrom.Equals("AccessoryMouseMacroControl"))
        {
            TrackingViewStr = ViewTrack_Mouse;
            ModuleName = ModuleName_Mouse;
            Category = Category_Mouse;
        }

        // Mode comes from the macro name: a non-empty name gives Edit, and null or empty gives
        // New. Example: ("AccessoryMouseMacroControl", "") gives the mouse view, mouse module and
        // mouse category, with mode New.
        CurrentMode = Mode.Edit;
        if (macroName == string.Empty || macroName == null)
        {
            CurrentMode = Mode.New;
        }

        // Only the view string is passed on here; module, category and mode stay in the static
        // fields for the later event calls.
        CommonUiAnalytics.AccessoryMacroAnalytics.TrackMacroModelView(TrackingViewStr);
    }

    /// <summary>
    /// Sends action "Save" under the shared category, with the label taken from
    /// MacroTypeDictionary; for example, Multikey gives the label "Multikey".
    /// </summary>
    public static void Creator_SaveClicked(AccessoryMacroType label, IAnalyticsService analyticsService)
    {
        string function = "Save";
        // A new dimension set is created on each call, so dimensions added here are not mixed into
        // another method's event.
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd73_Step, Step_MacroCreator));
        // Mode is added only for Multikey; events for other macro types carry just the module name
        // and the step.
        if (AccessoryMacroType.Multikey == label)  //"Mode" is only for multikye
        {
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));
        }

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, MacroTypeDictionary[label], 1, customDimensions);
    }

    /// <summary>
    /// Uses the same dimensions and label lookup as Creator_SaveClicked, with action "Cancel".
    /// </summary>
    public static void Creator_CancelClicked(AccessoryMacroType label, IAnalyticsService analyticsService)
    {
        string function = "Cancel";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd73_Step, Step_MacroCreator));
        if (AccessoryMacroType.Multikey == label)  //"Mode" is only for multikye
        {
            customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));
        }

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, MacroTypeDictionary[label], 1, customDimensions);
    }

    /// <summary>
    /// Reports the start of recording with step Step_PreRecord and label EventLabelNa. Unlike Save
    /// and Cancel, mode is sent here whatever the macro type.
    /// </summary>
    public static void PreRecordStatus_StartRecordClicked(int numberOfLoop, string delaytype, IAnalyticsService analyticsService)
    {
        string function = "StartRecording";
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd73_Step, Step_PreRecord));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd29_DelayType, delaytype));
        // The loop count is sent as its decimal text, so 3 becomes "3"; the delay type is passed
        // through as given.
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd74_NumberOfLoop, numberOfLoop.ToString()));
        customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Same dimensions as the start-recording event, but with action "StopRecording" and step
    /// Step_Recording.
    /// </summary>
    public static void RecordingStatus_StopRecordClicked(int numberOfLoop, string delaytype, IAnalyticsService analyticsService)
    {
        string function = "StopRecording";
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd73_Step, Step_Recording));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd29_DelayType, delaytype));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd74_NumberOfLoop, numberOfLoop.ToString()));
        customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Sends step Step_PostRecord with the same delay, loop and mode dimensions, and an empty
    /// string as the event action.
    /// </summary>
    public static void PostRecordingStatus_EditClicked(int numberOfLoop, string delaytype, IAnalyticsService analyticsService)
    {
        string function = string.Empty;
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd73_Step, Step_PostRecord));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd29_DelayType, delaytype));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd74_NumberOfLoop, numberOfLoop.ToString()));
        customDimensions.AddCustomDimensionToSingleCall(new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Drag-and-drop assignment: action "AssignMacro", with the caller's assignedCount text used
    /// unchanged as the label and cd71 set to "DragAndDrop". No step or mode dimensions are sent.
    /// </summary>
    public static void PostResordStatuc_DragAssigned(string assignedCount, IAnalyticsService analyticsService)
    {
        string function = "AssignMacro";
        string label = assignedCount;
        string cd71_function = "DragAndDrop";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, cd71_function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Context-menu assignment; it differs from the drag variant only in where the label comes from
    /// and in the cd71 value.
    /// </summary>
    public static void PostResordStatuc_AssignFromContextMenu(string buttonInfo, IAnalyticsService analyticsService)
    {
        //***Event_assignmacro_click***
        string function = "AssignMacro";               //@function Assign_macro
        string label = buttonInfo;                     //@label BUTTON: 1,1-SHORTCUT/BUTTON: 1,1-M01-SHORTCUT
        string cd71_function = "ContextMenu";          //@cd71 context menu
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, cd71_function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Cancel of a context-menu assignment, sent with the fixed label EventLabelNa and cd71
    /// "ContextMenu".
    /// </summary>
    public static void PostResordStatuc_AssignMacroCancel(IAnalyticsService analyticsService)
    {
        string function = "AssignMacro_Cancel";
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        string cd71_function = "ContextMenu";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, cd71_function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Reports the validation message with a fixed label and cd71 "ContextMenu"; the caller decides
    /// when the limit is exceeded.
    /// </summary>
    public static void PostResordStatuc_ExceedLimit(IAnalyticsService analyticsService)
    {
        string function = "ScreenValidationMessages";
        string label = "OnlyAssigUpTo3ButtonsPerMacro";
        string cd71_function = "ContextMenu";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, cd71_function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Sends only the module-name dimension, with label EventLabelNa.
    /// </summary>
    public static void Common_TutorialClick(IAnalyticsService analyticsService)
    {
        string function = "Tutiorial";
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// Sends only the module-name dimension; the label is the literal "N/A".
    /// </summary>
    public static void Common_RestoreDefaultClick(IAnalyticsService analyticsService)
    {
        string function = "ResetClicked";
        string label = "N/A";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// The caller's function text serves as both the event action and cd71; for example, function
    /// "ContextMenu" yields action "ContextMenu" and cd71 "ContextMenu".
    /// </summary>
    public static void Common_UnassignMacroClick(string label, string function, IAnalyticsService analyticsService)
    {
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, function, label, 1, customDimensions);
    }

    /// <summary>
    /// The event action is fixed at "Edit"; the function argument goes only into cd71.
    /// </summary>
    public static void Common_EditMacroClick(string label, string function, IAnalyticsService analyticsService)
    {
        string cd72_Function = "Edit";
        // Mode is set before cd72 is added, so this event reports Edit. It stays Edit for later
        // creator and recording events until something resets it.
        CurrentMode = Mode.Edit;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, function));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd72_Mode, CurrentMode.ToString()));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, cd72_Function, label, 1, customDimensions);
    }

    /// <summary>
    /// Sends action "DeleteMacro" with the module and cd71 dimensions; mode is neither sent nor
    /// changed.
    /// </summary>
    public static void Common_DeleteMacroClick(string function, IAnalyticsService analyticsService)
    {
        string label = CommonUiAnalytics.AccessoryMacroAnalytics.EventLabelNa;
        string cd72_Function = "DeleteMacro";
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd71_Function, function));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, cd72_Function, label, 1, customDimensions);
    }

    /// <summary>
    /// Sends action "CreateNew" with only the module dimension.
    /// </summary>
    public static void Common_CreateNewClick(string label, string function, IAnalyticsService analyticsService)
    {
        string cd72_Function = "CreateNew";
        // Resets the mode so the creator and recording events that follow report New.
        CurrentMode = Mode.New;
        CustomDimensionsForSingleCall customDimensions = new CustomDimensionsForSingleCall(analyticsService);
        customDimensions.AddCustomDimensionToSingleCall(
            new CustomDimension(GaConstants.Cd19_ModuleName, ModuleName));

        CommonUiAnalytics.CommonAccessoryAnalytics.SetCustomDimensionsAndTrackEvent(Category, cd72_Function, label, 1, customDimensions);
    }
}
