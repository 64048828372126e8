namespace IXVEVO.Omen.Core.UI.Common.Consts.AccessoryMouse
{
    /// <summary>
    /// Class AccessoryMouseConsts.
    /// </summary>
    public class AccessoryMouseConsts
    {
        /// <summary>
        /// The key global mouse
        /// </summary>
        public const string KeyGlobalMouse = "GlobalMouse";
    }
}
