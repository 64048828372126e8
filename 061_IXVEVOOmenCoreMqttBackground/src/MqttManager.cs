/*
 * Starts, finds and stops the helper process by process name, launching it from the folder of the
 * executing assembly. StartProcess reads the device and user identifiers and the certificate and
 * private key files, then passes all of them as command-line arguments. KillProcess and
 * RestartProcess locate running instances with Process.GetProcessesByName.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.UnifiedLogin.Storage;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Threading;

namespace IXVEVO.Omen.Core.Mqtt.Background
{
	public static class MqttManager
	{
		/// <summary>
		/// Built once on first use by joining the executable name to the directory of the executing
		/// assembly's location.
		/// </summary>
		private static readonly Lazy<string> _lazyProcessPath = new Lazy<string>(() => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Constants.EXECUTABLE_NAME));

		private static string ProcessPath => _lazyProcessPath.Value;

		public static bool IsOmenMqttRunning()
		{
			return Process.GetProcessesByName(Constants.PROCESS_NAME).Length != 0;
		}

		/// <summary>
		/// Kills only the first matching process and starts a new one without waiting for the old
		/// one to exit. Any exception yields false.
		/// </summary>
		public static bool RestartProcess()
		{
			try
			{
				Process[] processesByName = Process.GetProcessesByName(Constants.PROCESS_NAME);
				if (processesByName.Length != 0)
				{
					processesByName[0].Kill();
				}
				return StartProcess();
			}
			catch (Exception e)
			{
				LoggingExtensions.LogInfo($"Exception in restarting mqtt process: {e}", "", "RestartProcess");
				return false;
			}
		}

		public static bool StartProcess()
		{
			try
			{
				OCCCommonStore oCCCommonStore = new OCCCommonStore();
				UnifiedLogin.Utilities.AccountInfo accountInfo = AccountPublisherStorage.Instance.ReadAccountInfo();
				// When either identifier is empty, it waits 3 seconds and re-reads both once
				// before giving up. A null account info or user ID throws on ToString, and the
				// catch below then returns false.
				if (string.IsNullOrEmpty(oCCCommonStore.DeviceId.ToString()) || string.IsNullOrEmpty(accountInfo.UserId.ToString()))
				{
					LoggingExtensions.LogError("Failed to get deviceId: '" + oCCCommonStore.DeviceId.ToString() + "' or userId: '" + accountInfo.UserId.ToString() + "' -- attempting retry", "");
					Thread.Sleep(3000);
					oCCCommonStore = new OCCCommonStore();
					accountInfo = AccountPublisherStorage.Instance.ReadAccountInfo();
					if (string.IsNullOrEmpty(oCCCommonStore.DeviceId.ToString()) || string.IsNullOrEmpty(accountInfo.UserId.ToString()))
					{
						LoggingExtensions.LogError("Error attempting to start mqtt process after retrying userId: '" + accountInfo.UserId.ToString() + "', deviceId: '" + oCCCommonStore.DeviceId.ToString() + "'", "");
						return false;
					}
				}
				FileSystem fileSystem = new FileSystem();
				string certificate = fileSystem.File.ReadAllText(oCCCommonStore.PathToCertificate);
				string privateKey = fileSystem.File.ReadAllText(oCCCommonStore.PathToPrivateKey);
				Process process = new Process();
				process.StartInfo.FileName = ProcessPath;
				// Space-separated arguments, in order: device ID, user ID, certificate file text,
				// private key file text, then the literal "Store".
				process.StartInfo.Arguments = oCCCommonStore.DeviceId.ToString() + " " + accountInfo.UserId.ToString() + " " + certificate + " " + privateKey + " Store";
				LoggingExtensions.LogInfo("Launching mqtt: " + oCCCommonStore.DeviceId.ToString() + " " + accountInfo.UserId.ToString(), "");
				process.StartInfo.WorkingDirectory = Path.GetDirectoryName(ProcessPath);
				return process.Start();
			}
			catch (Exception e)
			{
				LoggingExtensions.LogError($"Exception in starting mqtt process: {e}", "");
				return false;
			}
		}

		/// <summary>
		/// Kills each matching process and waits for it to exit. It returns true only if every one
		/// exits, and returns false at the first that does not, leaving any later ones untouched.
		/// It also returns false when no process is found or an exception occurs.
		/// </summary>
		public static bool KillProcess()
		{
			try
			{
				LoggingExtensions.LogInfo("Attempting to kill process", "");
				Process[] processesByName = Process.GetProcessesByName(Constants.PROCESS_NAME);
				if (processesByName.Length != 0)
				{
					Process[] array = processesByName;
					foreach (Process process in array)
					{
						process.Kill();
						bool flag = false;
						int num = 0;
						// num is tested before it is incremented, so the values 0 through 20 pass.
						// That allows up to 21 waits of 500 ms, about 10.5 seconds per process.
						while (!flag && num++ <= Constants.KILL_WAIT_COUNT)
						{
							flag = process.WaitForExit(Constants.KILL_TIMEOUT);
						}
						if (flag)
						{
							LoggingExtensions.LogInfo($"Process Killed '{process.ProcessName}', '{process.Id}'", "");
							continue;
						}
						LoggingExtensions.LogError($"Process '{process.ProcessName}', '{process.Id}' failed to exit!", "");
						return false;
					}
					return true;
				}
				LoggingExtensions.LogError("MQTT Process not detected", "");
			}
			catch (Exception e)
			{
				LoggingExtensions.LogError($"Exception in killing mqtt process: {e}", "");
			}
			return false;
		}
	}
}
