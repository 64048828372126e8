/*
 * Keeps the attached accessory displays of one product type in step with the active profile. The
 * constructor fixes the product, accessory type, storage key root and profile flag. Initial then
 * creates per-display storage, the lighting and overlay helpers, a named pipe server and the OSD
 * sync helper, and runs the start/plug-in sync if the accessory is attached. Profile changes,
 * device changes and display-setting changes each walk ConnectedInfo, fill missing defaults into
 * storage for each display, and push stored or default picture, settings, overlay, lighting and
 * audio values to the hardware. While values are pushed and the UI session is running, block and
 * unblock messages go out over the client pipes listed in _pipeNameList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryDisplay;
using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage.Monitor;
using IXVEVO.Omen.Core.Common.MessageHook.Enums;
using System.Diagnostics;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryDisplay;

namespace IXVEVO.Omen.Background.AllStarsBg
{
    /// <summary>
    /// Shared controller for every accessory display type. The derived behaviour depends only on
    /// the display product and accessory type given at construction, and Initial must run before
    /// any other public method because it creates the helpers those methods use.
    /// </summary>
    public class BaseDeviceController : IDeviceController
    {
        protected AccessoryType _type;
        protected DisplayProductEnum _display;
        /// <summary>
        /// Prefix that is joined directly with a display's serial number to form its per-display
        /// storage key. For example, a root of "Key" and a serial of "123" give "Key123". Every
        /// read and write below builds the key this way.
        /// </summary>
        protected string _profileKeyRootName;
        protected bool _supportProfile;
        /// <summary>
        /// Named after the product's background pipe string plus the session id. Incoming messages
        /// are handled by ReceiveMessage.
        /// </summary>
        PipeServerV2 _pipeServer;
        /// <summary>
        /// Reassigned to a fresh client for every outgoing message in SendBlockMessage and
        /// SyncForeground, so it only ever holds the most recently created client.
        /// </summary>
        PipeClientV2 _pipeClient;
        /// <summary>
        /// Pipe names notified for each accessory type. SendBlockMessage picks the entry containing
        /// "Lighting" or all entries, and SyncForeground picks the entry containing "Overlay".
        /// Types with no "Lighting" entry, such as Raiden, receive no lighting-only message. A full
        /// block for Display_Crash opens five clients.
        /// </summary>
        private readonly Dictionary<AccessoryType, List<string>> _pipeNameList = new Dictionary<AccessoryType, List<string>>()
        {
            { AccessoryType.Raiden,new List<string>()
                {
                    $"IXVEVO.Omen.Background.RaidenPicture",
                    $"IXVEVO.Omen.Background.RaidenSettings",
                    $"IXVEVO.Omen.Background.RaidenOverlay",
                } },
            { AccessoryType.Display_Spyro,new List<string>()
                {
                    $"IXVEVO.Omen.Background.SpyroPicture",
                    $"IXVEVO.Omen.Background.SpyroOverlay",
                    $"IXVEVO.Omen.Background.SpyroSettings",
                } },
            { AccessoryType.Display_PaRappa,new List<string>()
                {
                    $"IXVEVO.Omen.Background.PaRappaPicture",
                    $"IXVEVO.Omen.Background.PaRappaOverlay",
                    $"IXVEVO.Omen.Background.PaRappaSettings",
                } },
            { AccessoryType.Display_Ratchet,new List<string>()
                {
                    $"IXVEVO.Omen.Background.RatchetPicture",
                    $"IXVEVO.Omen.Background.RatchetOverlay",
                    $"IXVEVO.Omen.Background.RatchetSettings",
                } },
            { AccessoryType.Display_Clank,new List<string>()
                {
                    $"IXVEVO.Omen.Background.ClankPicture",
                    $"IXVEVO.Omen.Background.ClankOverlay",
                    $"IXVEVO.Omen.Background.ClankSettings",
                } },
            { AccessoryType.Display_Drake,new List<string>()
                {
                    $"IXVEVO.Omen.Background.DrakePicture",
                    $"IXVEVO.Omen.Background.DrakeOverlay",
                    $"IXVEVO.Omen.Background.DrakeSettings",
                    $"IXVEVO.Omen.Background.DrakeAudio",
                } },
            { AccessoryType.Display_Crash,new List<string>()
                {
                    $"IXVEVO.Omen.Background.CrashPicture",
                    $"IXVEVO.Omen.Background.CrashLighting",
                    $"IXVEVO.Omen.Background.CrashOverlay",
                    $"IXVEVO.Omen.Background.CrashSettings",
                    $"IXVEVO.Omen.Background.CrashAudio",
                } },
            { AccessoryType.Display_Spike,new List<string>()
                {
                    $"IXVEVO.Omen.Background.SpikePicture",
                    $"IXVEVO.Omen.Background.SpikeLighting",
                    $"IXVEVO.Omen.Background.SpikeOverlay",
                    $"IXVEVO.Omen.Background.SpikeSettings",
                    $"IXVEVO.Omen.Background.SpikeAudio",
                } },
            { AccessoryType.Display_Sly,new List<string>()
                {
                    $"IXVEVO.Omen.Background.SlyPicture",
                    $"IXVEVO.Omen.Background.SlyLighting",
                    $"IXVEVO.Omen.Background.SlyOverlay",
                    $"IXVEVO.Omen.Background.SlySettings",
                    $"IXVEVO.Omen.Background.SlyAudio",
                } },
            { AccessoryType.Display_Sackboy,new List<string>()
                {
                    $"IXVEVO.Omen.Background.SackboyPicture",
                    $"IXVEVO.Omen.Background.SackboyOverlay",
                    $"IXVEVO.Omen.Background.SackboySettings",
                } },
        };

        /// <summary>
        /// Created in Initial only when _lightingSupport is true; otherwise it stays null, which is
        /// why every use of it sits behind that flag.
        /// </summary>
        LightStudioHelper _lightStudioHelper;
        AllStarsOverlayControlHelper _overlayControlHelper;
        /// <summary>
        /// Taken by OnProfileChanged and by the delayed plug-in sync in DeviceChanged, so those two
        /// flows do not write storage or push hardware values at the same time.
        /// </summary>
        private readonly object _profileLocker = new object();
        /// <summary>
        /// Set only in the constructor, and only for Crash, Spike and Sly. It gates lighting
        /// defaults, lighting resets, lighting OSD saves and creation of _lightStudioHelper.
        /// </summary>
        bool _lightingSupport = false;
        MonitorOSDSyncHelper _allStarsOSDSyncHelper;
        /// <summary>
        /// Name handed to LightStudioHelper. Initial indexes this only when _lightingSupport is
        /// true, and the constructor enables that flag for exactly these three keys, so the lookup
        /// always finds its key.
        /// </summary>
        private readonly Dictionary<DisplayProductEnum, string> _olsDeviceName = new Dictionary<DisplayProductEnum, string>()
        {
            { DisplayProductEnum.Crash, "Crash" },
            { DisplayProductEnum.Spike, "Spike" },
            { DisplayProductEnum.Sly, "Sly" },
        };

        /// <summary>
        /// Products whose audio is given defaults, reset from storage and saved back during OSD
        /// sync. The others skip every audio step.
        /// </summary>
        private readonly List<DisplayProductEnum> _audioSupportList = new List<DisplayProductEnum>()
        {
             DisplayProductEnum.Crash,
             DisplayProductEnum.Spike,
             DisplayProductEnum.Sly,
        };

        /// <summary>
        /// Only stores its arguments and derives the lighting flag. No storage, pipe or device work
        /// happens until Initial.
        /// </summary>
        public BaseDeviceController(DisplayProductEnum display, AccessoryType type, string regKeyName, bool supportProfile)
        {
            this._display = display;
            this._type = type;
            this._profileKeyRootName = regKeyName;
            this._supportProfile = supportProfile;
            if (_display == DisplayProductEnum.Crash || _display == DisplayProductEnum.Spike || _display == DisplayProductEnum.Sly)
            {
                _lightingSupport = true;
            }
        }



        /// <summary>
        /// Each access returns the connected handle list that the helper singleton holds for _type.
        /// Any type not named in the switch falls back to the Raiden list. The handles are the keys
        /// used for serial-number lookups and for every hardware call.
        /// </summary>
        private protected List<IntPtr> ConnectedInfo
        {
            get
            {
                switch (_type)
                {
                    case AccessoryType.Raiden:
                        return AccessoryDisplayHelper.Instance.ConnectedRaiden;
                    case AccessoryType.Display_Spyro:
                        return AccessoryDisplayHelper.Instance.ConnectedSpyro;
                    case AccessoryType.Display_PaRappa:
                        return AccessoryDisplayHelper.Instance.ConnectedPaRappa;
                    case AccessoryType.Display_Ratchet:
                        return AccessoryDisplayHelper.Instance.ConnectedRatchet;
                    case AccessoryType.Display_Clank:
                        return AccessoryDisplayHelper.Instance.ConnectedClank;
                    case AccessoryType.Display_Drake:
                        return AccessoryDisplayHelper.Instance.ConnectedDrake;
                    case AccessoryType.Display_Crash:
                        return AccessoryDisplayHelper.Instance.ConnectedCrash;
                    case AccessoryType.Display_Spike:
                        return AccessoryDisplayHelper.Instance.ConnectedSpike;
                    case AccessoryType.Display_Sly:
                        return AccessoryDisplayHelper.Instance.ConnectedSly;
                    case AccessoryType.Display_Sackboy:
                        return AccessoryDisplayHelper.Instance.ConnectedSackboy;
                    default:
                        return AccessoryDisplayHelper.Instance.ConnectedRaiden;
                }
            }
        }

        /// <summary>
        /// The order of steps matters. Storage is created for each display before any sync, and
        /// _allStarsOSDSyncHelper is built before OSDSyncFlowForStartAndPlugIn, which reads and
        /// writes the registry through it. The foreground sync is registered last, after the
        /// start-up sync has run.
        /// </summary>
        public virtual void Initial()
        {
            foreach (var handle in ConnectedInfo)
            {
                // Makes sure a profile storage area exists under the per-display key before any
                // default or setting is read from it.
                MonitorStorageHelper.CreateProfileStorage($"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }

            if (_lightingSupport)
            {
                // BackFromOLSBGCallback is handed to the helper so that lighting can be reapplied
                // from storage when the helper calls back.
                _lightStudioHelper = new LightStudioHelper(_olsDeviceName[_display], BackFromOLSBGCallback);
            }
            _overlayControlHelper = new AllStarsOverlayControlHelper(_display, _profileKeyRootName);

            //Pipe
            _pipeServer = new PipeServerV2($"{CommonStr.AllStarsBackgroundPipeStr[_display]}{Process.GetCurrentProcess().SessionId.ToString()}", ReceiveMessage);
            // Starts listening. Dynamic crosshair requests from the pipe arrive in ReceiveMessage.
            _pipeServer.StartServer();

            //AllStars OSDSync
            _allStarsOSDSyncHelper = new MonitorOSDSyncHelper();
            // Start-up counts as a plug-in only when the accessory is already attached. Otherwise
            // the sync waits for DeviceChanged.
            if (DeviceModel.Instance.IsAccessoryAttached(_type))
            {
                OSDSyncFlowForStartAndPlugIn();
            }

            // When the overlay helper raises its foreground-sync event, SyncForeground asks the
            // overlay pipe to refresh.
            _overlayControlHelper.RegisterSyncForegroundEvent(SyncForeground);
        }

        /// <summary>
        /// Handles hot-plug for display devices. It stops running crosshairs, ensures storage for
        /// the displays now connected, and after a delay runs the same sync as start-up under the
        /// profile lock.
        /// </summary>
        public virtual async Task DeviceChanged(DeviceChangeEventObject obj)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(DeviceChanged)} type: {obj.Type}, " + $"Attached: {DeviceModel.Instance.IsAccessoryAttached(_type)}", nameof(DeviceChanged));

            // Events for other device types end here, after logging, without touching crosshairs
            // or storage.
            if (obj.Type != DeviceType.Display)
            {
                return;
            }

            // Every dynamic crosshair is stopped before the connected list is re-read, so none
            // keeps running for a display that has just changed.
            _overlayControlHelper.StopAllDynamicCrosshair();

            foreach (var handle in ConnectedInfo)
            {
                MonitorStorageHelper.CreateProfileStorage($"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}");
            }

            //AllStars OSDSync
            if (DeviceModel.Instance.IsAccessoryAttached(_type))
            {
                // Waits PLUG_IN_DELAY_TIME and then checks attachment again, so an accessory
                // removed during the wait is not synced.
                await Task.Delay(AllStarsBackgroundConst.PLUG_IN_DELAY_TIME);
                if (DeviceModel.Instance.IsAccessoryAttached(_type))
                {
                    // Keeps the plug-in sync from interleaving with OnProfileChanged, which takes
                    // the same lock.
                    lock (_profileLocker)
                    {
                        OSDSyncFlowForStartAndPlugIn();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the thread pool and is not awaited, so the caller returns at once. It restarts
        /// each display's dynamic crosshair from the current profile's overlay data. It does not
        /// take _profileLocker.
        /// </summary>
        public virtual void DisplaySettingsChanged()
        {
            _ = Task.Run(async () =>
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(_type))
                {
                    return;
                }

                var currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
                foreach (var handle in ConnectedInfo)
                {
                    // Makes sure an overlay entry exists in storage before it is read below.
                    WriteOverlayDefaulToStorage(handle, currentProfileID);
                    var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                    var overlayDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(currentProfileID, "Overlay", $"DisplayInfo", pKey, default);
                    // The crosshair is always switched off first. After 300 ms it is switched back
                    // on only if the stored overlay enables it. Displays are handled one after
                    // another, so three displays take at least 900 ms.
                    _overlayControlHelper.AllStarsSetDynamicCrosshair(false, overlayDataInfo, handle);
                    await Task.Delay(300);
                    if (overlayDataInfo != null && overlayDataInfo.DynamicCrosshairEnable)
                    {
                        _overlayControlHelper.AllStarsSetDynamicCrosshair(overlayDataInfo.DynamicCrosshairEnable, overlayDataInfo, handle);
                    }
                }
            });
        }

        /// <summary>
        /// needBlock is bool.TrueString before hardware values are pushed and bool.FalseString
        /// after. Each send creates its own client, and the returned task is not awaited.
        /// </summary>
        void SendBlockMessage(string needBlock, bool onlyLighting = false)
        {
            PerseusRevMsg recPacket = new PerseusRevMsg
            {
                SendParameter = needBlock.ToString()
            };

            if (onlyLighting)
            {
                // FirstOrDefault yields null for types without a lighting pipe, and the null check
                // then skips sending.
                var searchName = _pipeNameList[_type].FirstOrDefault(x => x.Contains("Lighting"));
                if (searchName != null)
                {
                    _pipeClient = new PipeClientV2(searchName);
                    _pipeClient.SendMsgAsync(recPacket);
                }
            }
            else
            {
                foreach (var item in _pipeNameList[_type])
                {
                    _pipeClient = new PipeClientV2(item);
                    _pipeClient.SendMsgAsync(recPacket);
                }
            }
        }

        /// <summary>
        /// Runs when the lighting helper calls back. If the helper reports that the item is not its
        /// own, stored lighting for the current profile is reapplied to every display. While the UI
        /// session is running, this is bracketed by block and unblock messages sent on the lighting
        /// pipe only.
        /// </summary>
        void BackFromOLSBGCallback()
        {
            if (!_lightStudioHelper.IsLightStudioItem)
            {

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.TrueString, true);
                }

                foreach (var item in ConnectedInfo)
                {
                    ResetLighting(item, ProfileManager.Instance.CurrentProfile.Id);
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.FalseString, true);
                }
            }
        }

        /// <summary>
        /// Pipe handler. The payload is cast to DynamicCrosshairData, and a null payload is
        /// ignored.
        /// </summary>
        void ReceiveMessage(object msg)
        {
            var tmpObject = (PerseusRevMsg)msg;
            var perseusRevMsg = (DynamicCrosshairData)tmpObject.SendParameter;

            if (perseusRevMsg == null)
            {
                return;
            }

            // Finds the handle whose lookup-table entry has the display name carried in the
            // message, then builds that display's storage key from its serial number.
            var handle = AccessoryDisplayHelper.Instance.DisplayLookUpTable.Where(pair => pair.Value == perseusRevMsg.DisplayName).First().Key;
            var pID = string.Concat(_profileKeyRootName, AccessoryDisplayHelper.Instance.GetSerialNumber(handle));
            // Unlike the other reads in this class, this read passes no profile id.
            var overlayDataInfo = MonitorStorageHelper.GetProfileValue<OverlayDataInfo>("Overlay", "DisplayInfo", pID, default);

            _overlayControlHelper.AllStarsSetDynamicCrosshair(perseusRevMsg.Enable, overlayDataInfo, handle);
        }

        /// <summary>
        /// Does nothing unless the UI session is running. Otherwise it sends "Refresh" to the
        /// type's overlay pipe, if the type has one.
        /// </summary>
        void SyncForeground()
        {
            if (!OmenSessionHelper.IsOmenUiRunning)
            {
                return;
            }

            PerseusRevMsg recPacket = new PerseusRevMsg
            {
                SendParameter = "Refresh"
            };
            var searchName = _pipeNameList[_type].FirstOrDefault(x => x.Contains("Overlay"));
            if (searchName != null)
            {
                _pipeClient = new PipeClientV2(searchName);
                _pipeClient.SendMsgAsync(recPacket);
            }
        }

        /// <summary>
        /// Under the lock, and only when the accessory is attached, each display goes through four
        /// steps. First, defaults are filled for the new profile. Second, the display's current
        /// values are saved under the previous profile. Third, the new profile is applied if it
        /// differs. Fourth, the new id and login status are recorded. The whole loop is bracketed
        /// once by block and unblock messages when the UI session is running.
        /// </summary>
        public virtual void OnProfileChanged(string currentProfileID, string lastProfileID, bool currentLoginStatus)
        {
            lock (_profileLocker)
            {
                if (!DeviceModel.Instance.IsAccessoryAttached(_type))
                {
                    return;
                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.TrueString, false);
                }

                foreach (var handle in ConnectedInfo)
                {
                    // Defaults are written before anything is applied, so the Reset methods find
                    // entries for the new profile.
                    WriteDefaulDataToStorage(handle, currentProfileID);

                    // With no previous profile there is nowhere to save the display's current
                    // values, so the OSD save is skipped.
                    if (!string.IsNullOrEmpty(lastProfileID))
                    {
                        //AllStars OSDSync
                        ExcuteOSDSync(handle, lastProfileID);
                    }

                    var pID = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";

                    // When the ids are equal, for example "A" to "A", the display is not
                    // reprogrammed, but the registry record below is still rewritten with the
                    // current login status.
                    if (currentProfileID == lastProfileID)
                    {
                        this.LogInfo("currentProfileID is the same as lastProfileID", nameof(OnProfileChanged));
                    }
                    else
                    {
                        ApplySettingsToDisplay(handle, currentProfileID);
                    }

                    _allStarsOSDSyncHelper.WriteProfileIDToREG(handle, pID, currentProfileID, currentLoginStatus);
                    this.LogInfo("ApplySettingsToDisplay end", nameof(OnProfileChanged));

                }

                if (OmenSessionHelper.IsOmenUiRunning)
                {
                    SendBlockMessage(bool.FalseString, false);
                }
            }
        }

        /// <summary>
        /// Reads the display's current picture, overlay and settings values into storage under
        /// profileID, adding lighting and audio only for products that support them. Any exception
        /// is logged and not rethrown, so a failing save stops the remaining saves for that display
        /// only.
        /// </summary>
        private void ExcuteOSDSync(IntPtr handle, string profileID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ExcuteOSDSync)} start", nameof(ExcuteOSDSync));
            try
            {
                var pID = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";

                if (_lightingSupport)
                {
                    _allStarsOSDSyncHelper.SavePhysicalLightingData(handle, _display, pID, profileID);
                }

                _allStarsOSDSyncHelper.SavePhysicalPictureData(handle, _display, pID, profileID);
                _allStarsOSDSyncHelper.SavePhysicalOverlayData(handle, _display, pID, profileID);
                _allStarsOSDSyncHelper.SavePhysicalSettingsData(handle, _display, pID, profileID);

                if (_audioSupportList.Contains(_display))
                {
                    _allStarsOSDSyncHelper.SavePhysicalAudioData(handle, _display, pID, profileID);
                }
            }
            catch (Exception e)
            {
                this.LogError($"[{_type.ToString()}] {nameof(ExcuteOSDSync)} {e.ToString()}", nameof(ExcuteOSDSync));
            }
            this.LogInfo($"[{_type.ToString()}] {nameof(ExcuteOSDSync)} end", nameof(ExcuteOSDSync));
        }

        /// <summary>
        /// Start-up and plug-in sync. For each display, the profile id and login status recorded in
        /// the registry are compared with the current ones. If either differs, the current profile
        /// is applied to the display. If both match, the display's own current values are saved
        /// into the current profile. In both cases the current id and status are then recorded.
        /// </summary>
        private void OSDSyncFlowForStartAndPlugIn()
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(OSDSyncFlowForStartAndPlugIn)}", nameof(OSDSyncFlowForStartAndPlugIn));
            //AllStars OSDSync
            var currentProfileID = ProfileManager.Instance.CurrentProfile.Id;
            var currentLoginStatus = ProfileManager.Instance.IsLogin;

            foreach (var handle in ConnectedInfo)
            {
                var pID = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
                var lastProfileID = _allStarsOSDSyncHelper.ReadProfileIDFromREG(handle, pID);
                var lastLoginStatus = _allStarsOSDSyncHelper.ReadLoginStatusFromREG(handle, pID, currentLoginStatus);
                // Defaults are filled before either branch, so ApplySettingsToDisplay and the OSD
                // save both have entries to work with.
                WriteDefaulDataToStorage(handle, currentProfileID);

                // For example, a registry record of "A" and false against a current "B" and false
                // takes the apply branch. A record of "B" and false takes the save branch.
                if (lastProfileID != currentProfileID || lastLoginStatus != currentLoginStatus)
                {
                    // Unlike OnProfileChanged, the block and unblock messages are sent around each
                    // display separately.
                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.TrueString, false);
                    }

                    ApplySettingsToDisplay(handle, currentProfileID);

                    if (OmenSessionHelper.IsOmenUiRunning)
                    {
                        SendBlockMessage(bool.FalseString, false);
                    }
                }
                else
                {
                    ExcuteOSDSync(handle, currentProfileID);
                }
                _allStarsOSDSyncHelper.WriteProfileIDToREG(handle, pID, currentProfileID, currentLoginStatus);
            }
        }

        /// <summary>
        /// pID here is a profile id; the per-display key is rebuilt inside each Reset method. The
        /// steps run in this order: lighting, picture, settings, overlay, then audio. Each step
        /// waits for its hardware call before the next one starts.
        /// </summary>
        private void ApplySettingsToDisplay(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ApplySettingsToDisplay)}", nameof(ApplySettingsToDisplay));
            if (_lightingSupport)
            {
                // Lighting is reset from storage unless the lighting helper is installed and
                // reports the item as its own.
                if (!_lightStudioHelper.IsLightStudioInstalled || !_lightStudioHelper.IsLightStudioItem)
                {
                    ResetLighting(handle, pID);
                }
            }

            ResetPicture(handle, pID);
            ResetSettings(handle, pID);
            ResetOverlay(handle, pID);
            if (_audioSupportList.Contains(_display))
            {
                ResetAudio(handle, pID);
            }
        }

        /// <summary>
        /// If either the PictureMode key or the EnhanceLevel key is missing, the product's default
        /// picture and MEDIUM are used together. Otherwise both stored values are used.
        /// </summary>
        private void ResetPicture(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ResetPicture)} for {handle.ToString()}", nameof(ResetPicture));
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            PictureModes pictureMode;
            HPEnhanceLevel enhanceLevel;
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", $"PictureMode", pKey) || !MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", $"EnhanceLevel", pKey))
            {
                pictureMode = MonitorVCPConfiguration.GetDefaultPicture(_display, AccessoryMonitorDefaultConfigHelper.GetPictureCode(_display), handle);
                enhanceLevel = HPEnhanceLevel.MEDIUM;
            }
            else
            {
                pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", $"PictureMode", pKey, default);
                enhanceLevel = MonitorStorageHelper.GetProfileValueByProfileId<HPEnhanceLevel>(pID, "Picture", $"EnhanceLevel", pKey, default);
            }
            // The async call runs on the thread pool and is waited on synchronously, so the caller
            // blocks until the value is sent. Any exception is rethrown to the caller by
            // GetResult.
            Task.Run(async () => await MonitorVCPConfiguration.SetPictureData(AccessoryMonitorDefaultConfigHelper.GetPictureCode(_display), pictureMode, enhanceLevel, handle))
                        .ConfigureAwait(false)
                        .GetAwaiter()
                        .GetResult();
        }

        /// <summary>
        /// If no settings object is stored, a clone of the product default is used. That default is
        /// derived from the stored picture mode, or from the type's default value when no picture
        /// mode is stored.
        /// </summary>
        private void ResetSettings(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ResetSettings)} for {handle.ToString()}", nameof(ResetSettings));
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var settingDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<SettingDataInfo>(pID, "Settings", $"DisplayInfo", pKey, default);
            if (settingDataInfo == null)
            {
                var pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", $"PictureMode", pKey, default);
                settingDataInfo = AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(_display, pictureMode).Clone() as SettingDataInfo;
            }
            Task.Run(async () => await AllStarsSettingsControlHelper.SetSettingsDataInfo(settingDataInfo, handle))
                         .ConfigureAwait(false)
                         .GetAwaiter()
                         .GetResult();
        }

        /// <summary>
        /// Falls back to a clone of the product's default overlay when no overlay object is stored.
        /// The value is then pushed through the overlay helper, blocking until it completes.
        /// </summary>
        private void ResetOverlay(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ResetOverlay)} for {handle.ToString()}", nameof(ResetOverlay));
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var overlayDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(pID, "Overlay", $"DisplayInfo", pKey, default);
            if (overlayDataInfo == null)
            {
                overlayDataInfo = AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(_display).Clone() as OverlayDataInfo;
            }
            Task.Run(async () => await _overlayControlHelper.SetOverlayDataInfo(overlayDataInfo, handle))
                          .ConfigureAwait(false)
                          .GetAwaiter()
                          .GetResult();
        }

        /// <summary>
        /// Walks every LightingZone value, but only Ambient is pushed. Either a missing brightness
        /// key or a null lighting object replaces both values with the Static-mode default and
        /// Percent100.
        /// </summary>
        private void ResetLighting(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ResetLighting)} for {handle.ToString()}", nameof(ResetLighting));
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var zones = (LightingZone[])Enum.GetValues(typeof(LightingZone));
            for (int i = 0; i < zones.Length; i++)
            {
                var zone = zones[i];
                if (zone == LightingZone.Ambient)
                {
                    var lightingInfoAmbient = "LightingInfoAmbient";
                    var brightnessAmbient = "BrightnessAmbient";
                    var lightingInfo = MonitorStorageHelper.GetProfileValueByProfileId<AccessoryMonitorLightingInfo>(pID, "Lighting", lightingInfoAmbient, pKey, default);
                    var brightness = MonitorStorageHelper.GetProfileValueByProfileId<BrightnessLevel>(pID, "Lighting", brightnessAmbient, pKey, default);
                    if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", brightnessAmbient, pKey) || lightingInfo == null)
                    {
                        lightingInfo = AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(_display)[LightingMode.Static].Clone() as AccessoryMonitorLightingInfo;
                        brightness = BrightnessLevel.Percent100;
                    }

                    // The brightness enum is cast to uint before it is sent, so its numeric value
                    // is what reaches the display.
                    Task.Run(async () => await MonitorVCPConfiguration.SetMonitorLightingInfo(lightingInfo, (uint)brightness, zone, _display, handle))
                                  .ConfigureAwait(false)
                                  .GetAwaiter()
                                  .GetResult();
                }
            }
        }

        /// <summary>
        /// Falls back to a clone of the product's default audio configuration when none is stored.
        /// Only its AudioMode is sent to the display.
        /// </summary>
        private void ResetAudio(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(ResetAudio)} for {handle.ToString()}", nameof(ResetAudio));
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            var audiogDataInfo = MonitorStorageHelper.GetProfileValueByProfileId<AudioDataInfo>(pID, "Audio", $"AudioInfo", pKey, default);
            if (audiogDataInfo == null)
            {
                audiogDataInfo = AccessoryMonitorDefaultConfigHelper.AudioDefaultConfiguration(_display).Clone() as AudioDataInfo;
            }
            Task.Run(async () => await MonitorVCPConfiguration.SetAudioMode(audiogDataInfo.AudioMode, handle))
                                          .ConfigureAwait(false)
                                          .GetAwaiter()
                                          .GetResult();
        }

        /// <summary>
        /// Every writer fills only missing or null entries, so values already in the profile are
        /// kept. Picture goes first because the settings default is derived from the stored picture
        /// mode.
        /// </summary>
        private void WriteDefaulDataToStorage(IntPtr handle, string pID)
        {
            this.LogInfo($"[{_type.ToString()}] {nameof(WriteDefaulDataToStorage)} for {pID}", nameof(WriteDefaulDataToStorage));
            WritePictureDefaulToStorage(handle, pID);
            WriteSettingsDefaulToStorage(handle, pID);
            WriteOverlayDefaulToStorage(handle, pID);

            if (_lightingSupport)
            {
                WritelightingDefaulToStorage(handle, pID);
            }

            if (_audioSupportList.Contains(_display))
            {
                WriteAudioDefaulToStorage(handle, pID);
            }
        }

        /// <summary>
        /// Only the presence of PictureMode is checked. When it is missing, PictureMode and
        /// EnhanceLevel are written together. The default picture is obtained through
        /// MonitorVCPConfiguration for this handle.
        /// </summary>
        private void WritePictureDefaulToStorage(IntPtr handle, string pID)
        {
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Picture", $"PictureMode", pKey))
            {
                MonitorStorageHelper.SetValueByProfileId("Picture", $"PictureMode", MonitorVCPConfiguration.GetDefaultPicture(_display, AccessoryMonitorDefaultConfigHelper.GetPictureCode(_display), handle), pKey, pID);
                MonitorStorageHelper.SetValueByProfileId("Picture", $"EnhanceLevel", HPEnhanceLevel.MEDIUM, pKey, pID);
            }
        }

        private void WriteSettingsDefaulToStorage(IntPtr handle, string pID)
        {
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Rewrites the entry if the key is absent or if it exists but reads back as null.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Settings", $"DisplayInfo", pKey) ||
               MonitorStorageHelper.GetProfileValueByProfileId<SettingDataInfo>(pID, "Settings", $"DisplayInfo", pKey, default) == null)
            {
                var pictureMode = MonitorStorageHelper.GetProfileValueByProfileId<PictureModes>(pID, "Picture", $"PictureMode", pKey, default);
                MonitorStorageHelper.SetValueByProfileId("Settings", $"DisplayInfo", AccessoryMonitorDefaultConfigHelper.SettingsDefaultConfiguration(_display, pictureMode), pKey, pID);
            }
        }

        private void WriteOverlayDefaulToStorage(IntPtr handle, string pID)
        {
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Overlay", $"DisplayInfo", pKey) ||
                MonitorStorageHelper.GetProfileValueByProfileId<OverlayDataInfo>(pID, "Overlay", $"DisplayInfo", pKey, default) == null)
            {
                MonitorStorageHelper.SetValueByProfileId("Overlay", $"DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(_display), pKey, pID);
            }

            // Besides the per-profile entry, a global overlay entry under the same display key is
            // filled when it reads back as null.
            if (MonitorStorageHelper.GetGlobalValueFromREG<OverlayDataInfo>("Overlay", "DisplayInfo", pKey, default) == null)
            {
                MonitorStorageHelper.SetGlobalValueToREG("Overlay", "DisplayInfo", AccessoryMonitorDefaultConfigHelper.OverlayDefaultConfiguration(_display), pKey);
            }
        }

        /// <summary>
        /// When the ambient brightness key is missing or the lighting object is null, both the
        /// Static-mode default and Percent100 are written. The default color is then also stored in
        /// the registry.
        /// </summary>
        private void WritelightingDefaulToStorage(IntPtr handle, string pID)
        {
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Lighting", $"BrightnessAmbient", pKey) ||
                MonitorStorageHelper.GetProfileValueByProfileId<AccessoryMonitorLightingInfo>(pID, "Lighting", $"LightingInfoAmbient", pKey, default) == null)
            {
                MonitorStorageHelper.SetValueByProfileId("Lighting", $"LightingInfoAmbient", AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(_display)[LightingMode.Static], pKey, pID);
                MonitorStorageHelper.SetValueByProfileId("Lighting", $"BrightnessAmbient", BrightnessLevel.Percent100, pKey, pID);

                LightingZone[] vArray = (LightingZone[])Enum.GetValues(typeof(LightingZone));
                for (int i = 0; i < vArray.Length; i++)
                {
                    var zone = vArray[i];
                    if (zone == LightingZone.Ambient)
                    {
                        var defaultMode = AccessoryMonitorDefaultConfigHelper.LightingDefaultConfiguration(_display)[LightingMode.Static];
                        // The color is recorded only when the default really is Static mode. The
                        // key name is "LastStaticColor" plus the zone name, for example
                        // "LastStaticColorAmbient".
                        if (defaultMode.Mode == LightingMode.Static)
                        {
                            var registryKeyName = "LastStaticColor";
                            var defaultConfig = defaultMode.Data as ColorDataInfo;
                            MonitorStorageHelper.SetRegistryValue($"{registryKeyName}{zone}", defaultConfig.GetColor().ToString(), pKey);
                        }
                    }
                }
            }
        }

        private void WriteAudioDefaulToStorage(IntPtr handle, string pID)
        {
            var pKey = $"{_profileKeyRootName}{AccessoryDisplayHelper.Instance.GetSerialNumber(handle)}";
            // Writes the product's default audio configuration when the entry is absent or reads
            // back as null. Products outside _audioSupportList never reach this method.
            if (!MonitorStorageHelper.CheckKeyExistByProfileId(pID, "Audio", $"AudioInfo", pKey) ||
                MonitorStorageHelper.GetProfileValueByProfileId<AudioDataInfo>(pID, "Audio", $"AudioInfo", pKey, default) == null)
            {
                MonitorStorageHelper.SetValueByProfileId("Audio", $"AudioInfo", AccessoryMonitorDefaultConfigHelper.AudioDefaultConfiguration(_display), pKey, pID);
            }
        }
    }
}
