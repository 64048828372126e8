namespace IXVEVO.Omen.Features.Services.Games.Background.Enums
{
    /// <summary>
    /// Indicates the <see cref="System.Diagnostics.Process"/> type
    /// </summary>
    enum ProcessType
    {
        /// <summary>
        /// Values are explicit, so renumbering would change any stored or compared numbers.
        /// </summary>
        Normal = 0,
        Boosted = 1
    }
}
