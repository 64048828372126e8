/*
 * Tracks whether the user is logged in through a "LoggedIn" entry, stored as "true" or "false", in
 * an unencrypted login.json, using LoginStatusSharedData and one lazily created instance. The
 * static _loggedIn holds the last seen status. It is seeded by the constructor and refreshed by
 * OnChanged, which calls registered callbacks only when the status read from the file flips. When
 * IsSetFromCurrentApp says this app made the change, _loggedIn is updated without notifying,
 * unless _allowOnChangedCurrentApp is set. SetLoginStatus writes only when the stored status
 * differs, and otherwise returns false.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Utilities;
using System.IO;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Keeps the online status of the user.
    /// </summary>
    public class LoginStatusPublisherStorage : BasePublisherStorage<LoginStatusSharedData>
    {
        private static object _syncObj = new object();
        private static volatile LoginStatusPublisherStorage _instance;
        /// <summary>
        /// Static, so it is shared across the process rather than tied to the instance. It holds
        /// the last status seen and is used to suppress notifications when a file event does not
        /// change it.
        /// </summary>
        private static bool _loggedIn = false;

        /// <summary>
        /// Instance of singleton storage class
        /// </summary>
        public static LoginStatusPublisherStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoginStatusPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// for constructing singleton of publisher storage
        /// </summary>
        internal LoginStatusPublisherStorage() : base(nameof(LoginStatusPublisherStorage), "login.json", true)
        {
            // set not encrypted
            EnableEncryption = false;
            // GetLoginStatus() catches its own exceptions and returns false, so construction does
            // not fail on a missing or unreadable file.
            _loggedIn = GetLoginStatus();
        }

        /// <inheritdoc/>
        protected override void OnChanged(object source, FileSystemEventArgs eventArgs)
        {
            Log.Info(_classNameForLog + ":OnChanged: update occurred: verify");
            
            try
            {
                _onChangedLocker.Wait();
            
                // The file's last-write time acts as a guard: repeated events for a write that was
                // already handled carry the same timestamp and are skipped.
                DateTime fileLatestWriteTime = File.GetLastWriteTime(_filePath);
                if (fileLatestWriteTime != _lastWrite)
                {
                    _lastWrite = fileLatestWriteTime;
                    Log.Info(_classNameForLog + ":OnChanged: update occurred: new update");

                    // give it some time to release file.
                    Task.Run(async () =>
                    {
                        // The delay is waited out synchronously while _onChangedLocker is held,
                        // giving the writer time to release the file before Read runs.
                        await Task.Delay(300);
                    }).ConfigureAwait(true).GetAwaiter().GetResult();
            
                    var data = Read();

                    // A change this app made itself updates the cached status without calling
                    // listeners back for their own write. _allowOnChangedCurrentApp turns this
                    // suppression off.
                    if (!_allowOnChangedCurrentApp && IsSetFromCurrentApp(data))
                    {
                        Log.Info(_classNameForLog + ":OnChanged: set from current app");
                        _loggedIn = GetLoginStatus(data);
                        return;
                    }

                    var v = GetLoginStatus(data);
                    // Events that leave the status unchanged, for example a rewrite of the same
                    // "true", return here without invoking callbacks.
                    if (_loggedIn == v)
                    {
                        Log.Info($"LoginStatusPublisherStorage:OnChanged: no change, logged in: {_loggedIn}");
                        return;
                    }

                    _loggedIn = v;

                    Log.Info(_classNameForLog + ":OnChanged: update occurred: notifing listeners");
            
                    // all registered listener should know that data has been changed.
                    foreach (var callbackMethod in _callbacks)
                    {
                        try
                        {
                            callbackMethod.Invoke();
                        }
                        catch (Exception) // NOSONAR
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info(_classNameForLog + ":OnChanged: exception: " + ex.Message);
            }
            finally
            {
                _onChangedLocker.Release();
            }
        }

        /// <summary>
        /// Get login status
        /// </summary>
        /// <returns></returns>
        public bool GetLoginStatus()
        {
            try
            {
                var data = Read();
                return GetLoginStatus(data);
            }
            catch (Exception ex)
            {
                Log.Info("LoginStatusPublisherStorage: GetLoginStatus: exception: " + ex.Message);
            }

            // A read exception is reported the same way as being logged out.
            return false;
        }

        /// <summary>
        /// Get login status
        /// </summary>
        /// <param name="sharedData"></param>
        /// <returns></returns>
        public bool GetLoginStatus(LoginStatusSharedData sharedData)
        {
            bool loggedIn = false;

            try
            {
                string value = GetValue(sharedData, "LoggedIn", false);

                // The value is lowercased before the comparison, so "True" and "TRUE" both count
                // as logged in. Anything else, including an empty value, counts as logged out.
                if (!string.IsNullOrEmpty(value) && value.ToLower().Equals("true"))
                {
                    Log.Info(_classNameForLog + ": currently: user logged in.");
                    loggedIn = true;
                }
                else
                {
                    Log.Info(_classNameForLog + ": currently: user NOT logged in.");
                }
            }
            catch (Exception ex)
            {
                Log.Info(_classNameForLog + ": exception: " + ex.Message);
            }

            return loggedIn;
        }

        /// <summary>
        /// Set login status
        /// </summary>
        /// <param name="loggedIn"></param>
        public bool SetLoginStatus(bool loggedIn)
        {
            LoginStatusSharedData sharedData = null;
            try
            {
                // A read failure does not stop the update: sharedData stays null and a new
                // container is written below.
                sharedData = Read();
            }
            catch (Exception ex)
            {
                Log.Info("SetLoginStatus: exception while reading current status: " + ex.Message);
            }

            try
            {
                // bool.ToString gives "True" or "False". Lowercasing produces the "true" or
                // "false" form that GetLoginStatus checks for.
                var loginStatus = loggedIn.ToString().ToLower();

                if (sharedData == null)
                {
                    sharedData = new LoginStatusSharedData();
                }
                else
                {
                    // The stored value is lowercased so a "True" written elsewhere still matches
                    // the new "true".
                    string storedStatus = GetValue(sharedData, "LoggedIn").ToLower();

                    Log.Info("SetLoginStatus: stored status: " + storedStatus + ", new login status: " + loginStatus);
                    if (storedStatus.Equals(loginStatus))
                    {
                        // Unlike the other storages, an unchanged value returns false here, so
                        // false means either nothing to write or a failed write.
                        return false;
                    }
                }

                Log.Info($"SetLoginStatus: originator: {Store.Descriptor}, login: {loginStatus}");

                sharedData.LoginData["Originator"] = Store.Descriptor.ToString();
                sharedData.LoginData["LoggedIn"] = loginStatus;

                // This Write call passes only the data, and no _locker is taken around the
                // read-compare-write in this method.
                return Write(sharedData);
            }
            catch (Exception ex)
            {
                Log.Info("SetLoginStatus: exception " + ex.Message);
                return false;
            }
        }

        protected override bool TryGetValue(LoginStatusSharedData data, string key, out string value)
        {
            // Lookup in LoginData, the dictionary this storage's data type uses instead of Data.
            return data.LoginData.TryGetValue(key, out value);
        }
    }
}
