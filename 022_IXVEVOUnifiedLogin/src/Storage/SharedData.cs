using System.Collections.Generic;

namespace IXVEVO.UnifiedLogin.Storage
{
    /// <summary>
    /// SharedData class
    /// </summary>
    public class SharedData
    {
        /// <summary>
        /// Data
        /// </summary>
        public Dictionary<string, string> Data { get; set; }

        /// <summary>
        /// Initialize member variables
        /// </summary>
        public SharedData()
        {
            // The dictionary is created up front; JSON deserialization replaces it with the
            // dictionary read from the file.
            Data = new Dictionary<string, string>();
        }
    }
}
