namespace IXVEVO.Omen.Background.DraxLightingBg.Starmade
{
	/// <summary>
	/// Value stored under "KbLightingMode": 1 is static colour and 2 is animation, as in the
	/// keyboard registry table of RegistryConst. A missing value reads as 0, lights off.
	/// </summary>
	public enum RegistryLightMode
	{
		LightOff = 0,
		Color = 1,
		Animation = 2
	}

	/// <summary>
	/// Stored "Scheme" of an animation effect. A multi-colour scheme sends no colour list, so the
	/// device uses its own palette; a gradient sends the saved colours.
	/// </summary>
	public enum LightingScheme
	{
		MultiColor = 0,
		Gradient = 1
	}

	/// <summary>
	/// Stored "Theme" of an animation effect, sent as the show mode when no colours are sent.
	/// </summary>
	public enum LightingTheme
	{
		DiagonalUpward = 0
	}

	/// <summary>
	/// Stored "Direction", sent as the controller's direction byte (Directions of McuSDK2).
	/// </summary>
	public enum LightingDirection
	{
		Counterclockwise = 7
	}

	/// <summary>
	/// Stored "Size", sent as the controller's ripple size (0 small, 1 medium, 2 big).
	/// </summary>
	public enum LightingSize
	{
		Big = 2
	}

	/// <summary>
	/// Controller effect byte: audio pulse is LIGHTING_EFFECT_TYPE_AUDIO_PULSE (0x0E), the command
	/// that effect number 9 maps to in StarmadeKbLightingEffectCommandHelper.
	/// </summary>
	public enum LightingEffect
	{
		AudioPulse = 0x0E
	}
}
