/*
 * Discovers widget plugins on disk. Each immediate subdirectory must hold a DLL named after the
 * subdirectory. Its exported plugin types are instantiated and kept only if their UWPPFN folder
 * exists under the user's local Packages folder. The kept plugins are wrapped in OverlayWidget and
 * returned sorted by Order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace OMENOverlayLib.Models
{
    public class OverlayWidgetPluginManager
    {
        public static List<OverlayWidget> LoadPlugins(string path)
        {
            List<OverlayWidget> widgets = new List<OverlayWidget>();

            DirectoryInfo directory = new DirectoryInfo(path);
            // A missing folder yields an empty list rather than an exception.
            if (!directory.Exists)
            {
                return widgets;
            }

            DirectoryInfo[] subDirectories = directory.GetDirectories();
            foreach (DirectoryInfo subDir in subDirectories)
            {
                try
                {
                    // For a subdirectory named Foo, the file loaded is Foo\Foo.dll. A missing
                    // file, a load failure or a constructor exception lands in the catch and skips
                    // the rest of that subdirectory, while widgets already added from it stay.
                    Type[] types = Assembly.LoadFrom(Path.Combine(subDir.FullName, $"{subDir.Name}.dll")).GetExportedTypes();
                    foreach (Type type in types)
                    {
                        if (typeof(OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin).IsAssignableFrom(type))
                        {
                            // CreateInstance needs a public parameterless constructor on the
                            // plugin type.
                            OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin widget = (OMENOverlay.OverlayPluginCommon.IOverlayWidgetPlugin)Activator.CreateInstance(type);

                            // We only supported UWP plugin now.
                            if (Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages", widget.UWPPFN)))
                            {
                                widgets.Add(new OverlayWidget(widget));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _ = e.Message;
                }
            }

            // List.Sort is not stable, so widgets with equal Order may come out in either relative
            // order.
            widgets.Sort((x, y) =>
            {
                return x.CompareTo(y);
            });

            return widgets;
        }
    }
}
