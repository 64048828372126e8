/*
 * Code-behind for the widget container host. Its constructor only calls InitializeComponent to
 * build the XAML-defined content, and the class declares no fields, handlers or other behavior of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Windows.Interop;
using Prism.Events;
using IXVEVO.Omen.Core.Model;
using System.Reflection;
using System.Diagnostics.Eventing.Reader;
using IXVEVO.Omen.Features.Services.Homepage.Module.Events;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using System.Runtime.CompilerServices;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for WidgetContainerHostControlView.xaml
    /// </summary>
    public partial class WidgetContainerHostControlView : UserControl
    {
        public WidgetContainerHostControlView()
        {
            InitializeComponent();
        }
    }
}
