/*
 * Inherits every keyboard lighting key name and adds this module's ModuleName.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Const
{
   public class NbPerKeyRgbRegistryConst : RegistryConst
   {
      public const string ModuleName = "NbPerKeyRgbLighting";
   }
}
