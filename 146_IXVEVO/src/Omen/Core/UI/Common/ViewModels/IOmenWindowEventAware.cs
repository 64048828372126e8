/*
 * Contract for a view model that answers whether a window close should be blocked, and hears each
 * window state change.
 */
using IXVEVO.Omen.Core.Common.Structs;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels;

public interface IOmenWindowEventAware
{
    bool IsBlockWindowClose(OmenWindowCloseArgs args);

    void WindowStateChange(WindowState state);
}
