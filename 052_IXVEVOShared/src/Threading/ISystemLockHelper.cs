 /*
  * Contract for taking a named lock that returns a Guid token, which is later handed back to
  * release it.
  */
 using System;
using System.Threading.Tasks;
using IXVEVO.Shared.Enums;

namespace IXVEVO.Shared.Threading
{
    public interface ISystemLockHelper
    {
        Task<Guid> AcquireLock(string lockName, LockType lockType = LockType.Verbatim, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken), int cancellationCheckFrequency = 1000);
        void ReleaseLock(Guid token);
    }
}
