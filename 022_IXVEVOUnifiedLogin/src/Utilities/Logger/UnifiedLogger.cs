/*
 * Provides the single shared UnifiedLogger trace, created lazily on first access to Log; the
 * private constructor prevents other instances.
 */
namespace IXVEVO.UnifiedLogin.Utilities.Logger
{
    public class UnifiedLogger : IXVEVO.Omen.Logger.Trace
    {
        private static readonly System.Lazy<UnifiedLogger> _log = new System.Lazy<UnifiedLogger>(() =>
        {
            return new UnifiedLogger();
        });

        public static UnifiedLogger Log
        {
            get
            {
                return _log.Value;
            }
        }

        private UnifiedLogger() { }
    }
}
