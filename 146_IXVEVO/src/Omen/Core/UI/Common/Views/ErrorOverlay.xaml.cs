/*
 * Shows two lines of error text and a dismiss button, and runs a command when the button is
 * clicked. Change callbacks copy Line1Text, Line2Text and DismissText into baseView's Line1, Line2
 * and Dismiss elements. Command, CommandParameter and CommandTarget follow the command-source
 * pattern. Changing Command moves the CanExecuteChanged subscription from the old command to the
 * new one. A click goes through RaiseCommand, which uses the RoutedCommand overloads whenever the
 * command is routed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
/// Interaction logic for ErrorOverlay.xaml
/// </summary>
public partial class ErrorOverlay : UserControl
{
	/// <summary>
	/// Holds the delegate currently attached to Command's CanExecuteChanged, so the same handler
	/// can be detached when Command is replaced.
	/// </summary>
	private EventHandler _canExecuteEventHandler;

	/// <summary>
	/// The text reaches baseView only through these callbacks, and they fire only on a change.
	/// Leaving a property at its null default writes nothing to the inner elements.
	/// </summary>
	public static readonly DependencyProperty Line1TextProperty = DependencyProperty.Register("Line1Text", typeof(string), typeof(ErrorOverlay), new PropertyMetadata(null, OnLine1TextSet));

	public static readonly DependencyProperty Line2TextProperty = DependencyProperty.Register("Line2Text", typeof(string), typeof(ErrorOverlay), new PropertyMetadata(null, OnLine2TextSet));

	public static readonly DependencyProperty DismissTextProperty = DependencyProperty.Register("DismissText", typeof(string), typeof(ErrorOverlay), new PropertyMetadata(null, OnDismissTextSet));

	public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ErrorOverlay), new PropertyMetadata(null, OnCommandChanged));

	public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ErrorOverlay), new PropertyMetadata(null, OnCommandParameterChanged));

	public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(ErrorOverlay), new PropertyMetadata(null, OnCommandTargetChanged));

	public string Line1Text
	{
		get
		{
			return (string)GetValue(Line1TextProperty);
		}
		set
		{
			SetValue(Line1TextProperty, value);
		}
	}

	private static void OnLine1TextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((ErrorOverlay)d).baseView.Line1.Text = e.NewValue as string;
	}

	public string Line2Text
	{
		get
		{
			return (string)GetValue(Line2TextProperty);
		}
		set
		{
			SetValue(Line2TextProperty, value);
		}
	}

	private static void OnLine2TextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((ErrorOverlay)d).baseView.Line2.Text = e.NewValue as string;
	}

	public string DismissText
	{
		get
		{
			return (string)GetValue(DismissTextProperty);
		}
		set
		{
			SetValue(DismissTextProperty, value);
		}
	}

	private static void OnDismissTextSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((ErrorOverlay)d).baseView.Dismiss.Content = e.NewValue as string;
	}

	public ICommand Command
	{
		get
		{
			return (ICommand)GetValue(CommandProperty);
		}
		set
		{
			SetValue(CommandProperty, value);
		}
	}

	public object CommandParameter
	{
		get
		{
			return GetValue(CommandParameterProperty);
		}
		set
		{
			SetValue(CommandParameterProperty, value);
		}
	}

	public IInputElement CommandTarget
	{
		get
		{
			return (IInputElement)GetValue(CommandTargetProperty);
		}
		set
		{
			SetValue(CommandTargetProperty, value);
		}
	}

	private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is ErrorOverlay errorOverlay)
		{
			// Old and new values come from the change arguments, so the old command is detached
			// before the new one is attached.
			errorOverlay.HookupCommand(e.OldValue as ICommand, e.NewValue as ICommand);
			errorOverlay.Command = e.NewValue as ICommand;
		}
	}

	private bool HookupCommand(ICommand oldCommand, ICommand newCommand)
	{
		if (oldCommand != null)
		{
			// The removal uses the stored delegate before it is overwritten below.
			oldCommand.CanExecuteChanged -= _canExecuteEventHandler;
		}
		_canExecuteEventHandler = CanExecuteChanged;
		if (newCommand != null)
		{
			newCommand.CanExecuteChanged += _canExecuteEventHandler;
		}
		return true;
	}

	private void CanExecuteChanged(object sender, EventArgs e)
	{
		if (Command != null)
		{
			// A RoutedCommand also receives CommandTarget, so the query routes from that element;
			// other ICommands get only the parameter.
			RoutedCommand routedCommand = Command as RoutedCommand;
			if (routedCommand != null)
			{
				routedCommand.CanExecute(CommandParameter, CommandTarget);
			}
			else
			{
				Command.CanExecute(CommandParameter);
			}
		}
	}

	private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((ErrorOverlay)d).CommandParameter = e.NewValue;
	}

	private static void OnCommandTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((ErrorOverlay)d).CommandTarget = e.NewValue as IInputElement;
	}

	/// <summary>
	/// Does nothing when Command is null. A RoutedCommand executes against CommandTarget, while any
	/// other command receives only CommandParameter.
	/// </summary>
	private void RaiseCommand()
	{
		if (Command != null)
		{
			RoutedCommand routedCommand = Command as RoutedCommand;
			if (routedCommand != null)
			{
				routedCommand.Execute(CommandParameter, CommandTarget);
			}
			else
			{
				Command.Execute(CommandParameter);
			}
		}
	}

	/// <summary>
	/// Click handler that only forwards to RaiseCommand.
	/// </summary>
	private void Dismiss_Click(object sender, RoutedEventArgs e)
	{
		RaiseCommand();
	}

	public ErrorOverlay()
	{
		InitializeComponent();
	}
}
