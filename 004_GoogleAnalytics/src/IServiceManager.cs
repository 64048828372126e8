/*
 * Accepts hits for sending, either as an event with its parameters or as a built request.
 */
using System;
using System.Collections.Generic;

namespace GoogleAnalytics
{
	public interface IServiceManager
	{
		void EnqueueHit(IEvent hitEvent, IDictionary<String, String> @params);
		void EnqueueHit(IGA4Request hit);
		void QueueEvent(IGA4Request hit);
	}
}
