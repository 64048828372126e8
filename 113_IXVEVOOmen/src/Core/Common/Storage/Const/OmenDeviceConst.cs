/*
 * Defines one public string constant per device identifier, each set with nameof to its own
 * spelling, so Daffy2 holds "Daffy2" and Mei holds "Mei". Renaming a constant therefore changes
 * its value and breaks equality with any string stored or received under the old spelling. The
 * class has no logic and no instance members. Because these are const, callers in other assemblies
 * keep the old value until they are rebuilt.
 */
namespace IXVEVO.Omen.Core.Common.Storage.Const
{
    public class OmenDeviceConst
    {
        public const string Woodstock = nameof(Woodstock);
        public const string McCree = nameof(McCree);
        public const string Daffy2 = nameof(Daffy2);
        public const string Drake2 = nameof(Drake2);
        public const string Mei = nameof(Mei);
        public const string Viper = nameof(Viper);
        public const string Tracer = nameof(Tracer);
        public const string Orisa = nameof(Orisa);
        public const string FourZoneKb = nameof(FourZoneKb);
        public const string Jolteon = nameof(Jolteon);
        public const string StarmadePerKeyRGB = nameof(StarmadePerKeyRGB);
        public const string ModenaPerKeyRGB = nameof(ModenaPerKeyRGB);
        public const string RalphPerKeyRGB = nameof(RalphPerKeyRGB);
        public const string CybugPerKeyRGB = nameof(CybugPerKeyRGB);
        public const string Articuno = nameof(Articuno);
        public const string ArticunoBarebone = nameof(ArticunoBarebone);
        public const string Lapras = nameof(Lapras);
        public const string Mew = nameof(Mew);
        public const string HendricksPerKeyRGB = nameof(HendricksPerKeyRGB);
        public const string BrunobearPerKeyRGB = nameof(BrunobearPerKeyRGB);
        public const string QuakerPerKeyRGB = nameof(QuakerPerKeyRGB);
        public const string VocoPerKeyRGB = nameof(VocoPerKeyRGB);
        public const string Crash = nameof(Crash);
        public const string Spike = nameof(Spike);
        public const string Sly = nameof(Sly);
        public const string MegaDrive = nameof(MegaDrive);
        public const string Snowball = nameof(Snowball);
        public const string DaisyChain = nameof(DaisyChain);
        public const string Dojo = nameof(Dojo);
        public const string Vibrance = nameof(Vibrance);
    }
}
