/*
 * Holds the bindable state for one configured LCD display item: its menu label, effect mode, media
 * source path, slideshow entries, theme images, placement box and angle, plus menu commands and
 * button visibilities. Field-backed properties go through Prism SetProperty so bound views
 * refresh, while auto-properties change silently. An item is either built empty with a 240 by 240
 * box at 120,120 or copied from an LCDEffectItemSetting with position and size multiplied by a
 * scale. When a bound media element finishes, the ended command rewinds and restarts it, so videos
 * and GIFs loop.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.LCDDisplay.Structs;
using Prism.Commands;
using Prism.Mvvm;
using Microsoft.Win32;
using System;
using System.Threading;
using IXVEVO.Omen.LCDDisplayModule.Events;

namespace IXVEVO.Omen.LCDDisplayModule.Structure
{
    /// <summary>
    /// SetProperty compares the old and new value with default equality, so assigning an equal
    /// value raises no PropertyChanged.
    /// </summary>
    [Serializable]
    public class LCDConfiguredItem : BindableBase
    {
        /// <summary>
        /// Auto-property with no change notification; the scaling constructor copies it from the
        /// setting.
        /// </summary>
        public bool IsDefaultSource { get; set; }
        private string _menuName;
        public string MenuName
        {
            get => _menuName;
            set
            {
                SetProperty(ref this._menuName, value);
            }
        }
        public string LCDEffectItemSettingId { get; set; } = string.Empty;
        private string _lcdEffectMode = string.Empty;
        public string LCDEffectMode
        {
            get => _lcdEffectMode;
            set
            {
                SetProperty(ref this._lcdEffectMode, value);
            }
        }
        private bool _menuChecked = false;
        public bool MenuChecked
        {
            get => _menuChecked;
            set
            {
                SetProperty(ref this._menuChecked, value);
            }
        }
        private string _sourcePath = string.Empty;
        public string SourcePath
        {
            get => _sourcePath;
            set
            {
                SetProperty(ref this._sourcePath, value);
            }
        }
        private List<LCDEffectItemSetting> _slideShowItemList = new List<LCDEffectItemSetting>();

        /// <summary>
        /// List equality is by reference, so adding or removing entries in place raises no
        /// PropertyChanged; only assigning a different list instance does.
        /// </summary>
        public List<LCDEffectItemSetting> SlideShowItemList
        {
            get => _slideShowItemList;
            set
            {
                SetProperty(ref this._slideShowItemList, value);
            }
        }

        public string SystemMonitorTheme { get; set; } = string.Empty;

        public List<string> SystemMonitorModeList { get; set; } = new ();
        private ImageSource _systemMonitorSource;
        public ImageSource SystemMonitorSource
        {
            get => _systemMonitorSource;
            set
            {
                SetProperty(ref this._systemMonitorSource, value);
            }
        }
        public string ClockTheme { get; set; } = string.Empty;
        private ImageSource _clockSource;
        public ImageSource ClockSource
        {
            get => _clockSource;
            set
            {
                SetProperty(ref this._clockSource, value);
            }
        }
        /// <summary>
        /// Original sizes are copied unscaled, unlike the Configured_ box values.
        /// </summary>
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }
        private double _configured_X = 120;
        public double Configured_X
        {
            get => _configured_X;
            set
            {
                SetProperty(ref this._configured_X, value);
            }
        }
        private double _configured_Y = 120;
        public double Configured_Y
        {
            get => _configured_Y;
            set
            {
                SetProperty(ref this._configured_Y, value);
            }
        }
        private double _configured_Width = 240;
        public double Configured_Width
        {
            get => _configured_Width;
            set
            {
                SetProperty(ref this._configured_Width, value);
            }
        }
        private double _configured_Height = 240;
        public double Configured_Height
        {
            get => _configured_Height;
            set
            {
                SetProperty(ref this._configured_Height, value);
            }
        }
        /// <summary>
        /// The angle is never scaled and starts at 0.
        /// </summary>
        private double _configured_Angle;

        public double Configured_Angle
        {
            get => _configured_Angle;
            set
            {
                SetProperty(ref this._configured_Angle, value);
            }
        }
        /// <summary>
        /// The apply, edit and delete commands start null and have public setters, so the owner
        /// must assign them before a bound menu can invoke them.
        /// </summary>
        private DelegateCommand<object> _menuApplyCommand;

        public DelegateCommand<object> MenuApplyCommand
        {
            get
            {
                return _menuApplyCommand;
            }
            set
            {
                SetProperty(ref this._menuApplyCommand, value);
            }
        }
        private DelegateCommand<object> _menuEditCommand;

        public DelegateCommand<object> MenuEditCommand
        {
            get
            {
                return _menuEditCommand;
            }
            set
            {
                SetProperty(ref this._menuEditCommand, value);
            }
        }
        private DelegateCommand<object> _menuDelCommand;

        public DelegateCommand<object> MenuDelCommand
        {
            get
            {
                return _menuDelCommand;
            }
            set
            {
                SetProperty(ref this._menuDelCommand, value);
            }
        }
        private DelegateCommand<object> _mediaElementEndedCommand;
        public DelegateCommand<object> MediaElementEndedCommand
        {
            get
            {
                // Built on first read and cached, so every binding gets the same command instance.
                return _mediaElementEndedCommand ??= new DelegateCommand<object>(MediaElementEnded);
            }
        }

        /// <summary>
        /// Despite the name this holds a Visibility, starting Collapsed.
        /// </summary>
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
        /// <summary>
        /// Left at the enum default, Visible, so the delete button shows until set otherwise.
        /// </summary>
        private Visibility _delButtonEnabled;
        public Visibility DelButtonEnabled
        {
            get
            {
                return _delButtonEnabled;
            }
            set
            {
                SetProperty(ref this._delButtonEnabled, value);
            }
        }
        public LCDConfiguredItem()
        {
        }

        /// <summary>
        /// Scale applies only to X, Y, Width and Height; for example X 100, Width 480 and scale 0.5
        /// give Configured_X 50 and Configured_Width 240. MenuName, LCDEffectMode and the commands
        /// keep their defaults.
        /// </summary>
        public LCDConfiguredItem(LCDEffectItemSetting setting, double scale = 1)
        {
            SourcePath = setting.SourcePath;
            OriginalWidth = setting.OriginalWidth;
            OriginalHeight = setting.OriginalHeight;
            Configured_X = setting.X * scale;
            Configured_Y = setting.Y * scale;
            Configured_Width = setting.Width * scale;
            Configured_Height = setting.Height * scale;
            Configured_Angle = setting.Angle;
            IsDefaultSource = setting.IsDefaultSource;
        }
        private void MediaElementEnded(object obj)
        {
            // Blocks the calling thread for 100 ms before touching the element.
            Thread.Sleep(100);
            // The command parameter must be a MediaElement; anything else yields null here and the
            // position assignment below throws.
            var mediaElement = obj as MediaElement;

            // Exact, case-sensitive match, so "gif" or any other text takes the zero-seek branch.
            if (LCDEffectMode == "GIF")
            {
                // GIF mode rewinds to 1 ms instead of seeking to zero.
                mediaElement.Position = TimeSpan.FromMilliseconds(1);
            }
            else
            {
                mediaElement.Position = TimeSpan.Zero;
            }
            // Setting LoadedBehavior to Play after the seek starts playback again from the new
            // position.
            mediaElement.LoadedBehavior = MediaState.Play;
        }
    }
}
