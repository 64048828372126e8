/*
 * Manages a cache folder and the JSON and ZIP files kept in it. GetCacheFolder defaults the folder
 * to a VideoDataConfig subfolder beside the running executable, while SetCacheFolder replaces it
 * and creates the directory. The IO property binds a FileObject to whichever folder is current at
 * its first access. GetZIPConfigFromAWS saves downloaded bytes through that FileObject, and
 * ReplaceFile renames one JSON file over another inside Folder.
 */
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Net.Http;
using CommonUtilities = IXVEVO.Omen.Core.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Supports.Utility.Utility
{
    using Logger = IXVEVO.Omen.Core.Logger.OMENTrace;
    public class FileUpdateUtility : IFileUpdateUtility
    {
        private string _folder = String.Empty;
        private string _fileName = String.Empty;
        private FileObject _IO;

        [ExcludeFromCodeCoverage]
        public FileObject IO
        {
            get
            {
                if (_IO == null)
                {
                    // Created only once, so a later SetCacheFolder does not rebind it; set the
                    // folder before the first download or save.
                    _IO = new FileObject(GetCacheFolder());
                }
                return _IO;
            }
        }

        public string Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Reads Folder directly, so the path stays relative to the working directory until
        /// GetCacheFolder or SetCacheFolder has set a folder.
        /// </summary>
        public string FileFullName { get { return Path.Combine(Folder, _fileName + ".json"); } }

        public FileUpdateUtility(string TargetName)
        {
            FileName = TargetName;
        }

        public string GetCacheFolder()
        {
            // Only fills in the default path; the directory itself is created only by
            // SetCacheFolder.
            if (String.IsNullOrEmpty(Folder))
            {
                string exeFolder = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                string cacheFolder = Path.Combine(exeFolder, "VideoDataConfig");
                Folder = cacheFolder;
            }
            return Folder;
        }

        public string SetCacheFolder(string folder)
        {
            var directoryInfo = new DirectoryInfo(folder);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            Folder = folder;
            return Folder;
        }

        /// <summary>
        /// Download a ZIP config file from the given URL and save it to the cache folder.
        /// </summary>
        public async Task<string> GetZIPConfigFromAWS(string url, string saveName)
        {
            string cachePath = string.Empty;
            Logger.Log.Info("SupportInfo utility GetZIPConfigFromAWS Get " + saveName + " file from " + url);
            try
            {
                // Send the HTTP GET request
                HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(url);

                // Read the raw bytes from the response content
                byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                // The body is read before the status is checked. A failed status is only logged
                // and leaves the returned path empty, as does any exception.
                if (response.IsSuccessStatusCode)
                {
                    IO.SaveFile(saveName, bytes, "zip");
                    cachePath = IO.CurrentSaveFileFullName;
                    Logger.Log.Info("SupportInfo utility GetZIPConfigFromAWS Save " + saveName + " file to " + cachePath);
                }
                else
                {
                    Logger.Log.Info("SupportInfo utility GetZIPConfigFromAWS FAIL " + response.ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Log.Info("SupportInfo utility GetZIPConfigFromAWS " + ex.ToString());
            }
            return cachePath;
        }

        [ExcludeFromCodeCoverage]
        public bool ReplaceFile(string fileNameA, string fileNameB)
        {
            bool result = false;
            // Both names get ".json" appended and resolve inside Folder, so ("new", "live")
            // replaces Folder/live.json with Folder/new.json.
            string sourcePath = Path.Combine(Folder, fileNameA + ".json");
            string targetPath = Path.Combine(Folder, fileNameB + ".json");
            try
            {
                // The target is deleted first so that File.Move, which does not overwrite, can
                // succeed. After a successful move, the source delete below finds nothing to
                // remove.
                File.Delete(targetPath);
                if (!File.Exists(targetPath))
                {
                    File.Move(sourcePath, targetPath);
                }
                File.Delete(sourcePath);
                // Returns true only when the source is gone and the target exists; any IO
                // exception is logged and the method returns false.
                if (!File.Exists(sourcePath) && File.Exists(targetPath))
                {
                    Logger.Log.Info("SupportInfo utility Replace :: " + fileNameA + " ==> " + fileNameB + " file replaced");
                    result = true;
                }
            }
            catch (Exception e)
            {
                Logger.Log.Info("SupportInfo utility Replace :: " + e.ToString());
            }
            return result;
        }
    }
}
