using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// Orders names alphabetically for the user's culture, ignoring case (used to sort author names).
    /// </summary>
    public class StringOrderbyCommpare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
