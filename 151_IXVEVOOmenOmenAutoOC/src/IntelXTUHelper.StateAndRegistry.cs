/*
 * Holds the shared static state of the tuning and benchmark helper and stores a list of OcProfile
 * objects through AutoOcSettings under the "Profiles" value. WriteReg turns the list into JSON,
 * gzips it and writes the bytes. ReadbackReg reverses this: it reads the bytes, decompresses them
 * to UTF-16 text and deserializes the list. Because every member here is static, all callers in
 * the process read and change one shared set of values.
 */
using IXVEVO.Omen.Core.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;

namespace IXVEVO.Omen.OmenAutoOC
{
    public partial class IntelXTUHelper
    {
        public static bool NeedReboot { get; private set; } = false;

        public static bool CanRunBenchmark { get; private set; } = true;

        public static int BechmarkTimeout { get; set; } = 0;
        public static bool IsBenchmarkComplete = false;
        public static decimal BenchmarkScore = 0;
        public static int CpuTopSpeed = 45;
        public static int CacheTopSpeed = 44;
        public static List<TuningObject> TurningObjectList = new List<TuningObject>();
        public static bool RequiredReboot = false;
        public static bool UnexpectedReboot = false;
        public static bool RebootOnApply = false;
        public static uint ChildTuneId = 0;
        public static uint ParentTuneId = 0;
        public static string ChildTuneName = null;
        public static string ParentTuneName = null;
        public static decimal ChildTuneValue = 0;
        public static decimal ParentTuneValue = 0;
        public static int IntervalMs = 500;
        public static bool GPUOnlyTest = true;
        public static int AmbientTemperature = 20;
        public static decimal VoltageTarget = 50;
        static Dictionary<uint, string> _idDictionary= new Dictionary<uint, string>();
        static decimal[] _cpu_temp_avg = new decimal[11];
        static decimal _samplingCount = 0;
        static Dictionary<uint, List<decimal>> _profileIDList = new Dictionary<uint, List<decimal>>();
        static Dictionary<uint, uint> _tuningTestItems = new Dictionary<uint, uint>();
        /// <summary>
        /// The readonly modifier fixes only the array reference, so callers can still overwrite its
        /// elements.
        /// </summary>
        public static readonly decimal[] VoltageBump = new decimal[] { 0, 50, 100, 150, 200, -1 };
        public static string ProfilePath = string.Empty;
        public static bool IsCpuI7 = true;
        public static bool IsActiveCoreMode = true;

        static decimal _profileSamplingCount = 0;
        static OcProfile _tempProfile = new OcProfile();
        public static int VoltageBumpIndx = 0;
        /// <summary>
        /// These are public lock objects, so any code touching this shared static state can
        /// synchronize on the same instances.
        /// </summary>
        public static readonly object Lock = new object();
        public static readonly object LockBenchmark = new object();

        private static string DecompressGzipBytes(byte[] input)
        {
            using (var ms = new MemoryStream(input))
            using (var resultStream = new MemoryStream())
            {
                using (var gzipStream = new GZipStream(ms, CompressionMode.Decompress))
                {
                    // CopyTo reads through to the end of the gzip data, so resultStream holds the
                    // full decompressed text. Input that is not valid gzip throws here.
                    gzipStream.CopyTo(resultStream);
                }
                // The text is decoded as UTF-16 little-endian (Encoding.Unicode), so the writing
                // side must encode the JSON the same way or it comes back garbled.
                return Encoding.Unicode.GetString(resultStream.ToArray());
            }
        }
        static void WriteReg(List<OcProfile> profiles)
        {
            byte[] compressData= CompressAsGzipBytes(JsonConvert.SerializeObject(profiles));
            var reg = new AutoOcSettings();
            reg.Write("Profiles", compressData);
        }
        static List<OcProfile> ReadbackReg()
        {
            var reg = new AutoOcSettings();
            // If the stored value is not a byte array, the cast throws InvalidCastException. If
            // Read returns null, the MemoryStream constructor throws ArgumentNullException.
            return JsonConvert.DeserializeObject<List<OcProfile>>(DecompressGzipBytes((byte[])reg.Read("Profiles")));
        }
    }
}
