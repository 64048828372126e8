using System;
using Ixvevo.Bridge.Logging;
using Ixvevo.Bridge.Client.SDKs.HPStressTestSDK.Utilities;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.HPStressTestSDK
{
    /// <summary>
    /// Runs the platform's CPU stress test through the stress service of the hardware support
    /// service and hands its progress messages to the registered callbacks.
    /// </summary>
    public class HPStressTestHelper
    {
        private const string StressServiceName = "StressTestService";
        private const string RpcClientEndPointName = "HPOmenRpcEndpoint";
        private const uint StartStressCommand = 1;
        private const uint StopStressCommand = 2;

        private static readonly Lazy<HPStressTestHelper> instance = new Lazy<HPStressTestHelper>(() => new HPStressTestHelper());

        private readonly RpcClient client;
        private readonly IHsaEventSource logger;
        private readonly object syncRoot = new object();
        private StressConfig config;
        private Action<StressResult> progress;

        private HPStressTestHelper()
        {
            logger = OmenEventSource.Log;
            client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        }

        public static HPStressTestHelper Instance => instance.Value;

        public void Initialize(StressConfig stressConfig)
        {
            config = stressConfig;
        }

        public void RegisterProgress(Action<StressResult> callback)
        {
            lock (syncRoot)
            {
                progress -= callback;
                progress += callback;
            }
        }

        public void UnRegisterProgress(Action<StressResult> callback)
        {
            lock (syncRoot)
            {
                progress -= callback;
            }
        }

        /// <summary>
        /// Starts a run with the settings given to Initialize and returns when the service ends it.
        /// </summary>
        public void StartRunStress()
        {
            if (config == null)
            {
                logger.Error("HPStressTestHelper.StartRunStress: not initialized");
                return;
            }
            RunCommand(StartStressCommand, JsonConvert.SerializeObject(config), OnProgress);
        }

        public void StopRunStress()
        {
            RunCommand(StopStressCommand, string.Empty, null);
        }

        private void RunCommand(uint command, string message, RpcProgressCallback callback)
        {
            int status = client.OpenConnection();
            if (status != 0)
            {
                logger.Error($"HPStressTestHelper: connection to {RpcClientEndPointName} failed, status {status}");
                return;
            }
            string result = null;
            status = client.ExecuteCommand(StressServiceName, command, message, callback, ref result);
            if (status != 0)
            {
                logger.Error($"HPStressTestHelper: command {command} failed, status {status}");
            }
        }

        private void OnProgress(string message)
        {
            StressResult result;
            try
            {
                result = JsonConvert.DeserializeObject<StressResult>(message);
            }
            catch (JsonException ex)
            {
                logger.Error("HPStressTestHelper: bad progress message, " + ex.Message);
                return;
            }
            Action<StressResult> handlers;
            lock (syncRoot)
            {
                handlers = progress;
            }
            if (result != null)
            {
                handlers?.Invoke(result);
            }
        }
    }
}
