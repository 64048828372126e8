namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    /// <summary>
    /// Default instance of a <see cref="AccountDetailsViewModel"/> for binding.
    /// </summary>
    internal sealed class AccountDetailsViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="AccountDetailsViewModel"/>.
        /// </summary>
        public AccountDetailsViewModel()
        {
        }
    }
}
