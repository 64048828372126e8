using Ixvevo.Bridge.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.LauncherSDK
{
    using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Enums;
    using Ixvevo.Bridge.Client.SDKs.LauncherSDK.Structs;

    /// <summary>
    /// Launcher helper class providing a simplified interface to the LauncherService
    /// </summary>
    public class LauncherHelper : IDisposable
    {
        /// <summary>
        /// Name of the service passed to every ExecuteCommandAsync call.
        /// </summary>
        private const string LauncherServiceName = "LauncherService";
        private const string RpcClientEndPointName = "HPAppHelperRpcEndpoint";

        /// <summary>
        /// One client is shared by the whole process, so every LauncherHelper instance and every
        /// static call uses the same connection.
        /// </summary>
        private static RpcClient client = RpcClient.GetClientForEndpoint(RpcClientEndPointName);
        private static ApplicationHelperEventSource logger = ApplicationHelperEventSource.Log;

        #region Advertised SDK Functions

        /// <summary>
        /// Closes the shared static client, not a per-instance one, so disposing any instance drops
        /// the connection for every other caller in the process.
        /// </summary>
        public void Dispose()
        {
            client.CloseConnection();
        }

        ///<summary>
        ///Directly closes the RPC connection. Use this to be more 
        /// control with application flow.
        /// 
        /// Do not use along with "using" statement since that automatically
        /// creates dispose function.
        ///</summary>
        public static void CloseRPCConnection()
        {
            client.CloseConnection();
        }


        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <returns>Returns result provided by Launcher service</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, bool elevated, bool waitForExit)
        {
            return await CreateProcess(pathToFile, elevated, waitForExit, false);
        }


        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Returns result provided by Launcher service</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, bool elevated, bool waitForExit, bool redirectToLocalCache)
        {
            return await CreateProcess(pathToFile, null, elevated, waitForExit, redirectToLocalCache);
        }

        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, string arguments, bool elevated, bool waitForExit)
        {
            return await CreateProcess(pathToFile, arguments, elevated, waitForExit, false);
        }


        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, string arguments, bool elevated, bool waitForExit, bool redirectToLocalCache)
        {
            return await CreateProcess(pathToFile, arguments, elevated, waitForExit, null, redirectToLocalCache);
        }

        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, string arguments, bool elevated, bool waitForExit, string workingDirectory)
        {
            return await CreateProcess(pathToFile, arguments, elevated, waitForExit, workingDirectory, false);
        }

        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, string arguments, bool elevated, bool waitForExit, string workingDirectory, bool redirectToLocalCache)
        {
            return await CreateProcess(pathToFile, arguments, elevated, waitForExit, workingDirectory, redirectToLocalCache, null);
        }

        /// <summary>
        /// Creates process
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcess(string pathToFile, string arguments, bool elevated, bool waitForExit, string workingDirectory, bool redirectToLocalCache, AppServiceInfo appServiceInfo)
        {
            // Optional fields that are null or empty are left out of the message. The waitForExit
            // flag chooses the command id instead of being sent as a field.
            string args = MakeCreateProcessJSONMessage(pathToFile, elevated, arguments, waitForExit, workingDirectory, redirectToLocalCache, appServiceInfo);
            LauncherCommands command = LauncherCommands.CreateProcess;
            // Each launch mode has a plain and an AndWaitForExit command id. Only the id differs;
            // the message stays the same.
            if (waitForExit)
            {
                command = LauncherCommands.CreateProcessAndWaitForExit;
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command);
        }

        /// <summary>
        /// Creates process without HTTPS certificate pinning
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessWithoutCertificatePinning(string pathToFile, string arguments, bool waitForExit, string workingDirectory)
        {
            return await CreateProcessWithoutCertificatePinning(pathToFile, arguments, waitForExit, workingDirectory, false);
        }

        /// <summary>
        /// Creates process without HTTPS certificate pinning
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>/// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessWithoutCertificatePinning(string pathToFile, string arguments, bool waitForExit, string workingDirectory, bool redirectToLocalCache)
        {
            return await CreateProcessWithoutCertificatePinning(pathToFile, arguments, waitForExit, workingDirectory, redirectToLocalCache, null);
        }

        /// <summary>
        /// Creates process without HTTPS certificate pinning
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessWithoutCertificatePinning(string pathToFile, string arguments, bool waitForExit, string workingDirectory, bool redirectToLocalCache, AppServiceInfo appServiceInfo)
        {
            // Always sends elevated as false, whatever the caller wants.
            string args = MakeCreateProcessJSONMessage(pathToFile, false, arguments, waitForExit, workingDirectory, redirectToLocalCache, appServiceInfo);
            LauncherCommands command = LauncherCommands.CreateProcessWithoutCertificatePinning;
            if (waitForExit)
            {
                command = LauncherCommands.CreateProcessWithoutCertificatePinningAndWaitForExit;
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command);
        }

        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, bool waitForExit)
        {
            return await CreateProcessAsSystem(pathToFile, waitForExit, false);
        }


        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, bool waitForExit, bool redirectToLocalCache)
        {
            return await CreateProcessAsSystem(pathToFile, null, waitForExit, redirectToLocalCache);
        }


        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, string arguments, bool waitForExit)
        {
            return await CreateProcessAsSystem(pathToFile, arguments, waitForExit, null, false);
        }


        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, string arguments, bool waitForExit, bool redirectToLocalCache)
        {
            return await CreateProcessAsSystem(pathToFile, arguments, waitForExit, null, redirectToLocalCache);
        }



        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, string arguments, bool waitForExit, string workingDirectory)
        {
            return await CreateProcessAsSystem(pathToFile, arguments, waitForExit, workingDirectory, false);
        }

        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, string arguments, bool waitForExit, string workingDirectory, bool redirectToLocalCache)
        {
            return await CreateProcessAsSystem(pathToFile, arguments, waitForExit, workingDirectory, redirectToLocalCache, null);
        }

        /// <summary>
        /// Creates process as system
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirectToLocalCache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns>Process launch info</returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> CreateProcessAsSystem(string pathToFile, string arguments, bool waitForExit, string workingDirectory, bool redirectToLocalCache, AppServiceInfo appServiceInfo)
        {
            // Always sends elevated as true. Which account runs the process is set by the command
            // id chosen below.
            string args = MakeCreateProcessJSONMessage(pathToFile, true, arguments, waitForExit, workingDirectory, redirectToLocalCache, appServiceInfo);
            LauncherCommands command = LauncherCommands.CreateProcessAsSystem;
            if (waitForExit)
            {
                command = LauncherCommands.CreateProcessAsSystemAndWaitForExit;
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command);
        }


        /// <summary>
        /// Checks if process is still running
        /// </summary>
        /// <param name="proccessId">Process is</param>
        /// <returns>True - process is running, False - process is not running</returns>
        public static async Task<LauncherResult<LauncherIsProcessRunningResult>> IsProccessRunning(uint proccessId)
        {
            // Sends only the processId field, e.g. {"processId":1234}.
            return await RunLauncherServiceCommandAsync<LauncherIsProcessRunningResult>(MakeIsProccessRunningJSONMessage(proccessId), LauncherCommands.IsProcessStillRunningByPid);
        }

        /// <summary>
        /// Waits for process to exit
        /// </summary>
        /// <param name="proccessId">Proccess id</param>
        /// <param name="killProcessWhenIQuit">If true process will be killed when lanucher service is killed</param>
        /// <returns>Process exit code</returns>
        public static async Task<LauncherResult<LauncherWaitForProcessToExitResult>> WaitForProcessToExit(uint proccessId, bool killProcessWhenIQuit)
        {
            // Both fields are always sent, e.g. {"processId":1234,"killProcessWhenIQuit":true}.
            return await RunLauncherServiceCommandAsync<LauncherWaitForProcessToExitResult>(MakeWaitForProcessJSONMessage(proccessId, killProcessWhenIQuit), LauncherCommands.WaitForProcessToExit);
        }


        /// <summary>
        /// Kills process
        /// </summary>
        /// <param name="processId">Proccess id</param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherKillProcessResult>> KillProcess(uint processId)
        {
            return await RunLauncherServiceCommandAsync<LauncherKillProcessResult>(MakeKillProcessJSONMessage(processId), LauncherCommands.KillProcess);
        }


        /// <summary>
        /// Protects launcher RPC server from clients without elevated priviliges
        /// </summary>
        /// <returns>Protect process result with client's pid</returns>
        public static async Task<LauncherResult<LauncherProtectProcessResult>> ProtectProcess()
        {
            // The request body is the empty JSON object "{}".
            return await RunLauncherServiceCommandAsync<LauncherProtectProcessResult>(MakeProtectProcessJSONMessage(), LauncherCommands.ProtectProcess);
        }


        /// <summary>
        /// Downloads and launches process
        /// </summary>
        /// <param name="url">URL to download</param>
        /// <param name="headers">Headers to send to server</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="callback">Callback provided by Launcher service as progress indicator</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> DownloadAndCreateProcess(string url, Dictionary<string, string> headers, bool elevated, string arguments, bool waitForExit, RpcProgressCallback callback, AppServiceInfo appServiceInfo = null)
        {
            // The elevated flag also picks the command family: true uses the plain
            // DownloadAndCreateProcess ids and false uses the WithoutCertificatePinning ids.
            string args = MakeDownloadAndCreateProcessJSONMessage(url, headers, elevated, arguments, appServiceInfo);
            LauncherCommands command;
            // Keep this branch identical to the overload without a callback. The two differ only
            // in passing the progress callback.
            if (elevated)
            {
                command = LauncherCommands.DownloadAndCreateProcess;
                if (waitForExit)
                {
                    command = LauncherCommands.DownloadAndCreateProcessAndWaitForExit;
                }
            }
            else
            {
                command = LauncherCommands.DownloadAndCreateProcessWithoutCertificatePinning;
                if (waitForExit)
                {
                    command = LauncherCommands.DownloadAndCreateProcessWithoutCertificatePinningAndWaitForExit;
                }
            }
            // The progress callback is passed straight to the RPC client.
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command, callback);
        }


        /// <summary>
        /// Downloads and launches process
        /// </summary>
        /// <param name="url">URL to download</param>
        /// <param name="headers">Headers to send to server</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> DownloadAndCreateProcess(string url, Dictionary<string, string> headers, bool elevated, string arguments, bool waitForExit, AppServiceInfo appServiceInfo = null)
        {
            string args = MakeDownloadAndCreateProcessJSONMessage(url, headers, elevated, arguments, appServiceInfo);
            LauncherCommands command;
            // Same command choice as the overload with a callback, but this one sends no progress
            // callback.
            if (elevated)
            {
                command = LauncherCommands.DownloadAndCreateProcess;
                if (waitForExit)
                {
                    command = LauncherCommands.DownloadAndCreateProcessAndWaitForExit;
                }
            }
            else
            {
                command = LauncherCommands.DownloadAndCreateProcessWithoutCertificatePinning;
                if (waitForExit)
                {
                    command = LauncherCommands.DownloadAndCreateProcessWithoutCertificatePinningAndWaitForExit;
                }
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command);
        }

        /// <summary>
        /// Downloads and launches process as system
        /// </summary>
        /// <param name="url">URL to download</param>
        /// <param name="headers">Headers to send to server</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> DownloadAndCreateProcessAsSystem(string url, Dictionary<string, string> headers, string arguments, bool waitForExit, AppServiceInfo appServiceInfo = null)
        {
            // Always sends elevated as true. The AsSystem command ids select the account.
            string args = MakeDownloadAndCreateProcessJSONMessage(url, headers, true, arguments, appServiceInfo);
            LauncherCommands command = LauncherCommands.DownloadAndCreateProcessAsSystem;
            if (waitForExit)
            {
                command = LauncherCommands.DownloadAndCreateProcessAsSystemAndWaitForExit;
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command);
        }

        /// <summary>
        /// Downloads and launches process as system
        /// </summary>
        /// <param name="url">URL to download</param>
        /// <param name="headers">Headers to send to server</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="callback">Callback provided by Launcher service as progress indicator</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherCreateProcessResult>> DownloadAndCreateProcessAsSystem(string url, Dictionary<string, string> headers, string arguments, bool waitForExit, RpcProgressCallback callback, AppServiceInfo appServiceInfo = null)
        {
            string args = MakeDownloadAndCreateProcessJSONMessage(url, headers, true, arguments, appServiceInfo);
            LauncherCommands command = LauncherCommands.DownloadAndCreateProcessAsSystem;
            if (waitForExit)
            {
                command = LauncherCommands.DownloadAndCreateProcessAsSystemAndWaitForExit;
            }
            return await RunLauncherServiceCommandAsync<LauncherCreateProcessResult>(args, command, callback);
        }

        /// <summary>
        /// Gets version of the service
        /// </summary>
        /// <returns>Version</returns>
        public static Version GetVersion()
        {
            // Returns null instead of throwing when the connection cannot be opened; a nonzero
            // return from OpenConnection means failure.
            if (client.OpenConnection() == 0)
            {
                return client.RpcServerInfo.ServerVersion;
            }
            return null;
        }

        /// <summary>
        /// Kills all processes with certain name
        /// </summary>
        /// <param name="process_name"></param>
        /// <returns></returns>
        public static async Task<LauncherResult<LauncherKillAllProcessesWithNameResult>> KillAllProcessesWithName(string process_name)
        {
            // Uses the string overload, which sends {"processName": ...} instead of a processId.
            return await RunLauncherServiceCommandAsync<LauncherKillAllProcessesWithNameResult>(MakeKillProcessJSONMessage(process_name), LauncherCommands.KillAllProcessesWithName);
        }

        #endregion Advertised SDK Functions

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="pathToFile">Path to file</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="waitForExit">If true, LauncherService will still run until process exits, false LauncherService will exit immediately</param>
        /// <param name="workingDirectory">Application working directory</param>
        /// <param name="redirect_to_local_cache">If true, LauncherService will force the process path to target the cache folder</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns>JSON string</returns>
        private static string MakeCreateProcessJSONMessage(string pathToFile, bool elevated, string arguments, bool waitForExit, string workingDirectory, bool redirect_to_local_cache, AppServiceInfo appServiceInfo = null)
        {
            // path, elevated and redirectToLocalCache are always present, even when path is null.
            // Example: {"path":"a.exe","elevated":true,"redirectToLocalCache":false}.
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { Constants.JsonPropertyNamePath, pathToFile },
                { Constants.JsonPropertyNameElevated, elevated },
                { Constants.JsonPropertyNameRedirectToLocalCache, redirect_to_local_cache },
            };
            // Empty arguments are treated the same as null and left out, so the service cannot
            // tell "" from a missing value.
            if (!string.IsNullOrEmpty(arguments))
            {
                args.Add(Constants.JsonPropertyNameArguments, arguments);
            }

            if (!string.IsNullOrEmpty(workingDirectory))
            {
                args.Add(Constants.JsonPropertyNameWorkingDirectory, workingDirectory);
            }

            // Serialized as a nested object through the JsonProperty names on AppServiceInfo.
            if (appServiceInfo != null)
            {
                args.Add(Constants.JsonPropertyNameAppServiceInfo, appServiceInfo);
            }

            return JsonConvert.SerializeObject(args);
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="processId">Process id</param>
        /// <returns>JSON string</returns>
        private static string MakeIsProccessRunningJSONMessage(uint processId)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { Constants.JsonPropertyNamePid, processId } });
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="processId">Process id</param>
        /// <returns>JSON string</returns>
        private static string MakeKillProcessJSONMessage(uint processId)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { Constants.JsonPropertyNamePid, processId } });
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="processId">Process id</param>
        /// <param name="killProcessWhenIQuit">Kills process</param>
        /// <returns>JSON string</returns>
        private static string MakeWaitForProcessJSONMessage(uint processId, bool killProcessWhenIQuit)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add(Constants.JsonPropertyNamePid, processId);
            args.Add(Constants.JsonPropertyNameKillProccessWhenIQuit, killProcessWhenIQuit);
            return JsonConvert.SerializeObject(args);
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="processName">Process name</param>
        /// <returns>JSON string</returns>
        private static string MakeKillProcessJSONMessage(string processName)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { Constants.JsonPropertyNameProcessName, processName } });
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <returns>JSON string</returns>
        private static string MakeProtectProcessJSONMessage()
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object> { });
        }

        /// <summary>
        /// Creates JSON message
        /// </summary>
        /// <param name="uri">URL to download</param>
        /// <param name="headers">Headers to send to server</param>
        /// <param name="elevated">Indicates if process should have an elevated integrity level</param>
        /// <param name="arguments">Process arguments</param>
        /// <param name="appServiceInfo">Contains information about AppService to launch asynchronously</param>
        /// <returns></returns>
        private static string MakeDownloadAndCreateProcessJSONMessage(string uri, Dictionary<string, string> headers, bool elevated, string arguments, AppServiceInfo appServiceInfo = null)
        {
            // uri and elevated are always sent. Headers are added only when there is at least one,
            // so an empty dictionary and null give the same message.
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { Constants.JsonPropertyNameUri, uri },
                { Constants.JsonPropertyNameElevated, elevated },
            };
            if (headers != null && headers.Count > 0)
            {
                args.Add(Constants.JsonPropertyNameHeaders, headers);
            }

            if (!string.IsNullOrEmpty(arguments))
            {
                args.Add(Constants.JsonPropertyNameArguments, arguments);
            }

            if (appServiceInfo != null)
            {
                args.Add(Constants.JsonPropertyNameAppServiceInfo, appServiceInfo);
            }

            return JsonConvert.SerializeObject(args);
        }

        /// <summary>
        /// Runs LauncherService command and returns value
        /// </summary>
        /// <param name="message">Message sent to service that defines command</param>
        /// <param name="command">Actual command</param>
        /// <param name="callback">Helps to keep track of status of the script</param>
        /// <returns>Result</returns>
        private static async Task<LauncherResult<T>> RunLauncherServiceCommandAsync<T>(string message, LauncherCommands command, RpcProgressCallback callback = null)
        {
            // Starts as default, so a failed connect returns Result as default(T) and
            // RpcClientResult as its default value.
            LauncherResult<T> result = default(LauncherResult<T>);
            // Any nonzero value from OpenConnection skips the call entirely and leaves
            // RpcClientResult unset.
            if (client.OpenConnection() == 0)
            {
                RpcClientResult res = await client.ExecuteCommandAsync(LauncherServiceName, (uint)command, message, callback);
                // The reply body is parsed only when Status is 0. For any other status, Result
                // stays default(T) and the caller must check RpcClientResult.
                if (res.Status == 0)
                {
                    result = JsonConvert.DeserializeObject<LauncherResult<T>>(res.Message);
                }
                // Set after deserialization because RpcClientResult is not read from the JSON. It
                // overwrites whatever the parse left in that field.
                result.RpcClientResult = res;
            }
            return result;
        }
    }
}
