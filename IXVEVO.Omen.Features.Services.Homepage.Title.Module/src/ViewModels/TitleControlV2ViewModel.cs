using System.Collections.ObjectModel;
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Structs;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using Resources = IXVEVO.Omen.Core.UI.Common.Properties.Resources;

namespace IXVEVO.Omen.Features.Services.Homepage.Title.Module.ViewModels
{
    /// <summary>
    /// View model of the title bar. The main window reports the area bound to this exact type as
    /// its caption, and finds the maximize and restore buttons by their AutomationPropertyName.
    /// </summary>
    public class TitleControlV2ViewModel : BindableBase
    {
        private readonly MenuItem _maximizeButton;
        private readonly MenuItem _normalizeButton;

        public TitleControlV2ViewModel()
        {
            var command = new DelegateCommand<string>(OnTitleButton);
            _maximizeButton = CreateButton(Resources.Maximize, command);
            _normalizeButton = CreateButton(Resources.Normalize, command);
            TitleButtons.Add(CreateButton(Resources.Minimize, command));
            TitleButtons.Add(_maximizeButton);
            TitleButtons.Add(_normalizeButton);
            TitleButtons.Add(CreateButton(Resources.Close, command));
            OnWindowStateChanged(System.Windows.Application.Current?.MainWindow?.WindowState ?? WindowState.Normal);
            Mediator.EventAggregator.GetEvent<WindowStateChangedEvent>().Subscribe(OnWindowStateChanged);
        }

        public ObservableCollection<MenuItem> TitleButtons { get; } = new ObservableCollection<MenuItem>();

        private static MenuItem CreateButton(string name, DelegateCommand<string> command)
        {
            return new MenuItem { MenuName = name, MenuData = name, AutomationPropertyName = name, MenuCommand = command, MenuEnabled = true, MenuVisibility = true };
        }

        /// <summary>
        /// Maximize shows while the window is not maximized, restore while it is.
        /// </summary>
        private void OnWindowStateChanged(WindowState state)
        {
            _maximizeButton.MenuVisibility = state != WindowState.Maximized;
            _normalizeButton.MenuVisibility = state == WindowState.Maximized;
        }

        private void OnTitleButton(string name)
        {
            var window = System.Windows.Application.Current?.MainWindow;
            if (window == null)
            {
                return;
            }

            if (name == Resources.Minimize)
            {
                window.WindowState = WindowState.Minimized;
            }
            else if (name == Resources.Maximize)
            {
                window.WindowState = WindowState.Maximized;
            }
            else if (name == Resources.Normalize)
            {
                window.WindowState = WindowState.Normal;
            }
            else if (name == Resources.Close)
            {
                // Closed by the main window, unless the shown page keeps it open.
                OmenWindowCloseEvent.Instance.Publish(new OmenWindowCloseArgs { Sender = this });
            }
        }
    }
}
