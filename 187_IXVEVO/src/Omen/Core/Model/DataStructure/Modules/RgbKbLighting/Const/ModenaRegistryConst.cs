/*
 * Inherits every keyboard lighting key name and adds this module's ModuleName.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.RgbKbLighting.Const
{
   public class ModenaRegistryConst: RegistryConst
   {
      public const string ModuleName = "ModenaRgbLighting";
   }
}
