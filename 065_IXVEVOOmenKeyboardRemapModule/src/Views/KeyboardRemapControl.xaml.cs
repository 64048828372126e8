using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.ViewModels;
using IXVEVO.Omen.KeyboardRemapModule.Views.Tutorials;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.ReleaseNotes.Controls;
using Prism.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.KeyboardRemapModule.Views
{
    /// <summary>
    /// Interaction logic for KeyboardRemapControl.xaml
    /// </summary>
    public partial class KeyboardRemapControl : UserControl
    {
        public KeyboardRemapControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// H is the shortcut for opening the tutorial. Handling it in the preview phase stops it
        /// before the list and its parents see it.
        /// </summary>
        private void KeyListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.H))
            {
                //Prevent H key tirggered to show Tutorial view from parent Grid.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key up is blocked as well as key down, so neither half of the press reaches the parent.
        /// </summary>
        private void KeyListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.H))
            {
                //Prevent H key tirggered to show Tutorial view from parent Grid.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Arrow keys would move the combo box selection and H would open the tutorial. Blocking
        /// them means only the mouse can change the selection.
        /// </summary>
        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Left) || e.Key.Equals(Key.Right) || e.Key.Equals(Key.Up) || e.Key.Equals(Key.Down) || e.Key.Equals(Key.H))
            {
                //Prevent key shortcut in ComboBox list
                e.Handled = true;
            }
        }
        /// <summary>
        /// Mirrors the key down filter; keep both lists the same or a key up will leak through.
        /// </summary>
        private void ComboBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Left) || e.Key.Equals(Key.Right) || e.Key.Equals(Key.Up) || e.Key.Equals(Key.Down) || e.Key.Equals(Key.H))
            {
                //Prevent key shortcut in ComboBox list
                e.Handled = true;
            }
        }
    }
}
