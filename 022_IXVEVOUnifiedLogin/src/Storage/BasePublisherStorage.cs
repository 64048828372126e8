/*
 * Keeps one file of type T in a folder shared by the publisher's apps, so that several processes
 * can read, change and watch it. Reads and writes go through the IStorageFile wrapper with a fixed
 * number of retries, and callers in this process take turns on _locker, passing lockFile false
 * when they already hold it. Values are found through the subclass's TryGetValue and decrypted
 * when encryption is on, while the originator field stays plain so a change can be traced to the
 * app that wrote it. A FileSystemWatcher on the file calls OnChanged, which waits, skips changes
 * this app wrote unless allowed, and then runs the registered callbacks. WriteData reads, compares
 * and writes one field, and the subclass's UpdateSharedData puts that field into the data.
 */
using IXVEVO.UnifiedLogin.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// T is the in-memory form of the file; new() lets WriteData start from an empty T when the
    /// file is missing.
    /// </summary>
    public abstract class BasePublisherStorage<T>
        where T : new()
    {
        /// <summary>
        /// Source of the descriptor that writers stamp as originator and that IsSetFromCurrentApp
        /// compares against.
        /// </summary>
        public virtual CommonStore Store
        {
            get { return _store; }
            set { _store = value; }
        }

        public IStorageCrypto CryptoWrapper { get => _crypto; set => _crypto = value; }
        public IStorageFile<T> StorageFileWrapper { get => _storageFile; set => _storageFile = value; }
        /// <summary>
        /// When false, GetValue returns stored strings unchanged and PrepareDataToWrite stores
        /// plain text; values already written in the other mode are not converted when this
        /// changes.
        /// </summary>
        public bool EnableEncryption
        {
            get { return _encryptData; }
            set { _encryptData = value; }
        }


        /// <summary>
        /// Held for each read-then-write in this process; SemaphoreSlim(1) is not reentrant, so
        /// code that already holds it must call Read and Write with lockFile false.
        /// </summary>
        protected SemaphoreSlim _locker;
        /// <summary>
        /// Makes watcher events run one at a time through OnChanged.
        /// </summary>
        protected SemaphoreSlim _onChangedLocker;
        protected string _filePath = string.Empty;
        protected string _filename = string.Empty;
        /// <summary>
        /// File time of the last change OnChanged acted on; a Changed event whose file time equals
        /// it is ignored.
        /// </summary>
        protected DateTime _lastWrite = DateTime.MinValue;
        protected FileSystemWatcher _watcher;
        protected StorageFolder _sharedLocalFolder;
        protected string _lastError;
        protected IStorageCrypto _crypto = new StorageCrypto();
        protected CommonStore _store = new CommonStore();
        protected String _classNameForLog = string.Empty;
        protected bool _encryptData = true;
        protected IStorageFile<T> _storageFile = new StorageFile<T>();
        protected List<Action> _callbacks;
        /// <summary>
        /// True lets OnChanged notify listeners even for changes whose originator is this app.
        /// </summary>
        protected bool _allowOnChangedCurrentApp;

        /// <summary>
        /// Init runs from this constructor, so an overriding Init runs before the derived
        /// constructor body and sees only fields set by initializers or by this base constructor.
        /// </summary>
        public BasePublisherStorage(string logName, string filename, bool allowOnChangedCurrentApp)
        {
            this._classNameForLog = logName;
            this._filename = filename;
            this._allowOnChangedCurrentApp = allowOnChangedCurrentApp;
            this._locker = new SemaphoreSlim(1);
            this._onChangedLocker = new System.Threading.SemaphoreSlim(1);
            this._watcher = new FileSystemWatcher();
            this._callbacks = new List<Action>();
            Init();
        }

        [ExcludeFromCodeCoverage]
        public virtual void Init()
        {
            string folderPath = string.Empty;
            try
            {
                // Uses the publisher cache folder shared by the publisher's apps; if it can't be
                // obtained, the catch falls back to a folder of the same name under the user's
                // roaming AppData.
                _sharedLocalFolder = ApplicationData.Current.GetPublisherCacheFolder(Constants.PUBLISHER_STORAGE);
                folderPath = _sharedLocalFolder.Path;
            }
            catch (Exception)
            {
                folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Constants.PUBLISHER_STORAGE);
                Directory.CreateDirectory(folderPath); // creates the directory, if it exists returns immediately
            }
            IXVEVO.UnifiedLogin.Utilities.Log.Info($"{_classNameForLog} init: folder path: {folderPath}");
            try
            {
                // If this fails, _filePath stays empty while the watcher is still set up on the
                // folder.
                _filePath = Path.Combine(folderPath, _filename);
            }
            catch (Exception e)
            {
                IXVEVO.UnifiedLogin.Utilities.Log.Info($"{_classNameForLog} init: exception {e.Message}");
            }
            CreateFileWatcher(folderPath);
        }

        [ExcludeFromCodeCoverage]
        protected void CreateFileWatcher(string path)
        {
            // Watches only last-write changes to this one file name; the events arrive on a
            // thread-pool thread, not on the caller's thread.
            if (_watcher != null)
            {
                _watcher.Path = path;
                _watcher.NotifyFilter = NotifyFilters.LastWrite;
                _watcher.Filter = _filename;
                _watcher.Changed += OnChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        [ExcludeFromCodeCoverage]
        protected virtual void OnChanged(object source, FileSystemEventArgs eventArgs)
        {
            try
            {
                // One save can raise several Changed events; the lock plus the time check below
                // let the first one through and drop later ones that carry the same file time.
                _onChangedLocker.Wait();
                DateTime lastWrite = File.GetLastWriteTime(_filePath);
                if (lastWrite != _lastWrite)
                {
                    _lastWrite = lastWrite;

                    // Blocks this event thread for TASK_CALLBACK_DELAY (300 ms) before the file is
                    // read again, which gives the writer time to finish.
                    Task.Run(async () =>
                    {
                        await Task.Delay(Constants.TASK_CALLBACK_DELAY);
                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                    // IsSetFromCurrentApp reads the file under _locker, so this waits for any
                    // write in progress in this process; a failed read counts as not from this
                    // app, and listeners are then notified.
                    if (!_allowOnChangedCurrentApp && IsSetFromCurrentApp())
                    {
                        Log.Info($"{_classNameForLog}:OnChanged: set from current app");
                        return;
                    }

                    Log.Info($"{_classNameForLog}:OnChanged: update occurred: notifing listeners");
                    // Loops over a copy so a callback may register or unregister without breaking
                    // the loop; an exception from one callback is logged and the remaining
                    // callbacks still run.
                    foreach (Action call in _callbacks.ToList())
                    {
                        try
                        {
                            call();
                        }
                        catch (Exception e)
                        {
                            Log.Info($"{_classNameForLog}:OnChanged: exception: {e.Message}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info($"{_classNameForLog}:OnChanged: exception: {e.Message}");
            }
            finally
            {
                _onChangedLocker.Release();
            }
        }

        /// <summary>
        /// Duplicates are ignored by delegate equality, so a callback registered twice is still
        /// called once per change.
        /// </summary>
        public void RegisterContentChangedEvent(Action callback)
        {
            if (!_callbacks.Contains(callback))
            {
                _callbacks.Add(callback);
            }
        }

        public void UnregisterContentChangedEvent(Action callback)
        {
            if (_callbacks.Contains(callback))
            {
                _callbacks.Remove(callback);
            }
        }

        /// <summary>
        /// FileNotFoundException becomes default(T), which is null for a class T and which callers
        /// treat as no data yet; other errors propagate after the lock is released.
        /// </summary>
        internal virtual T Read(bool lockFile)
        {
            try
            {
                if (lockFile) _locker.Wait();
                return Read();
            }
            catch (FileNotFoundException)
            {
                return default(T);
            }
            finally
            {
                if (lockFile) _locker.Release();
            }
        }

        protected virtual T Read()
        {
            T data = default(T);

            int attempts = 0;
            // Allows up to RETRY_READ_WRITE attempts. With 4, a lasting IOException goes through
            // attempts 1 to 4 with three 200 ms waits, and the fourth failure is rethrown.
            while (attempts++ < Constants.RETRY_READ_WRITE)
            {
                try
                {
                    return _storageFile.ReadFile(_filePath);
                }
                catch (FileNotFoundException e)
                {
                    Log.Info($"{_classNameForLog}: read exception: {e.Message}");
                    throw;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Log.Info($"{_classNameForLog}: read exception: {e.Message}");
                    if (attempts >= Constants.RETRY_READ_WRITE)
                    {
                        throw;
                    }
                }

                Task.Run(async () =>
                {
                    await Task.Delay(Constants.RETRY_DELAY);
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                Log.Info($"{_classNameForLog}: retry reading");
            }

            return data;
        }

        /// <summary>
        /// Compares the plain value with the stored value after decryption; a missing key reads as
        /// "", so comparing "" with an absent field returns true.
        /// </summary>
        protected bool CompareValue(T data, string field, string value, bool decrypt = true)
        {
            bool ret = false;
            if (value == GetValue(data, field, decrypt))
            {
                ret = true;
            }
            return ret;
        }



        /// <summary>
        /// Returns "" for null data, a missing key or any exception such as a failed decrypt, so
        /// callers can't tell these cases from a stored empty string.
        /// </summary>
        protected string GetValue(T data, string key, bool decrypt = true)
        {
            string value = string.Empty;

            try
            {
                if (data != null && TryGetValue(data, key, out value))
                {
                    // Decrypts only when both the caller and EnableEncryption allow it; the
                    // originator is read with decrypt false because it is stored plain.
                    if (decrypt == true && EnableEncryption == true)
                    {
                        return _crypto.DecryptString(value);
                    }

                    return value ?? string.Empty;  // null check
                }
            }
            catch (Exception)
            {
                Log.Info($"{_classNameForLog}: problem with accessing key: {key}");
            }

            return string.Empty;

        }

        /// <summary>
        /// Rereads the file under the lock and returns false on any error, so a failed read is
        /// treated as a change made by another app.
        /// </summary>
        protected bool IsSetFromCurrentApp()
        {
            try
            {
                // Read the file again to make sure there are no updates
                T data = this.Read(true);
                return IsSetFromCurrentApp(data);
            }
            catch (Exception e)
            {
                Log.Info($"LoginStatusPublisherStorage: " +
                    $"IsSetFromCurrentApp: exception: " +
                    $"{e.Message}");
            }
            return false;
        }

        [ExcludeFromCodeCoverage]
        protected bool IsSetFromCurrentApp(T data)
        {
            if (data == null)
            {
                return false;
            }
            string originator = GetValue(data, Constants.ORIGINATOR, decrypt: false);
            if (string.IsNullOrEmpty(originator))
            {
                return false;
            }
            // Matches only when the stored originator equals this store's descriptor text exactly,
            // as the subclass writes it.
            return originator.Equals(Store.Descriptor.ToString());
        }

        /// <summary>
        /// Subclass lookup of a raw stored string; it returns false when the key is absent.
        /// </summary>
        protected abstract bool TryGetValue(T data, string key, out string value);

        [ExcludeFromCodeCoverage]
        protected virtual bool UpdateSharedData(string fieldId, string value, T data)
        {
            return false;
        }


        /// <summary>
        /// Follows the same locking rule as Read(bool); no exception is caught here, so a failure
        /// after the last retry reaches the caller.
        /// </summary>
        internal virtual bool Write(T value, bool lockFile)
        {
            try
            {
                if (lockFile) _locker.Wait();
                return Write(value);
            }
            finally
            {
                if (lockFile) _locker.Release();
            }
        }

        protected virtual bool Write(T value)
        {
            int attempts = 0;
            Log.Info($"{_classNameForLog}: write shared data");
            // Uses the same retry scheme as Read: 4 attempts with 200 ms waits, after which the
            // last IOException or UnauthorizedAccessException is rethrown; other exceptions are
            // not retried.
            while (attempts++ < Constants.RETRY_READ_WRITE)
            {
                try
                {
                    _storageFile.WriteFile(_filePath, value);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Log.Info($"{_classNameForLog}: read exception: {e.Message}");
                    if (attempts >= Constants.RETRY_READ_WRITE)
                    {
                        throw;
                    }
                }

                Task.Run(async () =>
                {
                    await Task.Delay(Constants.RETRY_DELAY);
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                Log.Info($"{_classNameForLog}: retry writing");
            }
            Log.Info($"{_classNameForLog}: write... done.");
            return false;
        }

        /// <summary>
        /// Encrypts the value when EnableEncryption is on; with it off, a null input is stored as
        /// "".
        /// </summary>
        protected string PrepareDataToWrite(string data)
        {
            string strData = data ?? string.Empty;

            if (EnableEncryption == true)
            {
                strData = _crypto.EncryptString(data);
            }

            return strData;
        }


        /// <summary>
        /// Read-compare-write for one field. The file is read again and written under one lock, so
        /// no other thread of this process can write in between.
        /// </summary>
        public virtual bool WriteData(string data, string fieldID, out bool sharedDataUpdated)
        {
            // sharedDataUpdated becomes true only after a successful write. An unchanged value
            // returns true and leaves it false, for example when storing "true" over a stored
            // "true".
            bool success = false;
            sharedDataUpdated = false;

            // Read the file again to make sure there are no updates
            T jdata = default(T);

            try
            {
                // The file is read again under the lock below; a read failure there stops the write,
                // and only a missing file starts from a new T.
                jdata = Read(true);
            }
            catch (Exception)
            {
            }

            try
            {
                _locker.Wait();
                jdata = Read(false);

                Log.Info($"{_classNameForLog}: field: {fieldID}, data to write");
                if (jdata == null)
                {
                    jdata = new T();
                }
                else if (CompareValue(jdata, fieldID, data, true))
                {
                    Log.Info($"{_classNameForLog}: write canceled... {fieldID} data has not changed from stored data.");
                    return true;
                }
                // The value is encrypted before UpdateSharedData receives it, so the subclass
                // stores it as it is.
                UpdateSharedData(fieldID, PrepareDataToWrite(data), jdata);

                success = Write(jdata, false);
                if(success) sharedDataUpdated = true;
            }
            catch (Exception e)
            {
                Log.Info($"{_classNameForLog} : write data exception {e.Message}");
            }
            finally
            {
                _locker.Release();
            }
            return success;
        }


    }
}
