/*
 * Sorts a process path into chrome, msedge or none by plain substring matching on the enum names.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Booster
{
    public class SupportedBrowsers
    {
        public enum Types
        {
            chrome,
            msedge,
            none
        }

        public static Types GetBrowserType(string processPath)
        {
            // msedge is tested before chrome, so a path containing both substrings resolves to
            // msedge. The match is case-sensitive, and a null path throws here;
            // IsProcessPathBrowser guards against null and empty paths first.
            if (processPath.Contains($"{Types.msedge}"))
                return Types.msedge;
            if (processPath.Contains($"{Types.chrome}"))
                return Types.chrome;
            return Types.none;
        }

        public static bool IsProcessPathBrowser(string processPath)
        {
            if (string.IsNullOrEmpty(processPath))
                return false;

            return !GetBrowserType(processPath).Equals(Types.none);
        }
    }
}
