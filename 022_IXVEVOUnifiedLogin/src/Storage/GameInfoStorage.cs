/*
 * Keeps the last launched game name and session in an unencrypted gameinfo.json, through one
 * lazily created GameInfoStorage, and hands them to callers as plain GameInfo objects. The
 * constructor loads both values into the _game and _session cache. OnChanged handles file-change
 * events by rereading the file; only when either value differs from the cache does it refresh the
 * cache and invoke each registered callback. Setters go through the inherited WriteData, and the
 * UpdateSharedData override here stamps Timestamp, Version and Originator alongside the changed
 * field. Read failures are logged and become null data or empty values instead of exceptions.
 */
using System;
using System.Threading.Tasks;
using IXVEVO.UnifiedLogin.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// Game Launcher data..
    /// </summary>
    public class GameInfo
    {
        /// <summary>
        /// Initialize class
        /// </summary>
        public GameInfo()
        {
            // Empty defaults mean a GameInfo returned for missing or failed reads never carries
            // null strings.
            Game = string.Empty;
            Session = string.Empty;
        }

        /// <summary>
        /// The game name
        /// </summary>
        public string Game { get; internal set; }

        /// <summary>
        /// The session to be launched
        /// </summary>
        public string Session { get; internal set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Quotes both values so an empty field still shows plainly in logs, for example Game:
            // "", Session: "".
            return "Game: \"" + Game + "\", Session: \"" + Session + "\""; 
        }
    }

    /// <summary>
    /// Keeps the game launcher info
    /// </summary>
    public class GameInfoStorage : BasePublisherStorage<SharedData>
    {
        private static readonly object _syncObj = new object();
        private static volatile GameInfoStorage _instance;

        /// <summary>
        /// Last known game and session values, which OnChanged compares with the file to decide
        /// whether listeners need to be notified.
        /// </summary>
        private string _game = string.Empty;
        private string _session = string.Empty;

        /// <summary>
        /// static instance for singleton class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static GameInfoStorage Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new GameInfoStorage();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Internal constructor to allow singleton class creation only once from with-n this class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal GameInfoStorage() : base("GameInfoStorage", "gameinfo.json", true)
        {
            // set not encrypted
            EnableEncryption = false;

            // Seeds the cache at construction, so the first change event compares against what was
            // on disk then. ReadData returns null on failure.
            var data = ReadData();
            _game = GetUserGame(data);
            _session = GetUserSession(data);
        }

        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        protected override void OnChanged(object source, FileSystemEventArgs eventArgs)
        {
            try
            {
                _onChangedLocker.Wait();

                // The file's last-write time acts as a guard: further events for a write that was
                // already handled see the same timestamp and are ignored.
                DateTime fileLatestWriteTime = File.GetLastWriteTime(_filePath);
                if (fileLatestWriteTime != _lastWrite)
                {
                    _lastWrite = fileLatestWriteTime;

                    // give it some time to release file.
                    Task.Run(async () =>
                    {
                        // The 300 ms delay is awaited synchronously while _onChangedLocker is
                        // held. This gives the writer time to release the file before it is read.
                        await Task.Delay(300);
                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                    var data = Read(true);

                    // verify whether the data has been changed or not
                    if (CompareValue(data, "Game", _game, false) && CompareValue(data, "Session", _session, false))
                    {
                        // The early return still runs the finally block, which releases
                        // _onChangedLocker.
                        return;
                    }

                    _game = GetUserGame(data);
                    _session = GetUserSession(data);

                    Log.Info(_classNameForLog + ":OnChanged: update occurred: notifying listeners, game: " + _game + ", session: " + _session);

                    // all registered listener should know that data has been changed.
                    foreach (var callback in _callbacks)
                    {
                        try
                        {
                            callback.Invoke();
                        }
                        catch (Exception)  // NOSONAR
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // _lastWrite was advanced before the failure, so another event carrying the same
                // timestamp will not retry this write.
                Log.Info(_classNameForLog + ":OnChanged: exception: " + ex.Message);
            }
            finally
            {
                _onChangedLocker.Release();
            }
        }

        /// <summary>
        /// Get the previously launched game
        /// </summary>
        /// <returns></returns>
        public string GetUserGame()
        {
            // Rereads the file on every call instead of returning the _game cache.
            return GetUserGame(ReadData());
        }

        private string GetUserGame(SharedData data)
        {
            return GetValue(data, "Game", false);
        }

        /// <summary>
        /// Get the previously launched sessions..
        /// </summary>
        /// <returns></returns>
        public string GetUserSession()
        {
            return GetUserSession(ReadData());
        }

        private string GetUserSession(SharedData data)
        {
            return GetValue(data, "Session", false);
        }

        /// <summary>
        /// Set cached game info value.
        /// </summary>
        /// <param name="game"></param>
        public bool SetGame(string game)
        {
            // Writes the "Game" field through the inherited WriteData and discards the changed
            // flag.
            return WriteData(game, "Game", out _);
        }

        /// <summary>
        /// Set cached session info value.
        /// </summary>
        /// <param name="session"></param>
        public bool SetSession(string session)
        {
            return WriteData(session, "Session", out _);
        }

        /// <summary>
        /// Get game info with game and session state
        /// </summary>
        /// <returns></returns>
        public GameInfo GetAllInfo()
        {
            try
            {
                Log.Info("--> " + _classNameForLog + ": GetAllStateInfo");
                var data = ReadData();

                // Null or empty data yields a GameInfo with empty strings rather than null.
                if (data == null || data.Data.Count == 0)
                {
                    return new GameInfo();
                }

                string game = GetUserGame(data);
                string session = GetUserSession(data);

                Log.Info("<-- " + _classNameForLog + ": GetAllStateInfo: game: " + game + ", session: " + session);

                return new GameInfo()
                {
                    Game = game,
                    Session = session
                };
            }
            catch (Exception ex)
            {
                Log.Info("GameInfoStorage: GetAllInfo: exception " + ex.Message);
            }

            // Reached only after an exception, and returns the same empty GameInfo as the no-data
            // case.
            return new GameInfo();  //NOSONAR
        }

        private SharedData ReadData()
        {
            SharedData data = null;
            try
            {
                // Any read failure is swallowed here, so callers must handle a null result.
                data = Read();
            }
            catch (Exception ex)
            {
                Log.Info("GameInfoStorage: ReadData: exception " + ex.Message);
            }

            return data;
        }

        protected override bool UpdateSharedData(string fieldId, string value, SharedData data)
        {
            // A null container is refused with false rather than created.
            if (data == null)
            {
                return false;
            }

            var timestamp = DateTime.UtcNow;

            Log.Info($"{_classNameForLog}: updating field: {fieldId}, originator: {Store.Descriptor}");

            // Each ContainsKey branch ends with the key holding the new value. The check only
            // chooses Add for a missing key and the indexer for an existing one.
            if (!data.Data.ContainsKey("Timestamp"))
            {
                data.Data.Add("Timestamp", timestamp.ToString());
            }
            else
            {
                data.Data["Timestamp"] = timestamp.ToString();
            }

            if (!data.Data.ContainsKey("Version"))
            {
                // The Version entry is reset to "1.0" on every update that reaches this point.
                data.Data.Add("Version", "1.0");
            }
            else
            {
                data.Data["Version"] = "1.0";
            }

            if (!data.Data.ContainsKey("Originator"))
            {
                data.Data.Add("Originator", Store.Descriptor.ToString());
            }
            else
            {
                data.Data["Originator"] = Store.Descriptor.ToString();
            }

            if (!data.Data.ContainsKey(fieldId))
            {
                data.Data.Add(fieldId, value);
            }
            else
            {
                // The value is stored exactly as passed, with no PrepareDataToWrite step like the
                // other storages use.
                data.Data[fieldId] = value;
            }

            return true;
        }

        protected override bool TryGetValue(SharedData data, string key, out string value)
        {
            // An empty dictionary returns false with an empty string. A non-empty one does a
            // normal lookup, and TryGetValue sets value to null when the key is missing.
            if (data.Data.Count > 0)
            {
                return data.Data.TryGetValue(key, out value);
            }

            value = string.Empty;
            return false;
        }
    }
}
