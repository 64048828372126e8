namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models
{
    /// <summary>
    /// Where a tuning slider's value came from, as GetCoreValues/GetCoreVoltageValue report it.
    /// The tuning view adds the results up: a positive total means some value differs from its
    /// default (Restore Defaults turns on); with no helper nothing is read and the total stays
    /// below 1.
    /// </summary>
    public enum OC_SLIDER_SOURCE_TYPE
    {
        UNDEFINED = -1,
        DEFAULT_VALUE = 0,
        REGISTRY_VALU = 1
    }
}
