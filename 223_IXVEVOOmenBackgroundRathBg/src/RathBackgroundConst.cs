namespace IXVEVO.Omen.Background.RathBg;

/// <summary>
/// Timing values in ms and VCP 244 value offsets. The helpers name some of these and use
/// matching literals for the rest.
/// </summary>
public class RathBackgroundConst
{
	public const string DeviceDoNotAvailable = "Device Do Not Available";

	public const int CommandDelayTime = 80;

	public const int AdaptiveSyncDelayTime = 3500;

	public const int PlugInDelayTime = 1500;

	public const int FPSCounterLocation_Offset = 512;

	public const int CrosshairStatus_Offset = 2560;

	public const int CrosshairColor_Offset = 2816;

	public const int CrosshairStyle_Offset = 4352;

	public const int FPSCounter_Reset = 3;

	/// <summary>
	/// 2565 is the crosshair offset 2560 + 5.
	/// </summary>
	public const int Crosshair_Reset = 2565;
}
