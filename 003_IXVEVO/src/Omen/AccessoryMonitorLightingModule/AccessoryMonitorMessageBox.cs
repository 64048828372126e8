using System;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule
{
    /// <summary>
    /// Buttons of an AccessoryMonitorMessageBox.
    /// </summary>
    public enum AccessoryMonitorMessageBoxStyle
    {
        OK,
        YesNo
    }

    /// <summary>
    /// The button the user chose in an AccessoryMonitorMessageBox.
    /// </summary>
    public enum AccessoryMonitorMessageBoxResult
    {
        None,
        OK,
        Yes,
        No
    }

    /// <summary>
    /// Confirmation box of the monitor lighting pages, in its plainest form (a WPF message box).
    /// The action runs only when the user confirms (Yes or OK).
    /// </summary>
    public static class AccessoryMonitorMessageBox
    {
        public static AccessoryMonitorMessageBoxResult Show(
            Action<AccessoryMonitorMessageBoxResult> action = null,
            string title = null,
            string content = null,
            AccessoryMonitorMessageBoxStyle buttonStyle = AccessoryMonitorMessageBoxStyle.OK,
            AccessoryMonitorMessageBoxResult defaultResult = AccessoryMonitorMessageBoxResult.OK)
        {
            var buttons = buttonStyle == AccessoryMonitorMessageBoxStyle.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK;
            var defaultButton = defaultResult switch
            {
                AccessoryMonitorMessageBoxResult.Yes => MessageBoxResult.Yes,
                AccessoryMonitorMessageBoxResult.No => MessageBoxResult.No,
                _ => MessageBoxResult.OK
            };

            var answer = MessageBox.Show(content ?? string.Empty, title ?? string.Empty, buttons, MessageBoxImage.None, defaultButton);
            var result = answer switch
            {
                MessageBoxResult.Yes => AccessoryMonitorMessageBoxResult.Yes,
                MessageBoxResult.No => AccessoryMonitorMessageBoxResult.No,
                MessageBoxResult.OK => AccessoryMonitorMessageBoxResult.OK,
                _ => AccessoryMonitorMessageBoxResult.None
            };

            if (result == AccessoryMonitorMessageBoxResult.Yes || result == AccessoryMonitorMessageBoxResult.OK)
            {
                action?.Invoke(result);
            }

            return result;
        }
    }
}
