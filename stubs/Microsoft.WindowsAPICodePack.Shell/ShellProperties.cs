// Stands in for Windows API Code Pack's property system (Microsoft.WindowsAPICodePack.Shell.PropertySystem):
// ShellProperties.System with the properties the callers read, each a ShellProperty<T>.
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public class ShellProperty<T>
    {
        private readonly Lazy<T> _value;

        internal ShellProperty(Func<T> read)
        {
            _value = new Lazy<T>(read);
        }

        public T Value => _value.Value;

        public object ValueAsObject => Value;
    }

    public class ShellProperties
    {
        internal ShellProperties(string path)
        {
            System = new PropertySystem(path);
        }

        public PropertySystem System { get; }

        public class PropertySystem
        {
            private readonly Lazy<FileVersionInfo> _versionInfo;

            internal PropertySystem(string path)
            {
                _versionInfo = new Lazy<FileVersionInfo>(() => FileVersionInfo.GetVersionInfo(path));
                DateModified = new ShellProperty<DateTime?>(() => File.Exists(path) ? File.GetLastWriteTime(path) : (DateTime?)null);
                Copyright = new ShellProperty<string>(() => _versionInfo.Value.LegalCopyright);
                Software = new PropertySystemSoftware(new ShellProperty<string>(() => _versionInfo.Value.ProductName));
                Media = new PropertySystemMedia(new ShellProperty<ulong?>(() => null));
            }

            public ShellProperty<DateTime?> DateModified { get; }
            public ShellProperty<string> Copyright { get; }
            public PropertySystemSoftware Software { get; }
            public PropertySystemMedia Media { get; }
        }

        public class PropertySystemSoftware
        {
            internal PropertySystemSoftware(ShellProperty<string> productName)
            {
                ProductName = productName;
            }

            public ShellProperty<string> ProductName { get; }
        }

        public class PropertySystemMedia
        {
            internal PropertySystemMedia(ShellProperty<ulong?> duration)
            {
                Duration = duration;
            }

            /// <summary>Length in 100-nanosecond units; empty here, as no media decoder is present.</summary>
            public ShellProperty<ulong?> Duration { get; }
        }
    }
}
