/*
 * Groups seven constant string keys, each equal to its own member's name, covering system metrics
 * and a vertical-orientation setting.
 */
namespace OMENOverlayLib.Models
{
    public static class ConfigID
    {
        public const string CPU = @"CPU";
        public const string GPU = @"GPU";
        public const string RAM = @"RAM";
        public const string FPS = @"FPS";
        public const string NET_UP = @"NET_UP";
        public const string NET_DOWN = @"NET_DOWN";
        public const string VERTICAL_ORIENTATION = @"VERTICAL_ORIENTATION";
    }
}
