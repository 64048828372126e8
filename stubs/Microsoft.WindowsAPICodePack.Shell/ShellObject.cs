// Stands in for Windows API Code Pack's ShellObject / ShellFile (Microsoft.WindowsAPICodePack.Shell).
// Reads the properties the callers use without the Windows shell: System.DateModified from the file
// system, System.Software.ProductName and System.Copyright from the file's version resource.
// System.Media.Duration needs a media decoder, which this replacement lacks: its value is empty.
using System;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        internal ShellObject(string path)
        {
            Properties = new ShellProperties(path);
        }

        public ShellProperties Properties { get; }

        public static ShellObject FromParsingName(string parsingName)
        {
            return new ShellFile(parsingName);
        }

        public void Dispose()
        {
        }
    }

    public class ShellFile : ShellObject
    {
        internal ShellFile(string path) : base(path)
        {
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }
    }
}
