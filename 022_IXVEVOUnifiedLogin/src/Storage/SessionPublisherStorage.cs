/*
 * Stores an access token under "SessionToken" and a refresh token under "RefreshToken" in
 * session.json, through one lazily created instance. SessionTokens is a simple pair whose
 * two-argument constructor turns null into empty strings. ReadTokens and WriteTokens hold the
 * inherited _locker across their whole read and write. The single-token path, WriteToken, reads
 * before taking the lock and holds it only for the compare and save. Each write path skips saving
 * when the stored values already match, otherwise stamps Timestamp, Version and Originator, and
 * reports through an out flag whether data was saved.
 */
using System;
using IXVEVO.UnifiedLogin.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Session shared data class
    /// </summary>
    public class SessionTokens
    {
        /// <inheritdoc/>
        public SessionTokens()
        {
        }

        /// <inheritdoc/>
        public SessionTokens(string accessToken, string refreshToken)
        {
            // Null and empty both become string.Empty, so new SessionTokens(null, "r") gives
            // AccessToken "" and RefreshToken "r". The parameterless constructor leaves both
            // properties null.
            AccessToken = string.IsNullOrEmpty(accessToken) ? string.Empty : accessToken;
            RefreshToken = string.IsNullOrEmpty(refreshToken) ? string.Empty : refreshToken;
        }

        /// <summary>
        /// Recived by unified login
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Recived by unified login.
        /// </summary>
        public string RefreshToken { get; set; }
    }

    /// <summary>
    /// SessionData read and write class to sharedData folder
    /// </summary>
    public class SessionPublisherStorage : BasePublisherStorage<SharedData>
    {
        private static readonly object _syncObj = new object();
        private static volatile SessionPublisherStorage _instance;

        /// <summary>
        /// Instance of singleton storage class
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static SessionPublisherStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new SessionPublisherStorage();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Constructor should be accessible for singleton implementation
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal SessionPublisherStorage() : base("SessionPublisherStorage", "session.json", true)
        {
        }

        /// <summary>
        /// Get Access Token
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool GetAccessToken(out string sessionToken)
        {
            // Discards the refresh token. True means the read finished, even when no token was
            // stored.
            return ReadTokens(out sessionToken, out _);
        }

        /// <summary>
        /// Write access token
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool WriteAccessToken(string token)
        {
            return WriteAccessToken(token, out _);
        }

        /// <summary>
        /// Write access token
        /// </summary>
        /// <param name="token"></param>
        /// <param name="sharedDataUpdated">Set to true if data is updated</param>
        /// <returns></returns>
        public bool WriteAccessToken(string token, out bool sharedDataUpdated)
        {
            // The access token is stored under the "SessionToken" key, the same key ReadTokens
            // reads back.
            return WriteToken(token, "SessionToken", out sharedDataUpdated);
        }

        /// <summary>
        /// Write refresh token
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public bool WriteRefreshToken(string token)
        {
            return WriteRefreshToken(token, out _);
        }

        /// <summary>
        /// Write refresh token
        /// </summary>
        /// <param name="token"></param>
        /// <param name="sharedDataUpdated">Set to true if data is updated</param>
        /// <returns></returns>
        public bool WriteRefreshToken(string token, out bool sharedDataUpdated)
        {
            // The refresh token goes through the same single-field path as the access token, but
            // under "RefreshToken".
            return WriteToken(token, "RefreshToken", out sharedDataUpdated);
        }

        /// <summary>
        /// Get Session and refresh tokens..
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        public bool ReadTokens(out string sessionToken, out string refreshToken)
        {
            // Stays false only when an exception occurs before result is set below.
            bool result = false;
            sessionToken = string.Empty;
            refreshToken = string.Empty;
            try
            {
                _locker.Wait();

                var data = Read(false);
                // Null or empty data leaves both outputs as empty strings.
                if (data != null && data.Data.Count > 0)
                {
                    // found stored data match type
                    sessionToken = GetValue(data, "SessionToken");
                    refreshToken = GetValue(data, "RefreshToken");

                    Log.Info("SessionPublisherStorage: Reading session data");
                }
                else
                {
                    Log.Info("SessionPublisherStorage: Reading session data: no data present");
                }

                // True even when nothing was stored, so callers need to check the returned strings
                // for emptiness.
                result = true;
            }
            catch (Exception ex)
            {
                Log.Info("SessionPublisherStorage : ReadTokens exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return result;
        }

        /// <summary>
        /// Write Session and Refresh tokens
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <param name="refreshToken"></param>
        /// <param name="sharedDataUpdated">Set to true if data is updated</param>
        /// <returns></returns>
        public bool WriteTokens(string sessionToken, string refreshToken, out bool sharedDataUpdated)
        {
            bool result = false;
            sharedDataUpdated = false;

            try
            {
                _locker.Wait();

                Log.Info("SessionPublisherStorage: write");
                Log.Info("SessionPublisherStorage: data to write session data: ref token and session token");

                var data = Read(false);
                if (data == null)
                {
                    data = new SharedData();
                }
                else
                {
                    // check if data has changed
                    if (CompareValue(data, "SessionToken", sessionToken) && CompareValue(data, "RefreshToken", refreshToken))
                    {
                        Log.Info("SessionPublisherStorage: write canceled... data has not changed from stored data.");
                        // Returns true while sharedDataUpdated stays false, and the finally block
                        // releases _locker.
                        return true;
                    }
                }

                var timestamp = DateTime.UtcNow;

                Log.Info($"{nameof(SessionPublisherStorage)} : Write session tokens: originator: {Store.Descriptor}");

                // Stores UtcNow converted by DateTime.ToString, so the text format follows the
                // current culture.
                data.Data["Timestamp"] = timestamp.ToString();
                data.Data["Version"] = "1.0";
                data.Data["Originator"] = Store.Descriptor.ToString();
                // Both tokens pass through PrepareDataToWrite before being stored.
                data.Data["SessionToken"] = PrepareDataToWrite(sessionToken);
                data.Data["RefreshToken"] = PrepareDataToWrite(refreshToken);

                result = Write(data, false);
                if (result)
                {
                    // The flag is set only after a successful Write. A failure or exception leaves
                    // it false.
                    sharedDataUpdated = true;
                }

                // The log line records only the result, not the token values.
                Log.Info($"{nameof(SessionPublisherStorage)} : wrote tokens: result: {result}, ref token and session token");
            }
            catch (Exception ex)
            {
                Log.Info("SessionPublisherStorage : write tokens exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return result;
        }

        private bool WriteToken(string token, string field, out bool sharedDataUpdated)
        {
            bool result = false;
            SharedData data = null;
            sharedDataUpdated = false;

            try
            {
                Log.Info($"{nameof(SessionPublisherStorage)}: data to write session data: originator: {Store.Descriptor},  {field}");

                // The current data is read before _locker is taken, so the comparison below uses
                // this snapshot.
                data = Read();
            }
            catch (Exception ex)
            {
                // A read failure leaves data null. The write that follows then starts from an
                // empty SharedData holding only this token and the stamp fields.
                Log.Info("SessionPublisherStorage : write token exception when reading current data: " + ex.Message);
            }

            try
            {
                _locker.Wait();

                if (data == null)
                {
                    data = new SharedData();
                }
                else
                {
                    // check if data has changed
                    if (CompareValue(data, field, token))
                    {
                        Log.Info("SessionPublisherStorage: write canceled... data has not changed from stored data.");
                        // An unchanged token returns true with sharedDataUpdated still false, and
                        // the finally block releases the lock.
                        return true;
                    }
                }

                var timestamp = DateTime.UtcNow;
                data.Data["Timestamp"] = timestamp.ToString();
                data.Data["Version"] = "1.0";
                data.Data["Originator"] = Store.Descriptor.ToString();
                // Only the named field changes. The other token keeps the value that was read.
                data.Data[field] = PrepareDataToWrite(token);

                result = Write(data, false);
                if (result)
                {
                    sharedDataUpdated = true;
                }

                Log.Info($"{nameof(SessionPublisherStorage)} : wrote token: result: {result}");
            }
            catch (Exception ex)
            {
                Log.Info("SessionPublisherStorage : write token exception " + ex.Message);
            }
            finally
            {
                _locker.Release();
            }

            return result;
        }

        protected override bool TryGetValue(SharedData data, string key, out string value)
        {
            // Direct key lookup in Data.
            return data.Data.TryGetValue(key, out value);
        }
    }
}
