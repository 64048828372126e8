/*
 * Lazily builds and caches two GA4 credential sets, normal and anonymous. Each set holds cid, tid
 * and apiid, and only cid differs: it comes from GetCID or GetAnonymousCID. Creation is guarded by
 * a system lock named by _cidLock, so concurrent callers build each set only once.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers.WinSDK_GA4;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Shared.Enums;
using IXVEVO.Shared.Threading;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public class GA4CredentialsProvider : CredentialsProviderBase<GoogleAnalyticsSdkProvider>
    {
        private const string MID = "G-XXXXXXXXXX";
        private const string APIID = "YOUR_API_SECRET";

        private Dictionary<string, string> _normalCreds;
        private Dictionary<string, string> _anonymousCreds;

        private readonly IRegistryService _registryService;

        public GA4CredentialsProvider(ISystemLockHelper systemLockHelper, IFileSystem fileSystem, IRegistryService registryService) : base(systemLockHelper, fileSystem, registryService)
        {
            _registryService = registryService;
        }

        /// <summary>
        /// Uses double-checked creation: the null test is repeated after the lock is acquired,
        /// because another caller may have built the dictionary while this one waited. Later calls
        /// return the same cached instance without locking.
        /// </summary>
        public async override Task<IReadOnlyDictionary<string, string>> GetNormalCredentialsAsync()
        {
            if (_normalCreds == null)
            {
                var lockId = await _systemLockHelper.AcquireLock(_cidLock, LockType.Verbatim).ConfigureAwait(false);
                if (_normalCreds == null)
                {
                    _normalCreds = new Dictionary<string, string>
                    {
                        { "cid", GetCID() },
                        { "tid", MID },
                        { "apiid", APIID }
                    };
                }
                
                _systemLockHelper.ReleaseLock(lockId);
            }
            return _normalCreds;
        }

        public async override Task<IReadOnlyDictionary<string, string>> GetAnonymousCredentialsAsync()
        {
            if (_anonymousCreds == null)
            {
                // Both getters take the lock under the same _cidLock name, so normal and anonymous
                // creation contend for one lock.
                var lockId = await _systemLockHelper.AcquireLock(_cidLock, LockType.Verbatim).ConfigureAwait(false);
                try
                {
                    if (_anonymousCreds == null)
                    {
                        _anonymousCreds = new Dictionary<string, string>
                        {
                            { "cid", GetAnonymousCID() },
                            { "tid", MID },
                            { "apiid", APIID }
                        };
                    }
                }
                finally
                {
                    // The finally block releases the lock even if GetAnonymousCID throws. In that
                    // case _anonymousCreds stays null, so the next call tries again.
                    _systemLockHelper.ReleaseLock(lockId);
                }
            }
            return _anonymousCreds;
        }
    }
}
