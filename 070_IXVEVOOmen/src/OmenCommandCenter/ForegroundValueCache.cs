using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PipeClient = IXVEVO.Omen.Core.Common.PipeUtility.PipeClient;

namespace IXVEVO.Omen.OmenCommandCenter;

/// <summary>
/// Base class that provides generic caching
/// </summary>
[ExcludeFromCodeCoverage]
internal class ForegroundValueCache : IDisposable
{
    /// <summary>
    /// One static pipe server per process receives replies for every cache subclass; it starts on
    /// first GetValue.
    /// </summary>
    private static readonly Lazy<PipeServer> _pipeServer = new Lazy<PipeServer>(() =>
    {
        var pipeServer = new SecurePipeServer("IXVEVO.Omen.Background.FeatureToggleFg", ReceiveMsg);
        pipeServer.StartServer();
        return pipeServer;
    });
    /// <summary>
    /// Static, so once the last live instance is disposed the shared server is never recreated.
    /// </summary>
    private static bool _isPipeServerDisposed = false;
    private static int _liveInstanceCount = 0;

    private static readonly Lazy<PipeClient> _pipeClient = new Lazy<PipeClient>(() =>
    {
        return new SecurePipeClient("IXVEVO.Omen.Background.FeatureToggleBg");
    });

    private static readonly int _pipeConnectTimeout = 200; // ms
    /// <summary>
    /// Serializes all sends so the reset message always precedes the first request and sends never
    /// interleave.
    /// </summary>
    private static readonly SemaphoreSlim _pipeClientMutex = new(1);
    private static bool _hasResetPipeMessageBeenSent = false;

    private readonly string _funcType = string.Empty;
    private readonly object _inProgessLock = new object();
    protected Action<string> OnResponseNewValue;
    /// <summary>
    /// RunContinuationsAsynchronously stops awaiting callers from running inline inside
    /// TrySetResult while the lock is held.
    /// </summary>
    private TaskCompletionSource<string> _cachedValue = CreateCacheValueTaskCompletionSource();
    private DateTime _cachedLifetimeExpiration = DateTime.MinValue;
    private bool _disposed; // To detect redundant calls
    /// <summary>
    /// Cleared when any matching reply is handled, which is what allows the next expired query to
    /// send a request.
    /// </summary>
    private bool _inProgress; // Cheating a little here due to how the old ReceiveHandler works in OmenCommand Center


    private readonly int BACKOFF_DELAY_INIT = 1000;
    private readonly int BACKOFF_DELAY = 1000;

    public ForegroundValueCache(string funcType)
    {
        this._funcType = funcType;
        Interlocked.Increment(ref _liveInstanceCount);
        // Removing first keeps the static event from holding this handler twice.
        AdditionalReceieveHandler -= this.ReceiveMessage;
        AdditionalReceieveHandler += this.ReceiveMessage;
    }

    private static event EventHandler<MqttBgRevMsg> AdditionalReceieveHandler;


    public static void ReceiveMsg(object msg)
    {
        // Dispatches off the pipe server thread; the cast throws inside the task if msg is not an
        // MqttBgRevMsg.
        Task.Run(() =>
        {
            MqttBgRevMsg mqttBgReceivedMessage = (MqttBgRevMsg)msg;
            AdditionalReceieveHandler?.Invoke(null, mqttBgReceivedMessage);
        }).ConfigureAwait(false);
    }

    public void Dispose()
    {
        if (this._disposed)
        {
            return;
        }

        this._disposed = true;
        // Cancels waiters so pending GetValue calls fault with cancellation instead of hanging.
        this._cachedValue.TrySetCanceled();
        AdditionalReceieveHandler -= this.ReceiveMessage;

        // Disposing the last live instance tears down the pipe server shared by all of them.
        if (Interlocked.Decrement(ref _liveInstanceCount) == 0 && _pipeServer != null && _pipeServer.IsValueCreated && !_isPipeServerDisposed)
        {
            _isPipeServerDisposed = true;
            _pipeServer.Value.Dispose();
        }

    }

    private void RequestNewValueIfNeeded()
    {
        if (this._disposed)
        {
            return;
        }

        // Indicates whether a request should be made for a new cached value
        var shouldRequestNewValue = false;

        // Acquire the lock...
        lock (this._inProgessLock)
        {
            // If cache is expired...
            if (this._cachedLifetimeExpiration < DateTime.Now)
            {
                // ...and a value isn't already in progress...
                if (!this._inProgress)
                {
                    // ...set a value is in progress and request a new value
                    this._inProgress = true;
                    shouldRequestNewValue = true;
                }
            }
        }

        // If a new value is needed, make the request
        if (shouldRequestNewValue)
        {
            // Remake the cache value so clients without remote loading values are 
            // guaranteed to get a value on each query
            if (this._cachedValue.Task.IsCompleted)
            {
                // Only a completed source is replaced; a pending one keeps its waiters, and the
                // replacement makes later callers wait for the fresh value.
                this._cachedValue = CreateCacheValueTaskCompletionSource();
            }

            this.RequestNewValue();
        }
    }

    private static TaskCompletionSource<string> CreateCacheValueTaskCompletionSource()
    {
        return new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>
    /// Requests the new value from the background process via IPC and will garauntee the cache value completes
    /// </summary>
    private void RequestNewValue()
    {
        var previousCachedValueTcs = this._cachedValue;
        _ = Task.Run(async () =>
        {
            // Block until server exist
            while (!IsServerExist())
            {
                // Polls every 100 ms with no limit until the background pipe exists.
                await Task.Delay(100).ConfigureAwait(true);
            }

            var backoffDelay = this.BACKOFF_DELAY_INIT;
            // Resends until either the old or the current source completes, waiting longer each
            // round: 1 s, then 2 s, 3 s and so on.
            while (!previousCachedValueTcs.Task.IsCompleted && !this._cachedValue.Task.IsCompleted)
            {
                // Issues the request
                await RelayMessage<object>(this._funcType, new object()).ConfigureAwait(false);

                // Give the background some time to respond 
                await Task.WhenAny(Task.Delay(backoffDelay), previousCachedValueTcs.Task, this._cachedValue.Task).ConfigureAwait(false);
                // Linear growth: the nth wait is n seconds, so after 4 sends 10 s have passed in
                // total.
                backoffDelay += BACKOFF_DELAY;
            }
        }).ConfigureAwait(false);
    }

    public static bool IsServerExist()
    {
        return _pipeClient.Value.IsServerExist();
    }

    ///<summary>
    ///<paramref name="funcType"/> is the value used to identify which FeatureToggle API is being used.
    ///<paramref name="payload"/> is the values used to pass the parameter(bool boolValue). 
    ///Return if the relaying is successful
    /// Added additional logic to ensure the reset pipe message is sent on first request or when multiple requests are happening at once
    ///</summary>
    public static async Task<bool> RelayMessage<T>(string funcType, T payload)
    {
        // Avoid race condition where _hasResetPipeMessageBeenSent is marked as true but the message hasn't be sent yet
        await _pipeClientMutex.WaitAsync().ConfigureAwait(false); 

        try
        {
            // Ensure that the pipe is open and that the 'reset global name' message is sent along with the first request
            var pipeReady = _hasResetPipeMessageBeenSent;
            if (!_hasResetPipeMessageBeenSent)
            {
                // Until a reset succeeds, every call retries it and returns false without sending
                // the real request.
                var resetPipeSentResult = await RelayMessageHelper<object>("PipeNameReset", new object()).ConfigureAwait(false);
                if (resetPipeSentResult)
                {
                    _hasResetPipeMessageBeenSent = true;
                    pipeReady = true;
                }
            }
        
            return pipeReady && await RelayMessageHelper(funcType, payload).ConfigureAwait(false);
        }
        finally
        {
            _pipeClientMutex.Release();
        }
    }

    // Relays the message via pip and sets up the appropriate response handler
    private static async Task<bool> RelayMessageHelper<T>(string funcType, T payload)
    {
        // Returns false without sending when the background pipe is absent.
        if (!IsServerExist())
        {
            return false;
        }

        // Request the background for a new value
        OMENEventSource.Log.Info("RelayMessage: " + funcType);
        MqttBgRevMsg mqttBgSendMessage = new()
        {
            FuncType = funcType,
            SendParameter = payload
        };

        // The connect timeout is 200 ms per send.
        return await _pipeClient.Value.SendMsgAsync(mqttBgSendMessage, _pipeConnectTimeout).ConfigureAwait(false);
    }

    /// <summary>
    /// Sets a new value into the cache
    /// </summary>
    /// <param name="newValue">The value</param>
    /// <param name="cacheLifetime">How long the value if valid for</param>
    protected void SetNewCacheValue(string newValue, TimeSpan cacheLifetime)
    {
        this.HandleNewCacheValue(newValue, cacheLifetime);
    }

    /// <summary>
    /// Handles the setting of a cache value for derived classes.
    /// Derived classes call this method after they have obtained a new value to insert into the cache. The derived
    /// class is responsible for specifying how long the cache value should be considered valid for.
    /// </summary>
    /// <param name="newValue">The new value to put in the cache</param>
    /// <param name="cacheLifetime">How log the value should be valid for</param>
    private void HandleNewCacheValue(string newValue, TimeSpan cacheLifetime)
    {
        lock (this._inProgessLock)
        {
            this.AdvanceCacheLifetime(cacheLifetime);
            // Lifetime and result are set under the same lock RequestNewValueIfNeeded reads, so an
            // expiry check never sees one without the other.
            this._cachedValue.TrySetResult(newValue);
        }
    }

    /// <summary>
    /// Used to setp a new future expiration time for the cache
    /// </summary>
    /// <param name="cacheLifetime">The amount of time the cached value should be valid for</param>
    private void AdvanceCacheLifetime(TimeSpan cacheLifetime)
    {
        this._cachedLifetimeExpiration = DateTime.Now + cacheLifetime;
    }

    /// <summary>
    /// Provides handling for incoming events of type YToggleEvent
    /// These event handling functions will receive incoming messages
    /// from the background and process and relay those results back to
    /// deriving classes
    /// </summary>
    private void ReceiveMessage(object sender, MqttBgRevMsg mqttBgReceivedMessage)
    {
        // All instances share the static event, so each ignores replies meant for a different
        // function type.
        if (!mqttBgReceivedMessage.FuncType.Equals(this._funcType))
        {
            return;
        }

        // Duplicate replies after the value is set are dropped and never overwrite the cache until
        // it is recreated on expiry.
        if (this._cachedValue.Task.IsCompleted)
        {
            return;
        }

        try
        {
            if (this._cachedValue.Task.IsCompleted)
            {
                return;
            }

            var sendParam = mqttBgReceivedMessage.SendParameter;
            string result = CommonStr.ConvertToObject<string>(sendParam) ?? string.Empty;
            // A null or unconvertible parameter becomes an empty string, which the subclasses
            // treat as the short-lived fallback.
            this.OnResponseNewValue.Invoke(result);
        }
        catch
        {
            OMENEventSource.Log.Error("Exception in ForegroundValueCache when waiting for ReceiveMessage");
        }
        finally
        {
            this._inProgress = false;
        }
    }


    /// <summary>
    /// Returns the value of a HTTP cloud that's cached by the background calling application.
    /// This value may not be available or specific for the input policyValue, in which case
    /// null should be returned.
    /// </summary>
    /// <returns>The value of HTTP cloud, null if no value has been registered with background.</returns>
    protected async Task<string> GetValue()
    {
        // Should create pipe server. Otherwise, OC serverr will fallback on local data fetch.
        if (!this._disposed)
        {
            // Forces the shared pipe server to start so the background has somewhere to send its
            // reply.
            _ = _pipeServer.Value;
            this.RequestNewValueIfNeeded();
        }

        // After disposal this returns the last value or throws because the source was cancelled.
        return await this._cachedValue.Task.ConfigureAwait(false);
    }
}
