/*
 * Extends the Jawa background constants with Ewok RGB subfunction codes and two delays: one
 * between write commands and one between subfunctions within a command.
 */
using IXVEVO.Omen.Background.JawaBg;

namespace IXVEVO.Omen.Background.EwokBg
{
    public class EwokBackgroundConst : JawaBackgroundConst
    {
        #region subfunc

        #region RGB

        // Digit
        public const uint DigitBreathing = 0x600;
        public const uint EwokDigitCustomColor = 0x309;

        #endregion RGB

        #endregion subfunc

        #region Delay Time
        public const int FeatureDelayTime = 50;     // 写入指令之间的延时
        public const int CommandDelayTime = 30;     // 写入指令内部每个subFunc之间的延时

        #endregion
    }
}
