/*
 * Keeps a local, categorized copy of the user's friend relationships and talks to the backend to
 * fetch, search and change them. A full pull downloads every relation and rebuilds six static
 * collections: all, online, offline, received, sent and blocked. It then publishes the dropdown
 * lists and the received-request count through the Prism event aggregator on the dispatcher
 * thread. Relation changes go through one PATCH helper that also records analytics, while
 * incremental updates move a single user between collections without a new download. Because the
 * collections and status flags are static, every instance of the helper reads and writes the same
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Models;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Storage;
using Newtonsoft.Json;
using Prism.Events;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// Each instance has its own dispatcher and service helpers, but the list and flag state below
    /// is static. A collection obtained from one instance is therefore the same object another
    /// instance returns, until the next full pull replaces it.
    /// </summary>
    public class FriendsWidgetHelper
    {
        /// <summary>
        /// Set before a load starts and cleared again when the load fails, so InitializeSocialData
        /// pulls only while no load has marked it. ReloadSocialData sets it unconditionally before
        /// pulling.
        /// </summary>
        public static bool IsInitialLoaded = false;
        /// <summary>
        /// True after the most recent load attempt threw; a successful load resets it to false.
        /// </summary>
        public static bool FailedLastCall = false;
        /// <summary>
        /// When true, the two privacy update methods hand the change to the privacy screen through
        /// events instead of flipping the stored toggles themselves.
        /// </summary>
        public static bool PrivacyScreenOpen = false;

        /// <summary>
        /// Stamped only after a successful download in PullAndRecreateLocalFriendsLists. Starting
        /// at MinValue makes the elapsed time enormous before the first pull, so it exceeds the
        /// ten-second check in ReloadSocialData.
        /// </summary>
        private static DateTime lastGetRequestSent = System.DateTime.MinValue;

        // All users of the friends list
        private static ObservableCollection<FriendsListObject> MainFriendList = new ObservableCollection<FriendsListObject>();

        // Lists for each dropdown
        private static ObservableCollection<FriendsListObject> OnlineFriendsList = new ObservableCollection<FriendsListObject>();
        private static ObservableCollection<FriendsListObject> OfflineFriendsList = new ObservableCollection<FriendsListObject>();
        private static ObservableCollection<FriendsListObject> RequestReceivedFriendsList = new ObservableCollection<FriendsListObject>();
        private static ObservableCollection<FriendsListObject> RequestSentFriendsList = new ObservableCollection<FriendsListObject>();
        /// <summary>
        /// Blocked users get a collection here, but a full pull does not publish it; only the
        /// incremental add and remove paths announce it.
        /// </summary>
        private static ObservableCollection<FriendsListObject> BlockedUsersList = new ObservableCollection<FriendsListObject>();

        /// <summary>
        /// Marshals event publishing and shared-state writes onto the thread chosen in the
        /// constructor. Code running under Task.Run relies on it to reach the UI thread.
        /// </summary>
        private DispatcherWrapper dispatcher;

        #region Wrapper_Objects
        /// <summary>
        /// The internal wrapper properties let another helper instance be assigned in place of the
        /// default one created by the field initializers below.
        /// </summary>
        internal AppSettingsHelper AppSettingsHelperWrapper
        {
            get { return _appSettingsHelper; }
            set { _appSettingsHelper = value; }
        }

        internal AccountInfoHelper AccountInfoHelperWrapper
        {
            get { return _accountInfoHelper; }
            set { _accountInfoHelper = value; }
        }

        /// <summary>
        /// Source of CurrentServerStack for GetWELVAVELClientConfig and GetSettingsManager; the
        /// PATCH calls create their own CommonStore instead.
        /// </summary>
        private readonly CommonStore _store = new CommonStore();
        /// <summary>
        /// Resolved from the service locator when the instance is constructed, so the locator must
        /// already be configured before any FriendsWidgetHelper is created.
        /// </summary>
        private IEventAggregator _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        private AppSettingsHelper _appSettingsHelper = new AppSettingsHelper();
        private AccountInfoHelper _accountInfoHelper = new AccountInfoHelper();
        private AnalyticsBridge _analyticsBridge = new AnalyticsBridge();
        private HttpRequestHelper _httpRequestHelper = new HttpRequestHelper();

        /// <summary>
        /// With test set to true, the dispatcher of the constructing thread is used, which works
        /// without a running WPF Application. Otherwise Application.Current must exist, or reading
        /// its Dispatcher fails.
        /// </summary>
        public FriendsWidgetHelper(bool test = false)
        {
            if (test)
            {
                dispatcher = new DispatcherWrapper(System.Windows.Threading.Dispatcher.CurrentDispatcher);
            }
            else
            {
                dispatcher = new DispatcherWrapper(System.Windows.Application.Current.Dispatcher);
            }
        }

        internal AnalyticsBridge AnalyticsBridgeWrapper
        {
            get { return _analyticsBridge; }
            set { _analyticsBridge = value; }
        }

        internal HttpRequestHelper HttpRequestHelperWrapper
        {
            get { return _httpRequestHelper; }
            set { _httpRequestHelper = value; }
        }
        #endregion
        #region Utilities

        /***
         * This function will be used to initialize the Friend's list when the widget control is first loaded 
         **/
        public virtual void InitializeSocialData()
        {
            // The whole load runs on a thread pool thread and the caller returns at once.
            // Completion is signalled only through the FriendsListLoaded event: true on success,
            // false on failure.
            Task.Run(async () =>
            {
                if (!IsInitialLoaded)
                {
                    // Marking the load before it starts makes calls that arrive after this point
                    // skip the pull. The write goes through the dispatcher so readers on the UI
                    // thread see it there.
                    dispatcher.Invoke(() => { IsInitialLoaded = true; });

                    try
                    {
                        await PullAndRecreateLocalFriendsLists();
                        // Started without waiting, so FriendsListLoaded can be published before
                        // the privacy toggles have been fetched.
                        LoadPrivacySearchSettingAsync();

                        dispatcher.Invoke(() =>
                        {
                            FailedLastCall = false;
                            _eventAggregator.GetEvent<FriendsListLoaded>().Publish(true);
                        });
                    }
                    catch (Exception ex)
                    {
                        dispatcher.Invoke(() =>
                        {
                            // Clearing the flag lets the next InitializeSocialData call retry the
                            // pull instead of skipping it.
                            IsInitialLoaded = false;
                            FailedLastCall = true;
                            _eventAggregator.GetEvent<FriendsListLoaded>().Publish(false);
                        });
                        VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in FriendsWidgetHelper: {ex}");
                    }
                }
            });
        }

        /// <summary>
        /// Seconds since the last successful pull; for example, a pull that finished 4.5 seconds
        /// ago gives 4.5.
        /// </summary>
        internal virtual double GetLastRequestSentDurationInSecconds()
        {
            return System.DateTime.Now.Subtract(lastGetRequestSent).TotalSeconds;
        }

        /***
         * This function will be used when we want to refresh the Friend's list from the backend 
         **/
        public virtual async void ReloadSocialData()
        {
            // This method is async void, so callers cannot await or observe it; every exception
            // from the pull is caught below and reported as FriendsListLoaded(false). The entry
            // message is written only when more than ten seconds have passed since the last
            // successful pull.
            if (GetLastRequestSentDurationInSecconds() > 10)
            {
                Log.Info("Entry ReloadSocialData()");
            }

            Log.Info("Time to reach out to refresh local friends list.");

            // Mark that the friends list loaded once already to prevent multiple calls to the GET friends list endpoint
            IsInitialLoaded = true;

            try
            {
                // Unlike InitializeSocialData, the events below are published without the
                // dispatcher, on whatever context continues after this await.
                await PullAndRecreateLocalFriendsLists();
                LoadPrivacySearchSettingAsync();

                FailedLastCall = false;
                _eventAggregator.GetEvent<FriendsListLoaded>().Publish(true);
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<FriendsListLoaded>().Publish(false);
                FailedLastCall = true;
                IsInitialLoaded = false;

                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in FriendsWidgetHelper: {ex}");
            }

            Log.Info("Exit ReloadSocialData()");
        }

        /// <summary>
        /// Downloads the full relation list and replaces every static collection with a new
        /// instance. Each user is sorted into at most one category. The four dropdown lists, the
        /// received-request count and a privacy-settings request are then announced on the
        /// dispatcher. Failures are logged and rethrown so both callers can publish
        /// FriendsListLoaded(false).
        /// </summary>
        public async Task PullAndRecreateLocalFriendsLists()
        {
            Log.Info("Entry PullAndRecreateLocalFriendsLists()");
            try
            {
                List<BackendFriendsObject> friendsList = await GetFriendsListsHttpCallAsync();
                // The timestamp and the new lists are set only after the download returned; if it
                // throws, the existing collections stay as they were.
                lastGetRequestSent = System.DateTime.Now;
                // New instances are created rather than cleared. Anyone holding a previous
                // collection keeps its old contents, and the UpdateFriendsList events below carry
                // the replacements.
                OnlineFriendsList = new ObservableCollection<FriendsListObject>();
                OfflineFriendsList = new ObservableCollection<FriendsListObject>();
                RequestSentFriendsList = new ObservableCollection<FriendsListObject>();
                RequestReceivedFriendsList = new ObservableCollection<FriendsListObject>();
                BlockedUsersList = new ObservableCollection<FriendsListObject>();
                MainFriendList = new ObservableCollection<FriendsListObject>();

                // An empty result, such as when no gamer handle is stored, leaves all six
                // collections empty.
                foreach (BackendFriendsObject backendFriend in friendsList)
                {
                    var tmpObj = new FriendsListObject(backendFriend);
                    MainFriendList.Add(tmpObj);

                    // The else-if chain puts each user into one category, checked in the order
                    // friend, received, sent, blocked; a user with none of these flags is kept
                    // only in MainFriendList. Example: an "accepted" relation with status Away
                    // goes to OnlineFriendsList, because only Offline is routed to the offline
                    // list.
                    if (tmpObj.IsFriend)
                    {
                        if (tmpObj.Status == FriendsListStatusEnum.Offline)
                        {
                            OfflineFriendsList.Add(tmpObj);
                        }
                        else
                        {
                            OnlineFriendsList.Add(tmpObj);
                        }
                    }
                    else if (tmpObj.IsReceivedRequest)
                    {
                        RequestReceivedFriendsList.Add(tmpObj);

                    }
                    else if (tmpObj.IsSentRequest)
                    {
                        RequestSentFriendsList.Add(tmpObj);

                    }
                    else if (tmpObj.IsBlocked)
                    {
                        BlockedUsersList.Add(tmpObj);
                    }
                }

                // Publishing goes through the dispatcher because this method can run on a thread
                // pool thread from InitializeSocialData.
                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOnlineFriends(), FriendsWidgetDropDownEnums.Online));
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOfflineFriends(), FriendsWidgetDropDownEnums.Offline));
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfReceivedRequests(), FriendsWidgetDropDownEnums.Received));
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfSentRequests(), FriendsWidgetDropDownEnums.Sent));

                    // The count comes from the rebuilt received list; for example, three rows with
                    // relationState "received" publish 3.
                    _eventAggregator.GetEvent<FriendsListRequestCountChange>().Publish(RequestReceivedFriendsList.Count);
                    _eventAggregator.GetEvent<GetPrivacySearchSettings>().Publish();
                });
            }
            catch (Exception ex)
            {
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in FriendsWidgetHelper: {ex}");
                // Rethrown unchanged after logging, so the callers' catch blocks can set
                // FailedLastCall and publish the failure.
                throw;
            }
            Log.Info("Exit PullAndRecreateLocalFriendsLists()");
        }

        /// <summary>
        /// Fire-and-forget: the fetch runs on a thread pool thread, and the caller does not observe
        /// any exception it throws.
        /// </summary>
        public virtual void LoadPrivacySearchSettingAsync()
        {
            Task.Run(() =>
            {
                LoadPrivacySearchSettingHelper();
            });
        }

        internal virtual WELVAVELClientConfig GetWELVAVELClientConfig()
        {
            // Built on each call from the current server stack, so a stack change is picked up by
            // the next request.
            return new WELVAVELClientConfig(_store.CurrentServerStack, "us", "en", false);
        }

        internal void LoadPrivacySearchSettingHelper()
        {
            WELVAVELClientConfig clientConfig = GetWELVAVELClientConfig();
            // A null response counts as failure. The error banner opens and both toggles become
            // null, which the privacy update methods keep as null instead of flipping.
            SocialUserInfoResponse response = clientConfig.GetSocialSearchPrivacy();

            if (response == null)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorGetPrivacySettingsFailed);
                CommonStore.IsSocialSearchPrivacyToggleOn = null;
                CommonStore.IsSocialGameInformationToggleOn = null;
            }
            else
            {
                // Only the exact lowercase string "on" counts as enabled; any other value gives
                // false.
                bool searchPrivacyOn = response.SearchPrivacy.Equals("on");
                Log.Info($"Retrieved Privacy Search setting of {searchPrivacyOn}.");

                // The store write goes through the dispatcher because this helper runs on a thread
                // pool thread.
                dispatcher.Invoke(() =>
                {
                    CommonStore.IsSocialSearchPrivacyToggleOn = searchPrivacyOn;
                });

                bool gameInformationPrivacyOn = response.GameInformationPrivacy.Equals("on");
                Log.Info($"Retrieved Privacy Search setting of {gameInformationPrivacyOn}.");
                // Game information privacy is also saved through the app settings helper, in
                // addition to the in-memory toggle set below.
                _appSettingsHelper.SetIsGameActivityPrivacyOnWrapper(gameInformationPrivacyOn);

                dispatcher.Invoke(() =>
                {
                    CommonStore.IsSocialGameInformationToggleOn = gameInformationPrivacyOn;
                });
            }
        }

        public bool GetIsInitialLoaded()
        {
            return IsInitialLoaded;
        }

        /// <summary>
        /// Each getter returns the live static collection, not a copy, so callers that add or
        /// remove items change the shared state. Each clear method empties that same instance.
        /// </summary>
        public virtual ObservableCollection<FriendsListObject> getListOfSentRequests()
        {
            return RequestSentFriendsList;
        }

        public void clearListOfSentRequests()
        {
            RequestSentFriendsList.Clear();
        }

        public virtual ObservableCollection<FriendsListObject> getListOfReceivedRequests()
        {
            return RequestReceivedFriendsList;
        }

        public void clearListOfReceivedRequests()
        {
            RequestReceivedFriendsList.Clear();
        }

        public ObservableCollection<FriendsListObject> getListOfFriends()
        {
            return MainFriendList;
        }

        public virtual ObservableCollection<FriendsListObject> getListOfOnlineFriends()
        {
            return OnlineFriendsList;
        }

        public void clearListOfOnlineFriends()
        {
            OnlineFriendsList.Clear();
        }

        public virtual ObservableCollection<FriendsListObject> getListOfOfflineFriends()
        {
            return OfflineFriendsList;
        }

        public void clearListOfOfflineFriends()
        {
            OfflineFriendsList.Clear();
        }

        public virtual ObservableCollection<FriendsListObject> getListOfBlockedUsers()
        {
            return BlockedUsersList;
        }

        public void clearListOfBlockedUsers()
        {
            BlockedUsersList.Clear();
        }

        /// <summary>
        /// Builds a new collection with online friends first, then offline ones. Editing the result
        /// does not touch the stored lists, and later changes to them do not reach it.
        /// </summary>
        public virtual ObservableCollection<FriendsListObject> getListOfOnlineAndOfflineFriends()
        {
            ObservableCollection<FriendsListObject> combinedList = new ObservableCollection<FriendsListObject>(OnlineFriendsList);
            foreach (var fr in OfflineFriendsList)
            {
                combinedList.Add(fr);
            }
            return combinedList;
        }

        #endregion
        #region Http

        /// <summary>
        /// Converts each backend row to a FriendsListObject in server order. On any failure the
        /// search error banner opens and a new Exception carrying the original's ToString text is
        /// thrown. Callers therefore see a plain Exception, not the original type.
        /// </summary>
        public virtual async Task<ObservableCollection<FriendsListObject>> FriendsSearchAsync(string searchString, int page)
        {
            try
            {
                List<BackendFriendsObject> friendsList = await GetSearchResultsHttpCallAsync(searchString, page);
                ObservableCollection<FriendsListObject> searchResults = new ObservableCollection<FriendsListObject>();

                foreach (BackendFriendsObject backendFriend in friendsList)
                {
                    FriendsListObject tmpObj = new FriendsListObject(backendFriend);
                    searchResults.Add(tmpObj);
                }
                return searchResults;
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSearchReturnFailed);
                Log.Error(ex.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in FriendsWidgetHelper: {ex}");
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Same conversion and error handling as FriendsSearchAsync, including the search error
        /// banner, but the rows come from the contact-list endpoint for the given contacts.
        /// </summary>
        public virtual async Task<ObservableCollection<FriendsListObject>> GetSocialContactListAsync(List<SocialContactObject> emailList)
        {
            try
            {
                List<BackendFriendsObject> friendsList = await GetSocialContactListResultsHttpCallAsync(emailList);
                ObservableCollection<FriendsListObject> searchResults = new ObservableCollection<FriendsListObject>();

                foreach (BackendFriendsObject backendFriend in friendsList)
                {
                    FriendsListObject tmpObj = new FriendsListObject(backendFriend);
                    searchResults.Add(tmpObj);
                }
                return searchResults;
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSearchReturnFailed);
                Log.Error(ex.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{ex.StackTrace} : Exception in FriendsWidgetHelper: {ex}");
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Sends relation state "blocked" without changing the local lists. A failure opens the
        /// block error banner and is rethrown as a plain Exception.
        /// </summary>
        public async Task BlockUserAsync(FriendsWidgetHelper.FriendsListObject userToBlock)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToBlock.UserId, "blocked");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorBlockFailed);
                Log.Error(e.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Same request as BlockUserAsync, but a failure is reported by returning false instead of
        /// throwing; isBlock is true unless the request threw.
        /// </summary>
        public virtual async Task<bool> BlockUserAsyncBool(FriendsWidgetHelper.FriendsListObject userToBlock)
        {
            var isBlock = true;

            try
            {
                await UpdateRelationStateHttpCallAsync(userToBlock.UserId, "blocked");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorBlockFailed);
                Log.Error(e.ToString());
                isBlock = false;
            }

            return isBlock;
        }

        /// <summary>
        /// Sends relation state "recall". A failure opens the cancel-request banner and is rethrown
        /// as a plain Exception.
        /// </summary>
        public virtual async Task CancelSentFriendRequestAsync(FriendsListObject userToCancelRequestTo)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToCancelRequestTo.UserId, "recall");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorCancelRequestFailed);
                Log.Error(e.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Sends relation state "decline". Unlike the other non-Bool variants, a failure is only
        /// logged, reported and bannered, not rethrown, so the returned task completes normally.
        /// </summary>
        public async Task RejectFriendRequestAsync(FriendsListObject userToCancelRequestFrom)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToCancelRequestFrom.UserId, "decline");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorRejectRequestFailed);
                Log.Error(e.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
            }
        }

        /// <summary>
        /// Same decline request; the returned flag, named isBlock, is true unless the request
        /// threw.
        /// </summary>
        public virtual async Task<bool> RejectFriendRequestAsyncBool(FriendsListObject userToCancelRequestFrom)
        {
            var isBlock = true;

            try
            {
                await UpdateRelationStateHttpCallAsync(userToCancelRequestFrom.UserId, "decline");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorRejectRequestFailed);
                Log.Error(e.ToString());
                isBlock = false;
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
            }

            return isBlock;
        }

        /// <summary>
        /// Sends relation state "remove". A failure opens the remove-friend banner and is rethrown
        /// as a plain Exception.
        /// </summary>
        public virtual async Task RemoveFriendAsync(FriendsWidgetHelper.FriendsListObject userToCancelRequestTo)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToCancelRequestTo.UserId, "remove");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorRemoveFriendFailed);
                Log.Error(e.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// The IsSentRequest flag on the passed object is set before the request goes out. Anything
        /// reading that object sees the change right away.
        /// </summary>
        public async Task SendFriendRequestAsync(FriendsWidgetHelper.FriendsListObject userToSendRequestTo)
        {
            try
            {
                userToSendRequestTo.IsSentRequest = true;
                await UpdateRelationStateHttpCallAsync(userToSendRequestTo.UserId, "sent");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSendRequestFailed);
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Returns an empty string on success and the exception message on failure. For error 11001
        /// the message ends with "errorCode:11001", for example "BadRequest errorCode:11001"; in
        /// that case no banner is opened and the caller handles the text.
        /// </summary>
        public virtual async Task<string> SendFriendRequestAsyncString(FriendsListObject userToSendRequestTo)
        {
            try
            {
                userToSendRequestTo.IsSentRequest = true;
                await UpdateRelationStateHttpCallAsync(userToSendRequestTo.UserId, "sent");
            }
            catch (Exception e)
            {
                if (!e.Message.EndsWith("errorCode:11001"))
                {
                    _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorSendRequestFailed);
                }

                return e.Message;
            }

            return "";
        }

        /// <summary>
        /// Sends relation state "accepted". A failure opens the accept banner and is rethrown as a
        /// plain Exception.
        /// </summary>
        public async Task AcceptFriendRequestAsync(FriendsListObject userToAcceptRequestFrom)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToAcceptRequestFrom.UserId, "accepted");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorAcceptRequestFailed);
                Log.Error(e.ToString());
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Same accept request, but it returns false instead of throwing when the request fails.
        /// </summary>
        public virtual async Task<bool> AcceptFriendRequestAsyncBool(FriendsListObject userToAcceptRequestFrom)
        {
            var isBlock = true;
            try
            {
                await UpdateRelationStateHttpCallAsync(userToAcceptRequestFrom.UserId, "accepted");
            }
            catch (Exception e)
            {
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorAcceptRequestFailed);
                Log.Error(e.ToString());
                isBlock = false;
                VSAppCenterLogger.Instance?.SendEvent("UnifiedLoginEvent", $"{e.StackTrace} : Exception in FriendsWidgetHelper: {e}");
            }

            return isBlock;
        }

        /// <summary>
        /// Sends relation state "unblocked". Only the exception message is logged before the banner
        /// and the rethrow.
        /// </summary>
        public virtual async Task UnblockUserAsync(FriendsWidgetHelper.FriendsListObject userToUnblock)
        {
            try
            {
                await UpdateRelationStateHttpCallAsync(userToUnblock.UserId, "unblocked");

            }
            catch (Exception e)
            {
                Log.Error("Failed to unblock user. exception: " + e.Message);
                _eventAggregator.GetEvent<SetFriendsErrorBannerTextAndOpen>().Publish(Resources.FriendsErrorUnblockFailed);
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// While the privacy screen is open, the change is left to the screen through the event.
        /// Otherwise the stored toggle is inverted locally: true becomes false, false becomes true,
        /// and null stays null.
        /// </summary>
        public virtual void UpdatePrivacySettings()
        {
            if (PrivacyScreenOpen)
            {
                _eventAggregator.GetEvent<UpdatePrivacySettings>().Publish();
            }
            else
            {
                CommonStore.IsSocialSearchPrivacyToggleOn = CommonStore.IsSocialSearchPrivacyToggleOn == null ? null : !CommonStore.IsSocialSearchPrivacyToggleOn;
            }
        }

        /// <summary>
        /// Same rule as UpdatePrivacySettings, applied to the game information toggle and its own
        /// event.
        /// </summary>
        public virtual void UpdateGameInformationPrivacySettings()
        {
            if (PrivacyScreenOpen)
            {
                _eventAggregator.GetEvent<UpdateGameInformationPrivacySettings>().Publish();
            }
            else
            {
                CommonStore.IsSocialGameInformationToggleOn = CommonStore.IsSocialGameInformationToggleOn == null ? null : !CommonStore.IsSocialGameInformationToggleOn;
            }
        }
        #endregion Http 

        #region Handling FriendsAction and its effect on lists
        /// <summary>
        /// Removes the old state first, then adds the new one. AddFriendToProperList ignores any
        /// user id still in MainFriendList, so when both objects share an id, the add succeeds only
        /// after the removal has taken that id out.
        /// </summary>
        public virtual void HandleMqttResponse(FriendsListObject friendToRemove, FriendsListObject friendToAdd)
        {
            Log.Info("HandleMqttResponse : FriendToRemove : " + friendToRemove.GamerHandle + ", FriendToAdd : " + friendToAdd.GamerHandle);
            RemoveFriendFromProperList(friendToRemove);
            AddFriendToProperList(friendToAdd);
        }

        /// <summary>
        /// Returns without change when the user id is already in MainFriendList. Each flag that is
        /// set adds the object to its category and to MainFriendList, then republishes that
        /// category on the dispatcher. The received branch also republishes the request count.
        /// </summary>
        public virtual void AddFriendToProperList(FriendsListObject friendToAdd)
        {
            if (UserAlreadyExistsInAList(friendToAdd.UserId))
            {
                return;
            }
            if (friendToAdd.IsReceivedRequest)
            {
                getListOfReceivedRequests().Add(friendToAdd);
                getListOfFriends().Add(friendToAdd);
                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfReceivedRequests(),
                        FriendsWidgetDropDownEnums.Received));

                    _eventAggregator.GetEvent<FriendsListRequestCountChange>().Publish(this.getListOfReceivedRequests().Count);
                });
            }

            if (friendToAdd.IsSentRequest)
            {
                getListOfSentRequests().Add(friendToAdd);
                getListOfFriends().Add(friendToAdd);
                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfSentRequests(), 
                        FriendsWidgetDropDownEnums.Sent));
                });
            }

            if (friendToAdd.IsFriend)
            {
                Log.Info($"AddFriendToProperList : Friends status is : {friendToAdd.Status}");
                // A friend whose status parsed to NotAFriend goes into neither the online nor the
                // offline list, but is still added to MainFriendList below.
                if (friendToAdd.Status != FriendsListStatusEnum.NotAFriend)
                {

                    if (friendToAdd.Status == FriendsListStatusEnum.Offline)
                    {
                        getListOfOfflineFriends().Add(friendToAdd);
                    }
                    else
                    {
                        getListOfOnlineFriends().Add(friendToAdd);
                    }
                }
                getListOfFriends().Add(friendToAdd);

                // Both friend lists are republished because the new friend can land in either one.
                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOfflineFriends(), 
                        FriendsWidgetDropDownEnums.Offline));
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOnlineFriends(), 
                        FriendsWidgetDropDownEnums.Online));
                });
            }

            if (friendToAdd.IsBlocked)
            {
                getListOfBlockedUsers().Add(friendToAdd);
                getListOfFriends().Add(friendToAdd);

                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfBlockedUsers(), 
                        FriendsWidgetDropDownEnums.Blocked));
                });
            }
        }

        /// <summary>
        /// Mirrors AddFriendToProperList. For each flag set on the object, it removes the user id
        /// from that category, and from MainFriendList only when the id was found in the category.
        /// The received and sent flags are cleared on the object itself; IsFriend and IsBlocked are
        /// left unchanged.
        /// </summary>
        public virtual void RemoveFriendFromProperList(FriendsListObject friendToRemove)
        {
            if (friendToRemove.IsReceivedRequest)
            {
                friendToRemove.IsReceivedRequest = false;

                if (RemoveUserFromList(getListOfReceivedRequests(), friendToRemove.UserId))
                {
                    RemoveUserFromList(getListOfFriends(), friendToRemove.UserId);
                }

                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfReceivedRequests(), 
                        FriendsWidgetDropDownEnums.Received));
                    _eventAggregator.GetEvent<FriendsListRequestCountChange>().Publish(this.getListOfReceivedRequests().Count);
                });
            }

            if (friendToRemove.IsSentRequest)
            {
                friendToRemove.IsSentRequest = false;

                if (RemoveUserFromList(getListOfSentRequests(), friendToRemove.UserId))
                {
                    RemoveUserFromList(getListOfFriends(), friendToRemove.UserId);
                }

                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfSentRequests(), 
                        FriendsWidgetDropDownEnums.Sent));
                });
            }

            if (friendToRemove.IsFriend)
            {
                // Short-circuit: the offline list is searched only when the id was not found in
                // the online list.
                if (RemoveUserFromList(getListOfOnlineFriends(), friendToRemove.UserId) ||
                    RemoveUserFromList(getListOfOfflineFriends(), friendToRemove.UserId))
                {
                    RemoveUserFromList(getListOfFriends(), friendToRemove.UserId);
                }

                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOfflineFriends(), 
                        FriendsWidgetDropDownEnums.Offline));
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfOnlineFriends(), 
                        FriendsWidgetDropDownEnums.Online));
                });
            }

            if (friendToRemove.IsBlocked)
            {
                if (RemoveUserFromList(getListOfBlockedUsers(), friendToRemove.UserId))
                {
                    RemoveUserFromList(getListOfFriends(), friendToRemove.UserId);
                }

                dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<UpdateFriendsList>().Publish(new UpdateFriendsListObject(this.getListOfBlockedUsers(), 
                        FriendsWidgetDropDownEnums.Blocked));
                });
            }
        }

        /// <summary>
        /// Linear scan of MainFriendList by exact, case-sensitive user id; it serves as the
        /// duplicate check for AddFriendToProperList.
        /// </summary>
        public bool UserAlreadyExistsInAList(string userId)
        {
            foreach (FriendsListObject friend in this.getListOfFriends())
            {
                if (friend.UserId.Equals(userId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the first item with a matching id, then returns at once, which keeps the
        /// foreach from continuing over a collection it just modified. Returns false when no item
        /// matches, and callers use that result to decide whether to touch MainFriendList.
        /// </summary>
        public bool RemoveUserFromList(ObservableCollection<FriendsListObject> ListToLoop, string userId)
        {
            foreach (FriendsListObject friend in ListToLoop)
            {
                if (friend.UserId.Equals(userId))
                {
                    ListToLoop.Remove(friend);
                    return true;
                }
            }
            return false;
        }
        #endregion // Handling FriendsAction and its effect on lists

        #region Analytics
        /// <summary>
        /// Maps a relation state string to an analytics action. Any string not listed leaves the
        /// action null, and nothing is tracked.
        /// </summary>
        public virtual void HandleFriendsActionAnalytics(string newRelationState, bool success = true)
        {
            AnalyticsLibraryEnums.EventActionNames? eventActionName = null;
            var isReceived = false;

            switch (newRelationState)
            {
                case "blocked":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendBlocked;
                    break;
                case "unblocked":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendUnblocked;
                    break;
                case "recall":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendRequestRecalled;
                    break;
                case "sent":
                    isReceived = true;
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendRequested;
                    break;
                case "decline":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendDeclined;
                    break;
                case "accepted":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendAccepted;
                    break;
                case "remove":
                    eventActionName = AnalyticsLibraryEnums.EventActionNames.FriendRemoved;
                    break;
            }

            if (eventActionName != null)
            {
                // For "sent", the event is tracked on both success and failure, with label error on
                // failure. Every other state is tracked only on success.
                if (isReceived)
                {
                    _analyticsBridge.FriendEventWrapper((AnalyticsLibraryEnums.EventActionNames)eventActionName,
                        success ? AnalyticsLibraryEnums.EventLabelNames.NA : AnalyticsLibraryEnums.EventLabelNames.error);
                }
                else if (success)
                {
                    _analyticsBridge.FriendEventWrapper((AnalyticsLibraryEnums.EventActionNames)eventActionName,
                        AnalyticsLibraryEnums.EventLabelNames.NA);
                }
            }
        }
        #endregion // Analytics

        #region Backend Calls
        /// <summary>
        /// Runs on a thread pool thread and sends a PATCH whose body is {"userId": ...,
        /// "relationState": ...}, authorized with the stored session tokens as a Bearer token. Both
        /// success and failure are passed to HandleFriendsActionAnalytics. Any status other than
        /// 200 OK throws: error code 11001 gives "&lt;status&gt; errorCode:11001", and anything
        /// else gives just the status name.
        /// </summary>
        public virtual async Task UpdateRelationStateHttpCallAsync(string userId, string newRelationState)
        {
            Log.Info("UpdateRelationStateHttpCallAsync : User : " + userId + ", RelationState : " + newRelationState);

            await Task.Run(() =>
            {
                var sessionTokens = _appSettingsHelper.GetSessionTokens();
                var authProvider = new AuthProvider(sessionTokens.AccessToken, "Bearer", sessionTokens.RefreshToken);
                dynamic jsonBody = new ExpandoObject();
                jsonBody.userId = userId;
                jsonBody.relationState = newRelationState;

                string serializedBody = JsonConvert.SerializeObject(jsonBody);

                CommonStore commonStore = new CommonStore();
                WELVAVELClientConfig clientConfig = new WELVAVELClientConfig(commonStore.CurrentServerStack);

                SettingsManager settingsManager = new SettingsManager(commonStore.CurrentServerStack);
                var requestBuilder = clientConfig.WELVAVELRequestBuilder(settingsManager.FriendWidgetUpdateRelationshipUrl);
                requestBuilder.AuthProvider = authProvider;
                // Calls the static PatchData, so assigning HttpRequestHelperWrapper does not
                // affect this request.
                var returnStr = HttpRequestHelper.PatchData<object>(requestBuilder, serializedBody, out HttpStatusCode statusCode);

                Log.Info($"UpdateRelationStateHttpCallAsync : statusCode : {statusCode} resturnStr: {returnStr.ToString()}");

                if (statusCode != HttpStatusCode.OK)
                {
                    HandleFriendsActionAnalytics(newRelationState, false);
                    Log.Info("UpdateRelationStateHttpCallAsync : Trying to SerializeObject on resturnStr");

                    // The returned object is serialized back to JSON and read as
                    // UserStateUpdateErrorObject, which reshapes whatever PatchData produced into
                    // the error fields.
                    var userStateUpdateErrorObject = JsonConvert.DeserializeObject<UserStateUpdateErrorObject>(JsonConvert.SerializeObject(returnStr));
                    Log.Info("UpdateRelationStateHttpCallAsync : result of SerializeObject on resturnStr: errorCode: " + userStateUpdateErrorObject.errorCode 
                        + ", message: " + userStateUpdateErrorObject.message 
                        + ", errorData: " + userStateUpdateErrorObject.errorData);

                    // The tracking task is not awaited, so the throw below does not wait for it to
                    // finish.
                    _analyticsBridge.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.UpdateRelationStateException,
                        (int)statusCode, "Error updating user relation state").ConfigureAwait(false);

                    if (userStateUpdateErrorObject.errorCode == "11001")
                    {
                        // Example: a 400 response with errorCode 11001 throws "BadRequest
                        // errorCode:11001", which SendFriendRequestAsyncString detects with
                        // EndsWith.
                        string throwStr = $"{statusCode} {"errorCode:"}{userStateUpdateErrorObject.errorCode}";
                        Log.Info($"UpdateRelationStateHttpCallAsync : errorCode matches AlreadySentRequestErrorCode throwing exception: {throwStr}");
                        throw new Exception(throwStr);
                    }

                    throw new Exception(statusCode.ToString());
                }

                // Reached only on 200 OK; records the success analytics for this state.
                HandleFriendsActionAnalytics(newRelationState);
            });
        }

        /// <summary>
        /// Batch form: the two lists become the userId and relationState arrays of one PATCH body.
        /// It does not throw for a non-OK status; it tracks the failure and returns the parsed
        /// response, which the caller must inspect.
        /// </summary>
        public virtual async Task<UserStateUpdateErrorObject> UpdateRelationStateHttpCallAsync(List<String> userIds, List<String> newRelationState)
        {
            return await Task.Run(() =>
            {
                var sessionTokens = _appSettingsHelper.GetSessionTokens();
                var authProvider = new AuthProvider(sessionTokens.AccessToken, "Bearer", sessionTokens.RefreshToken);
                dynamic jsonBody = new ExpandoObject();
                jsonBody.userId = userIds;
                jsonBody.relationState = newRelationState;

                string serializedBody = JsonConvert.SerializeObject(jsonBody);

                CommonStore commonStore = new CommonStore();
                WELVAVELClientConfig clientConfig = new WELVAVELClientConfig(commonStore.CurrentServerStack);

                SettingsManager settingsManager = new SettingsManager(commonStore.CurrentServerStack);
                var requestBuilder = clientConfig.WELVAVELRequestBuilder(settingsManager.FriendWidgetUpdateRelationshipUrl);
                requestBuilder.AuthProvider = authProvider;
                var returnStr = HttpRequestHelper.PatchData<UserStateUpdateErrorObject>(requestBuilder, serializedBody, out HttpStatusCode statusCode);

                if (statusCode != HttpStatusCode.OK)
                {
                    _analyticsBridge.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.UpdateRelationStateException, (int)statusCode, "Error updating user relation state").ConfigureAwait(false);
                }

                return returnStr;
            });
        }

        /// <summary>
        /// Runs the blocking download on a thread pool thread so the caller's thread is not held.
        /// </summary>
        public virtual async Task<List<BackendFriendsObject>> GetFriendsListsHttpCallAsync()
        {
            var friendsList = await Task.Run(() => { return GetFriendsListsHttpCall(); });
            return friendsList;
        }
        /// <summary>
        /// Virtual, so another SettingsManager can be supplied; the default creates a new one on
        /// every call.
        /// </summary>
        internal virtual SettingsManager GetSettingsManager()
        {
            return new SettingsManager(_store.CurrentServerStack);
        }

        /// <summary>
        /// Returns an empty list without any request when the stored account has no gamer handle.
        /// Otherwise it sends a GET to the friend list URL, and any non-OK status is tracked and
        /// thrown as an Exception whose message is the status name.
        /// </summary>
        internal List<BackendFriendsObject> GetFriendsListsHttpCall()
        {
            List<BackendFriendsObject> friendsList = new List<BackendFriendsObject>();

            var sessionTokens = _appSettingsHelper.GetSessionTokens();
            var authProvider = new AuthProvider(sessionTokens.AccessToken, "Bearer", sessionTokens.RefreshToken);

            WELVAVELClientConfig clientConfig = GetWELVAVELClientConfig();
            SettingsManager settingsManager = GetSettingsManager();

            var accountGamerHandle = _accountInfoHelper.GetAccountInfoFromLocalStorage().GamerHandle;
            // A null handle and an empty handle both take this early return.
            if (string.IsNullOrEmpty(accountGamerHandle))
            {
                Log.Info("GetFriendsListsHttpCall : Return, empty GamerHandle: " + accountGamerHandle);
                return friendsList;
            }

            var requestBuilder = clientConfig.WELVAVELRequestBuilder(settingsManager.FriendWidgetListUrl);
            requestBuilder.AuthProvider = authProvider;

            // Unlike the PATCH calls, this download goes through HttpRequestHelperWrapper, so an
            // assigned helper is used here.
            friendsList = HttpRequestHelperWrapper.DownloadTypeHelper<List<BackendFriendsObject>>(requestBuilder, out HttpStatusCode statusCode);

            if (statusCode != HttpStatusCode.OK)
            {
                _analyticsBridge.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.GetFriendsListException, (int)statusCode, "Error getting friends list").ConfigureAwait(false);
                throw new Exception(statusCode.ToString());
            }

            return friendsList;
        }

        public virtual async Task<List<BackendFriendsObject>> GetSearchResultsHttpCallAsync(string searchString, int page = 1)
        {
            var searchResults = await Task.Run(() => { return GetSearchResultsHttpCall(searchString, page); });
            return searchResults;
        }

        /// <summary>
        /// Same token, config and status handling as the friend list download, but against the
        /// search URL with a page number and a query string.
        /// </summary>
        internal List<BackendFriendsObject> GetSearchResultsHttpCall(string searchString, int page = 1)
        {
            var sessionTokens = _appSettingsHelper.GetSessionTokens();
            var authProvider = new AuthProvider(sessionTokens.AccessToken, "Bearer", sessionTokens.RefreshToken);

            WELVAVELClientConfig clientConfig = GetWELVAVELClientConfig();
            SettingsManager settingsManager = GetSettingsManager();

            OCCCloudUrl searchUrl = settingsManager.FriendWidgetSearchUrl;
            // Example: page 2 and searchString "abc" turn the URL into "<search
            // url>/2?searchString=abc".
            searchUrl.URL += $"/{page}?searchString={searchString}";

            var requestBuilder = clientConfig.WELVAVELRequestBuilder(searchUrl);
            requestBuilder.AuthProvider = authProvider;
            List<BackendFriendsObject> friendsList = HttpRequestHelperWrapper.DownloadTypeHelper<List<BackendFriendsObject>>(requestBuilder, out HttpStatusCode statusCode);

            if (statusCode != HttpStatusCode.OK)
            {
                _analyticsBridge.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.GetFriendSearchResultsException,
                    (int)statusCode, "Error getting search results").ConfigureAwait(false);
                throw new Exception(statusCode.ToString());
            }

            return friendsList;
        }

        /// <summary>
        /// Pulls potential email address contact matches from the back-end
        /// and returns the matching objects.
        /// </summary>
        public virtual async Task<List<BackendFriendsObject>> GetSocialContactListResultsHttpCallAsync(List<SocialContactObject> emailList)
        {
            var searchResults = await Task.Run(() => { return GetSocialContactListResultsHttpCall(emailList); });
            return searchResults;
        }

        /// <summary>
        /// POSTs the contacts as JSON under thirdPartyEmailList, where each SocialContactObject
        /// serializes its public fields Email, FirstName and LastName. A non-OK status is tracked
        /// and thrown as an Exception with the status name.
        /// </summary>
        internal List<BackendFriendsObject> GetSocialContactListResultsHttpCall(List<SocialContactObject> emailList)
        {
            var sessionTokens = _appSettingsHelper.GetSessionTokens();
            var authProvider = new AuthProvider(sessionTokens.AccessToken, "Bearer", sessionTokens.RefreshToken);
            dynamic jsonBody = new ExpandoObject();
            jsonBody.thirdPartyEmailList = emailList;

            string serializedBody = JsonConvert.SerializeObject(jsonBody);
            WELVAVELClientConfig clientConfig = GetWELVAVELClientConfig();
            SettingsManager settingsManager = GetSettingsManager();

            var requestBuilder = clientConfig.WELVAVELRequestBuilder(settingsManager.SocialContactListUrl);
            requestBuilder.AuthProvider = authProvider;
            requestBuilder.ContentType = "application/json";

            List<BackendFriendsObject> friendsList = HttpRequestHelperWrapper.PostDataHelper<List<BackendFriendsObject>>(requestBuilder, serializedBody, out HttpStatusCode statusCode);

            if (statusCode != HttpStatusCode.OK)
            {
                _analyticsBridge.TrackHttpExceptionWrapper(AnalyticsLibraryEnums.AnalyticsExceptions.GetSocialContactListException,
                    (int)statusCode, "Error getting social contact list").ConfigureAwait(false);
                throw new Exception(statusCode.ToString());
            }

            return friendsList;
        }

        /// <summary>
        /// A function to clean friend relationship local data
        /// </summary>
        public virtual void CleanFriendRelationshipData()
        {
            // Empties the five category lists in place, keeping the same instances, so anything
            // bound to them sees them become empty.
            Log.Info("CleanFriendRelationshipData : Enter");

            this.clearListOfBlockedUsers();
            this.clearListOfSentRequests();
            this.clearListOfOfflineFriends();
            this.clearListOfOnlineFriends();
            this.clearListOfReceivedRequests();

            Log.Info("CleanFriendRelationshipData : Exit");
        }
        #endregion
        /// <summary>
        /// View of one relation: four relation flags, a parsed presence status, an optional current
        /// game and display fields.
        /// </summary>
        public class FriendsListObject
        {
            /// <summary>
            /// relationState values "accepted", "blocked", "received" and "sent" each set one flag;
            /// any other value leaves all four flags false.
            /// </summary>
            public FriendsListObject(BackendFriendsObject friendObject)
                : this(friendObject.gamerHandle, friendObject.status, friendObject.avatarName, friendObject.UserId, friendObject.relationState == "accepted",
                      friendObject.relationState == "blocked", friendObject.relationState == "received", 
                      friendObject.relationState == "sent", friendObject.givenName, friendObject.familyName)
            {
            }

            public FriendsListObject(string gamerHandle,
                                     string status,
                                     string avatarImageName,
                                     string userId,
                                     bool isFriend,
                                     bool isBlocked = false,
                                     bool isReceived = false,
                                     bool isSent = false, string firstName = "", string lastName = "")
            {
                this.GamerHandle = gamerHandle;
                this.AvatarImageName = avatarImageName;
                this.UserId = userId;
                this.IsFriend = isFriend;
                this.IsBlocked = isBlocked;
                this.IsReceivedRequest = isReceived;
                this.IsSentRequest = isSent;
                this.FirstName = firstName;
                this.LastName = lastName;

                // A status without ':' is read as an enum name, case-insensitively, and an
                // unrecognized word gives NotAFriend; for example, "offline" becomes Offline. A
                // status containing ':' is compared first for exact matches with the DeviceState
                // values, then for the two game prefixes.
                if (!status.Contains(':'))
                {
                    FriendsListStatusEnum statusParsedValue;
                    if (Enum.TryParse(status, true, out statusParsedValue))
                    {
                        this.Status = statusParsedValue;
                    }
                    else
                    {
                        this.Status = FriendsListStatusEnum.NotAFriend;
                    }
                }
                else if (status == DeviceState.Online)
                {
                    this.Status = FriendsListStatusEnum.Online;
                }
                else if (status == DeviceState.Offline)
                {
                    this.Status = FriendsListStatusEnum.Offline;
                }
                else if (status == DeviceState.Away)
                {
                    this.Status = FriendsListStatusEnum.Away;
                }
                else if (status == DeviceState.OasisSession)
                {
                    this.Status = FriendsListStatusEnum.InOasisParty;
                }
                else if (status.StartsWith(DeviceState.Game))
                {
                    this.Status = FriendsListStatusEnum.PlayingGame;
                    // The game name is whatever follows the prefix; for example, DeviceState.Game
                    // followed by "Chess" gives CurrentGame "Chess".
                    this.CurrentGame = status.Substring(DeviceState.Game.Length);
                }
                else if (status.StartsWith(DeviceState.GameWithOasisSession))
                {
                    this.Status = FriendsListStatusEnum.PlayingGameInOasisParty;
                    this.CurrentGame = status.Substring(DeviceState.GameWithOasisSession.Length);
                }
                else
                {
                    // A status matching no DeviceState value or prefix is treated as NotAFriend.
                    this.Status = FriendsListStatusEnum.NotAFriend;
                }
            }

            public string GamerHandle { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            /// <summary>
            /// Derived once in the constructor from the status string and not recomputed later.
            /// </summary>
            public FriendsListStatusEnum Status { get; set; }
            /// <summary>
            /// Set only for the two game statuses; otherwise it stays null.
            /// </summary>
            public string CurrentGame { get; set; }
            public string AvatarImageName { get; set; }
            public string UserId { get; set; }
            public bool IsFriend { get; set; }
            public bool IsBlocked { get; set; }
            public bool IsReceivedRequest { get; set; }
            public bool IsSentRequest { get; set; }
        }

        /// <summary>
        /// Payload of the UpdateFriendsList event: the collection to show and the dropdown it
        /// belongs to.
        /// </summary>
        public class UpdateFriendsListObject
        {
            public UpdateFriendsListObject(ObservableCollection<FriendsListObject> listToUpdate, FriendsWidgetDropDownEnums listType)
            {
                this.ListToUpdate = listToUpdate;
                this.ListType = listType;
            }
            public ObservableCollection<FriendsListObject> ListToUpdate { get; set; }
            public FriendsWidgetDropDownEnums ListType { get; set; }
        }

        /// <summary>
        /// JSON shape of one backend relation row. userState maps to status, and relationState
        /// drives the flags in FriendsListObject.
        /// </summary>
        public class BackendFriendsObject
        {
            [JsonProperty("user_id")]
            public string UserId;

            [JsonProperty("email")]
            public string Email;

            [JsonProperty("givenName")]
            public string givenName;

            [JsonProperty("familyName")]
            public string familyName;

            [JsonProperty("gamerHandle")]
            public string gamerHandle;

            [JsonProperty("avatarName")]
            public string avatarName;

            [JsonProperty("userState")]
            public string status;

            [JsonProperty("relationState")]
            public string relationState;
        }

        /// <summary>
        /// One contact entry posted to the contact-list endpoint inside the thirdPartyEmailList
        /// array.
        /// </summary>
        public class SocialContactObject
        {
            public string Email;
            public string FirstName;
            public string LastName;

            public SocialContactObject(string email, string firstName, string lastName)
            {
                Email = email;
                FirstName = firstName;
                LastName = lastName;
            }

        }
        /// <summary>
        /// Error body read from a failed relation update; errorCode 11001 is the value
        /// UpdateRelationStateHttpCallAsync treats separately.
        /// </summary>
        public class UserStateUpdateErrorObject
        {
            [JsonProperty("errorData")]
            public string errorData { get; set; }
            [JsonProperty("message")]
            public string message { get; set; }
            [JsonProperty("errorCode")]
            public string errorCode { get; set; }
        }
    }

}
