/*
 * Holds one configured LCD effect as a bindable, serializable record and restarts its media when
 * playback ends. It is filled either from an LCDEffectItem through the copying constructor or from
 * a bare id. Json.NET skips the checked flag and both commands when writing it. The end-of-media
 * command is built lazily. When run, it rewinds the MediaElement it receives and sets it to play
 * again, so the element passed in loops.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDConfiguredEffectItem : BindableBase
    {
        public string LCDEffectItemId { get; set; } = string.Empty;

        public string LCDEffectMode { get; set; } = string.Empty;

        private List<string> _currentPath = new List<string>();
        /// <summary>
        /// Raises a change notification only when a different list instance is assigned; adding to
        /// or removing from the list raises none.
        /// </summary>
        public List<string> CurrentPath
        {
            get { return _currentPath; }
            set { SetProperty(ref _currentPath, value); }
        }

        [JsonIgnore]
        public bool IsChecked { get; set; }

        public int LCDEffectFPS { get; set; } = 25;

        public List<string> SystemMonitorMode { get; set; } = new List<string>();

        public string SystemMonitorTheme { get; set; } = string.Empty;

        public string ClockTheme { get; set; } = string.Empty;

        public string SystemMonitorDuration { get; set; } = "1";

        public string SlideShowDuration { get; set; } = "1";

        [JsonIgnore]
        private DelegateCommand<object> _menuObjDelCommand;
        [JsonIgnore]
        public DelegateCommand<object> MenuObjDelCommand
        {
            get { return _menuObjDelCommand; }
            set { SetProperty(ref _menuObjDelCommand, value); }
        }

        [JsonIgnore]
        private DelegateCommand<object> _mediaElementEndedCommand;
        [JsonIgnore]
        public DelegateCommand<object> MediaElementEndedCommand => _mediaElementEndedCommand ?? (_mediaElementEndedCommand = new DelegateCommand<object>(MediaElementEnded));

        public LCDConfiguredEffectItem()
        {
        }
        public LCDConfiguredEffectItem(LCDEffectItem item)
        {
            LCDEffectItemId = item.LCDEffectItemId;
            LCDEffectMode = item.LCDEffectMode;
            // Assigns the source item's list instances, not copies, so later edits to CurrentPath
            // or SystemMonitorMode also show up in the LCDEffectItem.
            CurrentPath = item.LCDCurrentSourcePath;
            SlideShowDuration = item.SlideShowDuration;
            LCDEffectFPS = item.LCDCurrentFPS;
            SystemMonitorMode = item.SystemMonitorMode;
            SystemMonitorTheme = item.SystemMonitorTheme;
            SystemMonitorDuration = item.SystemMonitorDuration;
            ClockTheme = item.ClockTheme;
        }
        public LCDConfiguredEffectItem(string guid) { LCDEffectItemId = guid; }

        private void MediaElementEnded(object obj)
        {
            // Blocks the calling thread for 100 ms before rewinding. The argument must be a
            // MediaElement, and the mode check is an exact, case-sensitive match with "GIF".
            Thread.Sleep(100);
            MediaElement mediaElement = obj as MediaElement;
            //set mediaElement repeat play
            if (LCDEffectMode == "GIF")
            {
                // A GIF rewinds to 1 ms. Any other mode restarts at zero.
                mediaElement.Position = TimeSpan.FromMilliseconds(1);
            }
            else
            {
                mediaElement.Position = TimeSpan.Zero;
            }
            mediaElement.LoadedBehavior = MediaState.Play;
        }
    }
}
