/*
 * Carries an action string and a label string set by the constructor; the setters are private, so
 * outside code can only read them.
 */
namespace OMENOverlayLib.Models
{
    public class OverlayGAArgs
    {
        public string Action { get; private set; }

        public string Label { get; private set; }

        public OverlayGAArgs(string action, string label)
        {
            this.Action = action;
            this.Label = label;
        }
    }
}
