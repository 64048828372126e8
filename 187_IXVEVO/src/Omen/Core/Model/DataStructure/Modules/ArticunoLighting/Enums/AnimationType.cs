namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums
{
    /// <summary>
    /// The color-engine animations of the default effect list, by effect number.
    /// </summary>
    public enum AnimationType
    {
        COLORENGINE_WAVE = 0,
        COLORENGINE_METEORS,
        COLORENGINE_DROPS,
        COLORENGINE_AUDIO,
        COLORENGINE_SYSTEM_VITALS,
        COLORENGINE_BOUNCE,
        COLORENGINE_SNAKE
    }
}
