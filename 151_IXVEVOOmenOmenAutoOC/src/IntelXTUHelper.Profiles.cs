/*
 * Manages tuning profiles for the helper class. It builds a table mapping each control id to its
 * allowed decimal values, imports a profile file, and saves or restores the list of saved
 * profiles. ReadbackProfile loads or resets the shared static OcProfiles list and WriteProfile
 * persists it. Both use a binary file at the tuning profile path, plus a second copy handled by
 * WriteReg and ReadbackReg.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Logger;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        public static void EstablishProfilingTable()
        {
            dynamic workingLoadProfile = LoadDefaultProfile();
            string workingSetInfo = "tuningProfile controls";
            // If the loaded default profile has no controls, the SDK's default profile is used
            // instead.
            if (workingLoadProfile.Controls.Count == 0)
            {
                workingLoadProfile = IntelXtuSdkWrapper.GetDefaultProfile();
                workingSetInfo = "XTU Def tuningProfile controls";
            }
            OMENEventSource.Log.Info($"EstablishProfilingTable {workingSetInfo} [{workingLoadProfile.Controls.Count}]");
            var l2s = new List<decimal>();
            // This is the fallback list for controls with no listed possible values: 8 through 120
            // inclusive, 113 values.
            for (decimal i = 8m; i < 121m; i++)
            {
                l2s.Add(i);
            }
            foreach (var control in workingLoadProfile.Controls)
            {
                List<decimal> defaultList = new List<decimal>();
                if (control.PossibleValues.Count == 0)
                {
                    defaultList.AddRange(l2s);
                }
                else
                {
                    foreach (var value in control.PossibleValues)
                    {
                        defaultList.Add(value.Value);
                    }
                }
                // uint.Parse throws if a control id is not a non-negative integer.
                _profileIDList.Add(uint.Parse(control.Id), defaultList);
            }
        }
        public static bool AddProfile(string profilePath)
        {
            // The path is stored in the shared ProfilePath before importing. The import message is
            // discarded, and only the SDK success check is returned.
            ProfilePath = profilePath;
            var ret = ProfileLib.ImportProfile(ProfilePath, out string importMessage);
            return IntelXtuSdkWrapper.IsProfileStateSuccess(ret);
        }

        public static void ReadbackProfile(bool isFirstRun)
        {

            OMENEventSource.Log.Info("enter ReadbackProfile()");
            // On a first run or a missing file, the list starts empty. Any existing file is copied
            // over the backup path, replacing an older backup, and then deleted.
            if (isFirstRun || !File.Exists(OmenAutoOcConsts.TuningProfilePath))
            {
                if (File.Exists(OmenAutoOcConsts.TuningProfilePath))
                {
                    OMENEventSource.Log.Info("backup profile list");
                    File.Copy(OmenAutoOcConsts.TuningProfilePath, OmenAutoOcConsts.TuningProfileBakPath, true);
                    File.Delete(OmenAutoOcConsts.TuningProfilePath);
                }
                OMENEventSource.Log.Info("Create new profile list");
                OcProfiles = new List<OcProfile>();
            }
            else
            {
                OcProfiles = Utility.ReadFromBinaryFile<List<OcProfile>>(OmenAutoOcConsts.TuningProfilePath);
                // A null or empty read is treated as corruption. ReadbackReg may still return
                // null, hence the null-conditional in the log below.
                if (OcProfiles == null || OcProfiles.Count == 0)
                {
                    OMENEventSource.Log.Info("File corrupted...read backup data from registry");
                    OcProfiles = ReadbackReg();
                }
                OMENEventSource.Log.Info("ReadbackProfile(), OcProfiles.Count = " + OcProfiles?.Count);
            }

        }
        public static void WriteProfile()
        {
            OMENEventSource.Log.Info("enter WriteProfile()");

            // A null or empty list is never written, so the file keeps its previous contents.
            if (OcProfiles != null && OcProfiles.Count > 0)
            {
                OMENEventSource.Log.Info("WriteProfile(), OcProfiles.Count = " + OcProfiles.Count);
                Utility.WriteToBinaryFile<List<OcProfile>>(OmenAutoOcConsts.TuningProfilePath, OcProfiles);
                WriteReg(OcProfiles);

                // The file is read back as a check, which only logs on success.
                var checkRead = Utility.ReadFromBinaryFile<List<OcProfile>>(OmenAutoOcConsts.TuningProfilePath);
                if (checkRead != null && checkRead.Count > 0)
                {
                    OMENEventSource.Log.Info("WriteProfile(), OcProfiles.Count = " + OcProfiles.Count);
                }
            }
        }

        #region Hex
        static byte[] CompressAsGzipBytes(string s)
        {
            // The string is encoded as UTF-16 little-endian before compression.
            using (var outStream = new MemoryStream(Encoding.Unicode.GetBytes(s)))
            {
                using (var tinyStream = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(tinyStream, CompressionMode.Compress))
                    {
                        // The gzip stream is disposed before ToArray so its final block and footer
                        // are flushed into tinyStream.
                        outStream.CopyTo(gzipStream);
                    }
                    return tinyStream.ToArray();
                }
            }
        }
        #endregion
    }
}
