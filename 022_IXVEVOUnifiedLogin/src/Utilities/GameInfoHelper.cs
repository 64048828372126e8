/*
 * Tracks the user's current game and session and pushes changes to the consolidated user state.
 * Reads go straight to GameInfoStorage, and writes are gated by the friends toggle. A session
 * change is stored and published at once. A game change is debounced: SetCurrentGame records a
 * pending game and arms one 30-second one-shot timer, and the timer callback stores and publishes
 * whatever game is pending when it fires. A semaphore serialises callers and the timer thread
 * around the pending game and the timer field.
 */
using Newtonsoft.Json.Linq;
using Prism.Events;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using IXVEVO.UnifiedLogin.Storage;
using IXVEVO.UnifiedLogin.OAuth;
using Windows.Foundation;

namespace IXVEVO.UnifiedLogin.Utilities
{
    [ExcludeFromCodeCoverage]
    public class GameInfoHelper
    {
        private static object _syncObj = new object();
        /// <summary>
        /// Volatile, so the unlocked first check in Instance sees a fully constructed object; the
        /// second check under the lock stops two threads from both creating one.
        /// </summary>
        private static volatile GameInfoHelper _instance = null;
        private String _session = string.Empty;
        /// <summary>
        /// Pending game for the timer; each SetCurrentGame call overwrites it, so only the last
        /// value set within a 30-second window is stored.
        /// </summary>
        private String _newGame = string.Empty;
        private System.Timers.Timer _updateGameTimer;
        /// <summary>
        /// A count of one makes it a mutex shared by SetCurrentGame callers and the timer callback,
        /// which System.Timers.Timer runs on a thread-pool thread.
        /// </summary>
        private SemaphoreSlim _locker;
        private CommonStore _store = new CommonStore();

        /// <summary>
        /// Static property to get singleton instance of the class.
        /// </summary>
        public static GameInfoHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new GameInfoHelper();
                        }
                    }
                }

                return _instance;
            }
        }      
        private GameInfoHelper() // Singleton class
        {
            _locker = new SemaphoreSlim(initialCount: 1);
        }
        // For mock purpose only
        public GameInfoHelper(bool unitTest)
        {
            if (!unitTest)
            {
                throw new NotImplementedException("Not supported");
            }
        }
        public String GetCurrentGame()
        {
           return GameInfoStorage.Instance.GetUserGame();
        }

        public String GetSession()
        {
            return GameInfoStorage.Instance.GetUserSession();
        }

        public GameInfo GetUserActivity()
        {
            return GameInfoStorage.Instance.GetAllInfo();
        }

        /// <summary>
        /// Returns true when storage accepts the session, even if nothing is published; false when
        /// the toggle is off, the user is logged out or storage rejects it. Publishing needs a
        /// session different from the last one this instance published and the game-information
        /// privacy toggle on.
        /// </summary>
        public bool SetSession(string newSession)
        {
            if (!_store.IsFriendsToggleEnabled) 
            { 
                return false; 
            }
            AppSettingsHelper appSettings = new AppSettingsHelper();
            if (appSettings.GetLoginStatus())
            {
                if (GameInfoStorage.Instance.SetSession(newSession))
                {
                    if ((_session != newSession) && AppSettingsHelper.ReadGameInformationPrivacyToggle())
                    {
                        _session = newSession;
                        // Region and Locale are fixed at "us" and "en"; the state passed is
                        // whatever UserStateStorage returns at this moment.
                        var welvavelClient = new WELVAVELClientConfig(Storage.CommonSettingsPublisherStorage.Instance.ReadCommonSettings().ServerStack, Region, Locale, false);
                        welvavelClient.CalculateAndUpdateConsolidatedState(UserStateStorage.GetUserState());
                    }
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true whenever the toggle is on, since exceptions are swallowed. Example: "A" at
        /// 0 s arms the timer, "B" at 10 s only replaces the pending value, and at 30 s the
        /// callback stores "B".
        /// </summary>
        public bool SetCurrentGame(string newGame)
        {
            if (!_store.IsFriendsToggleEnabled)
            {
                return false;
            }

            try
            {
                _locker.Wait();
                _newGame = newGame;
                // Start 30s timer to update entry game.
                if (_newGame != (GameInfoStorage.Instance.GetUserGame()))
                {
                    StartGameUpdateTimer();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _locker.Release();
            }

            return true;
        }

        string Region
        {
            get
            {
                return "us";
            }
        }

        string Locale
        {
            get
            {
                return "en";
            }
        }

        private void StartGameUpdateTimer()
        {
            // At most one timer exists; the callback clears this field while holding the
            // semaphore, so a later change arms a new timer.
            if (null == _updateGameTimer)
            {
                _updateGameTimer = new System.Timers.Timer();
                _updateGameTimer.Interval = 30000;
                _updateGameTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateGameTimerCallback);
                // One-shot: the timer fires once and is then disposed by the callback.
                _updateGameTimer.AutoReset = false;
                _updateGameTimer.Start();
            }
        }

        private void UpdateGameTimerCallback(object sender, ElapsedEventArgs e)
        {
            try
            {
                _locker.Wait();
                // Checked again because the pending game may have been set back to the stored one
                // while the timer ran.
                if (_newGame != (GameInfoStorage.Instance.GetUserGame()))
                {
                    if (GameInfoStorage.Instance.SetGame(_newGame))
                    {
                        // Login status here comes from LoginStatusPublisherStorage, not from
                        // AppSettingsHelper as in SetSession.
                        if (LoginStatusPublisherStorage.Instance.GetLoginStatus() && AppSettingsHelper.ReadGameInformationPrivacyToggle())
                        {
                            var welvavelClient = new WELVAVELClientConfig(Storage.CommonSettingsPublisherStorage.Instance.ReadCommonSettings().ServerStack, Region, Locale, false);
                            welvavelClient.CalculateAndUpdateConsolidatedState(UserStateStorage.GetUserState());
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Done whether or not the update succeeded and before the semaphore is released,
                // so the next SetCurrentGame finds no timer and can arm one.
                _updateGameTimer.Dispose();
                _updateGameTimer = null;
                _locker.Release();
            }
        }
    }
}
