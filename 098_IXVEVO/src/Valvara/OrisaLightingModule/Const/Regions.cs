/*
 * Holds one string constant whose value is the module's name.
 */
namespace IXVEVO.Omen.OrisaLightingModule.Const
{
    public class Regions
    {
        public const string LightingModule = "OrisaLightingModule";
    }
}
