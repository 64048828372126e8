using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule
{
    /// <summary>
    /// Window helpers of the monitor lighting pages.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// The windows stacked over the main window (dialogs and panels opened by the pages), the
        /// last opened first. The main window is not part of the stack.
        /// </summary>
        public static IEnumerable<Window> GetWindowStackOrderByZIndex()
        {
            var application = Application.Current;
            if (application == null)
            {
                return Enumerable.Empty<Window>();
            }

            return application.Windows.OfType<Window>()
                .Where(w => w != application.MainWindow)
                .Reverse()
                .ToList();
        }
    }
}
