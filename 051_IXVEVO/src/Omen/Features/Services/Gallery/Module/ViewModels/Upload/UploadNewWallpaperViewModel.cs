using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Features.Services.Gallery.Common.Models;
using IXVEVO.Omen.Features.Services.Gallery.Common.Utils;
using IXVEVO.Omen.Features.Services.Gallery.Module.Utility;
using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// View model of the single-picture upload page (UploadNewWallpaperView with its
    /// UploadImagePreview): the chosen picture, its crop state, the game name and the tags.
    /// </summary>
    public class UploadNewWallpaperViewModel : BindableBase
    {
        #region Private Variables

        private LoginUtil _loginUtil;
        private bool _isMaxUploadQuotaExausted;
        private string _filePath = string.Empty;
        private int _height;
        private int _userImgWidth;
        private int _userImgHeight;
        private double _viewPointWidth;
        private double _viewPointHeight;
        private Rect _cropRect = Rect.Empty;
        private bool _showCropUI;
        private bool _isCropButtonClicked;
        private bool _isCropButtonEnabled;
        private bool _isCropCancelButtonEnabled;
        private bool _toggleCropIcon;
        private bool _toggleDeleteIcon;
        private Visibility _browseLoaderVisibility = Visibility.Collapsed;
        private string _gameTitle = string.Empty;
        private bool _isGameNameSelected;
        private Visibility _listVisibilty = Visibility.Collapsed;
        private ObservableCollection<TagButton> _tagButtonCollection;
        private List<string> _selectedTags;
        private bool _isSelectTagList;
        private Visibility _selectTagsGridVisibility = Visibility.Collapsed;

        #endregion Private Variables

        #region CTOR

        public UploadNewWallpaperViewModel()
        {
            TagButtonCollection = new ObservableCollection<TagButton>(MultipleUploadViewModel.InitAllTags());
            // SelectedTags follows the selected buttons, as the English names sent to the service.
            SelectedTagButtonCollection.CollectionChanged += (s, e) => SelectedTags = SelectedTagButtonCollection.Select(x => x.EnglishTagName).ToList();
        }

        #endregion CTOR

        #region Public Properties

        internal virtual LoginUtil LoginUtility
        {
            get
            {
                return _loginUtil ?? (_loginUtil = new LoginUtil());
            }
        }

        /// <summary>
        /// Not cached: every read asks for the latest consumed quota.
        /// </summary>
        public virtual OmenUserUploadInfo valvaraUserUploadInfo => LoginUtility.GetUserConsumedQuotaDetails();

        public bool IsMaxUploadQuotaExausted
        {
            get => _isMaxUploadQuotaExausted;
            set => SetProperty(ref _isMaxUploadQuotaExausted, value);
        }

        /// <summary>
        /// Path of the picture to upload; after a crop it is the cropped copy in the gallery temp
        /// folder.
        /// </summary>
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);
        }

        /// <summary>
        /// Native pixel height of the picture at FilePath.
        /// </summary>
        public int Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public int UserImgWidth
        {
            get => _userImgWidth;
            set => SetProperty(ref _userImgWidth, value);
        }

        public int UserImgHeight
        {
            get => _userImgHeight;
            set => SetProperty(ref _userImgHeight, value);
        }

        /// <summary>
        /// Displayed size of the picture; crop rectangles arrive in these units.
        /// </summary>
        public double ViewPointWidth
        {
            get => _viewPointWidth;
            set => SetProperty(ref _viewPointWidth, value);
        }

        public double ViewPointHeight
        {
            get => _viewPointHeight;
            set => SetProperty(ref _viewPointHeight, value);
        }

        public bool ShowCropUI
        {
            get => _showCropUI;
            set => SetProperty(ref _showCropUI, value);
        }

        public bool IsCropButtonClicked
        {
            get => _isCropButtonClicked;
            set => SetProperty(ref _isCropButtonClicked, value);
        }

        public bool IsCropButtonEnabled
        {
            get => _isCropButtonEnabled;
            set => SetProperty(ref _isCropButtonEnabled, value);
        }

        public bool IsCropCancelButtonEnabled
        {
            get => _isCropCancelButtonEnabled;
            set => SetProperty(ref _isCropCancelButtonEnabled, value);
        }

        public bool ToggleCropIcon
        {
            get => _toggleCropIcon;
            set => SetProperty(ref _toggleCropIcon, value);
        }

        public bool ToggleDeleteIcon
        {
            get => _toggleDeleteIcon;
            set => SetProperty(ref _toggleDeleteIcon, value);
        }

        public Visibility BrowseLoaderVisibility
        {
            get => _browseLoaderVisibility;
            set => SetProperty(ref _browseLoaderVisibility, value);
        }

        public string GameTitle
        {
            get => _gameTitle;
            set => SetProperty(ref _gameTitle, value);
        }

        /// <summary>
        /// True only while the game text is a title picked from the suggestion list.
        /// </summary>
        public bool IsGameNameSelected
        {
            get => _isGameNameSelected;
            set => SetProperty(ref _isGameNameSelected, value);
        }

        /// <summary>
        /// Visibility of the game name suggestion list.
        /// </summary>
        public Visibility ListVisibilty
        {
            get => _listVisibilty;
            set => SetProperty(ref _listVisibilty, value);
        }

        /// <summary>
        /// Every tag of the gallery, from the local tag table.
        /// </summary>
        public ObservableCollection<TagButton> TagButtonCollection
        {
            get => _tagButtonCollection;
            set => SetProperty(ref _tagButtonCollection, value);
        }

        public ObservableCollection<TagButton> SelectedTagButtonCollection { get; } = new ObservableCollection<TagButton>();

        public List<string> SelectedTags
        {
            get => _selectedTags;
            set => SetProperty(ref _selectedTags, value);
        }

        public bool IsSelectTagList
        {
            get => _isSelectTagList;
            set => SetProperty(ref _isSelectTagList, value);
        }

        public Visibility SelectTagsGridVisibility
        {
            get => _selectTagsGridVisibility;
            set => SetProperty(ref _selectTagsGridVisibility, value);
        }

        #endregion Public Properties

        #region Local Methods

        /// <summary>
        /// Takes a new picture: any earlier crop state is dropped and the native size is read from
        /// the file. A null or empty path changes nothing.
        /// </summary>
        public void SetImageDetails(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            try
            {
                using (var bitmap = new Bitmap(filePath))
                {
                    UserImgWidth = bitmap.Width;
                    UserImgHeight = bitmap.Height;
                    Height = bitmap.Height;
                }

                _cropRect = Rect.Empty;
                ShowCropUI = false;
                IsCropButtonClicked = false;
                IsCropButtonEnabled = false;
                FilePath = filePath;
                ToggleDeleteIcon = true;
            }
            catch (Exception ex)
            {
                this.LogError("Exception while SetImageDetails. Exception: " + ex, nameof(SetImageDetails));
            }
        }

        /// <summary>
        /// True when the picture already has exactly the configured size, so there is nothing to
        /// crop; also true while no picture is chosen.
        /// </summary>
        public bool HideCropIcon()
        {
            return string.IsNullOrEmpty(FilePath) || !ImageGalleryUtility.IsInvalidImageSize(UserImgWidth, UserImgHeight);
        }

        /// <summary>
        /// Keeps the crop rectangle, in displayed units, for CropImageExecute.
        /// </summary>
        public void SetUpdatedCropDetails(Rect cropRect)
        {
            _cropRect = cropRect;
        }

        /// <summary>
        /// Crops the picture to the kept rectangle, scaled from displayed units to native pixels,
        /// into a new file in the gallery temp folder, which becomes FilePath. On failure the
        /// picture stays as it was.
        /// </summary>
        public void CropImageExecute()
        {
            if (string.IsNullOrEmpty(FilePath) || _cropRect.IsEmpty)
            {
                return;
            }

            try
            {
                string croppedFilePath;
                using (var bitmap = new Bitmap(FilePath))
                {
                    var cropArea = new Rectangle
                    {
                        X = (int)Math.Round(_cropRect.Left * bitmap.Width / ViewPointWidth),
                        Y = (int)Math.Round(_cropRect.Top * bitmap.Height / ViewPointHeight),
                        Width = (int)Math.Round(_cropRect.Width * bitmap.Width / ViewPointWidth),
                        Height = (int)Math.Round(_cropRect.Height * bitmap.Height / ViewPointHeight)
                    };
                    croppedFilePath = Path.Combine(ImageGalleryUtility.GetGalleryCacheTempDirPath(), $"{Guid.NewGuid()}{Path.GetExtension(FilePath)}");
                    using (var croppedBitmap = bitmap.Clone(cropArea, bitmap.PixelFormat))
                    {
                        croppedBitmap.Save(croppedFilePath, ImageGalleryUtility.GetImageFileFormat(croppedFilePath));
                    }
                }

                // Empty when the cropped file is still over the size limit.
                croppedFilePath = ImageGalleryUtility.CompressImageIfNeeded(croppedFilePath);
                if (string.IsNullOrEmpty(croppedFilePath))
                {
                    return;
                }

                using (var cropped = new Bitmap(croppedFilePath))
                {
                    UserImgWidth = cropped.Width;
                    UserImgHeight = cropped.Height;
                    Height = cropped.Height;
                }

                FilePath = croppedFilePath;
                ShowCropUI = false;
                ToggleCropIcon = false;
            }
            catch (Exception ex)
            {
                this.LogInfo($"Failed to crop image: {ex.Message}", nameof(CropImageExecute));
            }
        }

        /// <summary>
        /// Removes the chosen picture and its crop state; the page shows the drop area again.
        /// </summary>
        public void DeleteImage()
        {
            FilePath = string.Empty;
            UserImgWidth = 0;
            UserImgHeight = 0;
            Height = 0;
            _cropRect = Rect.Empty;
            ShowCropUI = false;
            IsCropButtonClicked = false;
            IsCropButtonEnabled = false;
            IsCropCancelButtonEnabled = false;
            ToggleCropIcon = false;
            ToggleDeleteIcon = false;
        }

        /// <summary>
        /// Resets the page when it is left: picture, game name and tags.
        /// </summary>
        public void ClearViewData()
        {
            DeleteImage();
            BrowseLoaderVisibility = Visibility.Collapsed;
            GameTitle = string.Empty;
            IsGameNameSelected = false;
            ListVisibilty = Visibility.Collapsed;
            foreach (var button in SelectedTagButtonCollection)
            {
                button.IsSelected = false;
            }

            SelectedTagButtonCollection.Clear();
            SelectedTags = null;
            IsSelectTagList = false;
            SelectTagsGridVisibility = Visibility.Collapsed;
        }

        #endregion Local Methods
    }
}
