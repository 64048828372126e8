namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    /// <summary>
    /// Default instance of a <see cref="AppPrivacyViewModel"/> for binding.
    /// </summary>
    internal class AppPrivacyViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="AppPrivacyViewModel"/>.
        /// </summary>
        public AppPrivacyViewModel()
        {
        }
    }
}
