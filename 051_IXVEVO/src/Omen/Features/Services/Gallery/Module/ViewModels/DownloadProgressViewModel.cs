namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels
{
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
    using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
    using Prism.Commands;
    using Prism.Events;
    using Prism.Mvvm;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Each instance stands for one download entry; its buttons publish the instance itself through
    /// the event aggregator so that handlers can use its FilePath and ID.
    /// </summary>
    public class DownloadProgressViewModel : BindableBase
    {
        private const string DISMISS = "Dismiss";
        private IEventAggregator _eventAggregator;
        private double _completion;
        private string _downloadImageTitle;
        private string _goToFolderTextReader;
        private string _removeTextReader;
        private string _cancelTextReader;
        private string _downloadImageTitleTextReader;

        public DelegateCommand GoToFolderCommand { get; set; }

        public DelegateCommand CancelDownloadCommand { get; set; }

        public DelegateCommand RemoveDownloadEntryCommand { get; set; }

        public DownloadProgressViewModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            GoToFolderCommand = new DelegateCommand(GoToFolderExecute);
            CancelDownloadCommand = new DelegateCommand(CancelDownloadExecute);
            RemoveDownloadEntryCommand = new DelegateCommand(RemoveDownloadEntryExecute);
        }

        /// <summary>
        /// Replaces the aggregator taken from Mediator in the constructor, so commands publish to
        /// the one given here.
        /// </summary>
        internal virtual void SetEventAgg(IEventAggregator eventaggregator)
        {
            _eventAggregator = eventaggregator;
        }

        /// <summary>
        /// This field stores File Path
        /// </summary>
        public String FilePath { get; set; }

        /// <summary>
        /// Gets or sets a string representation of <see cref="Guid"/>
        /// </summary>
        public String ID { get; set; }

        /// <summary>
        /// This field stores Current Progress
        /// </summary>
        public double CurrentProgress
        {
            get
            {
                return _completion;
            }

            set
            {
                _completion = value;
                RaisePropertyChanged(nameof(CurrentProgress));
            }
        }

        /// <summary>
        /// Gets or sets the downloaded image title.
        /// </summary>
        public String DownloadImageTitle
        {
            get
            {
                return _downloadImageTitle;
            }

            set
            {
                _downloadImageTitle = value;
                RaisePropertyChanged(nameof(DownloadImageTitle));
            }
        }

        /// <summary>
        /// Gets or sets for download image title textreader.
        /// </summary>
        public String DownloadImageTitleTextReader
        {
            get { return _downloadImageTitleTextReader; }
            set
            {
                _downloadImageTitleTextReader = value;
                RaisePropertyChanged(nameof(DownloadImageTitleTextReader));
            }
        }

        /// <summary>
        /// Gets or sets for "Go to Folder" textreader.
        /// </summary>
        public String GoToFolderTextReader
        {
            get { return _goToFolderTextReader; }
            set
            {
                _goToFolderTextReader = value;
                RaisePropertyChanged(nameof(GoToFolderTextReader));
            }
        }

        /// <summary>
        /// Gets or sets for "Remove" textreader.
        /// </summary>
        public String RemoveTextReader
        {
            get { return _removeTextReader; }
            set
            {
                _removeTextReader = value;
                RaisePropertyChanged(nameof(RemoveTextReader));
            }
        }

        /// <summary>
        /// Gets or sets for "Cancel" textreader.
        /// </summary>
        public String CancelTextReader
        {
            get { return _cancelTextReader; }
            set
            {
                _cancelTextReader = value;
                RaisePropertyChanged(nameof(CancelTextReader));
            }
        }

        /// <summary>
        /// Gets or sets a message which would say "Dismiss".
        /// </summary>
        public String DismissDownloadEntry { get { return Resources.Dismiss; } }

        /// <summary>
        /// Handler for the go to folder command.
        /// </summary>
        private void GoToFolderExecute()
        {
            // Nothing is handled here; what happens depends entirely on the subscribers to
            // GoToFolderEvent.
            _eventAggregator.GetEvent<GoToFolderEvent>().Publish(this);
        }

        /// <summary>
        /// Handler to cancel the download.
        /// </summary>
        private void CancelDownloadExecute()
        {
            _eventAggregator.GetEvent<CancelDownloadEvent>().Publish(this);
        }

        /// <summary>
        /// Handler to remove the download entry from UI.
        /// </summary>
        private void RemoveDownloadEntryExecute()
        {
            _eventAggregator.GetEvent<RemoveDownloadEntryEvent>().Publish(this);
        }
    }
}
