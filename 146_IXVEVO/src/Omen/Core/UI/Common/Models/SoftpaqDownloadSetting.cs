/*
 * Model of a package download configuration, deserialized by Json.NET into nested classes bound to
 * named JSON properties. It can be built from an encoded file (Decrypt), a plain JSON file (Load)
 * or a JSON string (Convert). All three log and return null on failure. The encoded form is a
 * fixed-length header followed by gzip data whose content is UTF-16 JSON. The per-instance
 * Softpaq, DefaultLink and ChinaLink fields combine in FileFullPath, which picks the link from the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class SoftpaqDownloadSetting
    {
        public enum DownloadState
        {
            Downloaded,
            Failed,
            Successed
        }

        public const string OmenPath = @"ftp://ftp.downloads.example/pub/caps-softpaq/Omen";
        public const string OmenS3Path = @"https://cdn.downloads.example/SDK_DownloadCfg/";
        private const string SoftpaqPath = "ftp://ftp.downloads.example/pub/softpaq";
        public string Softpaq = String.Empty; 
        public string Hash = String.Empty;
        public string DefaultLink = String.Empty;
        public string ChinaLink = String.Empty;
        public const string OMENSDK_UPDATE_LINK = @"ftp://ftp.downloads.example/pub/softpaq/sp96001-96500/sp96167.exe";

        private static readonly string OmenCommandCenterKeyword = "OMEN Command Center";
        /// <summary>
        /// Only the length of this encoding is used, as the size of the header that Decrypt strips:
        /// 19 UTF-16 characters give 38 bytes.
        /// </summary>
        private static readonly byte[] OmenCommandCenterByte = Encoding.Unicode.GetBytes(OmenCommandCenterKeyword);

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        /// <summary>
        /// A new CultureInfo is built from the current culture's name on every read.
        /// </summary>
        public static CultureInfo CurrentCulture => new CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);

        public string FileFullPath
        {
            get
            {
                // The result is DefaultLink + Softpaq unless the culture name is exactly "zh-CN",
                // which switches it to ChinaLink + Softpaq. An exception while checking is logged,
                // and the default path is returned.
                string sp_path_int = DefaultLink + Softpaq;
                try { 
                    this.LogInfo($"CurrentCulture.Name : {CurrentCulture.Name}");
                    if (CurrentCulture.Name == "zh-CN")
                    {
                        sp_path_int = ChinaLink + Softpaq;
                    }
                }
                catch (Exception error)
                {
                    this.LogInfo($"Driver softpaq file full path exception : {error}");
                }

                this.LogInfo($"Driver softpaq file full path : {sp_path_int}");
                return sp_path_int;
            }
        }
        /// <summary>
        /// These nested classes mirror the JSON structure. Each SupportVersion binds only the JSON
        /// property named in its attribute, and Json.NET skips keys that have no matching member.
        /// </summary>
        public class OmenBroadcastCameraSDK
        {
            [JsonProperty("1.0.2")]
            public OmenBroadcastSupportGPU SupportVersion { get; set; }
        }

        public class OmenBroadcastAudioSDK
        {
            [JsonProperty("1.0.2")]
            public OmenBroadcastSupportGPU SupportVersion { get; set; }
        }

        public class OmenBroadcastCommonSDK
        {
            [JsonProperty("1.0.3")]
            public OmenBroadcastDownloadInfo SupportVersion { get; set; }
        }

        public class OmenBroadcastDeviceSetting
        {
            [JsonProperty("Camera")]
            public OmenBroadcastDeviceCameraInfo Camera { get; set; }

            [JsonProperty("Audio")]
            public OmenBroadcastDeviceAudioInfo Audio { get; set; }
        }

        public class OmenBroadcastDeviceCameraInfo
        {
            [JsonProperty("1.0.5")]
            public OmenBroadcastDownloadInfo SupportVersion { get; set; }
        }

        public class OmenBroadcastDeviceAudioInfo
        {
            [JsonProperty("1.1")]
            public OmenBroadcastDownloadInfo SupportVersion { get; set; }
        }

        /// <summary>
        /// One download entry per named key; a key absent from the JSON leaves that property null.
        /// </summary>
        public class OmenBroadcastSupportGPU
        {
            [JsonProperty("RTX40")]
            public OmenBroadcastDownloadInfo RTX40 { get; set; }

            [JsonProperty("RTX30")]
            public OmenBroadcastDownloadInfo RTX30 { get; set; }

            [JsonProperty("RTX20")]
            public OmenBroadcastDownloadInfo RTX20 { get; set; }
        }

        /// <summary>
        /// Leaf record whose fields start as empty strings and keep that value when the JSON omits
        /// them, since Json.NET only sets members it finds.
        /// </summary>
        public class OmenBroadcastDownloadInfo
        {
            [JsonProperty("Softpaq")]
            public string Softpaq = string.Empty;

            [JsonProperty("Version")]
            public string Version = string.Empty;

            [JsonProperty("Hash")]
            public string Hash = string.Empty;

            [JsonProperty("DefaultLink")]
            public string DefaultLink = string.Empty;

            [JsonProperty("ChinaLink")]
            public string ChinaLink = string.Empty;
        }

        [JsonProperty("Camera")]
        public OmenBroadcastCameraSDK Camera { get; set; }

        [JsonProperty("Audio")]
        public OmenBroadcastAudioSDK Audio { get; set; }

        [JsonProperty("Common")]
        public OmenBroadcastCommonSDK Common { get; set; }

        [JsonProperty("Device")]
        public OmenBroadcastDeviceSetting Device { get; set; }

        /// <summary>
        /// Reads the whole file, drops the header bytes by count without comparing them, gunzips
        /// the rest and decodes it as UTF-16 before deserializing. A file shorter than the header,
        /// bad gzip data or bad JSON is caught, logged and turned into null.
        /// </summary>
        public static SoftpaqDownloadSetting Decrypt(string filePath)
        {
            try
            {
                var dec2ReadBytes = new List<byte>(File.ReadAllBytes(filePath));
                dec2ReadBytes.RemoveRange(0, OmenCommandCenterByte.Length);
                var decompressedBytes = DecompressGzipBytes(dec2ReadBytes.ToArray());
                // Encoding.Unicode is little-endian UTF-16, the same encoding used to measure the
                // header length.
                return JsonConvert.DeserializeObject<SoftpaqDownloadSetting>(Encoding.Unicode.GetString(decompressedBytes));
            }
            catch (Exception exception)
            {
                OMENEventSource.Log.Error("SoftpaqDownloadSetting (Decrypt) : " + exception.Message);
                return null;
            }
        }

        /// <summary>
        /// The gzip stream must be disposed before ToArray so its final block and trailer reach
        /// destinationStream, which is why the inner using ends first.
        /// </summary>
        private static byte[] CompressAsGzipBytes(byte[] source)
        {
            using (var sourceStream = new MemoryStream(source))
            {
                using (var destinationStream = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(destinationStream, CompressionMode.Compress))
                        sourceStream.CopyTo(gzipStream);
                    return destinationStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Wraps the input for decompression and copies all of its output into a growing memory
        /// stream.
        /// </summary>
        private static byte[] DecompressGzipBytes(byte[] input)
        {
            using (var sourceStream = new MemoryStream(input))
            {
                using (var destinationStream = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
                        gzipStream.CopyTo(destinationStream);
                    return destinationStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns null both when the file doesn't exist and when reading or parsing fails; only
        /// the failure case is logged.
        /// </summary>
        public static SoftpaqDownloadSetting Load(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    var contents = File.ReadAllText(filePath);
                    return JsonConvert.DeserializeObject<SoftpaqDownloadSetting>(contents);
                }
            }
            catch (Exception exception)
            {
                OMENEventSource.Log.Error("SoftpaqDownloadSetting (Load) : " + exception.Message);
            }
            return null;
        }

        /// <summary>
        /// Same parsing as Load, but from text already in memory; parse errors are logged and give
        /// null.
        /// </summary>
        public static SoftpaqDownloadSetting Convert(string fileContents)
        {
            try
            {
                return JsonConvert.DeserializeObject<SoftpaqDownloadSetting>(fileContents);
            }
            catch (Exception exception)
            {
                OMENEventSource.Log.Error("SoftpaqDownloadSetting (Convert) : " + exception.Message);
                return null;
            }
        }
    }
}
