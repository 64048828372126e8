/*
 * Plays a notification sound, but only when both a feature toggle and a registry-stored setting
 * allow it. It prefers a WAV file in the user's local application data cache and otherwise plays a
 * sound embedded in the executing assembly. The existence check, the registry setting and the
 * feature flag are each virtual, so a subclass can replace any of the three checks.
 */
using System.IO;
using IXVEVO.Omen.Core.Utilities;
using System.Media;
using System.Reflection;

namespace NotificationCommonLib.Utility
{
    public class NotificationCustomSound
    {
        public static readonly string audioFileDirPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), $"HPOmenServices\\AudioCache\\NotificationSounds");
        public static readonly string audioFilePath = Path.Combine(audioFileDirPath, "NotificationMessageSound.wav");
        private const string NOTIFICATION_SOUND_ENABLED = "NotificationSoundEnabled";
        private bool _isNotificationSoundEnabled;

        public virtual bool IsFileExist => File.Exists(audioFilePath);

        public void PlayDefaultNotificationSound()
        {
            // The feature flag is checked first, and && short-circuits, so the registry is not
            // read when the flag is off.
            if (UserNotificationFeatureFlag() && IsNotificationSoundEnabled)
            {
                SoundPlayer soundPlayer = new SoundPlayer();
                if (IsFileExist)
                {
                    soundPlayer.SoundLocation = audioFilePath;
                }
                else
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    soundPlayer.Stream = assembly.GetManifestResourceStream(@"IXVEVO.Omen.Core.Common.Asset.DefaultNotificationSound.wav");
                }
                soundPlayer.Play();
            }
        }


        public virtual bool IsNotificationSoundEnabled
        {
            get
            {
                // If the value is missing or is not "true"/"false" in any letter case, TryParse
                // fails and sets the field to false, which keeps the sound off.
                bool.TryParse(NotificationStore.ReadValueFromRegistry(NOTIFICATION_SOUND_ENABLED), out _isNotificationSoundEnabled);
                return _isNotificationSoundEnabled;
            }
        }

        internal virtual bool UserNotificationFeatureFlag()
        {
            return FeatureToggle.Instance.ShouldEnableUserNotification();
        }
    }

}
