/*
 * Forwards each log message to the Trace of every analytics tracking service in the list, so one
 * ITrace call writes to all their loggers. Messages go out in list order. LoggerAdapter is null,
 * and Initialize and Dispose do nothing, so logger setup and disposal stay with each service's own
 * trace.
 */
using Ixvevo.Omen.AnalyticsLibrary.APIs;
using IXVEVO.Omen.Logger.APIs;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Analytics.Components.Composite
{
    class CompositeTrace : ITrace
    {
        /// <summary>
        /// Held by reference, and each write reads service.Trace afresh, so a Trace replaced later
        /// is followed. A null Trace throws at the first message.
        /// </summary>
        private readonly List<IAnalyticsTrackingService> _services;

        public ILoggerAdapter LoggerAdapter
        {
            get { return null; }
        }

        public CompositeTrace(List<IAnalyticsTrackingService> services)
        {
            _services = services;
        }

        public void Debug(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Debug(message);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The exception and message pass through unchanged. A service that throws stops delivery
        /// to the services after it in the list.
        /// </summary>
        public void Error(Exception ex, string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Error(ex, message);
            }
        }

        public void Error(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Error(message);
            }
        }

        public void Info(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Info(message);
            }
        }

        public void Initialize(ILoggerAdapter logger)
        {
        }

        public void Verb(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Verb(message);
            }
        }

        public void Verbose(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Verbose(message);
            }
        }

        public void Warn(string message)
        {
            foreach (IAnalyticsTrackingService service in _services)
            {
                service.Trace.Warn(message);
            }
        }
    }
}
