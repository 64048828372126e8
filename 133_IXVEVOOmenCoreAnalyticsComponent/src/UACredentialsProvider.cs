/*
 * Supplies Universal Analytics credentials as dictionaries holding a cid and a tid entry, building
 * each set on first request and caching it in a field. The normal set pairs GetCID with the
 * tracking ID, and the anonymous set pairs GetAnonymousCID with the same tracking ID. Each set is
 * built while a reader lock on _cidLock is held through the system lock helper, and the null check
 * is repeated once the lock is held.
 */
using System.IO.Abstractions;
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_UA;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Shared.Enums;
using IXVEVO.Shared.Threading;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class UACredentialsProvider    : CredentialsProviderBase<GoogleAnalyticsSdkProvider>
    {
        private static readonly string _tid = "UA-XXXXXXXX-X";
        private Dictionary<string, string> _normalCreds;
        private Dictionary<string, string> _anonymousCreds;

        public UACredentialsProvider(ISystemLockHelper systemLockHelper, IFileSystem fileSystem, IRegistryService registryService)
            : base(systemLockHelper, fileSystem, registryService)
        {
        }
        
        /// <summary>
        /// After the first call the cached dictionary is returned without touching the lock, while
        /// the first call waits for the lock before calling GetCID.
        /// </summary>
        public override async Task<IReadOnlyDictionary<string, string>> GetNormalCredentialsAsync()
        {
            if (_normalCreds == null)
            {
                var lockKey = await _systemLockHelper.AcquireLock(_cidLock, LockType.ReaderLock, CancellationToken.None, 1000).ConfigureAwait(false);
                if (_normalCreds == null)
                {
                    _normalCreds = new Dictionary<string, string>
                    {
                        { "cid", GetCID() },
                        { "tid", GetTID() }
                    };
                }
                _systemLockHelper.ReleaseLock(lockKey);
            }
            return _normalCreds;
        }

        /// <summary>
        /// Follows the same pattern as the normal set, but releases the lock in a finally block, so
        /// an exception from GetAnonymousCID or GetTID still frees it.
        /// </summary>
        public override async Task<IReadOnlyDictionary<string, string>> GetAnonymousCredentialsAsync()
        {
            if (_anonymousCreds == null)
            {
                var lockKey = await _systemLockHelper.AcquireLock(_cidLock, LockType.ReaderLock, CancellationToken.None, 1000).ConfigureAwait(false);
                try
                {
                    if (_anonymousCreds == null)
                    {
                        _anonymousCreds = new Dictionary<string, string>
                        {
                            { "cid", GetAnonymousCID() },
                            { "tid", GetTID() }
                        };
                    }
                }
                finally
                {
                    _systemLockHelper.ReleaseLock(lockKey);
                }
            }
            return _anonymousCreds;
        }

        /// <summary>
        /// Virtual so a subclass can supply a different tracking ID, and both credential sets read
        /// it through this method.
        /// </summary>
        public virtual string GetTID()
        {
            return _tid;
        }
    }
}
