/*
 * Applies a picture mode by looking up its VCP 220 value in a fixed table. The HP enhance level
 * goes to VCP 238 only in NATIVE mode. GetDefaultData supplies the fallback mode,
 * DisplayPortHDR500, used for storage defaults.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Monitor;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Background.RathBg;

public class RathPictureControlHelper
{
	/// <summary>
	/// A mode missing from this table makes the indexer in SetPictureData throw
	/// KeyNotFoundException.
	/// </summary>
	private static Dictionary<PictureModes, int> _pictureModeData = new Dictionary<PictureModes, int>
	{
		{
			PictureModes.Bright,
			23
		},
		{
			PictureModes.DisplayPortHDR500,
			21
		},
		{
			PictureModes.GAMING,
			26
		},
		{
			PictureModes.HDMIHDR500,
			19
		},
		{
			PictureModes.DisplayPortHDR600,
			20
		},
		{
			PictureModes.Cozy,
			0
		},
		{
			PictureModes.Filmmaker,
			16
		},
		{
			PictureModes.NATIVE,
			29
		}
	};

	public static void SetPictureData(PictureModes mode, HPEnhanceLevel level, nint handle)
	{
		var gCCCode = 220u;
		var value = (uint)_pictureModeData[mode];
		MonitorVCPConfiguration.SetVCPValue(handle, gCCCode, value);
		// In every other mode the level argument is ignored.
		if (mode == PictureModes.NATIVE) SetHPEnhanceLevel(level, handle);
	}

	public static void SetHPEnhanceLevel(HPEnhanceLevel level, nint handle)
	{
		var gCCCode = 238u;
		var value = (uint)level;
		MonitorVCPConfiguration.SetVCPValue(handle, gCCCode, value);
	}

	public static PictureModes GetDefaultData()
	{
		return PictureModes.DisplayPortHDR500;
	}
}
