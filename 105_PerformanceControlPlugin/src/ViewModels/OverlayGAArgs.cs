/*
 * Holds an action and a label as strings, assigned once by the constructor and read-only to
 * outside code.
 */
using System;

namespace PerformanceControlPlugin.ViewModels
{
    public class OverlayGAArgs
    {
        public string Action { get; private set; }
        public string Label { get; private set; }

        public OverlayGAArgs(string action, string label)
        {
            Action = action;
            Label = label;
        }
    }
}
