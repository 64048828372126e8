using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.GameStore.Common.FileIpc;
using IXVEVO.Omen.Features.Services.GameStore.Common.Utility;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Interfaces;

/// <summary>
/// Result of asking to start the helper elevated.
/// </summary>
public enum TencentUACState
{
    Admin,
    UserDeny
}

/// <summary>
/// Starts the Tencent SDK helper and talks to it over the foreground file IPC channel. Replies
/// and the helper's own notifications are handed to the callback given at construction.
/// </summary>
public class TencentSdkLauncher
{
    private const int ERROR_CANCELLED = 1223;

    private readonly Action<IPCMessage> _callback;

    private IRpcMethods _proxy;

    public TencentSdkLauncher(Action<IPCMessage> callback)
    {
        _callback = callback;
    }

    /// <summary>
    /// Writes the launch arguments next to the helper and starts it elevated. False when the
    /// helper is missing, the user declines the prompt, or the start fails.
    /// </summary>
    public bool RunSdkAgentApp(SdkAgentLaunchArgs launchArgs)
    {
        try
        {
            var exeDir = Utilities.GetExePath();
            Serializer.SerializeToFile(launchArgs, Path.Combine(exeDir, "launchArgs.json"));

            // The proxy watches the channel for the helper's connect file, so it is made before
            // the helper starts.
            if (_proxy == null)
            {
                _proxy = FileIpcClient.GetServiceProxy<IRpcMethods>(Constants.FILE_IPC_FG_CHANNEL_NAME, _callback);
            }

            var startInfo = new ProcessStartInfo(Path.Combine(exeDir, Constants.TENCENT_SDK_AGENT_EXE_NAME))
            {
                UseShellExecute = true,
                Verb = "runas",
                WorkingDirectory = exeDir
            };
            using (Process.Start(startInfo))
            {
            }
            return true;
        }
        catch (Win32Exception ex) when (ex.NativeErrorCode == ERROR_CANCELLED)
        {
            this.LogInfo("RunSdkAgentApp: elevation declined.");
            return false;
        }
        catch (Exception ex)
        {
            this.LogError("RunSdkAgentApp: " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Sends the message as the helper call of the same name and passes the reply to the callback.
    /// </summary>
    public void TransferPipeMsg(IPCMessage ipcMessage)
    {
        if (_proxy == null)
        {
            _proxy = FileIpcClient.GetServiceProxy<IRpcMethods>(Constants.FILE_IPC_FG_CHANNEL_NAME, _callback);
        }

        var method = typeof(IRpcMethods).GetMethod(ipcMessage.Id.ToString());
        if (method == null)
        {
            this.LogError($"TransferPipeMsg: no helper call for {ipcMessage.Id}.");
            return;
        }

        try
        {
            if (method.Invoke(_proxy, new object[] { ipcMessage }) is IPCMessage reply)
            {
                _callback(reply);
            }
        }
        catch (Exception ex)
        {
            this.LogError($"TransferPipeMsg {ipcMessage.Id}: " + ex.Message);
        }
    }
}
