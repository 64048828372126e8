/*
 * Reads and writes a single "DeviceID" entry in deviceIdInfo.json through the inherited
 * publisher-storage base, using one lazily created instance for the whole process. A read goes
 * through the base Read and GetValue, and a missing file, empty data or any exception all give an
 * empty string. A write waits on the inherited _locker, reloads the stored data and skips saving
 * when CompareValue reports the same DeviceID. Otherwise it stamps "Originator" with
 * Store.Descriptor and saves through Write, and the out flag reports whether a save actually
 * happened.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Keep deviceId data in a file shared with Unified login
    /// </summary>
    public class DeviceIdPublisherStorage : BasePublisherStorage<SharedData>
    {
        /// <summary>
        /// Static lock object that guards only the first creation of _instance, so every caller
        /// shares the same one.
        /// </summary>
        private static object _syncObj = new object();
        private static volatile DeviceIdPublisherStorage _instance;

        /// <summary>
        /// Instance of singleton storage class
        /// </summary>
        public static DeviceIdPublisherStorage Instance
        {
            get
            {
                // The first check avoids taking the lock once the instance exists. The second
                // check inside the lock stops two racing threads from building two instances, and
                // volatile makes the stored reference visible to the unlocked check.
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceIdPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// for constructing singleton of publisher storage
        /// </summary>
        internal DeviceIdPublisherStorage() : base("DeviceIdPublisherStorage", "deviceIdInfo.json", true)
        {
        }

        /// <summary>
        /// Read DeviceIdInfo
        /// </summary>
        /// <returns></returns>
        public string ReadDeviceIdInfo()
        {
            string deviceId = string.Empty;
            try
            {
                // read from storage
                var data = Read();
                // A null result and an empty dictionary both count as no data, which leaves
                // deviceId as the empty string.
                if (data != null && data.Data.Count > 0)
                {
                    // found stored data match type
                    deviceId = GetValue(data, "DeviceID");
                }
                else
                {
                    Log.Info("DeviceIdPublisherStorage: Reading DeviceIdInfo data: no data present");
                }
            }
            catch (Exception ex)
            {
                // Read or parse failures are logged and swallowed, so an empty return can mean
                // either that no ID was stored or that the read failed.
                Log.Info("DeviceIdPublisherStorage : read DeviceIdInfo exception " + ex.Message);
            }

            return deviceId;
        }

        /// <summary>
        /// Write DeviceIdInfo
        /// </summary>
        /// <returns></returns>
        public bool WriteDeviceIdInfo(string deviceId)
        {
            // Discards the changed flag, so the return value alone reports the outcome.
            return WriteDeviceIdInfo(deviceId, out _);
        }

        /// <summary>
        /// Write DeviceIdInfo
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="sharedDataChanged">Set to true if data was changed</param>
        /// <returns></returns>
        public bool WriteDeviceIdInfo(string deviceId, out bool sharedDataChanged)
        {
            bool result = false;
            sharedDataChanged = false;

            try
            {
                // The lock is held until the finally block releases it, so this read-compare-write
                // does not interleave with other code waiting on the same _locker.
                _locker.Wait();

                Log.Info("DeviceIdPublisherStorage: write");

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
                    if (CompareValue(data, "DeviceID", deviceId))
                    {
                        Log.Info("DeviceIdPublisherStorage: write canceled... data has not changed from stored data.");
                        // Reports success while sharedDataChanged stays false, which lets callers
                        // tell "already stored" apart from "newly written". The finally block
                        // still releases the lock.
                        return true;
                    }
                }

                Log.Info($"{nameof(DeviceIdPublisherStorage)} : WriteDviceIdInfo: originator: {Store.Descriptor}");

                data.Data["Originator"] = Store.Descriptor.ToString();
                // The stored value is whatever PrepareDataToWrite returns, which may differ from
                // the raw argument.
                data.Data["DeviceID"] = PrepareDataToWrite(deviceId);

                result = Write(data, false);
                if (result)
                {
                    // Only a successful Write sets the flag. A failed Write or an exception leaves
                    // both the result and the flag false.
                    sharedDataChanged = true;
                }
            }
            catch (Exception ex)
            {
                Log.Info("DeviceIdPublisherStorage : write DeviceIdInfo exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return result;
        }

        protected override bool TryGetValue(SharedData data, string key, out string value)
        {
            // Direct key lookup in Data. Unlike the GameInfoStorage override, it has no shortcut
            // for an empty dictionary.
            return data.Data.TryGetValue(key, out value);
        }
    }
}
