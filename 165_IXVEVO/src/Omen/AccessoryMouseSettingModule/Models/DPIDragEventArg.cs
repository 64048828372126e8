/*
 * Carries the DPI level reached while dragging and whether the drag is still under way.
 */
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Models
{
    public struct DPIDragEventArg
    {
        public SensitivityDPI DragDPIlv;
        public bool IsDragging;
    }
}
