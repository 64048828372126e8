using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GoogleAnalytics.Args;
using GoogleAnalytics.Client;
using GoogleAnalytics.Extensions;
using GoogleAnalytics.Networking;
using IXVEVO.Omen.Logger.APIs;

namespace GoogleAnalytics
{

    /// <summary>
    /// The collection of current Analytics trackers and their Script objects.
    /// </summary>
    public class ServiceManager : IServiceManager
    {
        /// <summary>
        /// Guards creation and disposal of the dispatch timer; the queue and the task list use
        /// their own locks.
        /// </summary>
        readonly object _timerLock = new object();
        private static Random random;
        private const int MAX_EVENTS_IN_REQUEST = 20;

        private const string endPointSecureDebug = "https://www.google-analytics.com/debug/mp/collect";
        private const string endPointSecure = "https://www.google-analytics.com/mp/collect";

        private const string endPointSecureDebugStr = "https://www.google-analytics.com/debug/mp/collect";
        private const string endPointSecureStr = "https://www.google-analytics.com/mp/collect";

        public readonly Queue<IGA4Request> hits;
        private readonly IList<Task> dispatchingTasks;
        private readonly TokenBucket hitTokenBucket;
        private IGA4Request lastHit;
        private Timer timer;
        private TimeSpan dispatchPeriod;
        private static ServiceManager _currentInstance;
        internal bool isEnabled = true;

        /// <summary>
        /// Describes the event that occurs when a hit's request has been sent.
        /// </summary>
        public event EventHandler<RequestSentArgs> RequestSent;

        /// <summary>
        /// Describes the event that occurs when a hit's request has failed to deliver.
        /// </summary>
        public event EventHandler<RequestFailedArgs> RequestFailed;

        /// <summary>
        /// Describes the event that occurs when a hit's request was not accepted.
        /// </summary>
        public event EventHandler<RequestMalformedArgs> RequestMalformed;

        /// <summary>
        /// Each constructor sets this, so it refers to the most recently created manager.
        /// </summary>
        public static ServiceManager CurrentInstance
        {
            get
            {
                return _currentInstance;
            }
        }

        public ServiceManager()
        {
            PostData = true;
            dispatchingTasks = new List<Task>();
            hits = new Queue<IGA4Request>();
            DispatchPeriod = TimeSpan.Zero;
            IsSecure = true;
            // A full bucket allows a burst of hits, then refills at 0.5 tokens per second, which
            // is one hit every two seconds. It is only consulted when ThrottlingEnabled is true.
            hitTokenBucket = new TokenBucket(60, 0.5);
            _netConnectivity = new NetConnectivity();
            // Removing before adding keeps the handler attached only once.
            _netConnectivity.NetworkStateChanged -= HandleNetworkStatusChangedEvent;
            _netConnectivity.NetworkStateChanged += HandleNetworkStatusChangedEvent;
            _currentInstance = this;
        }

        /// <summary>
        /// OSCountryName value.
        /// </summary>
        public string OSCountryName
        {
            get;
            set;
        }

        /// <summary>
        /// PlatformName value.
        /// </summary>
        public string PlatformName
        {
            get;
            set;
        }

        /// <summary>
        /// IsSecure value.
        /// </summary>
        public bool IsSecure
        {
            get;
            set;
        }

        /// <summary>
        /// IsDebug value.
        /// </summary>
        public bool IsDebug
        {
            get;
            set;
        }

        /// <summary>
        /// ThrottlingEnabled value.
        /// </summary>
        public bool ThrottlingEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// PostData value.
        /// </summary>
        public bool PostData
        {
            get;
            set;
        }

        /// <summary>
        /// BustCache value.
        /// </summary>
        public bool BustCache
        {
            get;
            set;
        }

        /// <summary>
        /// UserAgent value.
        /// </summary>
        public string UserAgent
        {
            get;
            set;
        }

        /// <summary>
        /// APISec value.
        /// </summary>
        public string APISec
        {
            get;
            set;
        }

        /// <summary>
        /// MeasurementId value.
        /// </summary>
        public string MeasurementId
        {
            get;
            set;
        }

        private NetConnectivity _netConnectivity;
        /// <summary>
        /// When the network comes back with hits waiting, the timer is recreated. When offline or
        /// the queue is empty, the timer is stopped so ticks don't fire for nothing.
        /// </summary>
        internal void HandleNetworkStatusChangedEvent(object sender, EventArgs e)
        {
            if (AllowQueueTimer())
            {
                StartQueueTimer(false);
            }
            else
            {
                StopQueueTimer();
            }
        }

        public bool AllowQueueTimer()
        {
            // True only when online and at least one hit is waiting.
            return _netConnectivity.IsInternetAvailable && hits?.Count > 0;
        }

        /// <summary>
        /// Starts the timer, if needed.
        /// </summary>
        /// <param name="checkIfStarted"><c>true</c> if the method should do nothing in any case when
        /// the timer is already started; otherwise do other included checks.</param>
        private void StartQueueTimer(bool checkIfStarted = true)
        {
            lock (_timerLock)
            {
                if (checkIfStarted && timer != null)
                {
                    // Already started; nothing to do.
                    return;
                }

                // With checkIfStarted false, a running timer is replaced so a new DispatchPeriod
                // takes effect. A zero or negative period leaves no timer. The first tick comes
                // one period after creation.
                timer?.Dispose();
                timer = dispatchPeriod <= TimeSpan.Zero ? null : new Timer(timer_Tick, null, DispatchPeriod, DispatchPeriod);
            }
        }

        /// <summary>
        /// Kills the queue timer.
        /// </summary>
        private void StopQueueTimer()
        {
            lock (_timerLock)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Gets or sets the time span to between attempting to dispatch queued events.  The queue will be
        /// checked at this interval and all hits that are queued will be immediately dispatched.  If this
        /// value is set to <see cref="TimeSpan.Zero"/> then the timer will be disabled entirely and hits will
        /// be dispatched immediately when queued.
        /// </summary>
        public TimeSpan DispatchPeriod
        {
            get
            {
                return dispatchPeriod;
            }

            set
            {
                if (dispatchPeriod == value)
                {
                    return;
                }

                dispatchPeriod = value;

                // Reset the timer
                if (timer != null)
                {
                    // Only a running timer is restarted. Otherwise the new period applies when the
                    // timer is next started.
                    StartQueueTimer(false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether dispatching is done
        /// immediately after each hit is queued or whether dispatching will be performed at specific
        /// <see cref="DispatchPeriod"/> according to network connectivity state.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;

                    // Dispatch any hits that are sitting stale in the queue
                    if (isEnabled && DispatchPeriod >= TimeSpan.Zero)
                    {
                        DispatchAsync();
                    }
                }
            }
        }

        public void Clear()
        {
            lock (hits)
            {
                hits.Clear();
                // Forgetting lastHit stops later events from being merged into a request that is
                // no longer queued.
                lastHit = null;
                Log.Info("hits get cleared successfully.");
            }
        }

        public async Task DispatchAsync()
        {
            Log.Info("DispatchAsync");

            if (!isEnabled)
            {
                StopQueueTimer();
                return;
            }

            //Wait for the running tasks to do the sending
            Task currentDispatchingTasks = null;
            // Waiting for sends already in flight keeps two batches from being posted at the same
            // time, and keeps them in order.
            lock (dispatchingTasks)
            {
                if (dispatchingTasks.Any())
                {
                    currentDispatchingTasks = Task.WhenAll(dispatchingTasks.ToArray());
                }
            }
            if (currentDispatchingTasks != null)
            {
                await currentDispatchingTasks.ConfigureAwait(false);
            }

            // Checked again because IsEnabled may have been turned off while waiting.
            if (!isEnabled)
            {
                StopQueueTimer();
                return;
            }

            //Grab hits with the lock
            IGA4Request[] hitsToDispatch;
            lock (hits)
            {
                // The snapshot and the clear happen under one lock, so hits enqueued from now on
                // form the next batch. Resetting lastHit means no new event joins a request
                // already being sent. EnqueueHit starts the timer again when new hits arrive.
                hitsToDispatch = hits.ToArray();
                hits.Clear();
                StopQueueTimer();
                lastHit = null;
            }

            if (hitsToDispatch.Any())
            {
                await RunDispatchingTask(DispatchQueuedHits(hitsToDispatch)).ConfigureAwait(false);
            }
        }

        public virtual void EnqueueHit(IEvent hitEvent, IDictionary<string, string> @params)
        {
            // A null event is ignored.
            if (hitEvent == null) { return; }

            //see if inside batch window
            if (DispatchPeriod != TimeSpan.Zero && IsEnabled)
            {
                lock (hits)
                {
                    // While batching, an event joins the newest queued request if AddEvent accepts
                    // it; otherwise a new request is built below. With a zero period or while
                    // disabled, every event gets its own request.
                    if (lastHit != null && lastHit.AddEvent(hitEvent, @params))
                    {
                        //start the timer if it is not started yet
                        if (AllowQueueTimer())
                        {
                            StartQueueTimer();
                        }
                        return;
                    }
                }
            }

            var hit = new GA4Request(this, hitEvent, @params);
            EnqueueHit(hit);
        }

        public virtual void EnqueueHit(IGA4Request hit)
        {
            // A zero period sends at once without queueing. The send is registered in
            // dispatchingTasks so DispatchAsync waits for it. While disabled, hits are queued
            // instead.
            if (DispatchPeriod == TimeSpan.Zero && IsEnabled)
            {
                Log.Info("EnqueueHit: DispatchPeriod is zero");
                RunDispatchingTask(DispatchImmediateHit(hit));
                return;
            }

            lock (hits)
            {
                hits.Enqueue(hit);
                lastHit = hit;
                // The timer only starts while online; when offline, the network handler starts it
                // on reconnect.
                if (AllowQueueTimer())
                {
                    StartQueueTimer();
                }
            }
        }

        /// <summary>
        /// Queues without starting the timer or sending; the hit goes out with the next
        /// DispatchAsync.
        /// </summary>
        public void QueueEvent(IGA4Request hit)
        {
            lock (hits)
            {
                hits.Enqueue(hit);
                lastHit = hit;
            }
        }

        public async Task SuspendAsync()
        {
            //wait until all current tasks complete
            Log.Info("SuspendAsync get called.");
            // Flushes the queue first, so suspending does not drop queued hits.
            await DispatchAsync().ConfigureAwait(false);
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        public void Resume()
        {
            //Called from impl-specific platform
            // Kick the timer back off
            Log.Info("Resume get called.");
            // No timer is created for a zero or negative period.
            if (dispatchPeriod > TimeSpan.Zero)
            {
                timer = new Timer(timer_Tick, null, DispatchPeriod, DispatchPeriod);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Overlapping ticks each wait for in-flight sends before
        /// taking the queue.
        /// </summary>
        private async void timer_Tick(object sender)
        {
            await DispatchAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Tracks the send so DispatchAsync can wait for it.
        /// </summary>
        private async Task RunDispatchingTask(Task newDispatchingTask)
        {
            lock (dispatchingTasks)
            {
                dispatchingTasks.Add(newDispatchingTask);
                Log.Info("RunDispatchingTask new dispatching task has been added. Success.");
            }

            try
            {
                await newDispatchingTask.ConfigureAwait(false);
            }
            finally
            {
                // Removed even when the send faults, so a failure never leaves a task that later
                // dispatches would wait on.
                lock (dispatchingTasks)
                {
                    dispatchingTasks.Remove(newDispatchingTask);
                    Log.Info("RunDispatchingTask dispatching task has been removed.");
                }
            }
        }

        public virtual async Task DispatchQueuedHits(IEnumerable<IGA4Request> hits)
        {
            Log.Info("DispatchQueuedHits called.");
            // One client per batch; hits go out one after another in queue order.
            using (var httpClient = GetHttpClient())
            {
                foreach (var hit in hits)
                {
                    // With throttling on, each hit takes one token. A token is only taken while
                    // more than one remains, so a full bucket of 60 passes 59 hits, and the rest
                    // of the batch goes back to the queue.
                    if (isEnabled && (!ThrottlingEnabled || hitTokenBucket.Consume()))
                    {
                        // Update the engagement time to reflect the current time, 
                        // not the time at which the hit was enqueued
                        foreach (IEvent eachEvent in hit.Events)
                        {
                            eachEvent.UpdateEngagementTime();
                        }

                        await DispatchHitData(hit, httpClient).ConfigureAwait(false);
                    }
                    else
                    {
                        // If the hit can't be sent now, it will be re-enqueued
                        lock (this.hits)
                        {
                            // They go to the tail, behind anything enqueued meanwhile, and no
                            // timer is started here.
                            this.hits.Enqueue(hit);
                        }
                    }
                }
            }
        }

        private async Task DispatchImmediateHit(IGA4Request hit)
        {
            using (var httpClient = GetHttpClient())
            {
                await DispatchHitData(hit, httpClient).ConfigureAwait(false);
            }
        }

        public virtual async Task DispatchHitData(IGA4Request hit, BasicHttpClient httpClient)
        {
            try
            {
                // Counted before sending, so failed attempts count too. Failed hits are not
                // re-queued here. After the fifth attempt, failures are no longer reported through
                // the events.
                hit.SendAttempts++;
                Log.Info(string.Format("DispatchHitData SendAttempts : {0}", hit.SendAttempts));
                using (var response = await SendHitAsync(hit, httpClient).ConfigureAwait(false))
                {
                    try
                    {
                        // A non-success status is reported as malformed, with its status code.
                        response.EnsureSuccessStatusCode();
                        await OnRequestSentAsync(hit, response).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        if (hit.SendAttempts <= 5)
                        {
                            Log.Error("DispatchHitData did not return success status code.");
                            OnRequestMalformed(hit, response);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (hit.SendAttempts <= 5)
                {
                    Log.Error("DispatchHitData Error while sending hit data.");
                    OnRequestFailed(hit, ex);
                }
            }
        }

        private async Task<HttpResponseMessage> SendHitAsync(IGA4Request hit, BasicHttpClient httpClient)
        {
            // IsDebug selects the debug endpoint for every hit.
            string endPoint = IsDebug ? endPointSecureDebugStr : endPointSecureStr;
            Log.Info("SendHitAsync endPoint : " + endPoint);

            return await httpClient.PostAsync(endPoint, hit).ConfigureAwait(false);
        }

        private void OnRequestMalformed(IGA4Request hit, HttpResponseMessage response)
        {
            var statusCode = (int)response.StatusCode;
            Log.Error(string.Format("OnRequestMalformed : hit malformed. StatusCode : {0} ", statusCode));
            RequestMalformed?.Invoke(this, new RequestMalformedArgs(hit, (int)response.StatusCode));
        }

        private void OnRequestFailed(IGA4Request hit, Exception exception)
        {
            Log.Error("OnRequestFailed : Hit failed with exception " + exception.Message);
            RequestFailed?.Invoke(this, new RequestFailedArgs(hit, exception));
        }

        private async Task OnRequestSentAsync(IGA4Request hit, HttpResponseMessage response)
        {
            Log.Info("OnRequestSentAsync : Hit sent.");

            // Copied to a local so an unsubscribe between the check and the call cannot leave it
            // null. The body is only read when someone listens.
            var handler = RequestSent;
            if (handler != null)
            {
                handler.Invoke(this, new RequestSentArgs(hit, await response.Content.ReadAsStringAsync()));
            }
        }

        private BasicHttpClient GetHttpClient()
        {
            // Settings are read on each call, so changes to the secret, id or user agent apply
            // from the next batch.
            HttpClientSettings httpClientSettings = new HttpClientSettings()
            {
                AppSecret = APISec,
                MeasurementId = MeasurementId,
                UserAgent = UserAgent
            };

            return new BasicHttpClient(httpClientSettings);
        }

        /// <summary>
        ///     Returns a random cache-busting value from a cached instance of Random.
        /// </summary>
        private static string GetCacheBuster()
        {
            // Created on first use and kept, so values come from one sequence rather than from
            // repeatedly time-seeded instances.
            if (random == null)
            {
                random = new Random();
            }
            return random.Next().ToString();
        }

        private static ByteArrayContent GetEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            return new StringContent(GetUrlEncodedString(nameValueCollection));
        }

        private static string GetUrlEncodedString(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            // Entries with null values are dropped. Longer values are cut to their first 65519
            // characters before escaping. Example: a="x y", b=null gives "a=x%20y".
            return string.Join("&", nameValueCollection.Where(item => item.Value != null).Select(item => item.Key + "=" + Uri.EscapeDataString(item.Value.Length > 65519 ? item.Value.Substring(0, 65519) : item.Value)));
        }


    }
}
