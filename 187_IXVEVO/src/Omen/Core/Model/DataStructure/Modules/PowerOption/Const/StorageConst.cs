/*
 * Fixed names for PowerOption storage: the root key and the LightingControl, IsAutoDrrEnabled and
 * AutoDrrWarning values.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.PowerOption.Const
{
    public class StorageConst
    {
        public const string KeyPowerOptionRoot = @"PowerOption";
        public const string KeyLightingControl = @"LightingControl";
        public const string KeyIsAutoDrrEnabled = @"IsAutoDrrEnabled";
        public const string KeyAutoDrrWarning = @"AutoDrrWarning";
    }
}
