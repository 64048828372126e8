namespace IXVEVO.Omen.Core.Model.AppIndexer.Models
{
    using System;

    /// <summary>
    ///     Represents App data stored as an MS Store package.
    /// </summary>
    internal class PackageData
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PackageData" /> class.
        /// </summary>
        /// <param name="id">Package family ID.</param>
        /// <param name="iconFullPath">Icon full path.</param>
        /// <param name="installLocation">Package install location.</param>
        /// <param name="installDate">Package install date.</param>
        public PackageData(
            string id,
            string iconFullPath,
            string installLocation,
            DateTime installDate)
        {
            this.PackageId = id;
            this.IconFullPath = iconFullPath;
            this.InstallLocation = installLocation;
            this.InstallDate = installDate;
        }

        /// <summary>
        ///     Gets the package family ID.
        /// </summary>
        /// <value>Package family ID.</value>
        public string PackageId { get; }

        /// <summary>
        ///     Gets the icon file full path.
        /// </summary>
        /// <value>Icon file full path.</value>
        public string IconFullPath { get; }

        /// <summary>
        ///     Gets the package's install location.
        /// </summary>
        /// <value>Package's install location.</value>
        public string InstallLocation { get; }

        /// <summary>
        /// Gets or sets the install date
        /// </summary>
        public DateTime InstallDate { get; set; }
    }
}
