using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Common.DPI
{
    //This class is used to properly scale the Dialog windows displayed. 
    public class ScaledDialog : UserControl
    {
        private FrameworkElement _dialogElement;
        private System.Reflection.PropertyInfo _windowScalePropertyInfo;
        private double _lastScale;
        private readonly string WINDOW_SCALE = "WindowScale";

        /// <summary>
        /// Base constructor that sets up the event handler on laoding the window.
        /// </summary>
        public ScaledDialog()
        {            
            this.Loaded += ScaledDialog_Loaded;
        }

        /// <summary>
        /// Retrieves the root FrameworkElement which represents the entire window including the Window Title.
        /// </summary>
        /// <returns></returns>
        private FrameworkElement GetFrameWindow()
        {
            // Once found, the cached element is returned; the parent walk runs only while nothing
            // is cached.
            FrameworkElement dialogElement = _dialogElement;

            if (dialogElement == null)
            {
                //We iterate up the display chain until we run into the DialogWindow which allows us to find the Widnow containing the User Control. 
                DependencyObject depObj = this;
                // Walks logical parents and stops at the first non-FrameworkElement, returning
                // null when no DialogWindow parent is found.
                while (depObj != null)
                {
                    if (!(depObj is FrameworkElement)) break;
                    if ((depObj as FrameworkElement).Parent != null && (depObj as FrameworkElement).Parent is DialogWindow && dialogElement == null)
                    {
                        dialogElement = depObj as FrameworkElement;
                        break;
                    }
                    depObj = (depObj as FrameworkElement).Parent;
                }
            }
            return dialogElement;
        }

        /// <summary>
        /// Scales the dialog element based off the recieved value from the main window.
        /// </summary>
        private void SetScaleFromMainWindow()
        {
            if (_dialogElement != null)
            {
                var mainWindow = Application.Current.MainWindow;

                if (mainWindow != null)
                {
                    //Dynamically gets the scale values.
                    double scaleValue = 0;
                    try
                    {
                        if(_windowScalePropertyInfo == null)
                        {
                            // Looked up by reflection so any main window exposing a public
                            // WindowScale works; if the property is absent, the resulting
                            // exception is caught and the scale stays 0.
                            _windowScalePropertyInfo = mainWindow.GetType().GetProperty(WINDOW_SCALE, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                        }

                        _lastScale = scaleValue;
                        scaleValue = Convert.ToDouble(_windowScalePropertyInfo.GetValue(mainWindow));
                    }
                    catch
                    {
                        //If not suceussfull will be 0.
                        scaleValue = 0;
                    }                    

                    //Sets the scalevlaue if it is > 0.
                    if (scaleValue > 0 && scaleValue != _lastScale)
                    {
                        // Zero means the lookup failed, so the dialog then keeps its unscaled
                        // layout.
                        ScaleTransform scaleTransform = new ScaleTransform(scaleValue, scaleValue);
                        _dialogElement.SetValue(LayoutTransformProperty, scaleTransform);
                    }
                }
            }
        }

        private void ScaledDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, once the control sits inside its dialog window.
            _dialogElement = GetFrameWindow();
            SetScaleFromMainWindow();

            if (_dialogElement != null && _dialogElement.Parent != null)
            {
                // GetFrameWindow only returns an element whose parent is a DialogWindow, so this
                // cast holds.
                var dialogWindow = (Window)(DialogWindow)_dialogElement.Parent;
                // Setting and clearing Topmost brings the dialog to the front without leaving it
                // always on top.
                dialogWindow.Topmost = true;
                dialogWindow.Topmost = false;
            }
        }
    }
}
