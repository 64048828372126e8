using System;
using System.IO;
using OMENOverlayLib.Models;
using Xunit;

namespace IXVEVO.Tests.Overlay
{
    /// <summary>
    /// The overlay scans &lt;root&gt;\&lt;Name&gt;\&lt;Name&gt;.dll for widget plug-ins. The real plug-ins derive their
    /// views from WPF types, which do not load on Linux, so this covers the scan's skipping rules.
    /// </summary>
    public class OverlayWidgetPluginManagerTests
    {
        [Fact]
        public void FoldersWithoutAUsablePluginAreSkipped()
        {
            string root = Path.Combine(Path.GetTempPath(), "ovl-plugins-" + Guid.NewGuid().ToString("N"));
            Assert.Empty(OverlayWidgetPluginManager.LoadPlugins(root));
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "EmptyFolder"));
                Directory.CreateDirectory(Path.Combine(root, "Broken"));
                File.WriteAllText(Path.Combine(root, "Broken", "Broken.dll"), "not an assembly");
                Directory.CreateDirectory(Path.Combine(root, "Misnamed"));
                File.WriteAllText(Path.Combine(root, "Misnamed", "Other.dll"), "not an assembly");

                Assert.Empty(OverlayWidgetPluginManager.LoadPlugins(root));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
