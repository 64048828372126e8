/*
 * Contract for a monitor model that applies settings to one display or to all, sets the display
 * index, reacts to device notifications, checks whether the OSD is open and awaits a delay.
 */
using System;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public interface IAccessoryMonitorBaseModel
    {
        void ApplyToAll(bool isAppliedToAll);
        void SetDisplayIndex(int Index);
        void DeviceNotification();
        bool IsOSDOpen(IntPtr? handle = null);
        Task TaskDelay(int time);
    }
}
