// Stands in for InfHelper.InfUtil (InfHelper package): parses an INF file into sections ("categories")
// of keys, each key holding its comma-separated values. %token% values are resolved from [Strings].
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using InfHelper.Models;

namespace InfHelper
{
    public class InfUtil
    {
        public InfData ParseFile(string path)
        {
            return Parse(File.ReadAllText(path));
        }

        public InfData Parse(string text)
        {
            var data = new InfData();
            Category current = null;
            foreach (var rawLine in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = StripComment(rawLine).Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    current = data.GetOrAdd(name);
                    continue;
                }
                if (current == null)
                {
                    continue;
                }
                int eq = IndexOutsideQuotes(line, '=');
                var key = new Key
                {
                    Id = eq < 0 ? null : Unquote(line.Substring(0, eq).Trim())
                };
                foreach (var value in SplitValues(eq < 0 ? line : line.Substring(eq + 1)))
                {
                    key.KeyValues.Add(new KeyValue { Value = value });
                }
                current.Keys.Add(key);
            }
            ResolveStrings(data);
            return data;
        }

        private static void ResolveStrings(InfData data)
        {
            var strings = data["Strings"];
            if (strings == null)
            {
                return;
            }
            foreach (var category in data.Categories)
            {
                if (category == strings)
                {
                    continue;
                }
                foreach (var key in category.Keys)
                {
                    foreach (var kv in key.KeyValues)
                    {
                        var s = kv.Value as string;
                        if (s != null && s.Length > 2 && s.StartsWith("%") && s.EndsWith("%"))
                        {
                            var token = strings[s.Substring(1, s.Length - 2)];
                            if (token != null && token.KeyValues.Count > 0)
                            {
                                kv.Value = token.KeyValues[0].Value;
                            }
                        }
                    }
                }
            }
        }

        private static string StripComment(string line)
        {
            int i = IndexOutsideQuotes(line, ';');
            return i < 0 ? line : line.Substring(0, i);
        }

        private static int IndexOutsideQuotes(string line, char c)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (line[i] == c && !quoted)
                {
                    return i;
                }
            }
            return -1;
        }

        private static IEnumerable<string> SplitValues(string text)
        {
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (var ch in text)
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                else if (ch == ',' && !quoted)
                {
                    yield return sb.ToString().Trim();
                    sb.Clear();
                }
                else
                {
                    sb.Append(ch);
                }
            }
            yield return sb.ToString().Trim();
        }

        private static string Unquote(string s)
        {
            return s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
        }
    }
}
