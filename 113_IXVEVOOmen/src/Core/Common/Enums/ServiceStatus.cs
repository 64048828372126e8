/*
 * States of a service: stopped at 0, then not existing, running, and start pending.
 */
namespace IXVEVO.Omen.Core.Common.Enums
{
    public enum ServiceStatus{
        Stoped = 0,
        NotExisting,
        Running,
        StartPending
    }
}
