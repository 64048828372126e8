/*
 * Drives an LCD display from a background service. If the display is supported, Initial makes sure
 * a default settings file exists, starts a helper and subscribes to profile, game-launched and
 * game-closed events. Game events keep a locked list of running game names and send a GameTile
 * command whose image path comes from a SHA-256 hash of the cover asset URL. Closing the game that
 * holds the tile sends a closed notice. Lock, unlock, monitor-power and power-option events send
 * UserUnlock, Sleep, Resume or ApplyCurrent commands, and IsUserLock keeps the display from waking
 * while the session is locked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Games.Common;
using IXVEVO.Omen.Features.Services.Games.Common.Api;
using IXVEVO.Omen.Features.Services.Games.Common.Events;
using IXVEVO.Omen.Features.Services.Games.Common.GameList;
using IXVEVO.Omen.Features.Services.Games.Common.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.LCDDisplayModule.Utilities;
namespace IXVEVO.Omen.Background.LCDDisplayBg;

public class Entry : BaseEntry
{
    /// <summary>
    /// Serializes the launch and close handlers so they never update the running list, the running
    /// flag or IsCurrentGameName at the same time.
    /// </summary>
    private readonly object _lock = new object();
    /// <summary>
    /// Friendly names of launched games not yet closed; each name is stored at most once.
    /// </summary>
    private List<string> _runningGamesList = new List<string>();
    private static bool _isGameRunning = false;
    /// <summary>
    /// Friendly name of the game whose tile is held on the display; set only when the tile is meant
    /// to stay until that game closes.
    /// </summary>
    private string IsCurrentGameName { get; set; } = string.Empty;
    public LCDDisplayUtility LCDDisplayStorageHelper { get; set; } = new LCDDisplayUtility(ProfileFactory.CreateProfileStorage("LCDDisplay", null));
    /// <summary>
    /// Set by UserLock and cleared by UserUnlock; while true, monitor power-on and keyboard or
    /// mouse activity do not wake the display.
    /// </summary>
    private bool IsUserLock;

    /// <summary>
    /// Returns true even when LCD support is absent, in which case no events are subscribed and
    /// none of the handlers below ever run.
    /// </summary>
    public override bool Initial()
    {
      
        base.Initial();
        OMENEventSource.Log.Info("LCDDisplayBg Initial");

        if (!LCDDisplayUtility.GetLCDDisplaySuppot())
        {
            return true;
        }
        // The default file is created only when globallcdsettings.json is missing from the shared
        // folder, so existing settings are kept.
        string destinationPath = Path.Combine(LCDDisplayUtility.GetShareFolder(), "globallcdsettings.json");
        if (!File.Exists(destinationPath))
        {
            LCDEffectUtility.CreateLCDDefaultFile();
        }
        LCDEffectUtility.GetFanTypeList();
        LCDDisplayUtility.LaunchLCDDisplayHelper();
        // Starts with no tile held, so the first game launched can show its tile.
        LCDDisplayStorageHelper.LCDIsGameTile = false;
        ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
        OmenPubSubEventBase<GameLaunchedEvent, GameLaunchedEventParameters>.Instance.Subscribe(OnGameLaunched);
        OmenPubSubEventBase<GameClosedEvent, App>.Instance.Subscribe(OnGameClosed);
        return true;
    }

    /// <summary>
    /// After a profile switch, saves the LCD settings and asks the display process to reapply them.
    /// </summary>
    private void OnProfileChanged()
    {
        OMENEventSource.Log.Info("LCDDisplayBg OnProfileChanged");
        LCDDisplayStorageHelper.SaveLCDProfileSetting();
        LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.ApplyCurrent);
    }

    private void OnGameLaunched(GameLaunchedEventParameters eventParameters)
    {
        // With the current-game display option off, launches are not tracked at all.
        if (LCDDisplayStorageHelper.LCDDisplayCurrentGame == false)
        {
            return;
        }
        if (eventParameters.App == null)
        {
            OMENEventSource.Log.Info("LCDDisplayBg Entry OnGameLaunched, app is null");
            return;
        }
        lock (_lock)
        {
            try
            {
                // A repeat launch of a name already in the list returns early, so the tile is not
                // sent again.
                if (!_runningGamesList.Contains(eventParameters.App.FriendlyName))
                {
                    _runningGamesList.Add(eventParameters.App.FriendlyName);
                }
                else
                {
                    return;
                }
                _isGameRunning = _runningGamesList.Count > 0;
                // A tile is sent only when none is held; while one is held, later launches are
                // only added to the list.
                if (_isGameRunning && !LCDDisplayStorageHelper.LCDIsGameTile)
                {
                    // The image path is the cache file name derived from the asset URL, placed
                    // under the image cache folder in local app data.
                    string url = GamesApiConfig.GameAssetUrl(eventParameters.App.GameData.CoverImage);
                    string fileName = GetCachedFileName(url);
                    string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Packages\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\LocalCache\Local" + @"\HPOmenServices\ImageCache\" + fileName;
                    LCDSendParameter lCDSendParameter = new LCDSendParameter
                    {
                        CurrentSourcePath = filePath,
                        CurrentGameFriendlyName = eventParameters.App.FriendlyName,
                        CurrentGameShowOnce = LCDDisplayStorageHelper.LCDDisplayShowSetting
                    };
                    // With the show-once setting on, the flag stays false so later launches can
                    // show their own tiles. With it off, the flag is set and this game's name
                    // recorded, so only closing this game releases the tile.
                    LCDDisplayStorageHelper.LCDIsGameTile = !LCDDisplayStorageHelper.LCDDisplayShowSetting;
                    if (LCDDisplayStorageHelper.LCDIsGameTile)
                    {
                        IsCurrentGameName = eventParameters.App.FriendlyName;
                    }
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.GameTile, lCDSendParameter);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayBg Entry OnGameLaunched, ex: " + ex.Message);
            }
        }
    }

    private void OnGameClosed(App app)
    {
        if (app == null)
        {
            OMENEventSource.Log.Info("LCDDisplayBg Entry OnGameClosed, app is null");
            return;
        }
        lock (_lock)
        {
            try
            {
                // Closing a name that was never tracked changes nothing in the list.
                if (_runningGamesList.Contains(app.FriendlyName))
                {
                    _runningGamesList.Remove(app.FriendlyName);
                }
                _isGameRunning = _runningGamesList.Count > 0;
                // The tile is cleared only when the closed game is the one recorded as holding it;
                // closing any other game leaves it shown.
                if (LCDDisplayStorageHelper.LCDIsGameTile && IsCurrentGameName == app.FriendlyName)
                {
                    LCDDisplayStorageHelper.LCDIsGameTile = false;
                    LCDSendParameter lCDSendParameter = new LCDSendParameter
                    {
                        CurrentGameClosed = true
                    };
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.GameTile, lCDSendParameter);
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error("LCDDisplayBg Entry OnGameClosed, ex: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Maps an asset URL to a cache file name: the SHA-256 of its UTF-8 bytes as 64 lowercase hex
    /// digits, plus the URL's extension if it has one. A URL ending in ".jpg" gives 64 hex digits
    /// followed by ".jpg"; a null or blank URL gives an empty string.
    /// </summary>
    public string GetCachedFileName(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return string.Empty;
        }
        // BitConverter yields pairs such as "AB-CD"; dropping the dashes and lowering the case
        // turns that into "abcd".
        string text = BitConverter.ToString(ComputeHash(url)).Replace("-", string.Empty).ToLowerInvariant();
        if (Path.HasExtension(url))
        {
            text += Path.GetExtension(url);
        }
        OMENEventSource.Log.Info("LCDDisplayBg GetCachedFileName, url: " + url + ", fileName: " + text);
        return text;
    }

    private byte[] ComputeHash(string url)
    {
        using (SHA256 sHA = SHA256.Create())
        {
            return sHA.ComputeHash(Encoding.UTF8.GetBytes(url));
        }
    }

    /// <summary>
    /// Clears the lock flag and tells the display to resume from the locked state.
    /// </summary>
    public override void UserUnlock()
    {
        IsUserLock = false;
        LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.UserUnlock);
    }

    public override void UserLock()
    {
        IsUserLock = true;
    }

    /// <summary>
    /// Monitor off or reduced power sends Sleep; monitor on sends Resume only when the session is
    /// not locked. Other flags, power settings or states send nothing.
    /// </summary>
    public override void PowerEvent(object arg)
    {
        PowerEventObject powerEventObject = (PowerEventObject)arg;
        // Only payloads with this flag value are read as a power setting broadcast.
        if ((int)powerEventObject.Payload.Flags == 32787)
        {
            PowerbroadcastSetting powerbroadcastSetting = (PowerbroadcastSetting)powerEventObject.Payload.Object;
            if (powerbroadcastSetting.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
            {
                OmenCommonConsts.MONITOR_STATE mONITOR_STATE = (OmenCommonConsts.MONITOR_STATE)powerbroadcastSetting.Data;
                
                this.LogInfo("LCDDisplayBg (Monitor): State=" + mONITOR_STATE.ToString());
                switch (mONITOR_STATE)
                {
                    case OmenCommonConsts.MONITOR_STATE.POWER_OFF:
                    case OmenCommonConsts.MONITOR_STATE.REDUCE_POWER:
                        LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Sleep);
                        break;
                    case OmenCommonConsts.MONITOR_STATE.POWER_ON:
                        if (IsUserLock == false)
                        {
                            LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Resume);
                        }
                        break;
                }
            }
        }
    }

    public override void OnPowerOptionEvent(PowerOptionEventObject obj)
    {
        try
        {
            base.OnPowerOptionEvent(obj);
            // The command is sent on a thread pool task, so this handler returns without waiting
            // for it.
            Task.Run(delegate
            {
                // When the keyboard and mouse timer starts, the current content is reapplied
                // unless the session is locked; otherwise the display is put to sleep, whether
                // locked or not.
                if (obj.IsKeyboardMouseTimerStart)
                {
                    if (IsUserLock == false)
                    {
                        LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.ApplyCurrent);
                    }
                }
                else
                {
                    LCDDisplayUtility.SendLCDCommandToBg(LCDDisplayCommand.Sleep);
                }
            });
        }
        catch (Exception ex)
        {
            this.LogInfo("LCDDisplayBg OnPowerOptionEvent " + ex.Message);
        }
    }
}
