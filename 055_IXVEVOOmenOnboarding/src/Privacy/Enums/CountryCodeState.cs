namespace IXVEVO.Omen.Onboarding.Privacy.Enums
{
    /// <summary>Allows tracking not-yet-determined country code values during initialization.</summary>
    internal enum CountryCodeState
    {
        /// <summary>
        /// Zero is Unknown, so a field never assigned reads as not yet determined.
        /// </summary>
        Unknown,
        Default,
        Restricted,
        NonUs,
    }
}
