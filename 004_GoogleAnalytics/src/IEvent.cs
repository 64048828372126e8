/*
 * Describes one event that Json.NET serializes as a name plus a params dictionary, with methods to
 * add parameters, update engagement time and report validation issues.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GoogleAnalytics
{
	public interface IEvent
	{
		[JsonProperty("name")]
		String Name { get; set; }

		[JsonProperty("params")]
		Dictionary<String, Object> EventParameters { get; set; }
		Boolean AddParam(String name, String value);

		void UpdateEngagementTime();

		String GetValidationIssues();
	}
}
