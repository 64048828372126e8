namespace IXVEVO.Omen.Core.Common.Enums
{
    /// <summary>
    /// game flags 
    /// </summary>
    public enum GFNGameFlags
    {
        /// <summary>
        /// Numeric values are fixed, so False stays 0 and True stays 1.
        /// </summary>
        False = 0,
        True = 1
    };
}
