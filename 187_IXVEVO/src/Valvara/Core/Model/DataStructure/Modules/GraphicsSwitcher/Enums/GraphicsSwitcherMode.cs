namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.GraphicsSwitcher.Enums
{
    public enum GraphicsSwitcherMode
    {
        /// <summary>
        /// Unknown is -1, which stands for the initial state, and Hybrid is 0.
        /// </summary>
        Unknown = -1, // Initial state.
        Hybrid = 0, // Advanced Optimus.
        Discrete, // Discrete only.
        Optimus, // Legacy Optimus.
        UMAMode, // UMA mode.
    }

    public enum WarningPageButton
    {
        /// <summary>
        /// Numbered 0–2.
        /// </summary>
        Cancel,
        RestartNow,
        OK
    }
}
