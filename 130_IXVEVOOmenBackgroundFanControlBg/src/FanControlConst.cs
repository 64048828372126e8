namespace IXVEVO.Omen.Background.FanControlBg
{
    /// <summary>
    /// Key names; Entry reads the stored mode under FanMode.
    /// </summary>
    public class FanControlConst
    {
        public const string FanControl = "FanControl";
        public const string FanMode = "FanMode";
    }
}
