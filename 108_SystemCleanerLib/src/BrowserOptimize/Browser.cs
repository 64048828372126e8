using System.Collections.Generic;
using System.IO;
using SystemCleanerLib.CommonUtilities;

namespace SystemCleanerLib.BrowserOptimize
{
    /// <summary>
    /// A browser cleanup item. Besides its cache folders it deletes single files by name inside
    /// cacheDefault, listed per cache type name in junkFiles_Dictionary. Only the cache types in
    /// _cacheType are handled; null means all.
    /// </summary>
    public abstract class Browser : CleanObject
    {
        protected List<string> _cacheType;
        protected string cacheDefault;
        protected Dictionary<string, List<string>> junkFiles_Dictionary = new Dictionary<string, List<string>>();

        protected Browser(List<string> cacheType)
        {
            _cacheType = cacheType;
        }

        public void SetCacheType(List<string> cacheType)
        {
            _cacheType = cacheType;
        }

        public override List<FileObject> GetCacheDataList()
        {
            base.GetCacheDataList();
            if (!string.IsNullOrEmpty(cacheDefault) && Directory.Exists(cacheDefault) && junkFiles_Dictionary != null)
            {
                foreach (var junk in junkFiles_Dictionary)
                {
                    if (_cacheType != null && !_cacheType.Contains(junk.Key))
                        continue;
                    foreach (var name in junk.Value)
                    {
                        var file = new FileInfo(Path.Combine(cacheDefault, name));
                        if (file.Exists && !CleanFiles.Exists(x => x.FileFullName == file.FullName))
                            AddFile(file, junk.Key);
                    }
                }
                UpdateSize();
            }
            return CleanFiles;
        }
    }
}
