/*
 * Backs a dialog that lists images rejected for upload and lets the user page through them one at
 * a time. OnDialogOpened takes the rejected items from the dialog parameters, fills
 * InvalidImageItems, selects the first one and sends one analytics event per item. Setting
 * CurrentImageItem recomputes the left and right scroll button visibilities from the item's
 * position. The scroll commands only move the selection, so the buttons stay in step however the
 * selection changes. The OK command publishes a navigation event and then asks the dialog to
 * close.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Gallery.Module.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Services.Dialogs;
using System.Windows.Input;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    using Application = System.Windows.Application;

    public class MultipleUploadFailureViewModel : DialogAwareBindableBase
    {
        /// <summary>
        /// Taken from the shared Mediator in the constructor and used only to publish the
        /// navigation event when OK is pressed.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        private bool _isFailureDialogVisible;

        private InvalidUploadImageItemViewModel _currentImageItem;

        /// <summary>
        /// Visible only when more than one rejected item was passed in, as set in OnDialogOpened.
        /// </summary>
        private Visibility _multipleImageFlasVisiblity;
        private Visibility _rightScrollButtonVisibility;
        private Visibility _leftScrollButtonVisibility;
        public InvalidUploadImageItemViewModel CurrentImageItem
        {
            get
            {
                return _currentImageItem;
            }
            set
            {
                // The button visibilities are recomputed only when the value actually changes. An
                // item not in the list, or null, gives index -1, which hides the left button and
                // shows the right one whenever the list is not empty. For three items, index 0
                // shows only right, index 1 shows both, and index 2 shows only left.
                if (SetProperty(ref _currentImageItem, value))
                {
                    int currentIndex = InvalidImageItems.IndexOf(_currentImageItem);
                    LeftScrollButtonVisibility = currentIndex > 0 ? Visibility.Visible : Visibility.Hidden;
                    RightScrollButtonVisibility = currentIndex < InvalidImageItems.Count-1 ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        public Visibility MultipleImageFlasVisiblity
        {
            get
            {
                return _multipleImageFlasVisiblity;
            }
            set
            {
                SetProperty(ref _multipleImageFlasVisiblity, value);
            }
        }

        public virtual bool IsFailureDialogVisible
        {
            get
            {
                return _isFailureDialogVisible;
            }

            set
            {
                // Unlike the other setters, this raises PropertyChanged on every assignment, even
                // when the value is unchanged.
                _isFailureDialogVisible = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand OkCommand { get; set; }

        private readonly Uri _validIconUri = new Uri("pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_success.png", UriKind.Absolute);

        private readonly Uri _invalidIconUri = new Uri("pack://application:,,,/IXVEVO.Omen.Features.Services.Gallery.Module;component/Assets/icon_upload_error.png", UriKind.Absolute);

        /// <summary>
        /// Gets or sets Invalid File ViewModels
        /// </summary>
        public ObservableCollection<InvalidUploadImageItemViewModel> InvalidImageItems { get; private set; } = new ObservableCollection<InvalidUploadImageItemViewModel>();

        public Visibility RightScrollButtonVisibility
        {
            get
            {
                return _rightScrollButtonVisibility;
            }
            set
            {
                SetProperty(ref _rightScrollButtonVisibility, value);
            }
        }
        public Visibility LeftScrollButtonVisibility
        {
            get
            {
                return _leftScrollButtonVisibility;
            }
            set
            {
                SetProperty(ref _leftScrollButtonVisibility, value);
            }
        }

        /// <summary>
        /// The getter builds a new command on each read. The move goes through the CurrentImageItem
        /// setter so the scroll buttons refresh, and at the first item nothing happens.
        /// </summary>
        public ICommand LeftScrollButtonCommand => new DelegateCommand(() =>
        {
            int selectedIndex = InvalidImageItems.IndexOf(CurrentImageItem);
            if (selectedIndex > 0)
            {
                CurrentImageItem = InvalidImageItems[selectedIndex-1];
            }
        });

        /// <summary>
        /// At the last item nothing happens, so the index never runs past Count - 1.
        /// </summary>
        public ICommand RightScrollButtonCommand => new DelegateCommand(() =>
        {
            int selectedIndex = InvalidImageItems.IndexOf(CurrentImageItem);
            if (selectedIndex < InvalidImageItems.Count-1)
            {
                CurrentImageItem = InvalidImageItems[selectedIndex+1];
            }
        });

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleUploadFailureViewModel"/> class.
        /// </summary>
        public MultipleUploadFailureViewModel()
        {
            this._eventAggregator = Mediator.EventAggregator;
            OkCommand = new DelegateCommand(OkCommandExecute);
        }

        /// <summary>
        /// Called when [dialog opened].
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // With no parameters the dialog opens empty: there is no selection, no analytics event
            // is sent, and the visibilities keep their default values.
            if (parameters != null)
            {
                InvalidUploadImageItemViewModel[] invalidItems = parameters.GetValue<InvalidUploadImageItemViewModel[]>("DATA_CONTEXT");
                MultipleImageFlasVisiblity = invalidItems.Length > 1 ? Visibility.Visible : Visibility.Hidden;
                // Items are appended to whatever the collection already holds, and only then is
                // the first one selected.
                InvalidImageItems.AddRange(invalidItems);
                if (InvalidImageItems.Count > 0)
                {
                    CurrentImageItem = InvalidImageItems[0];
                }

                foreach (var item in InvalidImageItems)
                {
                    // Converts bytes to whole megabytes, rounding up. The first division by 1024
                    // is integer division and the second is floating point. For 5,500,000 bytes:
                    // 5,500,000 / 1024 = 5371, then / 1024d ≈ 5.245, and the ceiling gives 6.
                    var mbImageByteLengthFloor = (int)Math.Ceiling(item.ImageByteLength / 1024 / 1024d);
                    int imageWidthLength = int.Parse(item.ImageWidth.ToString()).ToString().Length;
                    int imageHeightLength = int.Parse(item.ImageHeight.ToString()).ToString().Length;
                    int imageByteLength = int.Parse(mbImageByteLengthFloor.ToString()).ToString().Length;
                    // Packs width, height and megabytes into one number, with each part preceded
                    // by its digit count so the parts can be read back in order. For 1920 x 1080
                    // at 6 MB the pieces are 4, 1920, 4, 1080, 1 and 6, giving 419204108016.
                    long combinedImgInfo = long.Parse($"{imageWidthLength}{item.ImageWidth}{imageHeightLength}{item.ImageHeight}{imageByteLength}{mbImageByteLengthFloor}");
                    AnalyticsLocator.AnalyticsService.TrackEvent(Guid.NewGuid().ToString(), AnalyticsEventCategoryNames.Wallpaper.ToString(), "UploadFailedImgQuality",
                        Guid.NewGuid().ToString(), combinedImgInfo);
                }
            }
        }

        /// <summary>
        /// Called when ok button clicked.
        /// </summary>
        internal virtual void OkCommandExecute()
        {
            // The navigation event is published before the close request is raised.
            _eventAggregator.Publish<GotoMyUploadPageEvent>();
            RaiseRequestCloseEvent();
        }
    }
}
