/*
 * Record-button states. Record (0) is the default of RecordBtnStatus.
 */
namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public enum RecordStatus
    {
        Record = 0,
        Stop,
        Resume
    }
}
