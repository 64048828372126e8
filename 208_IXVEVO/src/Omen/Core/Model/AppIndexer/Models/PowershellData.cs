namespace IXVEVO.Omen.Core.Model.AppIndexer.Models
{
    /// <summary>
    ///     Represents an app's name and executable id.
    /// </summary>
    internal class PowerShellData
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="PowerShellData" /> class.
        /// </summary>
        /// <param name="name">Apps name.</param>
        /// <param name="id">Apps executable id.</param>
        public PowerShellData(
            string name,
            string id)
        {
            FriendlyName = name;
            ExecutableId = id;
        }

        public string ExecutableId { get; }

        public string FriendlyName { get; }
    }
}
