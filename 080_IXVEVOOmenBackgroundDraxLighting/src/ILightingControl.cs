/*
 * Lifecycle and command contract for a lighting controller, from initialization and pipe messages
 * through reset, off and disposal.
 */
namespace IXVEVO.Omen.Background.DraxLightingBg
{
	public interface ILightingControl
	{
		void Initialize();

		void ResetLighting();

		void CancelLightingTask();

		void Dispose();

		void PipeReceiveMsg(object msg);

		void SetLightingOff();

		void SetLightingOnForOls();

		void CreateEasterEggData();
	}
}
