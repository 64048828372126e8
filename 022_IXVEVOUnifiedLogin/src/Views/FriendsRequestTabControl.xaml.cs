/*
 * Code-behind for a control that shows friend requests in a tree view. It keeps a typed reference
 * to its view model, refreshed whenever DataContext changes, and stops repeated clicks from
 * reaching the tree.
 */
using System.IO.Compression;
using System.Resources;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.ViewModels;
using Microsoft.Win32;
using XamlAnimatedGif;


namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsRequestTabControl.xaml
    /// </summary>
    public partial class FriendsRequestTabControl : UserControl
    {
        private FriendsRequestTabControlViewModel _vm;
        public FriendsRequestTabControl()
        {
            InitializeComponent();

            if (_vm != null)
                DataContext = _vm;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast yields null when the new context is of another type, so _vm is then
            // null.
            _vm = DataContext as FriendsRequestTabControlViewModel;
        }

        //Overrides the double click bug so it's impossible to double click an item inside a treeview
        private void TreeView_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A second press in quick succession has ClickCount 2 and a third has 3; single
            // presses pass through untouched.
            if (e.ClickCount > 1)
            {
                e.Handled = true;
            }
        }
    }
}
