/*
 * Keeps one process-wide MQTT proxy that is created only when the auth provider reports an
 * authenticated user. Callers run InitMqtt first and then read MqttInstance, which stays null if
 * that call was skipped or unauthenticated.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Core.Common.Mqtt
{
    public class DeviceManager
    {
        private static MqttProxy _mqttProxy;
        public static MqttProxy MqttInstance
        {
            get => _mqttProxy;
            private set => _mqttProxy = value;
        }
        
        public static void InitMqtt(OCCAuthProvider authProvider)
        {
            if (authProvider.IsAuthenticated)
            {
                string.Format("{0}.{1}, authenticationStat: {2}", "DeviceManager", "InitMqtt", authProvider.IsAuthenticated).LogInfo();
                // Each authenticated call replaces any earlier proxy with a new one from the
                // factory.
                _mqttProxy = MqttProxyFactory.GetInstanceProxy();
            }
            else
            {
                "Failed to init mqtt due to unauthenticated".LogError();
            }
        }
    }
}
