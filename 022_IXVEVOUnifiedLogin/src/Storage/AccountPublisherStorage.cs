/*
 * Keeps a single process-wide store of the signed-in account's profile fields, backed by the base
 * class's "account.json" storage. ReadAccountInfo maps the stored Account dictionary onto an
 * AccountInfo. WriteAccountInfo does the reverse under the base class's _locker, and skips the
 * write when every field already matches. Both methods catch their own exceptions, log them
 * locally and to AppCenter, and report failure as null or false instead of throwing. The reader,
 * the comparison and the writer each list the same eleven profile keys, so a new field must be
 * added in all three places.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class AccountPublisherStorage : BasePublisherStorage<AccountSharedData>
    {
        /// <summary>
        /// Guards creation of _instance. Because _instance is volatile, a thread that skips the
        /// lock still sees a fully built instance.
        /// </summary>
        private static readonly object _syncObj = new object();
        private static volatile AccountPublisherStorage _instance;

        /// <summary>
        /// Double-checked locking. The outer null test avoids taking the lock once the instance
        /// exists. The inner test stops two threads that both saw null from each building an
        /// instance.
        /// </summary>
        public static AccountPublisherStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new AccountPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Internal, so code outside this assembly reaches the store only through Instance.
        /// </summary>
        internal AccountPublisherStorage() : base("AccountPublisherStorage", "account.json", true) { }

        /// <summary>
        /// Returns null when nothing is stored, when the stored Account dictionary is empty, or
        /// when reading throws. Otherwise each of the eleven profile properties is filled from the
        /// key of the same name.
        /// </summary>
        public AccountInfo ReadAccountInfo()
        {
            AccountInfo accountInfo = null;
            Log.Info("AccountPublisherStorage: Reading AccountInfo data");
            try
            {
                var storageRead = Read(false);
                // An object with an empty Account dictionary counts as no data, so an empty store
                // yields null rather than an AccountInfo with blank fields.
                if (storageRead is  null == false && storageRead.Account.Count > 0)
                {
                    accountInfo = new AccountInfo
                    {
                        AvatarId = GetValue(storageRead, "AvatarId", true),
                        AvatarName = GetValue(storageRead, "AvatarName", true),
                        FirstName = GetValue(storageRead, "FirstName", true),
                        LastName = GetValue(storageRead, "LastName", true),
                        GamerHandle = GetValue(storageRead, "GamerHandle", true),
                        GamerHandleCount = GetValue(storageRead, "GamerHandleCount", true),
                        HorizonUserId = GetValue(storageRead, "HorizonUserId", true),
                        IdentityProvider = GetValue(storageRead, "IdentityProvider", true),
                        UserId = GetValue(storageRead, "UserId", true),
                        UserName = GetValue(storageRead, "UserName", true),
                        CountryResidence = GetValue(storageRead, "CountryResidence", true)
                    };
                }
                else
                {
                    Log.Info("AccountPublisherStorage: Reading AccountInfo data: no data present");
                }
            }
            catch (Exception ex)
            {
                Log.Info("AccountPublisherStorage : read AccountInfo exception " + ex.Message);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{nameof(AccountPublisherStorage)} : read AccountInfo exception : {ex}");
            }
            return accountInfo;
        }
        
        /// <summary>
        /// Convenience overload that discards the sharedDataChanged flag.
        /// </summary>
        public bool WriteAccountInfo(AccountInfo accountInfo)
        {
            return WriteAccountInfo(accountInfo, out var _);
        }

        /// <summary>
        /// Returns false for a null accountInfo, a failed write or a throwing write. Returns true
        /// both when the data is written and when it already matches the store. Only the first case
        /// sets sharedDataChanged, so callers use that flag to tell a real change from a skipped
        /// one.
        /// </summary>
        public bool WriteAccountInfo(AccountInfo accountInfo, out bool sharedDataChanged)
        {
            bool success = false;
            sharedDataChanged = false;
            if (accountInfo is null == false)
            {
                try
                {
                    // The read, compare and write below all run under one hold of _locker. Another
                    // writer using the same lock therefore cannot change the stored data between
                    // the comparison and the write.
                    _locker.Wait();
                    Log.Info("AccountPublisherStorage: write");
                    var newAccountStorage = Read(false);
                    // With nothing stored yet, the comparison is skipped and every field is
                    // written into a fresh object.
                    if (newAccountStorage is  null)
                    {
                        newAccountStorage = new AccountSharedData();
                    }
                    else
                    {
                        // All eleven fields must match for the write to be skipped. The && chain
                        // stops at the first mismatch, so a single changed field is enough to
                        // rewrite the whole set.
                        if (CompareValue(newAccountStorage, "AvatarId", accountInfo.AvatarId, true) && CompareValue(newAccountStorage, "AvatarName", accountInfo.AvatarName, true)
                             && CompareValue(newAccountStorage, "FirstName", accountInfo.FirstName, true) && CompareValue(newAccountStorage, "LastName", accountInfo.LastName, true)
                             && CompareValue(newAccountStorage, "GamerHandle", accountInfo.GamerHandle, true) && CompareValue(newAccountStorage, "GamerHandleCount", accountInfo.GamerHandleCount, true)
                             && CompareValue(newAccountStorage, "HorizonUserId", accountInfo.HorizonUserId, true) && CompareValue(newAccountStorage, "IdentityProvider", accountInfo.IdentityProvider, true)
                             && CompareValue(newAccountStorage, "UserId", accountInfo.UserId, true) && CompareValue(newAccountStorage, "UserName", accountInfo.UserName, true)
                             &&  CompareValue(newAccountStorage, "CountryResidence", accountInfo.CountryResidence, true) )
                        {
                            Log.Info("AccountPublisherStorage: write canceled... data has not changed from stored data.");
                            // This early return still passes through finally, so _locker is
                            // released, and sharedDataChanged stays false.
                            return true;
                        }
                    }

                    Log.Info($"{nameof(AccountPublisherStorage)} : {nameof(WriteAccountInfo)}: originator: {Store.Descriptor}");
                    // Timestamp, Version and Originator are stamped on every real write but are
                    // not part of the comparison, so they never cause a write by themselves.
                    // DateTime.ToString() formats the time using the current culture.
                    DateTime currentTime = DateTime.UtcNow;
                    newAccountStorage.Account["Timestamp"] = currentTime.ToString();
                    newAccountStorage.Account["Version"] = "2.0";
                    newAccountStorage.Account["Originator"] = Store.Descriptor.ToString();

                    // The existing object is reused, so any keys in Account other than the ones
                    // set here are kept.
                    newAccountStorage.Account["AvatarId"] = PrepareDataToWrite(accountInfo.AvatarId);
                    newAccountStorage.Account["AvatarName"] = PrepareDataToWrite(accountInfo.AvatarName);
                    newAccountStorage.Account["FirstName"] = PrepareDataToWrite(accountInfo.FirstName);
                    newAccountStorage.Account["LastName"] = PrepareDataToWrite(accountInfo.LastName);
                    newAccountStorage.Account["GamerHandle"] = PrepareDataToWrite(accountInfo.GamerHandle);
                    newAccountStorage.Account["GamerHandleCount"] = PrepareDataToWrite(accountInfo.GamerHandleCount);
                    newAccountStorage.Account["HorizonUserId"] = PrepareDataToWrite(accountInfo.HorizonUserId);
                    newAccountStorage.Account["IdentityProvider"] = PrepareDataToWrite(accountInfo.IdentityProvider);
                    newAccountStorage.Account["UserId"] = PrepareDataToWrite(accountInfo.UserId);
                    newAccountStorage.Account["UserName"] = PrepareDataToWrite(accountInfo.UserName);
                    newAccountStorage.Account["CountryResidence"] = PrepareDataToWrite(accountInfo.CountryResidence);

                    // sharedDataChanged follows the result of Write, so a failed write reports no
                    // change.
                    success = Write(newAccountStorage, false);
                    if (success)
                    {
                        sharedDataChanged = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.Info("AccountPublisherStorage : write AccountInfo exception " + ex.Message);
                    VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{nameof(AccountPublisherStorage)} : write AccountInfo exception : {ex}");
                }
                finally
                {
                    _locker.Release();
                }
            }
            return success;
        }

        /// <summary>
        /// Supplies the key lookup for the base class by reading from the Account dictionary. A
        /// missing key returns false.
        /// </summary>
        protected override bool TryGetValue(AccountSharedData data, string key, out string value)
        {
            return data.Account.TryGetValue(key, out value);
        }
    }
}
