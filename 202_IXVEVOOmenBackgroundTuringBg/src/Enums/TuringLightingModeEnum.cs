/*
 * Three lighting modes: a fixed static color, a running animation, or lighting switched off.
 */
namespace IXVEVO.Omen.Background.TuringBg.Enums;

public enum TuringLightingModeEnum
{
    Static,
    Animation,
    Off
}
