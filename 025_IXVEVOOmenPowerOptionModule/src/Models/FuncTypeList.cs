namespace IXVEVO.Omen.PowerOptionModule.Models
{
    /// <summary>
    /// Function codes for PerseusRevMsg.FuncType on the PowerOptionUiToBg pipe.
    /// </summary>
    public static class FuncTypeList
    {
        /// <summary>
        /// The lighting control setting changed in storage.
        /// </summary>
        public const int BGC = 0;
    }
}
