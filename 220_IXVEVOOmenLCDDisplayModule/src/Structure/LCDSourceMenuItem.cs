/*
 * Extends the shared menu item model with a delete command assigned from outside, an upload button
 * visibility that starts Collapsed, and a lazily created command that loops a media element when
 * it ends.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Microsoft.Win32;
using System;
using System.Threading;

namespace IXVEVO.Omen.LCDDisplayModule.Structure
{
    public class LCDSourceMenuItem : IXVEVO.Omen.Core.UI.Common.Models.MenuItem
    {
        private DelegateCommand<object> _menuObjDelCommand;

        /// <summary>
        /// Starts null with a public setter, so the owner must assign it before a bound delete can
        /// run.
        /// </summary>
        public DelegateCommand<object> MenuObjDelCommand
        {
            get
            {
                return _menuObjDelCommand;
            }
            set
            {
                SetProperty(ref this._menuObjDelCommand, value);
            }
        }
        private DelegateCommand<object> _mediaElementEndedCommand;
        public DelegateCommand<object> MediaElementEndedCommand
        {
            get
            {
                // Created on first read and reused, so every binding sees the same command
                // instance.
                return _mediaElementEndedCommand ??= new DelegateCommand<object>(MediaElementEnded);
            }
        }
        private Visibility _uploadButtonEnabled = Visibility.Collapsed;
        public Visibility UploadButtonEnabled
        {
            get
            {
                return _uploadButtonEnabled;
            }
            set
            {
                SetProperty(ref _uploadButtonEnabled, value);
            }
        }
        private void MediaElementEnded(object obj)
        {
            // Blocks the calling thread for 100 ms before the rewind.
            Thread.Sleep(100);
            // The command parameter must be a MediaElement; any other value leaves this null and
            // the position assignment throws.
            var mediaElement = obj as MediaElement;
            // The loop rule depends on the inherited MenuData, not on an effect mode. Only the
            // exact text "GIF" rewinds to 1 ms. Every other value rewinds to zero.
            if (MenuData == "GIF")
            {
                mediaElement.Position = TimeSpan.FromMilliseconds(1);
            }
            else
            {
                mediaElement.Position = TimeSpan.Zero;
            }
            // Setting LoadedBehavior to Play after the seek restarts playback from the new
            // position.
            mediaElement.LoadedBehavior = MediaState.Play;
        }
    }
}
