/*
 * Holds the effect shown at power-on in the same bindable, serializable form as a configured item,
 * but with fewer fields: id, mode, paths and FPS. Unlike the configured item, its IsChecked flag
 * is written by Json.NET; only the two commands are skipped. Its end-of-media command rewinds and
 * replays the MediaElement it is given, with the same 100 ms wait and GIF rule.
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
    public class LCDPowerOnEffectItem : BindableBase
    {
        public string LCDEffectItemId { get; set; } = string.Empty;

        public string LCDEffectMode { get; set; } = string.Empty;

        private List<string> _currentPath = new List<string>();
        public List<string> CurrentPath
        {
            get { return _currentPath; }
            set { SetProperty(ref _currentPath, value); }
        }

        /// <summary>
        /// No JsonIgnore here, so the checked state is saved and restored with the item.
        /// </summary>
        public bool IsChecked { get; set; }

        public int LCDEffectFPS { get; set; } = 25;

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
        public DelegateCommand<object> MediaElementEndedCommand
            => _mediaElementEndedCommand ?? (_mediaElementEndedCommand = new DelegateCommand<object>(MediaElementEnded));

        public LCDPowerOnEffectItem()
        {
        }

        public LCDPowerOnEffectItem(LCDEffectItem item)
        {
            LCDEffectItemId = item.LCDEffectItemId;
            LCDEffectMode = item.LCDEffectMode;
            // Shares the source item's list instance rather than copying it; monitor, clock and
            // slide show settings are not carried over.
            CurrentPath = item.LCDCurrentSourcePath;
            LCDEffectFPS = item.LCDCurrentFPS;
        }
        public LCDPowerOnEffectItem(string guid) { LCDEffectItemId = guid; }

        private void MediaElementEnded(object obj)
        {
            // Blocks the calling thread for 100 ms. The argument must be a MediaElement, and the
            // mode test is case-sensitive.
            Thread.Sleep(100);
            MediaElement mediaElement = obj as MediaElement;
            //set mediaElement repeat play
            if (LCDEffectMode == "GIF")
            {
                // A GIF rewinds to 1 ms. Any other mode rewinds to zero.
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
