/*
 * Scales a Prism dialog's content to match the main window's scale and brings the dialog forward
 * when it loads. On Loaded the control walks up its logical parents to the element hosted directly
 * by a DialogWindow and caches it. It then reads the main window's WindowScale through cached
 * reflection and applies it to that element as a LayoutTransform.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.SharedSettings.DPI
{
    public class ScaledDialog : UserControl
    {
        /// <summary>
        /// The element whose Parent is the DialogWindow; found on the first successful Loaded and
        /// reused afterwards.
        /// </summary>
        private FrameworkElement _dialogElement;
        /// <summary>
        /// Found once; if the main window type has no such property it stays null and is looked up
        /// again on the next call.
        /// </summary>
        private PropertyInfo _windowScalePropertyInfo;

        private double _lastScale;

        public ScaledDialog()
        {
            this.Loaded += ScaledDialog_Loaded;
        }

        /// <summary>
        /// Returns the cached element if set; otherwise climbs Parent links from this control,
        /// stops at the first FrameworkElement whose Parent is a DialogWindow, and returns null
        /// when the chain ends or reaches a non-FrameworkElement.
        /// </summary>
        private FrameworkElement GetFrameWindow()
        {
            var result = _dialogElement;
            if (result == null)
            {
                object current = this;
                while (current != null)
                {
                    FrameworkElement parent = current as FrameworkElement;
                    if (parent != null && result == null)
                    {
                        if (parent.Parent != null && parent.Parent is DialogWindow)
                            result = parent;
                        else
                            current = parent.Parent;
                    }
                    else break;
                }
            }
            return result;
        }

        private void SetScaleFromMainWindow()
        {
            if (_dialogElement != null)
            {
                var window = Application.Current.MainWindow;
                if (window != null)
                {
                    var scale = 0.0;
                    try
                    {
                        if (_windowScalePropertyInfo == null)
                        {
                            // Read by reflection, so any main window type with a public instance
                            // WindowScale works, such as ValvaraDpiAwareWindow.
                            _windowScalePropertyInfo = window.GetType().GetProperty("WindowScale", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        }
                        _lastScale = scale;
                        // If the property is missing, GetValue is called on a null PropertyInfo
                        // and throws, so the catch sets scale to 0 and nothing is applied.
                        scale = Convert.ToDouble(_windowScalePropertyInfo.GetValue(window));
                    }
                    catch
                    {
                        scale = 0.0;
                    }
                    // Only a positive scale is applied; 0 means the read failed.
                    if (scale > 0.0 && scale != _lastScale)
                    {
                        _dialogElement.SetValue(LayoutTransformProperty, new ScaleTransform(scale, scale));
                    }
                }
            }
        }

        void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {
            _dialogElement = GetFrameWindow();
            SetScaleFromMainWindow();

            if (_dialogElement != null && _dialogElement.Parent != null)
            {
                // The cast holds because GetFrameWindow only picks an element whose Parent is a
                // DialogWindow.
                var window = (Window)((DialogWindow)_dialogElement.Parent);
                // Setting Topmost to true and then to false raises the dialog above other windows
                // without leaving it pinned on top.
                window.Topmost = true;
                window.Topmost = false;
            }
        }
    }
}
