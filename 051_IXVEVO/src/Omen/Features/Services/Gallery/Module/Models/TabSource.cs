/*
 * Bindable model for one tab of uploaded wallpapers: a name, a badge image and an observable list
 * of GalleryUploadData that views bind to. The TabName and UserWallpapers getters swap a null
 * backing value for an empty one, so bindings never read null. DeleteImage, ModifyWallpaperDetails
 * and SortWallpapers work on the backing field directly, so the list must already exist, through
 * the getter or setter, before they run; otherwise the loop or sort meets null.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using IXVEVO.Omen.Features.Services.Gallery.Module.Properties;
using IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    public class TabSource : BindableBase
    {
        private string _tabName;
        private ObservableCollection<GalleryUploadData> _userWallpapers;
        private DrawingImage _badgeSource;
        public string TabName
        {
            get
            {
                // Null is replaced and stored as empty, so later reads return the same empty
                // string without raising a change notice.
                _tabName = _tabName ?? string.Empty;
                return _tabName;
            }
            set
            {
                _tabName = value;
                RaisePropertyChanged(nameof(TabName));
            }
        }       
        public DrawingImage BadgeSource
        {
            get => _badgeSource;
            set
            {
                _badgeSource = value;
                RaisePropertyChanged(nameof(BadgeSource));
            }
        }

        public ObservableCollection<GalleryUploadData> UserWallpapers
        {
            get
            {
                // The lazily created list raises no PropertyChanged, since it is built on first
                // read.
                _userWallpapers = _userWallpapers ?? new ObservableCollection<GalleryUploadData>();
                return _userWallpapers;
            }
            set
            {
                _userWallpapers = value;
                RaisePropertyChanged(nameof(UserWallpapers));
            }
        }

        public void DeleteImage(string imageId)
        {
            // Removing inside foreach only works because the loop breaks right after; another
            // MoveNext on the changed collection would throw InvalidOperationException.
            foreach (GalleryUploadData data in _userWallpapers)
            {
                // Only the first item whose ID matches is affected; an ID with no match leaves the
                // list untouched.
                if (data.ID == imageId)
                {
                    UserWallpapers.Remove(data);
                    break;
                }
            }
        }

        public void ModifyWallpaperDetails(string imageId, string imageState, long imageLikeCount, bool imageLikeStatus)
        {
            foreach (GalleryUploadData data in _userWallpapers)
            {
                if (data.ID == imageId)
                {
                    data.State = imageState;
                    data.LikeCount = imageLikeCount;
                    data.IsUserLiked = imageLikeStatus;
                    // Both texts are rebuilt from resource format strings with the title and the
                    // new count, so they match the values just set.
                    data.LikeCountTextReader = string.Format(Resources.LikeCountTextReader, data.Title, data.LikeCount);
                    data.LikeIconTextReader = string.Format(Resources.LikeIconTextReader, data.Title);
                    break;
                }
            }
        }

        public void SortWallpapers(bool descendingOrder = true)
        {
            // Orders by UpdatedAt; with the default true the largest UpdatedAt comes first.
            _userWallpapers.Sort(w => w.UpdatedAt, descendingOrder);
        }
    }
}
