/*
 * Keeps per-platform values in gamePlatformInfo.json, with one entry per platform name plus a
 * "<platform>_personaName" entry for each stored persona name, through one lazily created
 * instance. Every read goes through ReadGamePlatformInfoFromCache and every write through
 * WriteGamePlatformInfoToPubCache, so the key naming lives only in the public wrappers. A write
 * holds the inherited _locker around the read, compare and save steps, skips saving when the
 * stored value already matches, and tags the data with Store.Descriptor as "Originator". Failures
 * are logged and show up as an empty string or false.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Platform data read and write class to sharedData folder
    /// </summary>
    public class GamePlatformPublisherStorage : BasePublisherStorage<SharedData>
    {
        private static object _syncObj = new object();
        private static volatile GamePlatformPublisherStorage _instance;

        /// <summary>
        /// Instance of singleton storage class
        /// </summary>
        public static GamePlatformPublisherStorage Instance
        {
            get
            {
                // Double-checked creation: the unlocked check avoids locking once the instance
                // exists, and the locked check stops two racing threads from both constructing
                // one.
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new GamePlatformPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// for constructing singleton of publisher storage
        /// </summary>
        internal GamePlatformPublisherStorage() : base(nameof(GamePlatformPublisherStorage), "gamePlatformInfo.json", true)
        {
        }

        /// <summary>
        /// to get persona name for the platform
        /// </summary>
        /// <param name="platformName"></param>
        /// <param name="personaName"></param>
        /// <returns></returns>
        public string GetPersonaName(string platformName, string personaName)
        {
            // The key is platformName plus "_personaName", so platform "X" reads the key
            // "X_personaName". The personaName argument is not used.
            return ReadGamePlatformInfoFromCache(platformName + "_personaName");
        }

        /// <summary>
        /// Read PlatformInfo
        /// </summary>
        /// <returns></returns>
        public string ReadGamePlatformInfo(string platformName)
        {
            return ReadGamePlatformInfoFromCache(platformName);
        }

        /// <summary>
        /// It reads platform info from pub cache
        /// </summary>
        /// <param name="platformName"></param>
        /// <returns></returns>
        public string ReadGamePlatformInfoFromCache(string platformName)
        {
            Log.Info("GamePlatformPublisherStorage: Reading GamePlatformInfo data for " + platformName);
            string gamePlatformInfo = string.Empty;
            try
            {
                // read from storage
                var data = Read();
                // Null or empty data leaves the result as the empty string.
                if (data != null && data.Data.Count > 0)
                {
                    // found stored data match type
                    gamePlatformInfo = GetValue(data, platformName);
                }
                else
                {
                    Log.Info("GamePlatformPublisherStorage: Reading GamePlatformInfo data: no data present");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the empty string returned below is the
                // same as for missing data.
                Log.Info("GamePlatformPublisherStorage : read GamePlatformInfo exception " + ex.Message);
            }

            Log.Info("GamePlatformPublisherStorage: Value read from GamePlatformInfo pubcache: " + gamePlatformInfo);
            return gamePlatformInfo;
        }
        /// <summary>
        /// Write GamePlatformInfo
        /// </summary>
        /// <returns></returns>
        public bool WriteGamePlatformInfo(string platformName, string platformId)
        {
            return WriteGamePlatformInfoToPubCache(platformName, platformId);
        }

        /// <summary>
        /// To stote PeraonaName
        /// </summary>
        /// <param name="platformName"></param>
        /// <param name="personaName"></param>
        /// <returns></returns>
        public bool WritePersonaName(string platformName, string personaName)
        {
            // Uses the same key suffix as GetPersonaName. Changing one without the other would
            // make stored persona names unreadable.
            return WriteGamePlatformInfoToPubCache(platformName + "_personaName", personaName);
        }
        private bool WriteGamePlatformInfoToPubCache(string platformName, string platformInfo)
        {
            bool result = false;
            try
            {
                _locker.Wait();

                Log.Info($"GamePlatformPublisherStorage: write platform {platformName}, info: {platformInfo}");
                var data = Read(false);
                if (data == null)
                {
                    // With nothing stored, a fresh container is used and the comparison is
                    // skipped, so the write goes ahead.
                    data = new SharedData();
                }
                else
                {
                    // check if data has changed
                    if (CompareValue(data, platformName, platformInfo))
                    {
                        Log.Info("GamePlatformPublisherStorage: write canceled... data has not changed from stored data.");
                        // Returns true without saving, and the finally block still releases
                        // _locker.
                        return true;
                    }
                }

                Log.Info($"{nameof(GamePlatformPublisherStorage)} : WriteGamePlatformInfo: originator: {Store.Descriptor}");

                // Originator is overwritten on each write, so the file records which store made
                // the last change.
                data.Data["Originator"] = Store.Descriptor.ToString();
                // The key is the platform name or the persona key built by WritePersonaName, and
                // the value passes through PrepareDataToWrite.
                data.Data[platformName.ToString()] = PrepareDataToWrite(platformInfo);

                // This path has no changed flag. False comes only from a failed Write or an
                // exception.
                result = Write(data, false);
            }
            catch (Exception ex)
            {
                Log.Info("GamePlatformPublisherStorage : write GamePlatformInfo exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return result;
        }

        protected override bool TryGetValue(SharedData data, string key, out string value)
        {
            return data.Data.TryGetValue(key, out value);
        }
    }
}
