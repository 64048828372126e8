/*
 * Reports, computed once and cached, whether code runs in a XAML designer, read from the
 * IsInDesignMode metadata default.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace IXVEVO.Omen.Xaml
{
    public static class DesignMode
    {
        /// <summary>
        /// A null default counts as false.
        /// </summary>
        private static readonly Lazy<bool> _lazyIsEnabled = new Lazy<bool>(() => ((bool?) DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(FrameworkElement)).Metadata.DefaultValue).GetValueOrDefault());

        public static bool IsEnabled => _lazyIsEnabled.Value;
    }
}
