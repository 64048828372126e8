/*
 * Backs the image-upload dialog and lets other gallery code drive two visual states through
 * aggregator events. While the view is loaded, four subscriptions toggle an opacity overlay grid
 * and a background border between visible and collapsed. OnDialogOpened stores the upload file
 * path from the parameters. On unload, the view publishes a cancel-upload event and removes the
 * overlay-show and border-collapse subscriptions. CloseCommand raises the close request and
 * nothing else.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System.Windows;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    public class UploadImageDialogViewmodel: DialogAwareBindableBase
    {
        #region Member Variables
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Starts Hidden, which keeps its layout space, whereas the reset handler later uses
        /// Collapsed, which does not.
        /// </summary>
        private Visibility _setOpacityGridVisibility = Visibility.Hidden;
        /// <summary>
        /// Has no initializer, so it starts as Visibility's first value, Visible, until a border
        /// event changes it.
        /// </summary>
        private Visibility _collapsedBackgroundBorder;
        private string _uploadImageFilePath;
        public DelegateCommand CloseCommand { get; set; }

        public DelegateCommand UnloadedCommand { get; set; }

        public DelegateCommand LoadedCommand { get; set; }
        public string UploadImageFilePath
        {
            get { return _uploadImageFilePath; }
            set
            {
                _uploadImageFilePath = value;
                RaisePropertyChanged(nameof(UploadImageFilePath));
            }
        }
        #endregion
        #region Public Properties
        public Visibility SetOpacityGridVisibilityUploadImageDialog
        {
            get => _setOpacityGridVisibility;
            set
            {
                _setOpacityGridVisibility = value;
                RaisePropertyChanged(nameof(SetOpacityGridVisibilityUploadImageDialog));
            }
        }
        public Visibility  CollapsedBackgroundBorder
        {
            
            get => _collapsedBackgroundBorder;
            set
            {
                _collapsedBackgroundBorder = value;
                RaisePropertyChanged(nameof(CollapsedBackgroundBorder));
            }
        }
        #endregion
        #region Constructor

        public UploadImageDialogViewmodel()
        {
            // Taken from the shared mediator; LoadedExecute and UnloadedExecute subscribe and
            // unsubscribe against this same instance.
            _eventAggregator = IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator;          
         
            CloseCommand = new DelegateCommand(CloseExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);
        }

        #endregion
        #region Member Functions

        /// <summary>
        /// Despite the name, this shows the overlay grid; the ImageUploadGridEvent subscription
        /// calls it.
        /// </summary>
        internal virtual void CollapsedBackgroundWithOpacity()
        {
            SetOpacityGridVisibilityUploadImageDialog = Visibility.Visible;
        }
        internal virtual void ResetBackgroundWithOpacity()
        {
            SetOpacityGridVisibilityUploadImageDialog = Visibility.Collapsed;
        }
        internal virtual void CollapsedBackgroundBorderBrush()
        {
            CollapsedBackgroundBorder = Visibility.Collapsed;
        }
        internal virtual void ResetBackgroundBorderBrush()
        {
            CollapsedBackgroundBorder = Visibility.Visible;
        }
        /// <summary>
        /// Subscribing here rather than in the constructor ties the handlers to the view's
        /// lifetime. ImageUploadGridEvent shows the overlay and ImageUploadGridResetEvent collapses
        /// it. ImageUploadBorderCollapseEvent collapses the border and ImageUploadBorderResetEvent
        /// shows it.
        /// </summary>
        internal virtual void LoadedExecute()
        {
            _eventAggregator.Subscribe<Events.ImageUploadGridEvent>(CollapsedBackgroundWithOpacity);
            _eventAggregator.Subscribe<Events.ImageUploadGridResetEvent>(ResetBackgroundWithOpacity);
            _eventAggregator.Subscribe<Events.ImageUploadBorderCollapseEvent>(CollapsedBackgroundBorderBrush);
            _eventAggregator.Subscribe<Events.ImageUploadBorderResetEvent>(ResetBackgroundBorderBrush);
        }
        /// <summary>
        /// This method will called when the dialog is opend
        /// this method will get the Dialog parameters which are sent when the dialog opens.
        /// </summary>
        /// <param name="parameters">the IDialogParameters</param>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null)
            {
                // A missing key gives an empty path rather than null, and null parameters keep the
                // previous path.
                UploadImageFilePath = parameters.TryGetValue("UploadImageFilePath", out string filepath) ? filepath : string.Empty ;
            }
        }
        internal virtual void UnloadedExecute()
        {
            // Runs whenever the view unloads, whether it closed through CloseCommand or another
            // way, so the cancel event is published on every close of the view.
            _eventAggregator.Publish<Events.CancelUploadEvent>();
            // Removes the handlers added in LoadedExecute for these two events, passing the same
            // method groups that were subscribed.
            _eventAggregator.Unsubscribe<Events.ImageUploadGridEvent>(CollapsedBackgroundWithOpacity);
            _eventAggregator.Unsubscribe<Events.ImageUploadBorderCollapseEvent>(CollapsedBackgroundBorderBrush);
        }
        /// <summary>
        /// Closes the dialog.
        /// </summary>
        private void CloseExecute()
        {           
            RaiseRequestCloseEvent();
        }

        #endregion
    }
}
