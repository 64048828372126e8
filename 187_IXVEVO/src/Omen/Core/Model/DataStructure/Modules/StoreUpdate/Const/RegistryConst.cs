/*
 * Holds the registry key path under SOFTWARE and the name of its Mandatory value.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.StoreUpdate.Const
{
    public class RegistryConst
    {
        public const string Root = @"SOFTWARE\IXVEVO\OMEN Ally\StoreUdpate";
        public const string Key = @"Mandatory";
    }
}
