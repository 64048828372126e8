/*
 * Shares two JSON files in a named publisher cache folder: a config file, whose Read, Write and
 * DeleteFile are guarded by one semaphore, and a cache-values file written without it. The static
 * constructor runs Init, which resolves the folder, builds the config path and starts a watcher
 * whose change events run every registered callback. InitCacheValues must run before
 * Write(CacheValuesSharedData), since only it sets the cache-values path. Once a folder lookup
 * fails, _isPublisherFolderExist stays false and every file operation does nothing. Config errors
 * are caught and kept for GetLastError, and UnInit disposes the semaphore and the watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Windows.Storage;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Common.Storage.Struct;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Core.Common.Storage
{
    public class PublisherStorage
    {
        private static StorageFolder _sharedLocalFolder;
        private static string _lastError;
        /// <summary>
        /// Starts true and is only ever set to false, by Init or InitCacheValues when the folder
        /// lookup throws. Every file operation checks it first.
        /// </summary>
        private static bool _isPublisherFolderExist = true;

        private const string ConfigFile = "config.json";
        private const string CacheValuesFile = "cachevalues.json";
        /// <summary>
        /// Allows one holder at a time, so config reads, writes and deletes in this process never
        /// overlap.
        /// </summary>
        private static SemaphoreSlim _locker = new SemaphoreSlim(1);
        private static FileSystemWatcher _watcher = new FileSystemWatcher();
        private static string _filePath;
        private static string _filePath_CacheValues;
        /// <summary>
        /// Holds the callbacks for config-file changes; access is guarded by locking the list
        /// itself.
        /// </summary>
        private static List<Action> _callbacks = new List<Action>();

        /// <summary>
        /// Static field initializers run before this body, so _locker and _watcher already exist
        /// when Init uses them.
        /// </summary>
        static PublisherStorage()
        {
            Init();
        }

        /// <summary>
        /// After this, _locker and _watcher are null, so no more change callbacks run, and later
        /// Release calls use ?. and do nothing.
        /// </summary>
        public static void UnInit()
        {
            if (_locker != null)
            {
                _locker.Dispose();
                _locker = null;
            }
            if (_watcher != null)
            {
                _watcher.Dispose();
                _watcher = null;
            }
        }

        private static void Init()
        {
            // Stays empty if the folder lookup fails; in that case no path is built and no watcher
            // starts.
            string path = "";

            try
            {
                _lastError = "";
                _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder("LightStudio");
                path = _sharedLocalFolder.Path;
            }
            catch (Exception e)
            {
                _lastError = e.Message;
                _isPublisherFolderExist = false;
            }

            if (_isPublisherFolderExist)
            {
                try
                {
                    _lastError = "";
                    _filePath = Path.Combine(path, ConfigFile);
                }
                catch (Exception e)
                {
                    _lastError = e.Message;
                }

                // Runs even when Path.Combine failed, and watches the folder itself.
                CreateFileWatcher(path);
            }
        }

        public static void InitCacheValues()
        {
            string path = "";

            try
            {
                // Resolves the folder again instead of reusing _sharedLocalFolder. A failure here
                // also switches off the config operations, because it clears the same flag.
                _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder("LightStudio");
                path = _sharedLocalFolder.Path;
            }
            catch (Exception e)
            {
                _isPublisherFolderExist = false;
                OMENEventSource.Log.Error("InitCacheValues and _isPublisherFolderExist = false: " + e.Message);
            }

            if (_isPublisherFolderExist)
            {
                try
                {
                    _filePath_CacheValues = Path.Combine(path, CacheValuesFile);
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("InitCacheValues: " + e.Message);
                }
            }
        }

        private static void CreateFileWatcher(string path)
        {
            // Watches only last-write changes to the config file name, so the cache-values file in
            // the same folder raises no callbacks.
            if (_watcher != null)
            {
                //Set  the File Path which needs to be watched
                _watcher.Path = path;
                //Set the notify filter for checking the modified date and time of the file.
                _watcher.NotifyFilter = NotifyFilters.LastWrite;
                //Only watch the file.
                _watcher.Filter = ConfigFile;
                //Specify what is done when a file changes
                _watcher.Changed += new FileSystemEventHandler(OnChanged);
                //Begin watching.
                _watcher.EnableRaisingEvents = true;
            }
        }

        // Define the event handler.
        private static void OnChanged(object source, FileSystemEventArgs e)
        {
            Thread.Sleep(100); //Sleep 100ms as a workaround to guarantee file is ready
            Action[] callbacks;
            // Copies the list under the lock and invokes the copy outside it, so a callback that
            // registers another callback does not change the list being enumerated.
            lock (_callbacks)
            {
                callbacks = _callbacks.ToArray();
            }
            foreach (Action c in callbacks)
            {
                // Runs on the watcher's thread-pool thread, not the caller's. One save can raise
                // several Changed events, so callbacks may run more than once per write.
                c.Invoke();
            }
        }

        /// <summary>
        /// The same delegate is added only once. There is no way to unregister, and the list is
        /// locked while it is changed or copied for a change notification.
        /// </summary>
        public static void RegisterContentChangedEvent(Action callback)
        {
            lock (_callbacks)
            {
                if (!_callbacks.Contains(callback))
                {
                    _callbacks.Add(callback);
                }
            }
        }

        /// <summary>
        /// Returns null when the folder is unavailable, the file is missing, or reading or parsing
        /// throws; in the last case the message goes to _lastError.
        /// </summary>
        public static PublisherSharedData Read()
        {
            PublisherSharedData status = null;
            if (_isPublisherFolderExist)
            {
                try
                {
                    _lastError = "";
                    _locker.Wait();
                    if (File.Exists(_filePath))
                    {
                        using (StreamReader reader = File.OpenText(_filePath))
                        {
                            status = JsonConvert.DeserializeObject<PublisherSharedData>(reader.ReadToEnd());
                        }
                    }
                    _locker?.Release();
                }
                catch (Exception e)
                {
                    _lastError = e.Message;
                    // Wait throws ObjectDisposedException once the semaphore is disposed, and
                    // releasing it then would throw again, so the release is skipped for that case
                    // only.
                    if (!(e is ObjectDisposedException))
                    {
                        _locker?.Release();
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Overwrites the config file with the JSON form of value, creating the file if it is
        /// missing. Failures are kept in _lastError, not thrown.
        /// </summary>
        public static void Write(PublisherSharedData value)
        {
            if (_isPublisherFolderExist)
            {
                try
                {
                    _lastError = "";
                    _locker.Wait();
                    using (StreamWriter file = File.CreateText(_filePath))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Serialize(file, value);
                        file.Flush();
                    }
                    _locker?.Release();
                }
                catch (Exception e)
                {
                    _lastError = e.Message;
                    if (!(e is ObjectDisposedException))
                    {
                        _locker?.Release();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the config Write, this takes no semaphore and logs failures instead of setting
        /// _lastError. _filePath_CacheValues is null until InitCacheValues has run, and
        /// File.CreateText then throws into the catch.
        /// </summary>
        public static void Write(CacheValuesSharedData value)
        {
            if (_isPublisherFolderExist)
            {
                try
                {
                    using (StreamWriter file = File.CreateText(_filePath_CacheValues))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Serialize(file, value);
                        file.Flush();
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error("Write CacheValues.json: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Checks that the file exists before taking the semaphore; a missing file means nothing is
        /// done.
        /// </summary>
        public static void DeleteFile()
        {
            if (_isPublisherFolderExist && File.Exists(_filePath))
            {
                try
                {
                    _lastError = "";
                    _locker.Wait();
                    File.Delete(_filePath);
                    _locker?.Release();
                }
                catch (Exception e)
                {
                    _lastError = e.Message;
                    OMENEventSource.Log.Error("PublisherStorage DeleteFile error: " + e.Message);
                    if (!(e is ObjectDisposedException))
                    {
                        _locker?.Release();
                    }
                }
            }
        }

        /// <summary>
        /// Writes an empty list when Read returns null. That covers a missing file, and also an
        /// empty or unparsable one, so such a file is replaced rather than kept.
        /// </summary>
        public static void CreateDefaultLightStudioItem()
        {
            var status = Read();
            if (status == null)
            {
                PublisherSharedData dataToBeShared = new PublisherSharedData();
                Write(dataToBeShared);
            }
        }

        public static string GetLastError()
        {
            return _lastError;
        }

        /// <summary>
        /// Builds the overlay path under the user's local application data folder and creates the
        /// directory on any get where it is missing, so callers can write into it directly.
        /// </summary>
        public static string SHARED_OVERLAY_FOLDER 
        {
            get
            {
                string overlayFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IXVEVO", OVERLAY_FOLDER);

                // Check if folder exists and create it if not
                if (!Directory.Exists(overlayFolder))
                {
                    Directory.CreateDirectory(overlayFolder);
                }

                return overlayFolder;
            }
        }

        //Shared constants
        private static readonly string OVERLAY_FOLDER = "Overlay";
    }
}
