/*
 * Decides at startup and at user logon whether to apply a stored CPU undervolting setting, and on
 * AMD machines whether to refresh a separate Auto-OC tool. Initial runs the update check and then
 * the undervolting pass. CheckForUpdate compares this program's version with the running Auto-OC
 * tool's version and, if this one is newer, runs a helper to stop, update and restart that tool.
 * UserLogon repeats the undervolting pass on every second call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Background.Overclocking.Undervolting;

namespace IXVEVO.Omen.Background.Overclocking
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// Flipped on each UserLogon call; the first call only sets it to true, so the undervolting
        /// pass runs on the 2nd, 4th and later logons.
        /// </summary>
        private bool isInitialize = false;

        public override bool Initial()
        {
            base.Initial();
            this.LogInfo("[Undervolting] enter Initial()");
            // The update check runs before the undervolting pass; on AMD machines the undervolting
            // pass returns at once, so only the check does any work there.
            this.CheckForUpdate();

            // Initial undervolting background process.
            Undervolting.Model.Instance.UndervoltingBackgroundProcess();

            return true;
        }

        private void CheckForUpdate()
        {
            if (!DeviceModel.Instance.IsOverclockingChipsetAvailable(ChipsetType.AMD))
            {
                return;
            }

            if (OmenHsaClient.IsAutoOCSupported())
            {
                this.LogInfo("enter CheckForUpdate()");

                var occVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();   //e.g. 1.10.1
                var autoOcVersion = GetAutoOcVersion();   //e.g. 1.10.0

                this.LogInfo($"occVersion = {occVersion}, autoOcVersion = {autoOcVersion}");

                if (!string.IsNullOrEmpty(autoOcVersion))
                {
                    string[] occVersiondigits = occVersion.Split(new[] { "." }, StringSplitOptions.None);
                    string[] autoOcVersiondigits = autoOcVersion.Split(new[] { "." }, StringSplitOptions.None);

                    // Parts are compared left to right and the first unequal pair decides, e.g.
                    // 1.10.1 against 1.10.0: parts 0 and 1 match and part 2 (1 > 0) triggers the
                    // update; equal versions never update.
                    for (int i = 0; i < occVersiondigits.Length && i < autoOcVersiondigits.Length; ++i)
                    {
                        if (Convert.ToInt32(occVersiondigits[i]) > Convert.ToInt32(autoOcVersiondigits[i]))
                        {
                            UpdateAutoOC();
                            break;
                        }

                        if (Convert.ToInt32(occVersiondigits[i]) < Convert.ToInt32(autoOcVersiondigits[i]))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the product version of the first running OmenAutoOcUI process, or an empty
        /// string when none can be read.
        /// </summary>
        public static string GetAutoOcVersion()
        {
            string productVersion = null;

            try
            {
                var processList = Process.GetProcessesByName("OmenAutoOcUI");
                if (processList != null)
                {
                    // When no such process runs, the array is empty, so indexing it throws, the
                    // catch logs the error and an empty string is returned, which makes
                    // CheckForUpdate skip the update.
                    productVersion = FileVersionInfo.GetVersionInfo(processList[0].MainModule.FileName).ProductVersion;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Info($"GetAutoOcVersion(), error: {ex.Message}");
            }

            return productVersion ?? string.Empty;
        }

        /// <summary>
        /// Returns to its caller before the helper runs, so CheckForUpdate and Initial do not wait
        /// for the update. Inside, each step waits for the previous one to exit, so stop, update
        /// and start happen strictly in that order.
        /// </summary>
        private async void UpdateAutoOC()
        {
            // The helper is expected in an "Auto-OC" folder next to this assembly.
            var updateHelperPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Auto-OC");
            var CmdHelper = Path.Combine(updateHelperPath, "OmenAutoOcHelper.exe");

            await Utility.LaunchWithAdmin(CmdHelper, "-stop", waitForExit: true);
            await Utility.LaunchWithAdmin(CmdHelper, "-update", waitForExit: true);
            await Utility.LaunchWithAdmin(CmdHelper, "-start", waitForExit: true);
        }

        public override void UserLogon()
        {
            base.UserLogon();

            if (this.isInitialize)
            {
                this.LogInfo("[Undervolting] enter UserLogon()");

                // UserLogon undervolting background process.
                Undervolting.Model.Instance.UndervoltingBackgroundProcess();
            }
            this.isInitialize = !this.isInitialize;
        }
    }
}
