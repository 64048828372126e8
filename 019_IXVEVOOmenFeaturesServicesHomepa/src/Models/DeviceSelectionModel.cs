/*
 * Plain mutable implementation of IDeviceSelectionModel that holds a display name, an identifier
 * and a selection flag, with no logic of its own.
 */
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Models
{
    internal class DeviceSelectionModel : IDeviceSelectionModel
    {

        public string FriendlyDeviceName { get; set; }

        public string DeviceId { get; set; }

        public bool Selected { get; set; }
    }
}
