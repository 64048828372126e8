using System;
using System.Threading.Tasks;
using System.Windows.Threading;


namespace IXVEVO.UnifiedLogin.Utilities
{
	//
	// Summary:
	//     Wraps the dispatcher object.
	//
	// Remarks:
	//     The Dispatcher methods are not declared as virtual, which
	//     makes testing very difficult, so a DispatcherWrapper interface is needed.
	internal class DispatcherWrapper : IDispatcherWrapper
	{
		private Dispatcher _dispatcher;

		//
		// Summary:
		//     Creates a new instance using the provided dispatcher object.
		//
		// Parameters:
		//   dispatcher:
		//     Dispatcher object to use. Must not be null
		//
		// Exceptions:
		//   T:System.ArgumentNullException:
		//     Thrown if dispatcher is null
		public DispatcherWrapper(Dispatcher dispatcher)
		{
			if (dispatcher == null)
			{
				throw new ArgumentNullException("dispatcher");
			}
			_dispatcher = dispatcher;
		}

		//
		// Summary:
		//     Posts the specified System.Action to the Dispatcher.
		//
		// Parameters:
		//   action:
		//     The method to invoke.
		//
		// Returns:
		//     A task that represents the execution of the specified delegate inside the dispatcher.
		public Task InvokeAsync(Action action)
		{
			// Queues the action without waiting. The returned task completes when the action runs
			// on the dispatcher thread and faults if it throws.
			return _dispatcher.InvokeAsync(action).Task;
		}

		//
		// Summary:
		//     Executes the specified delegate synchronously on the thread the Dispatcher is
		//     associated with.
		//
		// Parameters:
		//   action:
		//     The action to invoke.
		public void Invoke(Action action)
		{
			// Blocks the calling thread until the action finishes. Calling this from a thread the
			// dispatcher itself is waiting on will deadlock.
			_dispatcher.Invoke(action);
		}
	}
}
