namespace IXVEVO.UnifiedLogin.Constants
{
    public static class Constants
    {
        /// <summary>
        /// The ports UnifiedHTTPListener binds for the login/logout redirect (9080 to 9084).
        /// </summary>
        public static readonly int[] LogoutPorts = { 9080, 9081, 9082, 9083, 9084 };
    }
}
