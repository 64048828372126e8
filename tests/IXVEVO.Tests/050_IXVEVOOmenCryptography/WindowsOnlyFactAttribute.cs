using System;
using Xunit;

namespace IXVEVO.Tests.Cryptography
{
    /// <summary>
    /// A fact that needs the Windows Runtime (Windows.Security.Cryptography, SystemIdentification);
    /// it is reported as skipped elsewhere.
    /// </summary>
    public sealed class WindowsOnlyFactAttribute : FactAttribute
    {
        public WindowsOnlyFactAttribute()
        {
            if (!OperatingSystem.IsWindows())
                Skip = "Needs the Windows Runtime crypto APIs (Windows only).";
        }
    }
}
