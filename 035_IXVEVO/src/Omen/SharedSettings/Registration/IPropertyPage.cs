/*
 * A settings page supplies a name, an active flag and the WPF element to display.
 */
using System.Windows;

namespace IXVEVO.Omen.SharedSettings.Registration
{
    public interface IPropertyPage
    {
        string Name { get; }

        bool IsActive { get; set; }

        FrameworkElement Content { get; }
    }
}
