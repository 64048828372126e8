/*
 * Three location report sources; None is zero, the default.
 */
namespace IXVEVO.Omen.RewardsCommonLib.PipeUtility {
    public enum LocationReportSource {
        None,
        PC,
        Mobile
    }
}
