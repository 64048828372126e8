/*
 * Holds three suggested handler strings in a fixed array, with the time the suggestions were
 * requested.
 */
using System;

namespace IXVEVO.UnifiedLogin.ViewModels
{
	public class GamerHandlerSuggestionsResponse
	{
		internal GamerHandlerSuggestionsResponse(string sugesstion1, string sugesstion2, string sugesstion3, DateTime timeCalled)
		{
			// Slots are filled in argument order; null arguments stay as null entries.
			Suggestions = new string[3];
            Suggestions[0] = sugesstion1;
			Suggestions[1] = sugesstion2;
			Suggestions[2] = sugesstion3;
			TimeCalled = timeCalled;
		}

		public string[] Suggestions { get; set; }

		public DateTime TimeCalled { get; set; }
    }
}
