/*
 * Virtual camera commands; SwitchCamera through SetZoomSize take the values 0 to 12.
 */
namespace IXVEVO.Omen.Core.Common.VirtualCamera.Enum
{
	public enum PipeCommand
	{
		SwitchCamera,
		SwitchEffect,
		ShowCameraSettings,
		SetCompModeOn,
		SetBlurStrength,
		SetBgImg,
		SetMode,
		SetDenoiseStrength,
		SetModeSuperRes,
		SetResolution,
		SetIsPreview,
		SetIsFlip,
		SetZoomSize,
		/// <summary>
		/// BgStart jumps to 0x1001 (4097), and BgStop follows as 4098.
		/// </summary>
		BgStart = 0x1001,
		BgStop
	}
}
