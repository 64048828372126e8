/*
 * Holds a paused module navigation and resumes it on request by running the stored command with
 * the stored target name.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Commands;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class BlockModuleNavigationParameter
    {
        private string navigationTargetName = string.Empty;
        private string blockModuleName = string.Empty;
        private DelegateCommand<string> navigationCommand;
        /// <summary>
        /// Counts ContinueNavigation calls for the log; it is never reset, so each call raises it
        /// further.
        /// </summary>
        private int continueNavigationCount = 0;
        public BlockModuleNavigationParameter(DelegateCommand<string> _navigationCommand, string _blockModuleName, string _navigationTargetName) 
        {
            this.navigationCommand = _navigationCommand;
            this.navigationTargetName = _navigationTargetName;
            this.blockModuleName = _blockModuleName;
        }

        public void ContinueNavigation()
        {
            continueNavigationCount++;
            this.LogInfo($"Continue the module navigation, from: {this.blockModuleName}, to: {this.navigationTargetName}, calling counts: {continueNavigationCount}");
            // When no command was supplied, the call only logs and no navigation happens.
            this.navigationCommand?.Execute(this.navigationTargetName);
        }
    }
}
