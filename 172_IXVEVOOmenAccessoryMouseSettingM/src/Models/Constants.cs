/*
 * String keys for a settings-updated notice and for gaining or losing a connection.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Models
{
    public class Constants
    {
        public const string ModelSettingUpdated = "ModelSettingUpdated";
        public const string McCreeConnected = "McCreeConnected";
        public const string McCreeLostConnection = "McCreeLostConnection";
    }
}
