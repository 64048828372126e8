/*
 * Fetches a zipped JSON configuration into a cache folder and unpacks it after path, type, size
 * and ratio checks. DownloadAndUnZip looks for tempfileName + ".json" in the utility's cache
 * folder. When that file is absent, it has the injected utility download the archive and hands the
 * saved path to ExtractZipSafely with the same folder as target. It returns the JSON path only
 * when the result is SUCCESS and the file now exists, and an empty string otherwise. The expected
 * path and the extraction target come from separate GetCacheFolder calls, so that method must
 * return one folder throughout.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System.IO.Compression;
using System.Threading.Tasks;
using CommonUtilities = IXVEVO.Omen.Core.Common.Utilities;
using System.IO;
using System;
using System.Diagnostics.CodeAnalysis;


namespace IXVEVO.Omen.Features.Services.Supports.Utility.Structure
{
    using Logger = IXVEVO.Omen.Core.Logger.OMENTrace;
    public class DownloadAndUnZipClass
    {
        private readonly Utility.IFileUpdateUtility _configUpdateUtility;
        private readonly string _configUrl;
        public DownloadAndUnZipClass(Utility.IFileUpdateUtility configUpdateUtility, string configUrl)
        {
            this._configUpdateUtility = configUpdateUtility;
            this._configUrl = configUrl;
        }
        [ExcludeFromCodeCoverage]
        public async Task<string> DownloadAndUnZip(string tempfileName)
        {
            Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Start for {tempfileName}");
            string cachePath = string.Empty;
            // Extraction must produce an entry with exactly this name at the archive root, or even
            // a SUCCESS result returns empty. For example, tempfileName "table" needs a top-level
            // entry "table.json".
            string tempDataPath = Path.Combine(_configUpdateUtility.GetCacheFolder(), tempfileName + ".json");
            try
            {
                // When the JSON already exists it is deleted instead and the call returns an empty
                // string, so only a call that downloads and extracts returns a path.
                if (!File.Exists(tempDataPath))
                {
                    Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Downloading {tempfileName} from AWS.");
                    // When a download fails and yields an empty path, as FileUpdateUtility does,
                    // ZipFile.OpenRead throws inside ExtractZipSafely. That happens outside its
                    // per-entry catch, so the exception ends in the catch below and the result
                    // stays empty.
                    string downloadedPath = await _configUpdateUtility.GetZIPConfigFromAWS(_configUrl, tempfileName);
                    Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Download complete. Extracting {downloadedPath}.");
                    ZipExtractResult res = ExtractZipSafely(downloadedPath, _configUpdateUtility.GetCacheFolder());
                    if(res == ZipExtractResult.SUCCESS)
                    {
                        if (File.Exists(tempDataPath))
                        {
                            cachePath = tempDataPath;
                            Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Extraction successful. Deleting {downloadedPath}.");
                            // Only this branch deletes the archive; the other outcomes leave it in
                            // the cache folder.
                            File.Delete(downloadedPath);
                        }
                        else
                        {
                            Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Extraction failed. {tempDataPath} does not exist.");
                        }
                    }
                    else
                    {
                        Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip Extraction fail {res.ToString()}. Deleting {downloadedPath}.");
                    }
                }
                else
                {
                    Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip File already exists: {tempDataPath}. Deleting it.");
                    File.Delete(tempDataPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip FAIL :: {ex}");
            }
            Logger.Log.Info($"SupportInfo Utility DownloadAndUnZip completed. Cache path: {cachePath}");
            return cachePath;
        }
        /// <summary>
        /// Checks each entry's target path, extension, inflated size and compression ratio, and
        /// extracts only when every check passed and the archive holds a single entry. The result
        /// variable spans all entries and is never reset. After one entry sets a failure code,
        /// later entries are still checked but not extracted, and the last code written is what
        /// returns.
        /// </summary>
        public ZipExtractResult ExtractZipSafely(string zipFilePath, string extractPath)
        {
            Logger.Log.Info($"SupportInfo utility ExtractZipSafely Extracting {zipFilePath} to {extractPath}.");

            ZipExtractResult extractresult = ZipExtractResult.NOT_RUN;
            using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
            {
                // Directory entries count too. With two or more entries nothing is extracted, and
                // NOT_RUN returns unless a check set another code.
                int size_archive = archive.Entries.Count;

                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    Logger.Log.Info($"SupportInfo utility ExtractZipSafely Extracting checking entry {entry.FullName}.");

                    try
                    {
                        // To solve ZIP slip vulnerability, we must prevent file access outside of the directory
                        string destinationPath = Path.GetFullPath(Path.Combine(extractPath, entry.FullName));

                        // Validate the path
                        if (!destinationPath.StartsWith(Path.TrimEndingDirectorySeparator(Path.GetFullPath(extractPath)) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                        {
                            // A failed check only records a code and does not skip the entry; the
                            // content is still read, so a later check can overwrite this code.
                            extractresult = ZipExtractResult.UNSAFE_FILE_PATH;
                        }

                        // Validate extension, only json file is allowed within the zip file
                        if (!entry.FullName.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                        {
                            extractresult = ZipExtractResult.UNSUPPORT_TYPE;
                        }

                        // Handle directories
                        if (Path.GetFileName(destinationPath).Length == 0)
                        {
                            // A name ending in a separator has an empty file name, so it is
                            // handled as a folder: created, with the content checks below skipped.
                            Directory.CreateDirectory(destinationPath);
                            continue;
                        }

                        bool checkCompressRatio = true;
                        bool checkSizeArchive = true;

                        // threshold combine max limit defind by fortify
                        int threshold_archive_size = 2; // archive counter is less than this value
                        // Applies to each entry alone, since the counter is declared inside the
                        // entry loop. The test is strict, so an entry of exactly 20,000,000 bytes
                        // fails.
                        int threshold_single_size = 20000000; // below 20 MB
                        // For example, an entry with a compressed length of 1,000 bytes fails once
                        // 12,000 inflated bytes are read, as 12 is not below 12.
                        double threshold_compress_ratio = 12; //below 12x size of it after decompress

                        int total_size_archive = 0;

                        // Extract the file
                        using (Stream str = entry.Open())
                        {
                            // The entry is read to the end only to measure it; ExtractToFile later
                            // reopens the entry for the actual write.
                            byte[] buf = new byte[1024];
                            int zEntryAmout = 0;
                            int totalSizeArchive = 0;
                            do
                            {
                                totalSizeArchive = str.Read(buf, 0, 1024);

                                zEntryAmout += totalSizeArchive;

                                total_size_archive += totalSizeArchive;

                                // A CompressedLength of 0 makes this Infinity or NaN, and both
                                // compare false below, which fails the ratio check.
                                double compressionRatio = (double)zEntryAmout / entry.CompressedLength;

                                // &= latches each flag: once a limit is crossed the flag stays
                                // false, although reading continues to the end of the entry.
                                checkCompressRatio &= compressionRatio < threshold_compress_ratio;
                                checkSizeArchive &= total_size_archive < threshold_single_size;
                            } while (totalSizeArchive > 0);
                        }
                        if (!checkCompressRatio)
                        {
                            Logger.Log.Info($"SupportInfo utility ExtractZipSafely CheckEntrySafe :: " +
                                $"FALSE, checkCompressRatio:{checkCompressRatio.ToString()}   " +
                                $"checkSizeArchive:{checkSizeArchive}");
                            extractresult = ZipExtractResult.INVALID_COMPRESS_RATIO;
                        }
                        if (!checkSizeArchive)
                        {
                            Logger.Log.Info($"SupportInfo utility ExtractZipSafely CheckEntrySafe :: " +
                                $"FALSE, checkCompressRatio:{checkCompressRatio.ToString()}   " +
                                $"checkSizeArchive:{checkSizeArchive}");
                            extractresult = ZipExtractResult.INVALID_ARCHIVE_SIZE;
                        }
                        if (extractresult == ZipExtractResult.NOT_RUN && size_archive < threshold_archive_size)
                        {
                            extractresult = ZipExtractResult.SUCCESS;
                            // This overload does not overwrite, so an existing file at the
                            // destination throws and is recorded as OTHER_EXCEPTION.
                            entry.ExtractToFile(destinationPath);
                        }
                    }
                    catch (Exception e)
                    {
                        extractresult = ZipExtractResult.OTHER_EXCEPTION;
                        Logger.Log.Info($"SupportInfo utility ExtractZipSafely CheckEntrySafe :: " +
                            $"Extracting checking entry {entry.FullName}. exception {e.ToString()}");
                    }
                }
            }
            Logger.Log.Info($"SupportInfo utility ExtractZipSafely CheckEntrySafe :: " +
                $"Extraction of {zipFilePath} completed.");
            return extractresult;
        }
    }

}
