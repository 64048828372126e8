/*
 * Listens for WMI events of class hpqbevnt in root\wmi on the local machine and passes each one to
 * Callback as a JSON string. Callback must be set before StartAsync, which otherwise registers
 * nothing. StartAsync connects the scope, creates the watcher, attaches the handler and starts it
 * synchronously, logging any failure instead of throwing. Stop asks WMIHelper to stop BIOS event
 * listening and logs any error.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Management;
using Ixvevo.Bridge.Client;
using Ixvevo.Bridge.Client.SDKs.WMISDK;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.Common.WMI
{
    public sealed class HPWmiEventListener
    {
        private ManagementEventWatcher _watcher;
        private ManagementScope _scope;
        public RpcProgressCallback Callback { get; set; }
        
        public void StartAsync()
        {
            this.LogInfo($"try to register event notification...");
            if (Callback != null)
            {
                try
                {
                    var ipOrHost = "localhost";
                    // With the host fixed to localhost, the path is \\localhost\root\wmi and the
                    // scope opens with default credentials.
                    var path = string.Format("\\\\{0}\\root\\wmi", ipOrHost);

                    if (!ipOrHost.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        var connection = new ConnectionOptions()
                        {
                            Username = "",
                            Password = "",
                            Authority = @"ntlmdomain:DOMAIN"
                        };

                        _scope = new ManagementScope(path, connection);
                    }
                    else
                        _scope = new ManagementScope(path);

                    _scope.Connect();
                    _watcher = new ManagementEventWatcher(_scope,
                        new EventQuery("select * from hpqbevnt"));
                    _watcher.EventArrived += WmiEventHandler;
                    _watcher.Start();
                }
                catch (Exception ex)
                {
                    this.LogInfo($"{ex.ToString()}");
                }
            }
        }
        
        private void WmiEventHandler(object sender, EventArrivedEventArgs e)
        {
            // Both values are converted to int, so an event with 5 and 1 is sent as
            // {"EventId":5,"EventData":1}; a null property value becomes 0.
            var eventId = Convert.ToInt32(e.NewEvent.Properties["EventId"].Value);
            var eventData = Convert.ToInt32(e.NewEvent.Properties["EventData"].Value);

            Dictionary<string,int> eventInfoDictionary = new Dictionary<string, int>()
            {
                { "EventId", eventId } ,
                { "EventData", eventData },
            };

            Callback(JsonConvert.SerializeObject(eventInfoDictionary));
        }
        
        /// <summary>
        /// Because the method is async void, callers cannot await it, and the catch is the only
        /// place errors from the stop call are handled.
        /// </summary>
        public async void Stop()
        {
            try
            {
                await WMIHelper.StopBiosEventListeningAsync<object>(0);
            }
            catch (Exception e)
            {
                this.LogInfo($"{e.ToString()}");
            }           
        }
    }
}
