/*
 * Startup entry; the wallpaper step runs first because AutoLaunchOMCC creates the DraxSetting key
 * that marks first launch done.
 */
using IXVEVO.Omen.Core.Background.Basic;

namespace IXVEVO.Omen.Background.DraxSettingBg
{
    public class Entry : BaseEntry
    {
        public override bool Initial()
        {
            DraxSettingHelper.SetDefaultWallpaper();
            DraxSettingHelper.AutoLaunchOMCC();

            return base.Initial();
        }

    }
}
