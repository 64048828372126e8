// Stands in for Microsoft.QueryStringDotNET.QueryString (QueryString.NET package): builds and
// parses "name=value&name=value" strings, values URL-encoded, as toast launch arguments.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.QueryStringDotNET
{
    public class QueryString
    {
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        /// <summary>Value of the first parameter with this name, or null when there is none.</summary>
        public string this[string name]
        {
            get
            {
                foreach (var p in _parameters)
                {
                    if (p.Key == name)
                    {
                        return p.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>Adds a parameter; a null value is written as the bare name.</summary>
        public void Add(string name, string value = null)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            _parameters.Add(new KeyValuePair<string, string>(name, value));
        }

        public static QueryString Parse(string queryString)
        {
            var result = new QueryString();
            if (string.IsNullOrEmpty(queryString))
            {
                return result;
            }
            foreach (var pair in queryString.Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0)
                {
                    result.Add(Uri.UnescapeDataString(pair));
                }
                else
                {
                    result.Add(Uri.UnescapeDataString(pair.Substring(0, eq)), Uri.UnescapeDataString(pair.Substring(eq + 1)));
                }
            }
            return result;
        }

        public override string ToString()
        {
            return string.Join("&", _parameters.Select(p => p.Value == null
                ? Uri.EscapeDataString(p.Key)
                : Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }
}
