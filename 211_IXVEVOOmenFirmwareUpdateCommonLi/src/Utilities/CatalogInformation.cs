using System.Collections.Generic;

namespace IXVEVO.Omen.FirmwareUpdateCommonLib.Utilities
{
    /// <summary>
    /// defines the information of a validation result
    /// </summary>
    public class CatalogInformation
    {
        /// <summary>
        /// Gets or sets the validation status
        /// </summary>
        public CatalogValidationStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the hash algorithm
        /// </summary>
        public string HashAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the catalog item list
        /// </summary>
        public Dictionary<string, string> CatalogItems { get; set; }

        /// <summary>
        /// Gets or sets the path item list
        /// </summary>
        public Dictionary<string, string> PathItems { get; set; }

        /// <summary>
        /// Gets or sets the signature of the catalog
        /// </summary>
        public Signature Signature { get; set; }
    }
}
