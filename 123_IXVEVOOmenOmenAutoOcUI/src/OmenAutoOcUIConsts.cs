/*
 * Registry value name and toast-argument substrings, also inheriting CommonConsts' shared
 * constants.
 */
using IXVEVO.Omen.CommonData;

namespace IXVEVO.Omen.OmenAutoOcUI
{
    internal class OmenAutoOcUIConsts : CommonConsts
    {
        public const string RegNameIsCrashed = "IsCrashed";
        public const string ButtonActionNeverShow = "NeverShow";
        public const string ButtonActionOK = "OK";
    }
}
