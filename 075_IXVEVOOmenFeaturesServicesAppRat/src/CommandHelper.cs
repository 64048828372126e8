/*
 * Executes a command the way a WPF command source would: it does nothing for null, runs routed
 * commands from the target, and runs other commands with the parameter only.
 */
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.AppRating.Module
{
    public static class CommandHelper
    {
        public static void RaiseCommand(ICommand command, object commandParameter, IInputElement commandTarget)
        {
            if (command == null)
                return;

            if (command is RoutedCommand routedCommand)
                routedCommand.Execute(commandParameter, commandTarget);
            else
                command.Execute(commandParameter);
        }
    }
}
