/*
 * Lists display audio modes, numbered in order from None at 0 to Movie at 13.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum DisplayAudioMode
    {
        None,
        Music,
        Video,
        Voice,
        DtsMusic,
        DtsVideo,
        HyperX,
        Custom,
        StereoFull,
        StereoLeft,
        StereoRight,
        SurroundFull,
        SurroundFront,
        Movie
    }
}
