/*
 * Rate-our-app panel built as a WPF command source, mirroring the feedback panel. Command,
 * CommandParameter and CommandTarget are dependency properties whose change callbacks push each
 * new value into the RateOurAppControlViewModel held as RootGrid's DataContext. Replacing Command
 * also moves the control's CanExecuteChanged subscription from the old command to the new one. The
 * defaults are null and WPF calls change callbacks only when the value actually changes, so the
 * view model's fields are untouched until a host sets a non-null value.
 */
using IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.Views
{
    public partial class RateOurAppControl : UserControl, ICommandSource
    {
        /// <summary>
        /// Read from RootGrid's DataContext right after InitializeComponent. The callbacks
        /// dereference it, so that DataContext has to be a RateOurAppControlViewModel.
        /// </summary>
        private RateOurAppControlViewModel _vm;
        /// <summary>
        /// Remembers which delegate was added to the current command's CanExecuteChanged, so the
        /// next change can detach it.
        /// </summary>
        private EventHandler _canExecuteEventHandler;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RateOurAppControl origin = d as RateOurAppControl;
            if (origin != null)
            {
                // The subscription is moved first; then the view model gets the new command, or
                // null when the new value isn't an ICommand.
                origin.HookupCommand(e.OldValue as ICommand, e.NewValue as ICommand);
                origin._vm.Command = e.NewValue as ICommand;
            }
        }

        private bool HookupCommand(ICommand oldCommand, ICommand newCommand)
        {
            // Detaches the old command, creates and stores a new delegate, and attaches it only
            // when the new command is non-null; it always returns true.
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= _canExecuteEventHandler;
            }
            {
                EventHandler _localHandler = new EventHandler(CanExecuteChanged);
                _canExecuteEventHandler = _localHandler;
            }
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += _canExecuteEventHandler;
            }
            return true;
        }

        private void CanExecuteChanged(object sender, EventArgs e)
        {
            // Routed commands are queried with CommandTarget as the routing origin, and others
            // ignore the target; nothing happens while Command is null.
            if (Command != null)
            {
                RoutedCommand command = Command as RoutedCommand;
                if (command != null)
                    command.CanExecute(CommandParameter, CommandTarget);
                else
                    Command.CanExecute(CommandParameter);
            }
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RateOurAppControl c = (RateOurAppControl)d;
            // Any object is accepted and forwarded as it is, including null.
            c._vm.CommandParameter = e.NewValue;
        }

        private static void OnCommandTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RateOurAppControl c = (RateOurAppControl)d;
            // The property is typed IInputElement, so the as-cast yields either that element or
            // null.
            c._vm.CommandTarget = e.NewValue as IInputElement;
        }

        /// <summary>
        /// The DependencyProperty for the Command property.
        /// Flags:              none
        /// Default Value:      null
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
                DependencyProperty.Register(
                        nameof(Command),
                        typeof(ICommand),
                        typeof(RateOurAppControl),
                        new PropertyMetadata(null,
                                new PropertyChangedCallback(OnCommandChanged)));

        /// <summary>
        /// The DependencyProperty for the CommandParameter property.
        /// Flags:              none
        /// Default Value:      null
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
                DependencyProperty.Register(
                        nameof(CommandParameter),
                        typeof(object),
                        typeof(RateOurAppControl),
                        new PropertyMetadata(null,
                                new PropertyChangedCallback(OnCommandParameterChanged)));

        /// <summary>
        /// The DependencyProperty for the CommandTarget property.
        /// Flags:              none
        /// Default Value:      null
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
                DependencyProperty.Register(
                        nameof(CommandTarget),
                        typeof(IInputElement),
                        typeof(RateOurAppControl),
                        new PropertyMetadata(null,
                                new PropertyChangedCallback(OnCommandTargetChanged)));

        /// <summary>
        /// InitializeComponent has to run first, since RootGrid exists only after the XAML loads.
        /// </summary>
        public RateOurAppControl()
        {
            InitializeComponent();
            _vm = RootGrid.DataContext as RateOurAppControlViewModel;
        }
    }
}
