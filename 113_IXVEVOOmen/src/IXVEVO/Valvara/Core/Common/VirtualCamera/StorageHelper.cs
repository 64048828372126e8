/*
 * Gives typed properties over a shared key-value store for camera and effect settings, most of
 * them mapped to one fixed string key. Getters read the raw object, return a built-in default when
 * the key is absent, and otherwise convert it. Strings are cast, bools and floats go through
 * ToString and Convert, enums go through Enum.TryParse, and the zoom value is unboxed. Setters
 * store the typed value as given. One tutorial flag goes through a separately constructed settings
 * provider instead of the store.
 */
using System;
using System.Globalization;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.VirtualCamera.Enum;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;

namespace IXVEVO.Omen.Core.Common.VirtualCamera
{
  public class StorageHelper
  {
    /// <summary>
    /// Key prefix: the index is appended directly, so index 2 gives the key
    /// UI_BACKGROUND_EFFECTS_IMAGE_PATH2.
    /// </summary>
    public const string UI_BACKGROUND_EFFECTS_IMAGE_PATH = "UI_BACKGROUND_EFFECTS_IMAGE_PATH";

    private readonly IStorage _storage;

    /// <summary>
    /// Constructed per instance here rather than passed in; only TutorialVirtualCameraShowed reads
    /// or writes it.
    /// </summary>
    private readonly IOmenCommandCenterSettingsProvider _valvaraCommandCenterRegistry = new OmenCommandCenterSettingsProvider(new WindowsRegistryService());

    /// <summary>
    /// storage is not null-checked, so a null store fails with a NullReferenceException on the
    /// first property access.
    /// </summary>
    public StorageHelper(IStorage storage)
    {
      _storage = storage;
    }

    #region Subscribe storage keys
    /// <summary>
    /// String getters cast directly: a missing key yields null, while a stored non-string value
    /// throws InvalidCastException.
    /// </summary>
    public string CameraSetting
    {
      get { return (string)_storage.GetValue("CameraSetting"); }
      set
      {
        _storage.SetValue("CameraSetting", value);
      }
    }

    public string ResolutionSetting
    {
      get { return (string)_storage.GetValue("ResolutionSetting"); }
      set
      {
        _storage.SetValue("ResolutionSetting", value);
      }
    }

    /// <summary>
    /// Nullable so callers can tell a never-stored state (null) from an explicit false.
    /// </summary>
    public bool? IsCameraOpen
    {
      get
      {
        bool? result = null;

        object res = _storage.GetValue("IsCameraOpen");
        if (res != null)
        {
          // Convert.ToBoolean accepts "True" or "False" in any letter case, which matches what a
          // stored bool's ToString produces; any other text throws FormatException.
          bool isCameraOpen = Convert.ToBoolean(res.ToString());
          result = isCameraOpen;
        }

        return result;
      }
      set
      {
        _storage.SetValue("IsCameraOpen", value);
      }
    }

    public string CameraStateList
    {
      get { return (string)_storage.GetValue("CameraStateList"); }
      set
      {
        _storage.SetValue("CameraStateList", value);
      }
    }

    public bool IsCameraFlip
    {
      get
      {
        bool result = false;

        object res = _storage.GetValue("IsCameraFlip");
        if (res != null)
        {
          result = Convert.ToBoolean(res.ToString());
        }

        return result;
      }
      set
      {
        _storage.SetValue("IsCameraFlip", value);
      }
    }

    public bool IsPreview
    {
      get
      {
        bool result = false;

        object res = _storage.GetValue("IsPreview");
        if (res != null)
        {
          result = Convert.ToBoolean(res.ToString());
        }

        return result;
      }
      set
      {
        _storage.SetValue("IsPreview", value);
      }
    }

    /// <summary>
    /// When parsing fails, Enum.TryParse writes the enum's zero value into result, so unreadable
    /// text does not keep the Off default set above. Numeric text such as "1" is also accepted.
    /// </summary>
    public Status BackgroundEffectsOnOff
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("BackgroundEffectsOnOff");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("BackgroundEffectsOnOff", value);
      }
    }

    public string BackgroundEffectsChecked
    {
      get { return (string)_storage.GetValue("BackgroundEffectsChecked"); }
      set
      {
        _storage.SetValue("BackgroundEffectsChecked", value);
      }
    }

    public float BackgroundEffectsStrength
    {
      get
      {
        // 0.5 is returned when nothing is stored under the key.
        float result = 0.5f;

        object res = _storage.GetValue("BackgroundEffectsStrength");
        if (res != null)
        {
          // Parsed with en-US rules, so the text must use a period as the decimal separator; for
          // example, "0.75" gives 0.75f.
          result = Convert.ToSingle(res.ToString(), new CultureInfo("en-US"));
        }

        return result;
      }
      set
      {
        _storage.SetValue("BackgroundEffectsStrength", value);
      }
    }

    public BackgroundEffectsLevel BackgroundEffectsLevel
    {
      get
      {
        // Same TryParse rule as the other enum getters: Quality is kept only when the key is
        // absent, or when the text parses to Quality.
        BackgroundEffectsLevel result = BackgroundEffectsLevel.Quality;

        object res = _storage.GetValue("BackgroundEffectsLevel");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("BackgroundEffectsLevel", value);
      }
    }

    public BackgroundEffectsType BackgroundEffectsType
    {
      get
      {
        BackgroundEffectsType result = BackgroundEffectsType.Remove;

        object res = _storage.GetValue("BackgroundEffectsType");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("BackgroundEffectsType", value);
      }
    }

    public string BackgroundEffectsImagePath
    {
      get { return (string)_storage.GetValue("BackgroundEffectsImagePath"); }
      set
      {
        _storage.SetValue("BackgroundEffectsImagePath", value);
      }
    }

    /// <summary>
    /// Returns null for an index never written; the index is not range-checked.
    /// </summary>
    public string GetUiBackgroundEffectsImagePath(int index)
    {
      return (string)_storage.GetValue($"{UI_BACKGROUND_EFFECTS_IMAGE_PATH}{index}");
    }

    /// <summary>
    /// Accepts any object, so the stored value need not be a string, but
    /// GetUiBackgroundEffectsImagePath's cast then throws for non-strings.
    /// </summary>
    public void SetUiBackgroundEffectsImagePath(int index, object value)
    {
      _storage.SetValue($"{UI_BACKGROUND_EFFECTS_IMAGE_PATH}{index}", value);
    }

    public Status AutoFrameOnOff
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("AutoFrameOnOff");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("AutoFrameOnOff", value);
      }
    }

    public int ZoomSizeValue
    {
      get
      {
        // 40 is the fallback when the key is absent.
        int result = 40;

        object res = _storage.GetValue("ZoomSizeValue");
        if (res != null)
        {
          // Unboxing cast: this succeeds only if the store returns a boxed int, and a string or
          // long would throw InvalidCastException.
          result = (int)res;
        }

        return result;
      }
      set
      {
        _storage.SetValue("ZoomSizeValue", value);
      }
    }

    public Status VideoNoiseRemovalOnOff
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("VideoNoiseRemovalOnOff");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("VideoNoiseRemovalOnOff", value);
      }
    }

    public Level VideoNoiseRemovalLevel
    {
      get
      {
        Level result = Level.Weak;

        object res = _storage.GetValue("VideoNoiseRemovalLevel");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("VideoNoiseRemovalLevel", value);
      }
    }

    public Status VideoSuperResolutionOnOff
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("VideoSuperResolutionOnOff");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("VideoSuperResolutionOnOff", value);
      }
    }

    public Level VideoSuperResolutionLevel
    {
      get
      {
        Level result = Level.Weak;

        object res = _storage.GetValue("VideoSuperResolutionLevel");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("VideoSuperResolutionLevel", value);
      }
    }
    public Status EyeContactOnOff
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("EyeContactOnOff");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("EyeContactOnOff", value);
      }
    }

    public Status FirstLaunchToast
    {
      get
      {
        Status result = Status.Off;

        object res = _storage.GetValue("FirstLaunchToast");
        if (res != null)
        {
          System.Enum.TryParse(res.ToString(), out result);
        }

        return result;
      }
      set
      {
        _storage.SetValue("FirstLaunchToast", value);
      }
    }

    public Status TutorialVirtualCameraShowed
    {
      get
      {
        Status result = Status.Off;

        // Read from the settings provider, not _storage: true maps to On, and anything else,
        // including the false default, maps to Off.
        if (_valvaraCommandCenterRegistry.GetBooleanValue("TutorialVirtualCameraShowed", false, null))
        {
          result = Status.On;
        }

        return result;
      }
      set
      {
        // Any status other than On is written as false.
        _valvaraCommandCenterRegistry.SetBooleanValue("TutorialVirtualCameraShowed", value == Status.On, null);
      }
    }
    #endregion
  }
}
