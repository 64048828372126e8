/*
 * Starts a background job on initialization that tags support videos with "common" plus this
 * machine's system ID, prepares local data files, and downloads thumbnails for every video of the
 * locally stored products in the manager's culture. Initial creates the DataConfigManager before
 * starting the worker, and the worker then reads that shared instance. A separate set of methods
 * writes and reads a last-check timestamp through lazily created registry storage.
 * IsNeedCheckUpdate compares the stored tick value against the current time with a 20-day window.
 */
using System;
using System.ComponentModel;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Features.Services.Supports.Utility;
using IXVEVO.Omen.Features.Services.Supports.Utility.Structure;
using IXVEVO.Omen.Core.Model.Device.Models;
using System.Collections.Generic;
using System.Windows;


namespace IXVEVO.Omen.Background.Supports.Background
{
    public class Entry : BaseEntry
    {
        BackgroundWorker worker;
        DataConfigManager ConfigManager;

        const string SupportUpdateFullPath = @"SOFTWARE\IXVEVO\VALVARA Ally\SupportInfo";

        const string LastCheckTime = "LastCheckTime";
        const string LastCheckTimeTick = "LastCheckTimeTick";

        IStorage _globalStorage = null;
        /// <summary>
        /// Created on first access and reused afterwards, so every read and write of the check time
        /// goes through the same RegistryStorage instance for the support-info key.
        /// </summary>
        IStorage GlobalStorage
        {
            get
            {
                if (_globalStorage == null)
                {
                    _globalStorage = new RegistryStorage(SupportUpdateFullPath);
                }

                return _globalStorage;
            }
        }

        public override bool Initial()
        {
            OMENEventSource.Log.Info("SUPPORT INFO BG Initial TRUE");
            ConfigManager = new DataConfigManager();

            worker = new BackgroundWorker();
            worker.DoWork += CheckDBUpdate;
            // Initial returns true at once while CheckDBUpdate runs on a thread-pool thread, so
            // the caller does not wait for the downloads.
            worker.RunWorkerAsync();
            return true;

        }

        void CheckDBUpdate(object sender, DoWorkEventArgs e)
        {
            var thisSystemId = DeviceModel.ThisSystemID;

            // init tag
            List<string> tags = new List<string>() { "common" };
            // The comparison with "unknown" ignores case, so a null, empty or unknown system ID
            // leaves only the "common" tag.
            if (!string.IsNullOrEmpty(thisSystemId) && !thisSystemId.ToLower().Equals("unknown"))
            {
                tags.Add(thisSystemId);
            }

            tags.ForEach(tag =>
            {
                OMENEventSource.Log.Info($"SupportInfo-- main thread -- set video tag :: {tag}");
            });
            ConfigManager.SetVideoTag(tags);

            // init local file to folder
            OMENEventSource.Log.Info("SupportInfo Bg CheckDBUpdate -- main thread -- VideoCkeck V2 init local file");
            ConfigManager.InitLocalFile();

            OMENEventSource.Log.Info("SupportInfo Bg CheckDBUpdate is first init?? " + ConfigManager.IsFirstInit.ToString());

            // try download
            var curInfo = ConfigManager._theCulture;

            OMENEventSource.Log.Info("SupportInfo Bg CheckDBUpdate under " + curInfo.ToString());
            var productList = ConfigManager.ProductLocal;
            // The video list and the thumbnail download both use the same culture value read once
            // above, so they stay consistent with each other.
            var allVideo = ConfigManager.GetAllVideos_ByCultureInfo(productList, curInfo);
            ConfigManager.DownloadThumbnails(allVideo, curInfo);

            OMENEventSource.Log.Info($"SupportInfo Bg CheckDBUpdate DownloadThumbnails in culture {curInfo.Name} task all done");
        }

        bool IsNeedCheckUpdate()
        {
            bool needUpdate = true;
            OMENEventSource.Log.Info($"SupportInfo Bg IsNeedCheckUpdate");

            bool value = false;
            string LastCheckTimeStr = GetUpdateTimeTickString();
            if (string.IsNullOrEmpty(LastCheckTimeStr))
            {
                value = true;
                OMENEventSource.Log.Info($"SupportInfo Bg IsNeedCheckUpdate LastCheckTime == null, need update!!");
            }
            else
            {
                long LastCheckTimeTick;
                // If parsing fails, the tick stays 0, so the 20-day sum lies far in the past and
                // an update is reported as needed.
                long.TryParse(LastCheckTimeStr, out LastCheckTimeTick);

                // One day is 864,000,000,000 ticks of 100 ns each, and 20 days is
                // 17,280,000,000,000 ticks.
                long addingTime = 86400L /*seconds*/* 1000 /*miliseconds*/ * 10000 /*(Ticks)*/ * 20;
                long lastSumTime = LastCheckTimeTick + addingTime;
                long currentTime = DateTime.Now.Ticks;
                // For example, with a last check at tick T, the result turns true only once the
                // current ticks exceed T plus 20 days; before that it stays false even though
                // needUpdate is true.
                if (lastSumTime < currentTime)
                {
                    value |= needUpdate;
                }

                try
                {
                    // new DateTime throws for ticks outside its valid range, such as a negative
                    // stored value, so only this log step is guarded.
                    var parseData = new DateTime(LastCheckTimeTick);
                    OMENEventSource.Log.Info($"SupportInfo Bg IsNeedCheckUpdate LastCheckTime == {parseData.ToString()}, need update?? {value.ToString()}");
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Info($"SupportInfo Bg IsNeedCheckUpdate {e.ToString()}");
                }
            }

            return value;
        }

        public void SetUpdateTimeValue(DateTime dt)
        {
            // Both the tick count and a readable string are stored, but only the tick value is
            // read back by GetUpdateTimeTickString.
            GlobalStorage.SetValue(LastCheckTimeTick, dt.Ticks.ToString());
            GlobalStorage.SetValue(LastCheckTime, dt.ToString());
            OMENEventSource.Log.Info($"SupportInfo Bg SetUpdateTimeValue LastCheckTime == {dt.ToString()}");
        }

        public string GetUpdateTimeTickString()
        {
            var registryValue = GlobalStorage.GetValue(LastCheckTimeTick);
            // A missing value becomes an empty string, which IsNeedCheckUpdate treats as never
            // checked.
            if (registryValue == null)
            {
                return string.Empty;
            }
            else
            {
                return registryValue.ToString();
            }
        }
    }
}
