/*
 * Media control that plays an announcement video from an application resource. Play copies the
 * resource named by Source into a fixed temp.mp4 file in a per-user cache folder and plays that
 * file. Status records 1 while playing and 2 after Pause, which lets the next Play resume instead
 * of copying again. The mute buttons set both the media element and IsMuted.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for AnnouncementDialogMediaPlayer.xaml
    /// </summary>
    public partial class AnnouncementDialogMediaPlayer : UserControl
    {
        /// <summary>
        /// Each property callback writes the new value back through the CLR setter, which stores
        /// the value the property already holds.
        /// </summary>
        public static readonly DependencyProperty _coverImageSourceProperty =
            DependencyProperty.Register("CoverImageSource", typeof(string), typeof(AnnouncementDialogMediaPlayer),
                new PropertyMetadata(null,
                    (s, e) =>
                    {
                        AnnouncementDialogMediaPlayer me = (AnnouncementDialogMediaPlayer)s;
                        me.CoverImageSource = (string)e.NewValue;
                    }));


        public static readonly DependencyProperty _sourceProperty =
            DependencyProperty.Register("Source", typeof(string), typeof(AnnouncementDialogMediaPlayer),
                new PropertyMetadata(null,
                    (s, e) =>
                    {
                        AnnouncementDialogMediaPlayer me = (AnnouncementDialogMediaPlayer)s;
                        me.Source = (string)e.NewValue;
                    }));

        public static readonly DependencyProperty _isMutedProperty =
            DependencyProperty.Register("IsMuted", typeof(bool), typeof(AnnouncementDialogMediaPlayer),
                new PropertyMetadata(false,
                    (s, e) =>
                    {
                        AnnouncementDialogMediaPlayer me = (AnnouncementDialogMediaPlayer)s;
                        me.IsMuted = (bool)e.NewValue;
                    }));

        /// <summary>
        /// Status starts at 0; the handlers below set 1 on play and 2 on pause.
        /// </summary>
        public static readonly DependencyProperty _statusProperty =
            DependencyProperty.Register("Status", typeof(int), typeof(AnnouncementDialogMediaPlayer),
                new PropertyMetadata(0,
                    (s, e) =>
                    {
                        AnnouncementDialogMediaPlayer me = (AnnouncementDialogMediaPlayer)s;
                        me.Status = (int)e.NewValue;
                    }));

        public AnnouncementDialogMediaPlayer()
        {
            InitializeComponent();
        }

        public string CoverImageSource
        {
            get => (string)GetValue(_coverImageSourceProperty);
            set => SetValue(_coverImageSourceProperty, value);
        }

        public string Source
        {
            get => (string)GetValue(_sourceProperty);
            set => SetValue(_sourceProperty, value);
        }

        public bool IsMuted
        {
            get => (bool)GetValue(_isMutedProperty);
            set => SetValue(_isMutedProperty, value);
        }

        public int Status
        {
            get => (int)GetValue(_statusProperty);
            set => SetValue(_statusProperty, value);
        }

        /// <summary>
        /// Copies the media resource to a fixed temp.mp4 file and plays it from there. A play after
        /// Pause resumes the loaded copy; any other play closes and overwrites the previous copy.
        /// </summary>
        private void Play_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resuming requires both a paused state and media already loaded; otherwise the
                // resource is copied again.
                if (Status == 2 && mediaPlayer.Source != null)
                {
                    mediaPlayer.Play();
                    Status = 1;
                    return;
                }

                // Source must be a URI that Application.GetResourceStream accepts; a null result
                // skips playback without changing Status.
                StreamResourceInfo streamInfo = Application.GetResourceStream(new Uri(Source));

                if (streamInfo != null)
                {
                    string mediaFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\AppData\\Local\\Packages\\AD2F1837.OMENCommandCenter_v10z8vjag6ke6\\LocalCache\\Local\\HPOMEN", "Announcement");
                    if (!Directory.Exists(mediaFolder))
                    {
                        Directory.CreateDirectory(mediaFolder);
                    }

                    string mediaFile = Path.Combine(mediaFolder, "temp.mp4");

                    // The current media is closed before the file is deleted and rewritten at the
                    // same path.
                    mediaPlayer.Close();
                    File.Delete(mediaFile);
                    using (var fileStream = File.Create(mediaFile))
                    {
                        streamInfo.Stream.CopyTo(fileStream);
                    }

                    mediaPlayer.Source = new Uri(mediaFile);
                    mediaPlayer.Play();
                    Status = 1;
                }
            }
            catch(Exception ex)
            {
                // Failures are logged and not rethrown, and Status keeps its previous value.
                this.LogError(ex.Message, "Play_Click");
            }
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayer.Pause();
            Status = 2;
        }

        /// <summary>
        /// Copies in 1024-byte chunks until Read returns 0, writing only the bytes each read
        /// returned.
        /// </summary>
        internal void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[1024];

            int length;
            while ((length = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, length);
            }
        }

        /// <summary>
        /// Sets the element and the dependency property together, so anything bound to IsMuted
        /// matches the player.
        /// </summary>
        private void VolumeClose_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayer.IsMuted = true;
            IsMuted = true;
        }

        private void VolumeOpen_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayer.IsMuted = false;
            IsMuted = false;
        }
    }
}
