using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using System;
using System.IO;

namespace IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService
{
    /// <summary>
    /// One value kept in a file of the shared profiles folder (the publisher cache folder that
    /// foreground and background share). Writing it from one process calls the callback in every
    /// process that watches it.
    /// </summary>
    public abstract class SharedFileNotifier : IDisposable
    {
        private readonly string _filePath;
        private readonly Action _callback;
        private FileSystemWatcher _watcher;

        protected SharedFileNotifier(string fileName, Action callback, string folderPath = null)
        {
            folderPath = folderPath ?? LocalProfileProvider.SHARED_PROFILES_FOLDER;
            _filePath = Path.Combine(folderPath, fileName);
            _callback = callback;
            _watcher = new FileSystemWatcher(folderPath, fileName) { NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName };
            _watcher.Changed += OnFileChanged;
            _watcher.Created += OnFileChanged;
            _watcher.EnableRaisingEvents = true;
        }

        protected string Read()
        {
            try
            {
                return File.Exists(_filePath) ? File.ReadAllText(_filePath) : string.Empty;
            }
            catch (IOException ex)
            {
                this.LogError($"{_filePath} not read: {ex.Message}");
                return string.Empty;
            }
        }

        protected void Write(string value)
        {
            try
            {
                File.WriteAllText(_filePath, value);
            }
            catch (IOException ex)
            {
                this.LogError($"{_filePath} not written: {ex.Message}");
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            _callback?.Invoke();
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
        }
    }
}
