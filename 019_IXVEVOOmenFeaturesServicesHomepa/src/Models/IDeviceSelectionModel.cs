/*
 * Contract for a selectable device entry: display name, identifier, and a settable selected flag.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Models
{
    public interface IDeviceSelectionModel
    {
        string FriendlyDeviceName { get; set; }

        string DeviceId { get; set; }

        bool Selected { get; set; }
    }
}
