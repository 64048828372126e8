/*
 * Accepts an IPC string only when it parses as an inter-process request asking to restart MQTT or
 * reporting launch complete. Anything else, including text that is not valid JSON, is logged and
 * yields null.
 */
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.Mqtt;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.IpcMqttLib
{
    public class InterProcessRequestSanitization : ISanitization
    {
        public InterProcessRequestSanitization(Action<string> log)
        {
            Log = log;
        }

        public Action<string> Log { get; set; }

        public IMessage SanitizeMessage(string ipcMessage)
        {
            try
            {
                // If the text is the JSON literal null, the result is null and the member access
                // below throws into the catch.
                var ipcRequest = JsonConvert.DeserializeObject<InterProcessRequest>(ipcMessage);

                // Only these two request values pass; any other value is logged and falls through
                // to the null return.
                if (ipcRequest.MqttProcessRequest == MQTT_PROCESS_REQUEST.RESTART_MQTT ||
                    ipcRequest.MqttProcessRequest == MQTT_PROCESS_REQUEST.LAUNCH_COMPLETE)
                {
                    Log($"Received MQTT {ipcRequest.MqttProcessRequest} Request");
                    return ipcRequest;
                }

                else
                    Log($"Invalid MQTT Request: '{ipcRequest.MqttProcessRequest}'");
            }
            catch (Exception e)
            {
                Log($"Exception while sanitizing base notification from mqtt: {e}");
            }

            return null;
        }
    }
}
