/*
 * Settings page entry that pairs a fixed name and content element with a bindable IsActive flag.
 */
using System.Windows;
using IXVEVO.Omen.SharedSettings.Prism;

namespace IXVEVO.Omen.SharedSettings.Registration
{
    public class PropertyPage : BindableBase, IPropertyPage
    {
        private bool _isActive;

        /// <summary>
        /// Name and Content are read-only after construction; only IsActive notifies bindings of
        /// changes.
        /// </summary>
        public string Name { get; }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }
        public FrameworkElement Content { get; }

        public PropertyPage(string name, FrameworkElement content)
        {
            Name = name;
            Content = content;
        }
    }
}
