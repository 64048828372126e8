/*
 * Supplies a fixed set of lowercase process names, with no file extensions.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.SystemOptimizer
{
    internal class ProcessNameBlacklist
    {
        public static List<string> Names
        {
            get
            {
                // Built anew on each read, so a caller's changes never reach others.
                return new List<string>()
                {
                    "epicwebhelper",
                    "epicgameslauncher",
                    "crashpad_handler"
                };
            }
        }
    }
}
