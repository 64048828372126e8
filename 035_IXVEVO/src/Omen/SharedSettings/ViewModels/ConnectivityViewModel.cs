namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    /// <summary>
    /// Default instance of a <see cref="ConnectivityViewModel"/> for binding.
    /// </summary>
    internal class ConnectivityViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ConnectivityViewModel"/>.
        /// </summary>
        public ConnectivityViewModel()
        {
        }
    }
}
