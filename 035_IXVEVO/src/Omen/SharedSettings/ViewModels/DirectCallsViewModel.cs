namespace IXVEVO.Omen.SharedSettings.ViewModels
{
    /// <summary>
    /// Default instance of a <see cref="DirectCallsViewModel"/> for binding.
    /// </summary>
    internal class DirectCallsViewModel
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DirectCallsViewModel"/>.
        /// </summary>
        public DirectCallsViewModel()
        {

        }
    }
}
