using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SystemCleanerLib.CommonUtilities
{
    /// <summary>
    /// Base of every cleanup item. ReloadCacheFolders fills CleanFolders (folder path to cache
    /// type name); GetCacheDataList lists the files under those folders into CleanFiles and sums
    /// them into Size; Clean deletes the listed files.
    /// </summary>
    public abstract class CleanObject
    {
        private static readonly ConcurrentQueue<string> _failedCleanLog = new ConcurrentQueue<string>();

        /// <summary>
        /// Set to stop running scans and cleans of every item.
        /// </summary>
        public static bool Cancel { get; set; } = false;

        /// <summary>
        /// Files that could not be deleted since the last reset.
        /// </summary>
        public static List<string> FailedCleanLog => _failedCleanLog.ToList();

        public static void ResetFailedCleanLog()
        {
            while (_failedCleanLog.TryDequeue(out _))
            {
            }
        }

        public AppInfo Info { get; set; } = new AppInfo();
        public Dictionary<string, string> CleanFolders { get; set; } = new Dictionary<string, string>();
        public List<FileObject> CleanFiles { get; set; } = new List<FileObject>();
        public SizeObject Size { get; set; } = new SizeObject(0, 0);

        public abstract bool CheckInstall();

        public abstract Dictionary<string, string> ReloadCacheFolders();

        /// <summary>
        /// Adds an existing folder once; a missing folder is skipped.
        /// </summary>
        protected void AddCacheFolder(string path, CacheType type)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path) && !CleanFolders.ContainsKey(path))
            {
                CleanFolders.Add(path, type.ToString());
            }
        }

        public virtual List<FileObject> GetCacheDataList()
        {
            CleanFiles = new List<FileObject>();
            foreach (var folder in CleanFolders.ToList())
            {
                if (Cancel)
                    break;
                AddFolderFiles(new DirectoryInfo(folder.Key), folder.Value);
            }
            UpdateSize();
            return CleanFiles;
        }

        public SizeObject GetCacheDataSize()
        {
            GetCacheDataList();
            return Size;
        }

        public virtual void Clean()
        {
            foreach (var file in CleanFiles.ToList())
            {
                if (Cancel)
                    break;
                try
                {
                    File.Delete(file.FileFullName);
                }
                catch (Exception ex)
                {
                    _failedCleanLog.Enqueue(file.FileFullName);
                    this.LogError($"{Info.DisplayName} - Clean {file.FileFullName} exception : {ex.Message}");
                }
            }
        }

        public virtual async void CleanAsync()
        {
            await Task.Run(() => Clean());
        }

        protected void AddFile(FileInfo file, string cacheType)
        {
            CleanFiles.Add(new FileObject { FileCatagory = cacheType, FileFullName = file.FullName, Size = file.Length.ConvertSizePresent() });
        }

        protected void UpdateSize()
        {
            Size = CleanFiles.Sum(x => x.Size?.ActualSize ?? 0).ConvertSizePresent();
        }

        // Folders that cannot be read (in use, no access) are skipped, so the rest still counts.
        private void AddFolderFiles(DirectoryInfo directory, string cacheType)
        {
            try
            {
                foreach (var file in directory.EnumerateFiles())
                {
                    AddFile(file, cacheType);
                }
                foreach (var sub in directory.EnumerateDirectories())
                {
                    if (Cancel)
                        return;
                    if ((sub.Attributes & FileAttributes.ReparsePoint) == 0)
                        AddFolderFiles(sub, cacheType);
                }
            }
            catch (Exception ex)
            {
                this.LogError($"{Info.DisplayName} - GetCacheDataList {directory.FullName} exception : {ex.Message}");
            }
        }
    }
}
