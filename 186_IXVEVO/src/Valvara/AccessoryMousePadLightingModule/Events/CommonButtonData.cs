/*
 * Enabled states of the Apply, Discard and Reset buttons, all false by default. Clone copies them
 * through JSON.
 */
namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Events
{
    public class CommonButtonData : System.ICloneable
    {
        public bool IsApplyEnabled = false;
        public bool IsDiscardEnabled = false;
        public bool IsResetEnabled = false;
        public object Clone() => Models.Utilities.CloneJson<CommonButtonData>(this);
    }
}
