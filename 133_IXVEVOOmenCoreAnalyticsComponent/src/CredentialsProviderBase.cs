/*
 * Supplies the two client IDs that analytics credentials come from. One is a persistent ID kept in
 * a text file under the user's local application data folder. The other is an anonymous ID kept in
 * NotificationStore. Both must parse as a GUID in "D" form, and anything else is replaced with a
 * fresh GUID. GetPrimaryID serialises the first file read and write behind a per-user system lock
 * and then caches the result in _cid. Subclasses turn the IDs into credential dictionaries.
 */
using IXVEVO.Omen.AnalyticsTracking.Providers;
using IXVEVO.Omen.Core.Analytics.Components;
using IXVEVO.Omen.Core.Analytics.Components.GA4;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Shared.Enums;
using IXVEVO.Shared.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Analytics.Components
{
    public abstract class CredentialsProviderBase<T> : ICredentialsProvider<T> where T : IAnalyticsProvider
    {
        protected readonly ISystemLockHelper _systemLockHelper;
        private string _cid;
        private readonly IFileSystem _fileSystem;
        private readonly IRegistryService _registryService;
        private readonly string _cidFileName = "cid.txt";
        /// <summary>
        /// The lock name contains the Windows user name, so callers under one user contend on one
        /// lock. Each closed generic type has its own static copy, but every copy holds the same
        /// string.
        /// </summary>
        protected static readonly string _cidLock = $"cid_lock_{Environment.UserName}";
        private static readonly string _guidCidFormat = "D";

        public CredentialsProviderBase(ISystemLockHelper systemLockHelper, IFileSystem fileSystem, IRegistryService registryService)
        {
            _systemLockHelper = systemLockHelper;
            _fileSystem = fileSystem;
            _registryService = registryService;
        }

        /// <summary>
        /// Returns the cached ID if there is one. Otherwise it reads the file, creates a new GUID
        /// when the file is missing or invalid, and writes the result back. On any exception it
        /// logs and returns _cid unchanged (null or empty), so the next call tries again. It takes
        /// no lock itself, so GetPrimaryID is the guarded route.
        /// </summary>
        protected string GetCID()
        {
            if (string.IsNullOrEmpty(_cid))
            {
                try
                {
                    var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOMEN");
                    var cidFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HPOMEN", _cidFileName);

                    if (!TryGetCidFromFile(cidFilePath, out var cid))
                    {
                        cid = CreateNewCID();
                    }

                    // The file is rewritten even when a valid ID was just read from it. Directory
                    // creation does nothing if the folder already exists.
                    _fileSystem.Directory.CreateDirectory(dir);
                    _fileSystem.File.WriteAllText(cidFilePath, cid);
                    _cid = cid;
                }
                catch (Exception ex)
                {
                    this.LogException(ex);
                }
            }

            return _cid;
        }

        /// <summary>
        /// Neither cached nor locked: every call reads the store. A null or malformed value is
        /// replaced with a new GUID and saved before it is returned.
        /// </summary>
        protected string GetAnonymousCID()
        {
            var cidAnon = GetAnonymousCidFromStore();
            if (!IsCidFormatedCorrectly(cidAnon))
            {
                cidAnon = CreateNewCID();
                SetAnonymousCidToStore(cidAnon);
            }

            return cidAnon;
        }

        /// <summary>
        /// Returns false, with cid set to empty, when the file is missing, cannot be read, or does
        /// not match the "D" GUID form. For example, a braced "{...}" GUID is rejected.
        /// </summary>
        private bool TryGetCidFromFile(string filePath, out string cid)
        {
            var fileExists = _fileSystem.File.Exists(filePath);
            cid = string.Empty;

            if (!fileExists)
            {
                return false;
            }

            try
            {
                cid = _fileSystem.File.ReadAllText(filePath);
            }
            catch 
            {
                cid = string.Empty;
            }

            var isGuid = IsCidFormatedCorrectly(cid);
            cid = isGuid ? cid : string.Empty;

            return isGuid;
        }

        /// <summary>
        /// "D" gives 32 lowercase hex digits in 8-4-4-4-12 groups separated by hyphens, 36
        /// characters in all.
        /// </summary>
        public virtual string CreateNewCID()
        {
            return Guid.NewGuid().ToString(_guidCidFormat);
        }

        private bool IsCidFormatedCorrectly(string cid)
        {
            return Guid.TryParseExact(cid, _guidCidFormat, out var guid);
        }

        /// <summary>
        /// Checks _cid, takes the lock, then checks again, so when several callers race only one
        /// does the file work. GetCID's return value is ignored because it fills _cid. If GetCID
        /// failed, null or empty is returned.
        /// </summary>
        public async Task<string> GetPrimaryID()
        {
            if (string.IsNullOrEmpty(_cid))
            {
                var cidLock = await _systemLockHelper.AcquireLock(_cidLock, LockType.Verbatim).ConfigureAwait(false);
                if (string.IsNullOrEmpty(_cid))
                {
                    GetCID();
                }
                _systemLockHelper.ReleaseLock(cidLock);
            }

            return _cid;
        }

        public virtual string GetAnonymousCidFromStore()
        {
            return NotificationStore.AnonymousCid;
        }

        public virtual void SetAnonymousCidToStore(string cidAnonymous)
        {
            NotificationStore.AnonymousCid = cidAnonymous;
        }

        /// <summary>
        /// Implementations build the credential set for the normal and the anonymous tracking
        /// paths.
        /// </summary>
        public abstract Task<IReadOnlyDictionary<string, string>> GetNormalCredentialsAsync();

        public abstract Task<IReadOnlyDictionary<string, string>> GetAnonymousCredentialsAsync();
    }
}
