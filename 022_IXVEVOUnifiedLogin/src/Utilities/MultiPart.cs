using System.IO;

namespace IXVEVO.UnifiedLogin.Utilities
{
    /// <summary>
    /// One item of a multipart form upload; FileName is set only for file items, and Data holds the
    /// bytes to send.
    /// </summary>
    public class MultiPart
    {
        /// <summary>
        /// The name of the Form Data Item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The filename of the form data item (if it is a file).
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The binary data to be sent with this item.
        /// </summary>
        public Stream Data { get; set; }
    }
}
