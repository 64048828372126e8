/*
 * Logs the shared store's base URL when the view loads and, on the set command, points that store
 * at fixed production URLs and the production stack, then logs the new base URL; the command's
 * string argument is not used.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class StackSelectViewModel : BindableBase
    {
        /// <summary>
        /// Static, so every instance of this view model reads and changes the same store.
        /// </summary>
        private static OCCCommonStore store = new OCCCommonStore();

        public DelegateCommand<string> SetCommand { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        
        public StackSelectViewModel()
        {
            SetCommand = new DelegateCommand<string>(x => SetExecuteAsync(x));

            LoadedCommand = new DelegateCommand(Load_Execute);
        }

        private void Load_Execute()
        {
            this.LogInfo($"Load Stack Switch URL: {store.BaseUrl}");
        }

        private void SetExecuteAsync(string obj)
        {
            SetProduction(store);

            this.LogInfo($"Set Stack Switch URL TO: {store.BaseUrl}");
        }

        /// <summary>
        /// Changes the passed store in place, setting all three URLs and the stack in one call.
        /// </summary>
        public static void SetProduction(OCCCommonStore storeToSet)
        {
            storeToSet.BaseUrl = "https://www.play-service.example";
            storeToSet.HostUrl = "https://www.play-service.example";
            storeToSet.LoginHostUrl = "https://signin.accounts.example";
            storeToSet.CurrentStack = ServerStack.Production;
        }
    }
    
}
