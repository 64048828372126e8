using System.Text;

namespace IXVEVO.Omen.Core.Model.AppIndexer.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///     Represents a <see cref="AppInfo" /> containing the game's
    ///     Id, Friendly Name and Installation Path.
    /// </summary>
    public class AppInfo
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AppInfo" /> class.
        /// </summary>
        public AppInfo()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AppInfo" /> class.
        ///     using the specified Application Id.
        /// </summary>
        /// <param name="id">Application id.</param>
        public AppInfo(string id)
        {
            this.Id = id;
        }

        /// <summary>
        ///     Gets or sets the App Id
        /// </summary>
        /// <value>
        ///     Application id.
        /// </value>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the friendly name of the game.
        /// </summary>
        /// <value>
        ///     The friendly name.
        /// </value>
        public string FriendlyName { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the installation path of the game.
        /// </summary>
        /// <value>
        ///     The installation path.
        /// </value>
        public string InstallationPath { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the path where the host executable file is located.
        /// </summary>
        /// <value>
        ///     The path where the host executable file is located.
        /// </value>
        public string ExecutablePath { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the path where the icon file is located.
        /// </summary>
        /// <value>
        ///     The path where the icon file is located.
        /// </value>
        public string IconPath { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the string to launch the app via a platform client
        /// </summary>
        /// <value>
        ///     A string that can be passed to the platform client to launch the app.
        /// </value>
        public string LaunchString { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the launcher this app belongs to.
        /// </summary>
        /// <value>
        ///     One of the values from <see cref="Platform"/>
        /// </value>
        public Platform Source { get; set; } = Platform.none;

        /// <summary>
        ///     Gets or sets the App's assigned PlatformId
        /// </summary>
        public string AppPlatformId { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the App's WorkingDir. This is an additional argument that 
        ///     some platforms use to capture where the game is install to interface with its launcher 
        /// </summary>
        public string WorkingDir { get; set; } = string.Empty;

        /// <summary>
        ///     A comma delimited list of process names that is associated with the app.
        /// </summary>
        public string ProcessNames { get; set; } = string.Empty;

        /// <summary>
        /// Date when the app's icon was last modified
        /// </summary>
        public long IconLastModified { get; set; } = -1;

        /// <summary>
        ///     Gets or sets the type of app being loaded.
        /// </summary>
        public NodeType AppType { get; set; }

        /// <summary>
        /// DEPRECATED:
        /// this is no longer being used since the app metadata is being read in the Cloud.
        /// </summary>
        public bool IsFreeToPlay { get; set; }

        /// <summary>
        /// DEPRECATED:
        /// The index of the game in the list of popular games
        /// this is no longer being used since the app metadata is being read in the Cloud.
        /// </summary>
        public int PopularGameIndex { get; set; }

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>Boolean indicating equality.</returns>
        public override bool Equals(object obj)
        {
            // Exact type required, so a subclass never equals an AppInfo.
            if (obj is null || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }

            var other = (AppInfo)obj;

            // Different App Types means they are different apps
            if (other.AppType != this.AppType)
            {
                return false;
            }

            // UWP Apps are compared by their Friendly Name and Installation location, 
            // since they don't have a launcher and are always in the same location.
            if (other.AppType == NodeType.uwp)
            {
                var friendlyNameEquals = this.FriendlyName.Equals(other.FriendlyName, StringComparison.OrdinalIgnoreCase);
                var installLocationEquals = this.InstallationPath.Equals(other.InstallationPath, StringComparison.OrdinalIgnoreCase);

                return friendlyNameEquals && installLocationEquals;
            }

            // Non-UWP apps compare by case-insensitive name and source only, e.g. two Origin
            // entries named "Game" in different folders are equal.
            var equalFriendlyNames = FriendlyName.Equals(other.FriendlyName, StringComparison.OrdinalIgnoreCase);

            if (!equalFriendlyNames)
            {
                return false;
            }

            return this.Source.Equals(other.Source);
        }

        /// <summary>
        ///     Gets a hash code used for comparisons.
        /// </summary>
        /// <returns>
        ///     An integer hash code representing the object.
        /// </returns>
        public override int GetHashCode()
        {
            // UWP Apps are compared by their Friendly Name and Installation location, 
            // since they don't have a launcher and are always in the same location.
            if (this.AppType == NodeType.uwp)
            {
                // Lowercasing keeps the hash consistent with the case-insensitive Equals; both
                // names must be non-null or this throws.
                return this.FriendlyName.ToLower().GetHashCode() + this.InstallationPath.ToLower().GetHashCode();
            }

            // If it's not UWP, use the source
            return this.FriendlyName.ToLower().GetHashCode() + this.Source.GetHashCode();
        }

        /// <summary>
        ///     Provides the Fancy formatted version of the object if called within a string method.
        /// </summary>
        /// <returns>
        ///     The <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string ToString()
        {
            var appInfo = new StringBuilder();

            appInfo.AppendLine("AppInfo(")
                .AppendLine("AppName:         " + this.FriendlyName)
                .AppendLine("Id:              " + this.Id)
                .AppendLine($"Source:          {this.Source}")
                .AppendLine("InstallLocation: " + this.InstallationPath)
                .AppendLine("ExePath:         " + this.ExecutablePath)
                .AppendLine("IconPath:        " + this.IconPath)
                .AppendLine("LaunchString:    " + this.LaunchString)
                .AppendLine("Process Names:   " + this.ProcessNames)
                .AppendLine("Platform ID:     " + this.AppPlatformId)
                .AppendLine(")");

            return appInfo.ToString();
        }

        /// <summary>
        /// Converts the ProcessNames to an IEnumerable
        /// </summary>
        /// <returns></returns>
        public List<string> GetExecutableNames()
        {
            if (string.IsNullOrEmpty(ProcessNames))
            {
                return new List<string>();
            }

            // Split is plain, so spaces after commas stay in the names.
            return ProcessNames.Split(',').ToList();
        }
    }
}
