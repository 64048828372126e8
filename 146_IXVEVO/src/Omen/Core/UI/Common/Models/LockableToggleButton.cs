/*
 * Toggle button that ignores user toggling while LockToggle is true; LockToggle defaults to false.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class LockableToggleButton : ToggleButton
    {
        public static readonly DependencyProperty LockToggleProperty = DependencyProperty.Register("LockToggle", typeof(bool), typeof(LockableToggleButton), new UIPropertyMetadata(false));

        public bool LockToggle
        {
            get => (bool)GetValue(LockToggleProperty);
            set => SetValue(LockToggleProperty, value);
        }

        protected override void OnToggle()
        {
            // Returning before base.OnToggle keeps IsChecked unchanged on click; setting IsChecked
            // directly still works because that bypasses OnToggle.
            if (LockToggle)
            {
                return;
            }
            base.OnToggle();
        }
    }
}
