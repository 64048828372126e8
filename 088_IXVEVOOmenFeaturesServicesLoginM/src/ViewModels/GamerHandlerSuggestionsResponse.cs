using System;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Login.Management.ViewModels
{
    /// <summary>
    /// Response object from generating Gamer Handle suggestions.
    /// Contains what three suggestions that can be used for gamer handles
    /// </summary>
    public class GamerHandlerSuggestionsResponse
    {
        public string[] Suggestions { get; set; }

        public DateTime TimeCalled { get; set; }

        internal GamerHandlerSuggestionsResponse(string sugesstion1, string sugesstion2, string sugesstion3, DateTime timeCalled)
        {
            // Always exactly three entries in argument order, and null arguments are kept as
            // nulls.
            Suggestions = new[] { sugesstion1, sugesstion2, sugesstion3 };
            TimeCalled = timeCalled;
        }
    }
}
