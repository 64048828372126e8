/*
 * Holds a screen string fixed at construction; it is not an EventArgs type.
 */
namespace IXVEVO.Omen.Shared.UI.Tutorials.Events
{
    public sealed class TutorialScreenEvents
    {
		public TutorialScreenEvents(string screen)
		{
			Screen = screen;
		}

		public string Screen { get;  }
	}
}
