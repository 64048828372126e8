/*
 * Macro that starts the program or file stored in an item's ApplicationPath when run.
 */
using Prism.Logging;
using System.Diagnostics;

namespace IXVEVO.Omen.Core.UI.Common.Models.AccessoryMacro.SoftwareMacro
{
    public class LaunchMacro : IMacro
    {
        private string _eventcode;
        private string _launchPath;


        public LaunchMacro(AccessoryMacroItem item, string keyname)
        {
            _eventcode = keyname;
            _launchPath = item.ApplicationPath;
        }

        /// <summary>
        /// The alwaysSendVKey flag is not used here; any exception from Process.Start, such as for
        /// an empty or missing path, reaches the caller.
        /// </summary>
        public void run(bool alwaysSendVKey)
        {
            var process = new Process
            {
                StartInfo = { FileName = _launchPath }
            };
            process.Start();
        }

        public string EventCodeTag
        {
            get
            {
                return _eventcode;
            }
        }
    }
}
