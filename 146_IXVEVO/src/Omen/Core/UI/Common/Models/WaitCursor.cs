/*
 * Shows the wait cursor for the lifetime of the object. Construction saves the current override
 * cursor and sets the wait cursor, and Dispose restores the saved one. Both steps run
 * synchronously on the application dispatcher, so the object can be created and disposed from a
 * non-UI thread.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class WaitCursor : IDisposable
    {
        private Cursor _preCursor;

        public WaitCursor()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _preCursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }));
        }

        public void Dispose()
        {
            Application.Current.Dispatcher.Invoke(new Action(() => Mouse.OverrideCursor = _preCursor));
        }
    }
}
