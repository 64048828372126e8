/*
 * Four calls Entry makes on each display controller: Initial once, then device, profile and
 * display-settings notifications.
 */
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.AllStarsBg
{
    interface IDeviceController
    {
        void Initial();

        Task DeviceChanged(DeviceChangeEventObject obj);

        void OnProfileChanged(string currentProfileID, string lastProfileID, bool currentLoginStatus);

        void DisplaySettingsChanged();
    }
}
