namespace IXVEVO.Omen.OMENOverclockingModule.Commons.Enums
{
    /// <summary>
    /// Requests the overclocking sub-views wrap inside a message to the background service (the
    /// outer function type is the OMENOverclockingType).
    /// </summary>
    public enum OmenOctype
    {
        OMEN_OC_INIT
    }
}
