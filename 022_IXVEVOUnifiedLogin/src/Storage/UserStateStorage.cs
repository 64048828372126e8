/*
 * Exposes a user state string kept in a userstate.json file and notifies registered callbacks when
 * the file changes. The static constructor picks the folder: the "UnifiedLogin" publisher cache
 * folder, or, if that cannot be obtained, a UnifiedLogin folder under the user's application data.
 * It then points a FileSystemWatcher at that single file. Read takes a static semaphore, parses
 * the JSON and returns its "State" member as text, or an empty string when the file is absent or
 * reading fails. A write to the file runs the callbacks 300 ms later on a task. UnInit disposes
 * and nulls the semaphore and watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Utilities;
using Newtonsoft.Json;
using Windows.Storage;

namespace IXVEVO.UnifiedLogin.Storage
{
    public class UserStateStorage
    {
        /// <summary>
        /// Name of the JSON member that Read returns.
        /// </summary>
        private static readonly string STATE;
        private static StorageFolder _sharedLocalFolder;
        private static SemaphoreSlim _locker;
        private static FileSystemWatcher _watcher;
        private static string _filePath;
        private static List<Action> _callbacks;

        static UserStateStorage()
        {
            STATE = "State";
            _locker = new SemaphoreSlim(1);
            _watcher = new FileSystemWatcher();
            _callbacks = new List<Action>();
            // Runs once per process, through the static constructor.
            Init();
        }


        /// <summary>
        /// Nothing sets the fields up again afterwards, because the static constructor does not run
        /// a second time.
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
            string path = "";
            try
            {
                _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder("UnifiedLogin");
                path = _sharedLocalFolder.Path;
            }
            catch (Exception)
            {
                // Fallback path, created if missing, used when the publisher cache folder cannot
                // be obtained.
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnifiedLogin");
                Directory.CreateDirectory(path);
            }

            try
            {
                _filePath = Path.Combine(path, "userstate.json");
            }
            catch (Exception e)
            {
                Log.Info("UserStatePublisherStorage: exception: " + e.Message);
            }
            CreateFileWatcher(path);
        }

        private static void CreateFileWatcher(string path)
        {
            /* Set up the watcher for the user state file. */
            if (_watcher != null)
            {
                _watcher.Path = path;
                /* Watch for changes in LastWrite time. */
                _watcher.NotifyFilter = NotifyFilters.LastWrite;
                /* Only watch the user state file. */
                _watcher.Filter = "userstate.json";

                /* Add event handlers. */
                _watcher.Changed += new FileSystemEventHandler(OnChanged);
                
                /* Begin watching. */
                _watcher.EnableRaisingEvents = true;
            }
        }

        private static void OnChanged(object source, FileSystemEventArgs e)
        {
            /* Notify registered callbacks that the file changed. */
            Log.Info("UserStatePublisherStorage: OnChanged");
            // Callbacks run 300 ms after the change event on a separate task. Each callback's
            // exception is swallowed, so one failure does not skip the rest. A single write can
            // raise Changed more than once, so callbacks may run repeatedly.
            Task.Delay(300).ContinueWith(_ =>
            {
                foreach (Action callback in _callbacks)
                {
                    try
                    {
                        callback();
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }

        public static void RegisterContentChangedEvent(Action callback)
        {
            // Contains uses delegate equality, so the same method on the same target is registered
            // only once.
            if (!_callbacks.Contains(callback))
            {
                _callbacks.Add(callback);
            }
        }

        public static string Read()
        {
            string state_str = "";
            try
            {
                _locker.Wait();
                // A missing file leaves the empty-string result.
                if (File.Exists(_filePath))
                {
                    using (StreamReader sr = File.OpenText(_filePath))
                    {
                        dynamic rawUserProfileObject = JsonConvert.DeserializeObject(sr.ReadToEnd());
                        // A file without a State member throws here and is caught, so the empty
                        // string is returned.
                        state_str = rawUserProfileObject[STATE].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info("UserStatePublisherStorage: read exception: " + e.Message);
            }
            finally
            {
                // Releases the semaphore even when reading failed.
                _locker.Release();
            }

            return state_str;
        }

        /// <summary>
        /// Gets the user state.
        /// </summary>
        internal virtual string GetUserStateWrapper()
        {
            return GetUserState();
        }


        /// <summary>
        /// Gets the user state.
        /// </summary>
        public static string GetUserState()
        {
            return Read();
        }
    }
}
