/*
 * Supplies factory chassis lighting defaults read from an embedded JSON resource. The resource is
 * one of two, chosen by DeviceModel.IsNvStudio. The defaults are read-only: setters and
 * SetAnimationData do nothing. ChassisUserSettingLoadingHelper receives this helper as its
 * fallback.
 */
using IXVEVO.Omen.Background.DraxLightingBg.Enums;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows.Media;

namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public class ChassisDefaultSettingLoadingHelper : IChassisSettingHelper
	{
		/// <summary>
		/// Static, so each construction replaces the defaults seen by every instance.
		/// </summary>
		private static ChassisDefaultJson _chassisDefault;

		public ChassisLightingMode LightingMode
		{
			get
			{
				return _chassisDefault.LightingMode;
			}
			// Assignments are ignored, so this value always comes from the loaded JSON.
			set
			{
			}
		}

		public SolidColorBrush StaticColorBrush
		{
			get
			{
				return _chassisDefault.StaticColorBrush;
			}
			set
			{
			}
		}

		public ChassisDefaultSettingLoadingHelper()
		{
			string content = string.Empty;
			content = (DeviceModel.IsNvStudio ? "IXVEVO.Omen.Core.Model.DataStructure.JSON.DrxNvStudioChassisDefaultSetting.json" : "IXVEVO.Omen.Core.Model.DataStructure.JSON.DrxChassisDefaultSetting.json");
			((object)this).LogInfo("DRX: ChassisDefaultSettingLoadingHelper.ctor  " + content);
			// If reading or parsing fails, this empty object stays, with the mode at its enum
			// default and the brush and animation data null.
			_chassisDefault = new ChassisDefaultJson();
			try
			{
				using (Stream stream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure(content))
				{
					_chassisDefault = JsonConvert.DeserializeObject<ChassisDefaultJson>(new StreamReader(stream).ReadToEnd());
				}
			}
			catch (Exception ex)
			{
				((object)this).LogError("DRX: ChassisDefaultSetting exception " + ex.Message);
			}
		}

		public ChassisLightingAnimationInfo GetAnimationData()
		{
			// A copy is returned so that callers cannot change the shared defaults.
			return _chassisDefault.AnimationData.Clone() as ChassisLightingAnimationInfo;
		}

		public void SetAnimationData(ChassisLightingAnimationInfo animationData)
		{
		}
	}
}
