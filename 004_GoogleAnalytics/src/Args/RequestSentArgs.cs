/*
 * Carries the request that was just sent, together with its response text, to event subscribers.
 */
using System;

namespace GoogleAnalytics.Args
{
	public sealed class RequestSentArgs : EventArgs
	{
		internal RequestSentArgs(IGA4Request request, string response)
		{
			this.Response = response;
			this.Request = request;
		}

		public string Response { get; private set; }
		public IGA4Request Request { get; private set; }
	}
}
