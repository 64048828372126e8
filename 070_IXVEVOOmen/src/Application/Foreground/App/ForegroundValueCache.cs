using System;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Logger;
using Trace = IXVEVO.Omen.Logger.Trace;

namespace IXVEVO.Omen.Application.Foreground.App;

/// <summary>
/// Caches one value per instance, fetched from the background service by FuncType. Requests go out
/// through a shared pipe client. Replies come back on a shared pipe server and reach every
/// instance, and each keeps only its own FuncType.
/// </summary>
internal class ForegroundValueCache : IDisposable
{
    private readonly string _funcType = string.Empty;
    private readonly object _inProgessLock = new object();

    /// <summary>
    /// The server is created on the first GetValue, so the reply channel is listening before any
    /// request is sent.
    /// </summary>
    private static readonly Lazy<PipeServer> _pipeServer = new(() =>
    {
        var pipe = new SecurePipeServer("IXVEVO.Omen.Background.FeatureToggleFg", ReceiveMsg, true);
        pipe.StartServer();
        return pipe;
    });

    // Flag to explicitly dispose the _pipeServer. 
    // This is for scenario when Dispose() is called but _pipeServer has not been initialized. We don't want to initialize _pipeServer just to dispose it in this scenario.
    private static bool _isPipeServerDisposed = false;
    private static int _liveInstanceCount = 0;

    private static readonly Lazy<PipeClient> _pipeClient = new(() => new SecurePipeClient("IXVEVO.Omen.Background.FeatureToggleBg", true));
    private static readonly int _pipeConnectTimeout = 200;
    /// <summary>
    /// Serializes relays across all instances, so the one-time PipeNameReset goes out before any
    /// other message.
    /// </summary>
    private static readonly SemaphoreSlim _pipeClientMutex = new SemaphoreSlim(1);

    /// <summary>
    /// RunContinuationsAsynchronously keeps awaiters from running inside TrySetResult, which is
    /// called under _inProgessLock.
    /// </summary>
    private TaskCompletionSource<string> _cachedValue = CreateCacheValueTaskCompletionSource();
    private DateTime _cachedLifetimeExpiration = DateTime.MinValue;
    private bool _inProgress = false;
    private bool _disposed = default;

    // Backoff delay starts at 1 second, then progressively gets longer by 1 second every Relay
    private readonly int BACKOFF_DELAY_INIT = 1000;
    private readonly int BACKOFF_DELAY = 1000;

    private static bool _hasResetPipeMessageBeenSent = false;

    private static event EventHandler<MqttBgRevMsg> AdditionalReceieveHandler = default!;

    protected Action<string> OnResponseNewValue = default!;

    public ForegroundValueCache(string funcType)
    {
        _funcType = funcType;
        Interlocked.Increment(ref _liveInstanceCount);
        // Removing first means each instance is subscribed at most once.
        AdditionalReceieveHandler -= ReceiveMessage;
        AdditionalReceieveHandler += ReceiveMessage;
    }

    public static void ReceiveMsg(object msg)
    {
        // Handlers run on the thread pool, so the pipe server's receive callback is not held up.
        Task.Run(() =>
        {
            var msgObj = (MqttBgRevMsg)msg;
            string msgType = msgObj.FuncType;
            AdditionalReceieveHandler?.Invoke(null, msgObj);
        }).ConfigureAwait(false);
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        _cachedValue.TrySetCanceled();
        AdditionalReceieveHandler -= ReceiveMessage;

        // The server is static, so the last live instance disposed after the server was created
        // disposes it. The flag keeps this to once and never creates the server just to dispose
        // it.
        if (Interlocked.Decrement(ref _liveInstanceCount) == 0 && _pipeServer != null && _pipeServer.IsValueCreated
            && !_isPipeServerDisposed)
        {
            _isPipeServerDisposed = true;
            _pipeServer.Value.Dispose();
        }
    }

    private void RequestNewValueIfNeeded()
    {
        if (_disposed)
        {
            return;
        }

        bool shouldRequest = false;
        lock (_inProgessLock)
        {
            // Starting from DateTime.MinValue makes the first call always request. After that, a
            // request goes out only when the lifetime has passed and none is pending.
            if (_cachedLifetimeExpiration < DateTime.Now
                && !_inProgress)
            {
                _inProgress = true; // Prevent other interceptions from sending a new request for this one.
                shouldRequest = true;
            }
        }

        if (shouldRequest)
        {
            // A completed source still holds the old value, so a fresh one makes later callers
            // wait for the reply. A pending source is reused, so earlier waiters get this reply
            // too.
            if (_cachedValue.Task.IsCompleted)
            {
                _cachedValue = CreateCacheValueTaskCompletionSource();
            }
            RequestNewValue();
        }
    }

    private static TaskCompletionSource<string> CreateCacheValueTaskCompletionSource() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    private void RequestNewValue()
    {
        // The loop stops once either this captured source or a newer one completes.
        var previousCachedValueTcs = _cachedValue;
        Task.Run(async () =>
        {
            // We only want to relay messages once the server exists.
            while (!IsServerExist())
            {
                // check again to see if pipe server is up
                await Task.Delay(100).ConfigureAwait(true);
            }
            // Waits grow linearly until a reply arrives: 1 s after the first relay, 2 s after the
            // second, 3 s after the third. A reply ends the current wait early.
            int backoffDelay = BACKOFF_DELAY_INIT;
            while (!previousCachedValueTcs.Task.IsCompleted && !_cachedValue.Task.IsCompleted)
            {
                // Response failure or timeout -> Resend Message. Until we have a new value.
                await RelayMessage(_funcType, new object()).ConfigureAwait(false);
                await Task.WhenAny(Task.Delay(backoffDelay), previousCachedValueTcs.Task, _cachedValue.Task).ConfigureAwait(false);
                backoffDelay += BACKOFF_DELAY;
            }
        }).ConfigureAwait(false);
    }

    public static bool IsServerExist()
    {
        return _pipeClient.Value.IsServerExist();
    }

    public static async Task<bool> RelayMessage<T>(string funcType, T payload)
    {
        await _pipeClientMutex.WaitAsync().ConfigureAwait(false);
        try
        {
            // PipeNameReset is sent once per process, before the first real message. Until it
            // succeeds, every relay returns false without sending.
            bool pipeReady = _hasResetPipeMessageBeenSent;
            if (!_hasResetPipeMessageBeenSent)
            {
                if (await RelayMessageHelper("PipeNameReset", new object()).ConfigureAwait(false))
                {
                    _hasResetPipeMessageBeenSent = true;
                    pipeReady = true;
                }
            }

            if (!pipeReady)
            {
                return false;
            }

            return await RelayMessageHelper(funcType, payload).ConfigureAwait(false);
        }
        finally
        {
            _pipeClientMutex.Release();
        }
    }

    private static async Task<bool> RelayMessageHelper<T>(string funcType, T payload)
    {
        // With no listening background server, the send is skipped and reported as failed.
        if (!IsServerExist())
        {
            return false;
        }

        OMENEventSource.Log.Info("RelayMessage: " + funcType);

        var mqttMessage = new MqttBgRevMsg() { FuncType = funcType, SendParameter = payload };
        return await _pipeClient.Value.SendMsgAsync(mqttMessage, _pipeConnectTimeout).ConfigureAwait(false);
        // Intentionally do not wait for response. We do not check the response and will queue up another relay
    }

    protected void SetNewCacheValue(string? newValue, TimeSpan cacheLifetime)
    {
        HandleNewCacheValue(newValue, cacheLifetime);
    }

    private void HandleNewCacheValue(string? newValue, TimeSpan cacheLifetime)
    {
        // The lifetime is advanced under the same lock that RequestNewValueIfNeeded checks it
        // with.
        lock (_inProgessLock)
        {
            AdvanceCacheLifetime(cacheLifetime);
            // TrySetResult lets a late or repeated reply pass without throwing once the value is
            // set.
            _cachedValue.TrySetResult(newValue);
        }
    }

    private void AdvanceCacheLifetime(TimeSpan cacheLifetime)
    {
        _cachedLifetimeExpiration = DateTime.Now + cacheLifetime;
    }

    private void ReceiveMessage(object? sender, MqttBgRevMsg mqttBgReceivedMessage)
    {
        if (!mqttBgReceivedMessage.FuncType.Equals(_funcType))
        {
            return;
        }

        // Replies arriving after the value is set are dropped until the next request creates a new
        // source.
        if (_cachedValue.Task.IsCompleted)
        {
            return;
        }

        try
        {
            if (_cachedValue.Task.IsCompleted)
            {
                return;
            }

            string response = CommonStr.ConvertToObject<string>(mqttBgReceivedMessage.SendParameter) ?? string.Empty;

            OnResponseNewValue.Invoke(response);
        }
        catch
        {
            OMENEventSource.Log.Error("Exception in ForegroundValueCache when waiting for ReceiveMessage");
        }
        finally
        {
            // Clears the pending flag even when the handler throws, so the next expiry can request
            // again.
            _inProgress = false;
        }
    }

    protected async Task<string> GetValue()
    {
        if (!_disposed)
        {
            // Make sure our pipe server is up to receive the background's response.
            var _ = _pipeServer.Value;
            RequestNewValueIfNeeded();
        }
        // If the source was still pending at Dispose, awaiting it throws TaskCanceledException.
        return await _cachedValue.Task.ConfigureAwait(false);
    }
}
