/*
 * Defines the shared firmware-update model. The control model holds one DeviceInformationList, a
 * map of named AutoResetEvent objects and a server URL, and GetServerUrl chooses that URL from a
 * per-user registry value. ProgressUpdateChangeEvent is a Prism event carrying a ProgressMode, a
 * string and an int. The enums name the update states, update routes, progress modes and error
 * kinds that DeviceInformation and DeviceInformationList use.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Threading;
using Prism.Events;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Models
{
    public interface IFirmwareUpdateControlModel
    {
        DeviceInformationList AllDeviceInformationList { get; set; }
        string ServerUrl { get; set; }
        Dictionary<string, AutoResetEvent> MapRebootEvent { get; set; }
        string GetServerUrl();
    }

    public class ProgressUpdateChangeEvent : PubSubEvent<System.Tuple<ProgressMode, string, int>> { }

    public class FirmwareUpdateControlModel : IFirmwareUpdateControlModel
    {
        public const string VID_HP = "03F0";
        private const string RegistryName = "SOFTWARE\\IXVEVO\\OMEN Ally\\FirmwareUpdate";
        private const string RegistrykeyName = "URL";
        private const string DevelopServerUrl = "https://updates.example/firmware";
        private const string StageServerUrl = "https://updates.example/firmware";
        private const string ProductionServerUrl = "https://updates.example/firmware";
        private const string S3DevelopServerUrl = "https://api-dev.example/dev/firmware";
        private const string S3StageServerUrl = "https://api-stage.example/stg/firmware";
        
        public DeviceInformationList AllDeviceInformationList { get; set; }
        public string ServerUrl { get; set; }
        public Dictionary<string, AutoResetEvent> MapRebootEvent { get; set; }

        /// <summary>
        /// Keys are the environment names accepted in the registry value. The lookup is
        /// case-sensitive, so any other spelling falls back to production.
        /// </summary>
        private readonly Dictionary<string, string> ServerUrlTable = new Dictionary<string, string>()
        {
            { "ftpdev", DevelopServerUrl },
            { "ftpstage", StageServerUrl },
            { "production", ProductionServerUrl },
            { "s3dev", S3DevelopServerUrl },
            { "s3stage", S3StageServerUrl }
        };

        public FirmwareUpdateControlModel()
        {
            AllDeviceInformationList = new DeviceInformationList();
            MapRebootEvent = new Dictionary<string, AutoResetEvent>();
            // The constructor does not read the registry. ServerUrl stays at the production
            // address until a caller assigns the result of GetServerUrl.
            ServerUrl = ProductionServerUrl;
        }

        public string GetServerUrl()
        {
            // Opens the key writable and creates it under the current user when it is absent, so
            // the first call leaves an empty key behind.
            RegistryKey fwupRegInfo = Registry.CurrentUser.OpenSubKey(RegistryName, true);
            if (fwupRegInfo == null)
            {
                fwupRegInfo = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryName, true);
            }

            var url = ProductionServerUrl;
            var setting = fwupRegInfo.GetValue(RegistrykeyName);
            // A missing value, a non-string value such as a DWORD, or an unknown name all yield
            // the production URL.
            if (setting != null)
            {
                var environment = setting as string;
                if (environment != null && ServerUrlTable.ContainsKey(environment))
                    url = ServerUrlTable[environment];
            }

            fwupRegInfo.Close();
            fwupRegInfo.Dispose();

            return url;
        }
    }

    /// <summary>
    /// None is the last member, so default(UpdatingState) is Downloading. DeviceInformation sets
    /// None explicitly.
    /// </summary>
    public enum UpdatingState
    {
        Downloading,
        UpdateMode,
        Updating,
        Rebooting,
        None
    }

    public enum FirmwareUpdateType
    {
        HIDDeviceUpdate,
        HIDDongleUpdate,
        OTADeviceUpdateViaDongle
    }

    public enum ProgressMode
    {
        Download,
        Update,
        Write
    }

    /// <summary>
    /// None is last here too, so default(ErrorType) is NoInternetAvaiable, not None.
    /// </summary>
    public enum ErrorType
    {
        NoInternetAvaiable,
        InValidFwFile,
        CommonError,
        DownloadingFail,
        DownloadingTimeout,
        None
    }
}
