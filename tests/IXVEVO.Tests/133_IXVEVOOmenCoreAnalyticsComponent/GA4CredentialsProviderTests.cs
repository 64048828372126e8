using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Shared.Enums;
using IXVEVO.Shared.Threading;
using Xunit;

namespace IXVEVO.Tests.CoreAnalyticsComponents
{
    public class GA4CredentialsProviderTests
    {
        private sealed class Locks : ISystemLockHelper
        {
            public readonly HashSet<Guid> Held = new HashSet<Guid>();

            public Task<Guid> AcquireLock(string lockName, LockType lockType = LockType.Verbatim, CancellationToken cancellationToken = default, int cancellationCheckFrequency = 1000)
            {
                var token = Guid.NewGuid();
                Held.Add(token);
                return Task.FromResult(token);
            }

            public void ReleaseLock(Guid token) => Held.Remove(token);
        }

        private sealed class UnreadableStore : GA4CredentialsProvider
        {
            public UnreadableStore(ISystemLockHelper locks) : base(locks, null, null)
            {
            }

            public override string GetAnonymousCidFromStore() => throw new InvalidOperationException("store unreadable");
        }

        [Fact]
        public async Task AnonymousCredentialsThatFailToBuildReleaseTheClientIdLock()
        {
            var locks = new Locks();

            await Assert.ThrowsAsync<InvalidOperationException>(() => new UnreadableStore(locks).GetAnonymousCredentialsAsync());

            Assert.Empty(locks.Held);
        }
    }
}
