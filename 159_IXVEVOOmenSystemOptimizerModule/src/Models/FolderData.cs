/*
 * Bindable folder-link data for a tree row: a path string, a visibility flag, and a command that
 * publishes the clicked value as a FolderDataInfo on the module's pub-sub event.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.SystemOptimizerModule.Events;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class FolderData : BindableBase
    {
        private string _openFolderData;
        public string OpenFolderData
        {
            get { return _openFolderData; }
            set { SetProperty(ref _openFolderData, value); }
        }

        private bool _openFolderVisibility = false;
        public bool OpenFolderVisibility
        {
            get { return _openFolderVisibility; }
            set { SetProperty(ref _openFolderVisibility, value); }
        }
        private DelegateCommand<string> _openFolderCommand;
        public DelegateCommand<string> OpenFolderCommand
        {
            get
            {
                // Created on first read, so every binding gets the same command instance.
                return _openFolderCommand ?? (_openFolderCommand = new DelegateCommand<string>(OpenFolderClick));
            }
        }

        private void OpenFolderClick(string obj)
        {
            // The command parameter is what gets published, not OpenFolderData.
            FolderDataInfo data = new FolderDataInfo() { DataInfo = obj };
            OmenPubSubEventBase<SystemOptimizerEvent<FolderDataInfo>, FolderDataInfo>.Instance.Publish(data);
        }
    }
}
