/*
 * Hosts a tip's content in a borderless, transparent, auto-sized window that has an owner and
 * stays out of the taskbar. When the window itself gets keyboard focus it passes that focus to its
 * content. On each activation it focuses InitialFocusElement if one is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVEVO.Omen.Shared.UI.Tutorials
{
    class TipWindow : Window
    {
        internal TipWindow(Window owner, UIElement content)
        {
            ShowInTaskbar = false;

            SizeToContent = SizeToContent.WidthAndHeight;

            WindowStyle = WindowStyle.None;

            AllowsTransparency = true;

            Background = new SolidColorBrush(Colors.Transparent);

            Content = content;

            Owner = owner;
        }

        internal UIElement InitialFocusElement
        {
            get;
            set;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            // Forwards focus only when the window itself is the new focus, so focus moving within
            // the content is not pulled back.
            if (e.NewFocus == this && Content is FrameworkElement contentAsFramework)
            {
                Keyboard.Focus(contentAsFramework);
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            InitialFocusElement?.Focus();
        }
    }
}
