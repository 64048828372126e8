/*
 * Splits a format string into text pieces and numbered placeholders such as {0}, keeping their
 * order, for use by the hyperlink converter.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class Tokenizer
    {
        public static List<Token> ParseTokens(string format)
        {
            try
            {
                // Recommend the regex {2}, for a user is easy to understand.
                var tokensList = new List<Token>();
                if(!string.IsNullOrEmpty(format))
                {
                    // The capture group keeps each placeholder in the result: "Hi {0}!" splits
                    // into "Hi ", "{0}", "!", and a format that starts with a placeholder yields
                    // an empty first piece.
                    string[] valueTokens = Regex.Split(format, @"({\d+})");
                    foreach (var item in valueTokens)
                    {
                        if (Regex.IsMatch(item, @"({\d+})"))
                        {
                            tokensList.Add(new HyperlinkToken(item));
                        }
                        else
                        {
                            tokensList.Add(new Token(item));
                        }
                    }
                }
               
                return tokensList;
            }
            catch (Exception)
            {
                // Any failure yields an empty list, the same result as null or empty input.
                return new List<Token>();
            }
        }
    }
}
