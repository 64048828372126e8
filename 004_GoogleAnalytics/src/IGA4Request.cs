/*
 * Describes one request that bundles a client id, events and user properties, with a send attempt
 * count and timestamp. Events are added through methods that report success, and the request
 * serializes to JSON.
 */
using System;
using System.Collections.Generic;
using Windows.Graphics.Display;

namespace GoogleAnalytics
{
    public interface IGA4Request
    {
		String ClientId { get; set; }
		List<IEvent> Events { get; set; }
		Int32 SendAttempts { get; set; }
		string TimestampMicros { get; set; }
		IDictionary<string, IDictionary<string, string>> UserProperties { get; set; }
		Boolean AddEvent(IEvent newEvent, IDictionary<string, string> data);
		Boolean AddRequeueDetails(IDictionary<String, String> requeueInfo);
		String AddUserProperty(IDictionary<string, string> data);
		String JsonSerialize();
		String GetRecentValidationIssues();
    }
}
