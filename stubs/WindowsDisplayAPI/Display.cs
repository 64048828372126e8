// Stands in for WindowsDisplayAPI's Device, Display, DisplaySetting and DisplayPossibleSetting.
// Plain stand-in: no display information is available, so GetDisplays() lists none.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WindowsDisplayAPI
{
    public abstract class Device
    {
        protected Device(string devicePath)
        {
            DevicePath = devicePath;
        }

        public virtual string DevicePath { get; }
    }

    public class Display : Device
    {
        protected Display(string devicePath, string displayName, string displayFullName, bool isGDIPrimary, DisplaySetting currentSetting)
            : base(devicePath)
        {
            DisplayName = displayName;
            DisplayFullName = displayFullName;
            IsGDIPrimary = isGDIPrimary;
            CurrentSetting = currentSetting;
        }

        public virtual string DisplayName { get; }
        public virtual string DisplayFullName { get; }
        public bool IsGDIPrimary { get; }
        public DisplaySetting CurrentSetting { get; }

        public static IEnumerable<Display> GetDisplays()
        {
            return Enumerable.Empty<Display>();
        }
    }

    public class DisplayPossibleSetting
    {
        protected DisplayPossibleSetting(Size resolution)
        {
            Resolution = resolution;
        }

        public Size Resolution { get; }
    }

    public class DisplaySetting : DisplayPossibleSetting
    {
        public DisplaySetting(Size resolution, Point position) : base(resolution)
        {
            Position = position;
        }

        public Point Position { get; }
    }
}

namespace WindowsDisplayAPI.DisplayConfig
{
    public class PathDisplayTarget
    {
        protected PathDisplayTarget(string devicePath)
        {
            DevicePath = devicePath;
        }

        public string DevicePath { get; }

        public static PathDisplayTarget[] GetDisplayTargets()
        {
            return new PathDisplayTarget[0];
        }
    }
}
