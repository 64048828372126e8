/*
 * Declares the calls a keyboard controller answers: setup, device changes, user unlock, profile
 * changes and system resume.
 */
using IXVEVO.Omen.Core.Common;
using System.Threading.Tasks;

#nullable disable
namespace IXVEVO.Omen.Background.KeyboardV3Bg;

internal interface IDeviceController
{
    void Initial();

    Task DeviceChanged(DeviceChangeEventObject obj);

    void UserUnlock();

    void OnProfileChanged();

    void SystemResume();
}
