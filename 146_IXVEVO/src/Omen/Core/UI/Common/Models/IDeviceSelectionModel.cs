/*
 * Internal contract for a selectable device entry with a friendly name, an id and a selected flag.
 */
namespace IXVEVO.Omen.Core.UI.Common.Models;

internal interface IDeviceSelectionModel
{
    string FriendlyDeviceName { get; set; }

    string DeviceId { get; set; }

    bool Selected { get; set; }
}
