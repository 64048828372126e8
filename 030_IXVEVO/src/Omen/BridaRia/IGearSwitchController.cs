using System;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using MadWizard.WinUSBNet;

namespace IXVEVO.Omen.BridaRia
{
    /// <summary>
    /// What the program's message loop hands to the gear-switch controller: hotkeys, pipe messages,
    /// device changes and display-setting changes.
    /// </summary>
    public interface IGearSwitchController : IDisposable
    {
        void HotkeyRecevier(GearSwitchHotkeys hotkeyType);
        void PipeMsgRecevier(object obj);
        void USBDeviceChangeRecevier(object sender, USBEvent e);
        void MonitorDeviceChangeRecevier(object sender, USBEvent e);
        void USBHubDeviceChangeReceiver(object sender, USBEvent e);
        void DoPIPSettingUpdate();
    }
}
