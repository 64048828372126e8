/*
 * Describes where a downloadable package sits on an FTP server, and stores that description as a
 * small file. The file holds a fixed prefix (the UTF-16 bytes of a keyword) followed by
 * gzip-compressed UTF-16 JSON. Encrypt builds that file from a plain text file, and Decrypt
 * reverses it into a SoftpaqSetting. Decrypt returns null when the file is absent or any step
 * throws. FileFullPath chooses between FileName and TestFileName by comparing the running
 * application's version with TestVersion. It then joins the chosen server root, FolderName and
 * that name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using System.IO.Compression;

namespace IXVEVO.Omen.Features.Services.Install.Installer.Module.Models
{
    public class SoftpaqSetting
    {
        private const string SoftpaqPath = @"ftp://ftp.vendor.example/pub/softpaq";
        public const string OmenPath = @"ftp://ftp.vendor.example/pub/caps-softpaq/Omen";

        public string FileFullPath
        {
            // The test file is chosen only when the running version is strictly newer than
            // TestVersion, compared by major, then minor, then build; revision is ignored. For
            // example, running 1.2.3 against test 1.2.2 gives TestFileName, while 1.2.3 against
            // 1.2.3 or 1.3.0 gives FileName. An empty TestVersion always gives FileName.
            get
            {
                var useTestFile = false;
                if (!string.IsNullOrEmpty(TestVersion))
                {
                    var currentVersion = Application.ResourceAssembly.GetName().Version;
                    var testVersion = Version.Parse(TestVersion);

                    if (currentVersion.Major > testVersion.Major)
                        useTestFile = true;
                    else if (currentVersion.Major == testVersion.Major && currentVersion.Minor > testVersion.Minor)
                        useTestFile = true;
                    else if (currentVersion.Major == testVersion.Major && currentVersion.Minor == testVersion.Minor && currentVersion.Build > testVersion.Build)
                        useTestFile = true;
                }
                var fileName = useTestFile ? TestFileName : FileName;
                var fileFullPath = Path.Combine(UseOmenFTP ? OmenPath : SoftpaqPath, FolderName, fileName);
                this.LogInfo("SuperInstaller softpaq file full path : " + fileFullPath);
                return fileFullPath;
            }
        }
        /// <summary>
        /// These are public fields so JsonConvert can fill them in Decrypt; any JSON property that
        /// is missing keeps the default shown here.
        /// </summary>
        public string FileName = string.Empty;
        public string FolderName = string.Empty;
        public bool UseOmenFTP = true;
        public string TestVersion = string.Empty;
        public string TestFileName = string.Empty;

        public static void Encrypt(string sourcePath, string targetPath)
        {
            try
            {
                using (StreamReader sr = new StreamReader(sourcePath))
                {
                    string plainText = sr.ReadToEnd();
                    // Encoding.Unicode is UTF-16 little-endian, and Decrypt must decode with the
                    // same encoding after decompressing.
                    var compressedSource = CompressAsGzipBytes(Encoding.Unicode.GetBytes(plainText));

                    List<byte> encryptContent = new List<byte>();
                    // The prefix is 19 characters, so 38 bytes; GetBytes writes no byte-order
                    // mark, and Decrypt strips exactly this many bytes.
                    encryptContent.AddRange(OmenCommandCenterByte);
                    encryptContent.AddRange(compressedSource);

                    File.WriteAllBytes(targetPath, encryptContent.ToArray());
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failed call may leave the target file
                // unwritten or unchanged.
                OMENEventSource.Log.Error($"SoftpaqSetting (Encrypt) : " + e.Message);
            }
        }

        public static SoftpaqSetting Decrypt(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    var decryptContent = new List<byte>(File.ReadAllBytes(filePath));
                    // The leading bytes are dropped by length only, without comparing them to the
                    // prefix. A file shorter than 38 bytes makes RemoveRange throw, which the
                    // catch turns into null.
                    decryptContent.RemoveRange(0, OmenCommandCenterByte.Length);

                    var decompressedBytes = DecompressGzipBytes(decryptContent.ToArray());

                    // Deserializing the JSON text "null" also yields null here.
                    return JsonConvert.DeserializeObject<SoftpaqSetting>(Encoding.Unicode.GetString(decompressedBytes));
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"SoftpaqSetting (Decrypt) : " + e.Message);
            }
            return null;
        }

        private static readonly string OmenCommandCenterKeyword = "OMEN Command Center";
        /// <summary>
        /// Static initializers run in textual order, so OmenCommandCenterKeyword is already set
        /// when this line runs.
        /// </summary>
        private static readonly byte[] OmenCommandCenterByte = Encoding.Unicode.GetBytes(OmenCommandCenterKeyword);

        private static byte[] CompressAsGzipBytes(byte[] source)
        {
            using (var sms = new MemoryStream(source))
            {
                using (var dms = new MemoryStream())
                {
                    // The gzip stream must be disposed before dms.ToArray, because disposing
                    // flushes the last block and the gzip footer; reading dms inside this block
                    // would give a truncated archive.
                    using (GZipStream gzip = new GZipStream(dms, CompressionMode.Compress))
                    {
                        sms.CopyTo(gzip);
                    }
                    return dms.ToArray();
                }
            }
        }

        private static byte[] DecompressGzipBytes(byte[] input)
        {
            using (var sms = new MemoryStream(input))
            {
                using (var dms = new MemoryStream())
                {
                    using (GZipStream gzip = new GZipStream(sms, CompressionMode.Decompress))
                    {
                        // Decompression reads the whole gzip stream into dms before the array is
                        // returned; input that is not gzip throws, and Decrypt catches that.
                        gzip.CopyTo(dms);
                    }
                    return dms.ToArray();
                }
            }
        }
    }
}
