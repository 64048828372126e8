/*
 * String constants whose values equal their own names through nameof, one for the logo and one for
 * each listed combination of the logo bar with cooler, CPU fan and front fan.
 */
namespace IXVEVO.Omen.OrisaLightingModule.Const
{
    public class ControlName
    {
        public const string Logo = nameof(Logo);
        public const string LogoBar = nameof(LogoBar);
        public const string LogoBarCooler = nameof(LogoBarCooler);
        public const string LogoBarCpuFan = nameof(LogoBarCpuFan);
        public const string LogoBarFrontFan = nameof(LogoBarFrontFan);
        public const string LogoBarFrontFanCooler = nameof(LogoBarFrontFanCooler);
        public const string LogoBarFrontFanCpuFan = nameof(LogoBarFrontFanCpuFan);
    }
}
