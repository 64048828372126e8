/*
 * Holds one widget's overlay settings: a screen position, a transparency flag that starts true, a
 * shown interval that starts at 10, and always-lock and always-show flags that start false.
 */
using System;
using System.Windows;

namespace OMENOverlay.OverlayPluginCommon
{
    public class OverlayWidgetSetting
    {
        public Point Position { get; set; }

        public Boolean Transparency { get { return _transparency; } set { if (_transparency != value) { _transparency = value; } } }

        public int ShownInterval { get => _shownInterval; set => _shownInterval = value; }

        const int DefaultShownInterval = 10;

        Boolean _alwaysLock = false;

        Boolean _alwaysShow = false;

        Boolean _transparency = true;

        /// <summary>
        /// The setter for ShownInterval stores any int as given, so zero or negative values are not
        /// rejected here.
        /// </summary>
        int _shownInterval = DefaultShownInterval;

        public Boolean AlwaysLock { get => _alwaysLock; set => _alwaysLock = value; }

        public Boolean AlwaysShow { get => _alwaysShow; set => _alwaysShow = value; }
    }
}
