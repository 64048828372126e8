/*
 * Keeps the user's chassis lighting settings in the current user's registry, under a Chassis key
 * with Animation and Static subkeys. The constructor reads the mode, the animation JSON and the
 * static color. Any failure makes it write every value again from the given default helper. After
 * that, each setter writes through to the registry at once.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Enums;
using IXVEVO.Omen.Core.UI.Common.Converter;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class ChassisUserSettingLoadingHelper : IChassisSettingHelper
	{
		private const string keyPath = "SOFTWARE\\IXVEVO\\OMEN Ally\\DraxLighting\\Chassis";

		private const string keyLightingMode = "CurrentLightingMode";

		private const string animationPath = "Animation";

		private const string keyAnimationInfo = "AnimationInformation";

		private const string staticPath = "Static";

		private const string keyStaticBrush = "StaticBrush";

		/// <summary>
		/// Opened in the constructor with write access and kept open for the life of the object, so
		/// every setter can write without opening the key again.
		/// </summary>
		private RegistryKey _regPath;

		private RegistryKey _regAnimationPath;

		private RegistryKey _regStaticPath;

		private ChassisLightingMode _lightingMode;

		private SolidColorBrush _staticColor;

		private ChassisLightingAnimationInfo _animationData;

		public ChassisLightingMode LightingMode
		{
			get
			{
				return _lightingMode;
			}
			set
			{
				_lightingMode = value;
				// Stored as the enum's integer value, which the constructor reads back with an int
				// cast.
				_regPath.SetValue("CurrentLightingMode", (int)_lightingMode);
			}
		}

		public SolidColorBrush StaticColorBrush
		{
			get
			{
				return _staticColor;
			}
			set
			{
				_staticColor = value;
				// Stored as the color's string form, for example "#FFFF0000" for opaque red, and
				// parsed back by KBAdvColorConverter.
				_regStaticPath.SetValue("StaticBrush", _staticColor.Color.ToString());
			}
		}

		public ChassisUserSettingLoadingHelper(IChassisSettingHelper theDefaultSetting)
		{
			try
			{
				_regPath = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\DraxLighting\\Chassis", true);
				_regAnimationPath = _regPath.CreateSubKey("Animation");
				_regStaticPath = _regPath.CreateSubKey("Static");
				// The unboxing cast throws when the value is missing or is not an int, as on first
				// run, and that sends control to the catch.
				_lightingMode = (ChassisLightingMode)(int)_regPath.GetValue("CurrentLightingMode");
				string text = _regAnimationPath.GetValue("AnimationInformation") as string;
				if (text == null)
				{
					// Missing animation JSON falls back to the defaults without writing them to
					// the registry.
					_animationData = theDefaultSetting.GetAnimationData();
				}
				else
				{
					_animationData = JsonConvert.DeserializeObject<ChassisLightingAnimationInfo>(text);
				}
				string strSource = _regStaticPath.GetValue("StaticBrush") as string;
				_staticColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(strSource);
			}
			catch
			{
				_regPath = Registry.CurrentUser.CreateSubKey("SOFTWARE\\IXVEVO\\OMEN Ally\\DraxLighting\\Chassis", true);
				_regAnimationPath = _regPath.CreateSubKey("Animation");
				_regStaticPath = _regPath.CreateSubKey("Static");
				// Assigning through the properties writes the defaults to the registry as well.
				LightingMode = theDefaultSetting.LightingMode;
				_animationData = theDefaultSetting.GetAnimationData();
				// Persists the default animation data as JSON; SetAnimationData stores its own
				// clone of it.
				SetAnimationData(AnimationData);
				StaticColorBrush = theDefaultSetting.StaticColorBrush;
			}
		}

		public ChassisLightingAnimationInfo GetAnimationData()
		{
			// Returns a copy, so callers' edits take effect only through SetAnimationData.
			return _animationData.Clone() as ChassisLightingAnimationInfo;
		}

		public void SetAnimationData(ChassisLightingAnimationInfo animationData)
		{
			// Stores a copy of the argument, whereas the AnimationData setter keeps the caller's
			// object itself.
			_animationData = animationData.Clone() as ChassisLightingAnimationInfo;
			string value = JsonConvert.SerializeObject(_animationData);
			_regAnimationPath.SetValue("AnimationInformation", value);
		}

		public ChassisLightingAnimationInfo AnimationData
		{
			get
			{
				return _animationData;
			}
			set
			{
				_animationData = value;
				string value2 = JsonConvert.SerializeObject(_animationData);
				_regAnimationPath.SetValue("AnimationInformation", value2);
			}
		}
	}
}
