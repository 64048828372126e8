/*
 * Holds one eagerly created pair of login error code and message for display and announces changes
 * through Prism's event aggregator. The constructor fills in the default pair before any
 * aggregator exists, so that first fill publishes nothing. Once SetUpEventAggregator has run, each
 * SetErrorToDefualtEvent resets the pair to the default and publishes ErrorMessageChangedEvent, so
 * that listeners can re-read Code and Message.
 */
using CommonServiceLocator;
using Prism.Events;
using IXVEVO.UnifiedLogin.Events;
using IXVEVO.UnifiedLogin.Events.Internal;
using IXVEVO.UnifiedLogin.OAuth;
using IXVEVO.UnifiedLogin.Storage;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Security.Policy;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;

namespace IXVEVO.UnifiedLogin.Utilities
{
    public sealed class HPLoginDataCache
    {
        IEventAggregator _eventAggregator;

        private static readonly HPLoginDataCache instance = new HPLoginDataCache();

        private string _code;
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
            }
        }

        private string _message;
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
            }
        }

        private HPLoginDataCache()
        {
            SetCodeAndMessageDefaultHandler("");
        }

        public void SetUpEventAggregator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Unsubscribing first keeps repeated setup calls on the same aggregator from
            // registering the handler twice.
            _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Unsubscribe(SetCodeAndMessageDefaultHandler);
            _eventAggregator.GetEvent<SetErrorToDefualtEvent>().Subscribe(SetCodeAndMessageDefaultHandler);
        }

        public static HPLoginDataCache Instance
        {
            get
            {
                return instance;
            }
        }


        private void SetCodeAndMessageHandler(ErrorMessageEventParameters messageCode)
        {
            // The code is wrapped in angle brackets after the localized prefix; error code 500
            // gives "<{LoginError} 500>".
            Code = $"<{Resources.LoginError} {messageCode.ErrorCode}>";
            Message = messageCode.ErrorMessage;
            if (null != _eventAggregator)
            {
                _eventAggregator.GetEvent<ErrorMessageChangedEvent>().Publish();
            }
        }

        private void SetCodeAndMessageDefaultHandler(string error)
        {
            // The default pair always reports 404 with the default description, whatever string
            // the event carried.
            Code = $"<{Resources.LoginError} 404>";
            Message = Resources.LoginDefaultErrorDesc;
            if (null != _eventAggregator)
            {
                _eventAggregator.GetEvent<ErrorMessageChangedEvent>().Publish();
            }
        }
    }
}
