namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    /// <summary>
    /// Outcome of the OMEN broadcast check: whether it passed and whether the caller must navigate
    /// to the driver page.
    /// </summary>
    public class OmenBroadcastCheckInfo
    {
        public bool OmenBroadcastCheckResult { get; set; }
        public bool IsNeedNavigate { get; set; }
    }
}
