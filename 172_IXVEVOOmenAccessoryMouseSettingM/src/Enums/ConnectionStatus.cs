/*
 * Two-state connection flag: Connected is 0, Disconnected is 1.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Enums
{
    public enum ConnectionStatus
    {
        Connected,
        Disconnected
    }
}
