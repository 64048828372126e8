/*
 * Runs each analytic action at once and, through handlers on the service manager's HitFailed and
 * HitMalformed events, tags failed hits and sends them again. A failed or malformed hit gets an
 * "ard:" screenname tag holding the error or status code plus the current UTC ticks, unless it
 * already has a screenname that does not start with "ard:". Once EnableMessageRequeueStats has set
 * the keys, the hit also gets its send-attempt count and a cause string. Failed hits go to
 * QueueEvent when no network is reported and to EnqueueHit otherwise; malformed hits are resent
 * unless ShouldRequeue rejects their status code.
 */
using GoogleAnalytics;
using GoogleAnalytics.Args;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;

namespace IXVEVO.Valvara.AnalyticsTracking.Providers.WinSDK_UA.Internal
{
    internal sealed class DispatchAnalyticQueue : IAnalyticQueue
    {
        /// <summary>
        /// Returned by BuildErrorMessage for a null exception, so the cause value is never empty in
        /// that case.
        /// </summary>
        private static readonly string _noExceptionGivenString = "N/A";

        private readonly ServiceManager _serviceManager;
        /// <summary>
        /// Guards the three settings fields together, so enable and disable switch the flag and
        /// both keys as one unit.
        /// </summary>
        private readonly object _settingsLockObject;

        /// <summary>
        /// While false, UpdateRequeueAnalytics adds nothing to a hit, and both keys stay empty.
        /// </summary>
        private bool _isInsertingRequeueStats = false;
        private string _requeueCountKey = string.Empty;
        private string _requeueCauseKey = string.Empty;

        public DispatchAnalyticQueue(ServiceManager serviceManager)
        {
            _serviceManager = serviceManager;
            _settingsLockObject = new object();
            // From here on, every failed or malformed hit that this manager reports passes through
            // the handlers below.
            _serviceManager.HitFailed += OnPayloadFailed;
            _serviceManager.HitMalformed += OnHitMalformed;
        }

        public async Task QueueAnalytic(Func<Task> action)
        {
            // The action runs immediately on the caller's path. ConfigureAwait(false) keeps the
            // continuation off any captured context.
            await action().ConfigureAwait(false);
        }

        public void DisableMessageRequeueStats()
        {
            lock( _settingsLockObject )
            {
                _isInsertingRequeueStats = false;
                _requeueCauseKey = string.Empty;
                _requeueCountKey = string.Empty;
            }
        }

        public void EnableMessageRequeueStats( string countKey, string causeKey )
        {
            lock( _settingsLockObject )
            {
                _requeueCountKey = countKey;
                _requeueCauseKey = causeKey;
                // The flag is set after both keys, inside the lock, so a reader that sees it true
                // also sees the new keys.
                _isInsertingRequeueStats = true;
            }
        }

        private void OnHitSent( object sender, HitSentEventArgs e )
        {
        }

        private void OnPayloadFailed( object sender, HitFailedEventArgs hitFailedEventArgs )
        {
            Log.Info( "DispatchAnalyticQueue: OnPayloadFailed=" + hitFailedEventArgs?.Error?.Message );
            // Tagging happens before the hit is handed back, so the resent hit carries the error
            // in its screenname.
            AddTagforHitFailedEvents(hitFailedEventArgs);
            // The lambda delays building the exception chain text until stats are known to be on.
            UpdateRequeueAnalytics( hitFailedEventArgs.Hit, () => BuildErrorMessage( hitFailedEventArgs.Error ) ?? "" );
             // GetIsNetworkAvailable reports whether any network interface is up. With none up,
             // the hit goes to QueueEvent instead of EnqueueHit.
             bool networkAvailable = NetworkInterface.GetIsNetworkAvailable();
            if( !networkAvailable )
            {
                Log.Error( string.Format( "DispatchAnalyticQueue: NetworkState={0}", networkAvailable ) );
                _serviceManager.QueueEvent( hitFailedEventArgs.Hit );
                Log.Error( "DispatchAnalyticQueue: QueueEvent completed. Success." );
                return;
            }
            else if( hitFailedEventArgs != null )
            {
                Log.Error( "DispatchAnalyticQueue: EnqueueHit called." );

                _serviceManager.EnqueueHit( hitFailedEventArgs.Hit );
                Log.Error( "DispatchAnalyticQueue: EnqueueHit completed. Success" );
            }
        }

        private void AddTagforHitFailedEvents(HitFailedEventArgs hitFailedEventArgs)
        {
            // An older "ard:" tag is dropped first, so a hit that fails repeatedly keeps only the
            // latest tag, e.g. "ard:<error text>:<ticks>".
            if (hitFailedEventArgs.Hit.Data.ContainsKey("screenname") && hitFailedEventArgs.Hit.Data["screenname"].StartsWith("ard:"))
            {
                hitFailedEventArgs.Hit.Data.Remove("screenname");
            }
            if (!hitFailedEventArgs.Hit.Data.ContainsKey("screenname"))
            {
                hitFailedEventArgs.Hit.Data["screenname"] = string.Format("ard:{0}:{1}", hitFailedEventArgs.Error.ToString(), DateTime.UtcNow.Ticks);

            }
        }

        private void OnHitMalformed( object sender , HitMalformedEventArgs hitMalformedEventArgs )
        {
            Log.Info( string.Format( "DispatchAnalyticQueue: OnHitMalformed={0}" , hitMalformedEventArgs?.HttpStatusCode ) );

            if( hitMalformedEventArgs == null ) return;

            // The tagging matches the failed-hit path, but uses the status code, e.g. 500 gives
            // "ard:500:<ticks>".
            if (hitMalformedEventArgs.Hit.Data.ContainsKey("screenname") && hitMalformedEventArgs.Hit.Data["screenname"].StartsWith("ard:"))
            {
                hitMalformedEventArgs.Hit.Data.Remove("screenname");
            }
            if (!hitMalformedEventArgs.Hit.Data.ContainsKey("screenname"))
            {
                hitMalformedEventArgs.Hit.Data["screenname"] = string.Format("ard:{0}:{1}", hitMalformedEventArgs.HttpStatusCode, DateTime.UtcNow.Ticks);
            }

            // 403 FORBIDDEN
            // 404 NOT FOUND
            // 405 METHOD NOT ALLOWED
            // 413 PAYLOAD TOO LARGE
            // 414 URI TOO LONG
            // 415 UNSUPPORTED MEDIA TYPE
            // 416 RANGE NOT SATISFIABLE
            // 431 REQUEST HEADER FIELDS TOO LARGE
            // 451 UNAVAILABLE FOR LEGAL REASONS
            // 501 NOT IMPLEMENTED
            // 502 BAD GATEWAY
            // 505 HTTP VERSION NOT SUPPORTED

            if( ShouldRequeue( hitMalformedEventArgs.HttpStatusCode ) )
            {
                Log.Info( string.Format( "DispatchAnalyticQueue: OnHitMalformed resending for status code: {0}" , hitMalformedEventArgs.HttpStatusCode ) );

                // A hit that is resent with status 500 gets the cause "Https Status Code: 500".
                UpdateRequeueAnalytics( hitMalformedEventArgs.Hit , () => { return string.Format( "Https Status Code: {0}" , hitMalformedEventArgs?.HttpStatusCode ); } );

                _serviceManager.EnqueueHit( hitMalformedEventArgs.Hit );
            }
        }

        /// <summary>
        /// Returns false only for the listed codes and true for every other code. For example, 404
        /// gives false, while 500 and 429 give true. Codes 431 and 451 are matched as plain
        /// integers.
        /// </summary>
        private bool ShouldRequeue( int statusCode )
        {
            switch( statusCode )
            {
                case (int)HttpStatusCode.Forbidden:
                case (int)HttpStatusCode.NotFound:
                case (int)HttpStatusCode.MethodNotAllowed:
                case (int)HttpStatusCode.RequestEntityTooLarge:
                case (int)HttpStatusCode.RequestUriTooLong:
                case (int)HttpStatusCode.UnsupportedMediaType:
                case (int)HttpStatusCode.RequestedRangeNotSatisfiable:
                case 431:
                case 451:
                case (int)HttpStatusCode.NotImplemented:
                case (int)HttpStatusCode.BadGateway:
                case (int)HttpStatusCode.HttpVersionNotSupported:
                    return false;
                default:
                    return true;
            }
        }

        private void UpdateRequeueAnalytics( Hit hit , Func<string> causeValueBuilder )
        {
            bool isUpdateRequired = false;
            string requeueCountKey = string.Empty;
            string requeueCauseKey = string.Empty;

            // Checking the flag before locking avoids the lock when stats are off. The flag is
            // then re-read inside the lock, so a disable that lands in between still takes effect.
            if( _isInsertingRequeueStats )
            {
                lock( _settingsLockObject )
                {
                    isUpdateRequired = _isInsertingRequeueStats;
                    requeueCountKey = _requeueCountKey;
                    requeueCauseKey = _requeueCauseKey;
                }
            }

            if( isUpdateRequired )
            {
                // SendAttempts is taken from the hit at the moment of failure, e.g. "2" after two
                // attempts.
                string countValue = hit.SendAttempts.ToString();
                // The builder runs only when an update is required, so error text is never built
                // while stats are off.
                string causeValue = causeValueBuilder.Invoke();

                // Instruct Google analytics to include a count of the send attempts for the hit
                hit.InsertData( requeueCountKey , countValue )
                // Instruct Google analytics to include the cause of the send failure
                .InsertData( requeueCauseKey , causeValue );
            }
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward and writes one
        /// "FullName: Message" line for each. For example, an InvalidOperationException that wraps
        /// an IOException yields two lines.
        /// </summary>
        private string BuildErrorMessage( Exception ex )
        {
            if( ex == null ) return _noExceptionGivenString;

            StringBuilder messageBuilder = new StringBuilder();

            while( ex != null )
            {
                messageBuilder.Append( ex.GetType().FullName );
                messageBuilder.Append( ": " );
                messageBuilder.AppendLine( ex.Message );

                ex = ex.InnerException;
            }

            return messageBuilder.ToString();
        }
    }
}
