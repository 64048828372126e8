/*
 * Holds an action and a label string, set once through the constructor and read-only to outside
 * code.
 */
using System;

namespace OMENOverlay.ViewModels
{
    public class OverlayGAArgs
    {
        public String Action { get; private set; }
        public String Label { get; private set; }

        public OverlayGAArgs(String action, String label)
        {
            this.Action = action;
            this.Label = label;
        }
    }
}
