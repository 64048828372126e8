/*
 * Turns on the "OMEN Cam & Voice" virtual audio device while keeping the user's default audio
 * endpoints as they were. Main starts logging, then checks whether both a render and a capture
 * endpoint with that name exist. If they do not, it writes a driver registry value and records the
 * default render and capture devices for all three roles. It then turns the device off and back
 * on, polls until the endpoints appear, and switches back any default that moved. It finishes by
 * setting the device's volume and starting an install-monitor helper. Main returns 0 after the
 * enable path, 1 if the device was already present, and -1 if an exception was caught.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Utilities.AppInstallHelper;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger.APIs;
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.Omen.Core.Common;
using System.Security.Principal;
using IXVEVO.Omen.VirtualAudio.AudioUtility;
using static IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevices;

namespace IXVEVO.Omen.VirtualAudio.EnableOMENAudio
{
  public class Program
  {
    /// <summary>
    /// The main entry
    /// </summary>
    /// <param name="args"></param>
    /// <returns>0: successful; 1: OMEN Audio is already enabled</returns>
    [STAThread]
    public static int Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      // Logging starts before any other step so that every later message is captured;
      // InitializeEnablerLog swallows its own failures, so a logging problem never stops the
      // enable path.
      InitializeEnablerLog();
      // Only the two completed branches assign 0 or 1, so -1 remains as the result when the catch
      // below runs.
      int retVal = -1;

      try
      {
        // The device counts as present only when both the render and capture endpoints are found;
        // if just one exists, the whole enable path runs again.
        if (!IsOmenAudioDeviceExist())
        {
          // Set HpVadReg enable persist
          SetHpVadRegEnable();
          Thread.Sleep(300);

          // These snapshots are taken before the device is toggled, so the comparisons below can
          // detect any default role that changed when the new endpoints appeared.
          AudioDevices.GetDefaultRenderRoles(out var mmDeviceOri_Communications, out var mmDeviceOri_Console, out var mmDeviceOri_Multimedia);
          AudioDevices.GetDefaultCaptureRoles(out var mmDevice_Communications, out var mmDevice_Console, out var mmDevice_Multimedia);

          // OMEN Audio
          EnableHPVad();

          // Wait for OMEN Audio device appears
          for (int i = 0; i < 20; i++)
          {
            // The loop makes at most 20 checks 500 ms apart, about 10 seconds in total, and
            // continues the same way whether or not the device showed up.
            if (IsOmenAudioDeviceExist())
              break;
            Thread.Sleep(500);
          }

          AudioDevices.GetDefaultRenderRoles(out var mmDeviceCur_Communications, out var mmDeviceCur_Console, out var mmDeviceCur_Multimedia);
          AudioDevices.GetDefaultCaptureRoles(out var mmDeviceCur_CommunicationskCapture, out var mmDeviceCur_ConsoleCapture, out var mmDeviceCur_MultimediaCapture);

          OMENEventSource.Log.Info($"Default Render Devices: Communication:{mmDeviceOri_Communications}, Console:{mmDeviceOri_Console}, Media:{mmDeviceOri_Multimedia}");
          OMENEventSource.Log.Info($"Current Render Devices: Communication:{mmDeviceCur_Communications}, Console:{mmDeviceCur_Console}, Media:{mmDeviceCur_Multimedia}");
          OMENEventSource.Log.Info($"Default Capture Devices: Communication:{mmDevice_Communications}, Console:{mmDevice_Console}, Media:{mmDevice_Multimedia}");
          OMENEventSource.Log.Info($"Current Capture Devices: Communication:{mmDeviceCur_CommunicationskCapture}, Console:{mmDeviceCur_ConsoleCapture}, Media:{mmDeviceCur_MultimediaCapture}");

          // If no policy-config object is returned, no defaults are switched back, but the volume
          // and monitor steps still run.
          var policyConfigClient = AudioDevices.GetAudioPolicyConfig();
          if (policyConfigClient != null)
          {
            // Comparing with ?. makes two null devices compare equal, so a role with no default
            // before or after is left alone.
            if (mmDeviceOri_Communications?.ID != mmDeviceCur_Communications?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDeviceOri_Communications?.ID, AudioDevices.ERole.eCommunications);
              OMENEventSource.Log.Info($"Set Render - Communication:{mmDeviceOri_Communications}");
            }
            if (mmDeviceOri_Console?.ID != mmDeviceCur_Console?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDeviceOri_Console?.ID, AudioDevices.ERole.eConsole);
              OMENEventSource.Log.Info($"Set Render - Console:{mmDeviceOri_Console}");
            }
            if (mmDeviceOri_Multimedia?.ID != mmDeviceCur_Multimedia?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDeviceOri_Multimedia?.ID, AudioDevices.ERole.eMultimedia);
              OMENEventSource.Log.Info($"Set Render - Media:{mmDeviceOri_Multimedia}");
            }

            // Capture roles use the same ERole values as render roles; the endpoint ID alone
            // decides which direction is changed.
            if (mmDevice_Communications?.ID != mmDeviceCur_CommunicationskCapture?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDevice_Communications?.ID, AudioDevices.ERole.eCommunications);
              OMENEventSource.Log.Info($"Set Capture - Communication:{mmDevice_Communications}");
            }
            if (mmDevice_Console?.ID != mmDeviceCur_ConsoleCapture?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDevice_Console?.ID, AudioDevices.ERole.eConsole);
              OMENEventSource.Log.Info($"Set Capture - Console:{mmDevice_Console}");
            }
            if (mmDevice_Multimedia?.ID != mmDeviceCur_MultimediaCapture?.ID)
            {
              policyConfigClient.SetDefaultEndpoint(mmDevice_Multimedia?.ID, AudioDevices.ERole.eMultimedia);
              OMENEventSource.Log.Info($"Set Capture - Media:{mmDevice_Multimedia}");
            }
          }
          // This return value is ignored; a volume failure is only logged and does not change
          // Main's result.
          SetCamVoiceMaxVolume();
          SetupOmenInstallMonitor();

          retVal = 0;
        }
        else
        {
          OMENEventSource.Log.Info("----- OMEN Audio is already enabled");
          retVal = 1;
        }
      }
      catch (Exception ex)
      {
        // Any failure in the steps above is logged at Info level, and the method returns -1.
        OMENEventSource.Log.Info($"Enable OMEN Audio exception: {ex}");
      }

      return retVal;
    }

    /// <summary>
    /// Sets volume and unmutes every active endpoint, in either direction, whose friendly name
    /// contains "OMEN Cam &amp; Voice", matching by substring rather than exact name. It returns
    /// false only when an exception occurs.
    /// </summary>
    private static bool SetCamVoiceMaxVolume()
    {
      bool retVal = false;
      try
      {
        var enumerator = new MMDeviceEnumerator();
        enumerator.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active)?.ToList().ForEach(x =>
        {
          if (x.DeviceFriendlyName.Contains("OMEN Cam & Voice"))
          {
            // The scalar runs from 0 to 1: a capture endpoint is set to 0.75 and a render endpoint
            // to 1.0 (full).
            x.AudioEndpointVolume.MasterVolumeLevelScalar = x.DataFlow == DataFlow.Capture ? 0.75f : 1.0f;
            x.AudioEndpointVolume.Mute = false;
            OMENEventSource.Log.Info($"Set device {x.FriendlyName} {x.DataFlow}, volume = {x.AudioEndpointVolume.MasterVolumeLevelScalar}, mute = {x.AudioEndpointVolume.Mute}");
          }
        });
        retVal = true;
      }
      catch (Exception e)
      {
        OMENEventSource.Log.Info($"SetCamVoiceMaxVolume exception: {e}");
      }

      return retVal;
    }

    private static bool InitializeEnablerLog()
    {
      bool retVal = false;

      try
      {
        string version = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
        string sFilename = "EnableOMENAudio" + "_.log";
        string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // The log file goes into an HPOMEN subfolder of the user's local application data folder.
        OMENLogConfig.Instance.StartTracing(OMENTrace.Log, sFolder, @"HPOMEN", sFilename, 30d, false, false);
        OMENEventSource.Log.Info("Enable OMEN Audio log Start, APP version: " + version);

        retVal = true;
      }
      catch (Exception)
      {
      }

      return retVal;
    }

    /// <summary>
    /// Asks WMI for signed MEDIA-class drivers from the given manufacturer and maps each
    /// Description to its DriverVersion. On any exception it logs an error and returns whatever
    /// entries it has collected so far, possibly none.
    /// </summary>
    public static IDictionary<string, string> GetOMENAudioDriverInfoWMI()
    {
      OMENEventSource.Log.Info("Enter GetOMENAudioDriverInfoWMI");

      var brandDic = new Dictionary<string, string>();
      try
      {
        var scope = @"root\CIMV2";
        var query = "SELECT Description, DriverVersion FROM Win32_PnPSignedDriver WHERE DeviceClass = 'MEDIA' AND Manufacturer = 'IXVEVO Inc.'";
        var enq = new System.Management.EnumerationOptions();
        enq.Rewindable = false;   // Allow for read ahead processing
        using (ManagementObjectSearcher search = new ManagementObjectSearcher(scope, query, enq))
        {
          using (ManagementObjectCollection items = search.Get())
          {
            #region Item handling
            // Process each item
            foreach (var item in items)
            {
              if (item["Description"] != null)
              {
                // A second driver with the same Description makes Add throw; the catch below logs
                // it, and the dictionary keeps only the earlier entries.
                brandDic.Add(item["Description"].ToString(), item["DriverVersion"].ToString());
              }
            }
            #endregion
          }
        }
      }
      catch (Exception ex)
      {
        OMENEventSource.Log.Error($"GetOMENAudioDriverInfoWMI exception {ex}");
      }
      return brandDic;
    }

    public static bool EnableHPVad()
    {
      // Only whether any matching driver exists matters here; the versions are not used.
      if (GetOMENAudioDriverInfoWMI().Count == 0)  // No OMEN Audio driver
      {
        OMENEventSource.Log.Info("EnableHPVad() Can't find OMEN Audio driver");
        return false;
      }

      var _deviceManager = new IXVEVO.Omen.VirtualAudio.AudioUtility.AudioDevicesManager.DeviceManager();
      // An exact name match is required, and the null check below treats a result with a null
      // _name as no match.
      var omenAudio = _deviceManager.GetDevices().Find(x => x._name == "OMEN Cam & Voice");

      if (omenAudio._name != null)
      {
        OMENEventSource.Log.Info(omenAudio._name + " SetDeviceState = false");
        // The device is disabled, paused for 300 ms, and then enabled. The method returns true
        // whenever a driver was found, even if no device matched the name.
        _deviceManager.SetDeviceState(omenAudio, false);
        Thread.Sleep(300);

        OMENEventSource.Log.Info(omenAudio._name + " SetDeviceState = true");
        _deviceManager.SetDeviceState(omenAudio, true);
      }

      return true;
    }

    [ExcludeFromCodeCoverage]
    private static void SetupOmenInstallMonitor()
    {
      OMENEventSource.Log.Info("InstallOmenInstallMonitor (EnableOMENAudio)");

      IAppInstallUtilities omenInstallMonitor = OmenInstallMonitorAppInstallUtilities.Create();
      // The helper is copied and started only when it is not already found in Program Files.
      if (!omenInstallMonitor.IsHelperInProgramFiles())
      {
        omenInstallMonitor.CopyFilesFromUWPToTempWin32();
        omenInstallMonitor.LaunchHelper(false);
      }
    }

    private static bool IsOmenAudioDeviceExist()
    {
      var renderDevice = GetRenderDevice("OMEN Cam & Voice", false);
      var captureDevice = GetCaptureDevice("OMEN Cam & Voice", false);

      if (renderDevice != null && captureDevice != null)
        return true;

      return false;
    }

    /// <summary>
    /// Returns true only when CreateAudioEndpoint exists and equals 1; CreateSubKey opens the key
    /// or creates it, which needs write access to HKLM.
    /// </summary>
    private static bool IsHpVadRegEnable()
    {
      RegistryKey hpvadCardRegKey = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\OMENAudio\Parameters");
      int? createAudioEndpoint = (int?)hpvadCardRegKey.GetValue("CreateAudioEndpoint");
      hpvadCardRegKey.Close();

      return createAudioEndpoint == 1;
    }

    private static bool SetHpVadRegEnable()
    {
      bool retVal;
      RegistryKey hpvadCardRegKey = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\OMENAudio\Parameters");
      // Passing an int writes a DWORD; reading it back confirms that the write succeeded.
      hpvadCardRegKey.SetValue("CreateAudioEndpoint", 1);
      int value = (int)hpvadCardRegKey.GetValue("CreateAudioEndpoint");
      retVal = (value == 1);
      hpvadCardRegKey.Close();

      return retVal;
    }

    private static bool RestartOMENAudio()
    {
      bool retVal = true;
      string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string folder = Path.Combine(path, "VirtualAudio");
      // devCon.exe is expected in a VirtualAudio folder next to the running executable.
      string app = Path.Combine(folder, "devCon.exe");

      OMENEventSource.Log.Info("RestartOMENAudio() app = " + app);

      var processInfo = new ProcessStartInfo(app)
      {
        Arguments = @"Restart Root\OMENAudio",

        // UseShellExecute must be true when running as administrator
        UseShellExecute = true,
        WindowStyle = ProcessWindowStyle.Hidden,
        CreateNoWindow = true,
        Verb = "runas"
      };

      try
      {
        // The "runas" verb requests elevation and needs UseShellExecute; the method blocks until
        // the tool exits and only logs its exit code.
        var process = Process.Start(processInfo);

        // Wait until process exited
        process.WaitForExit();
        OMENEventSource.Log.Info($"RestartOMENAudio() process.ExitCode = {process.ExitCode}");
      }
      catch (System.ComponentModel.Win32Exception ex)
      {
        OMENEventSource.Log.Info($"RestartOMENAudio() exception: {ex}");

        if (ex.NativeErrorCode == 0x4c7)   // ERROR_CANCELLED
        {
          OMENEventSource.Log.Info($"RestartOMENAudio() exception: ex.NativeErrorCode == ERROR_CANCELLED");
        }
        // Any Win32Exception, including a declined elevation prompt, gives false; other exception
        // types are not caught here.
        retVal = false;
      }

      return retVal;
    }
  }
}
