/*
 * Lighting modes numbered in order from None at 0; the modes after Rainbow (11) follow on, so
 * CustomizedStatic is 12 and SystemPreview 16.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum LightingMode
    {
        None,
        Static,
        Animation,
        Off,
        TaskLight,
        Disable,
        Solid,
        Breath,
        Color,
        Lighting,
        LightOut,
        Rainbow,
        // Modes named by the monitor lighting module (003).
        CustomizedStatic,
        StaticLighting,
        Deep,
        GameResponse,
        SystemPreview
    }
}
