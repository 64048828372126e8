/*
 * Pairs a base URI with a name; AbsolutePath joins them with "/".
 */
using System;

namespace OmenFeedback.Models
{
    public class DirectoryItem
    {
        public Uri BaseUri;
        public string Name;

        public string AbsolutePath
        {
            get { return $"{BaseUri}/{Name}"; }
        }
    }
}
