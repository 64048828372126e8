/*
 * Models one wallpaper upload as a JSON-mapped object whose fields can be read and written by
 * name. GetProperties flattens this object, the members it inherits from WallpaperBase, and the
 * AvCheck and HashCheck results held by checksStatus into a single dictionary keyed by member
 * name. The three SetProperty overloads write values back using the same keys, and the value's
 * static type picks which overload runs. The constructor creates checksStatus, which GetProperties
 * and the check cases of SetProperty both dereference. WallpaperUploadsMetadataV2 binds the
 * generic metadata base to this type.
 */
using IXVEVO.Omen.Features.Services.Gallery.Common.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable()]
    public class WallpaperUploads : WallpaperBase
    {
        /// <summary>
        /// Not written by the check-related SetProperty cases, which target checksStatus. These
        /// are separate instances from the ones held by checksStatus.
        /// </summary>
        private readonly AvCheck _avcheckobj;
        private readonly HashCheck _hashcheckobj;
        /// <summary>
        /// Tags and ID are not set here, so a new object reports null for both, while the other
        /// string properties declared in this class start as string.Empty.
        /// </summary>
        public WallpaperUploads()
        {
            _avcheckobj = new AvCheck();
            checksStatus = new ChecksStatus();
            _hashcheckobj = new HashCheck();
        }
        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "author")]
        public string Author { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "game_name")]
        public string GameName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "image_download_url")]
        public string ImageDownloadUrl { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "image_hash")]
        public string ImageHash { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "image_upload_url")]
        public string ImageUploadUrl { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "preview_hash")]
        public string PreviewHash { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; } = string.Empty;

        /// <summary>
        /// No initializer, so Tags stays null until it is assigned or deserialized. No SetProperty
        /// overload has a Tags case, so it can only be changed through the property itself.
        /// </summary>
        [JsonProperty(PropertyName = "tags")]
        public ObservableCollection<string> Tags { get; set; }

        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; } = string.Empty;

        /// <summary>
        /// GetProperties and the check cases of SetProperty reach through this property into
        /// _avCheck and _hashCheck. If it is replaced with null, those paths throw
        /// NullReferenceException.
        /// </summary>
        [JsonProperty(PropertyName = "checks_status")]
        public ChecksStatus checksStatus { get; set; }
        /// <summary>
        /// Unlike the members above, it has no JsonProperty attribute, so it gets no snake_case
        /// JSON name. It is written only through the int SetProperty overload.
        /// </summary>
        public int UploadStatus { get; set; }

        /// <summary>
        /// Builds a new dictionary on each call. Tags is stored as the same collection instance, so
        /// later edits to it show through the returned entry. nameof keeps only the last
        /// identifier, so nested entries are keyed "Action", "Bucket", "Key", "StatusAvCheck",
        /// "Actualhash" and so on, not by full path. The collection initializer calls Add, so a new
        /// entry whose last name matches an existing key throws ArgumentException at run time.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            // Holds 37 entries: 27 from this object and its base, 6 from the AvCheck result and 4
            // from the HashCheck result.
            return new Dictionary<string, object>
            {
                { nameof(Author), Author },
                { nameof(ChinaHost), ChinaHost },
                { nameof(CreatedAt), CreatedAt },
                { nameof(Description), Description },
                { nameof(GameName), GameName },
                { nameof(GlobalHost), GlobalHost },
                { nameof(Height), Height },
                { nameof(ID), ID },
                { nameof(ImageCollectionId), ImageCollectionId },
                { nameof(ImageDownloadUrl), ImageDownloadUrl },
                { nameof(ImageHash), ImageHash },
                { nameof(WallpaperUrl), WallpaperUrl },
                { nameof(ImageUploadUrl), ImageUploadUrl },
                { nameof(LikeCount), LikeCount },
                { nameof(Name), Name },
                { nameof(UploadStatus), UploadStatus },
                { nameof(PreviewHash), PreviewHash },
                { nameof(PreviewKey), PreviewKey },
                { nameof(Size), Size },
                { nameof(State), State },
                { nameof(Tags), Tags },
                { nameof(ThumbnailFileHash), ThumbnailFileHash },
                { nameof(Title), Title },
                { nameof(UpdatedAt), UpdatedAt },
                { nameof(UserId), UserId },
                { nameof(Width), Width },
                { nameof(IsUserLiked), IsUserLiked },
                // checkstatus._avcheck
                { nameof(checksStatus._avCheck.Action), checksStatus._avCheck.Action },
                { nameof(checksStatus._avCheck.Bucket), checksStatus._avCheck.Bucket },
                { nameof(checksStatus._avCheck.FindingAvCheck), checksStatus._avCheck.FindingAvCheck },
                { nameof(checksStatus._avCheck.Key), checksStatus._avCheck.Key },
                { nameof(checksStatus._avCheck.StatusAvCheck), checksStatus._avCheck.StatusAvCheck },
                { nameof(checksStatus._avCheck.TimestampAvCheck), checksStatus._avCheck.TimestampAvCheck },
                //checksStatus._hashcheck
                { nameof(checksStatus._hashCheck.StatusHashCheck), checksStatus._hashCheck.StatusHashCheck },
                { nameof(checksStatus._hashCheck.Actualhash), checksStatus._hashCheck.Actualhash },
                { nameof(checksStatus._hashCheck.FindingHashCheck), checksStatus._hashCheck.FindingHashCheck},
                { nameof(checksStatus._hashCheck.TimestampHashCheck), checksStatus._hashCheck.TimestampHashCheck }
            };
        }

        /// <summary>
        /// Handles only int-valued keys. A name with no case here, such as "Size", or one that
        /// belongs to another overload, falls through the switch and changes nothing, without
        /// raising an error.
        /// </summary>
        public void SetProperty(string propertyName, int value)
        {
            switch (propertyName)
            {
                case nameof(Width):
                    Width = value;
                    break;
                case nameof(Height):
                    Height = value;
                    break;
                case nameof(IsUserLiked):
                    // Stored as a bool: 0 gives false, and any other value, e.g. 1 or -1, gives
                    // true.
                    IsUserLiked = value != 0;
                    break;
                case nameof(UploadStatus):
                    UploadStatus = value;
                    break;
            }
        }

        /// <summary>
        /// Overload choice follows the static type of the argument. SetProperty("Size", 1024) with
        /// an int literal binds to the int overload, which has no Size case, so nothing is stored;
        /// only 1024L reaches this method.
        /// </summary>
        public void SetProperty(string propertyName, long value)
        {
            switch (propertyName)
            {
                case nameof(Size):
                    Size = value;
                    break;
                case nameof(CreatedAt):
                    CreatedAt = value;
                    break;
                case nameof(UpdatedAt):
                    UpdatedAt = value;
                    break;
                case nameof(LikeCount):
                    LikeCount = value;
                    break;
                // The label is the bare name "TimestampAvCheck", which matches the key
                // GetProperties emits for the same value.
                case nameof(checksStatus._avCheck.TimestampAvCheck):
                    checksStatus._avCheck.TimestampAvCheck = value;
                    break;
                case nameof(checksStatus._hashCheck.TimestampHashCheck):
                    checksStatus._hashCheck.TimestampHashCheck = value;
                    break;
            }
        }

        /// <summary>
        /// Covers the string members. null is stored as given, so a property that starts as
        /// string.Empty can become null through here. Case labels must be unique at compile time,
        /// so a nested check property whose last name equaled a top-level one, such as "State",
        /// would not compile alongside it.
        /// </summary>
        public void SetProperty(string propertyName, string value)
        {
            switch (propertyName)
            {
                case nameof(ID):
                    ID = value;
                    break;
                case nameof(Author):
                    Author = value;
                    break;
                case nameof(Name):
                    Name = value;
                    break;
                case nameof(Title):
                    Title = value;
                    break;
                case nameof(Description):
                    Description = value;
                    break;
                case nameof(GameName):
                    GameName = value;
                    break;
                case nameof(ImageDownloadUrl):
                    ImageDownloadUrl = value;
                    break;
                case nameof(ThumbnailFileHash):
                    ThumbnailFileHash = value;
                    break;
                case nameof(WallpaperUrl):
                    WallpaperUrl = value;
                    break;
                case nameof(ImageHash):
                    ImageHash = value;
                    break;
                case nameof(ImageUploadUrl):
                    ImageUploadUrl = value;
                    break;
                case nameof(GlobalHost):
                    GlobalHost = value;
                    break;
                case nameof(ChinaHost):
                    ChinaHost = value;
                    break;
                case nameof(ImageCollectionId):
                    ImageCollectionId = value;
                    break;
                case nameof(PreviewKey):
                    PreviewKey = value;
                    break;
                case nameof(PreviewHash):
                    PreviewHash = value;
                    break;
                case nameof(State):
                    State = value;
                    break;
                case nameof(UserId):
                    UserId = value;
                    break;
                // These writes go to the AvCheck and HashCheck instances held by checksStatus, so
                // GetProperties reads the new values back, not the private _avcheckobj and
                // _hashcheckobj fields.
                case nameof(checksStatus._avCheck.FindingAvCheck):
                    checksStatus._avCheck.FindingAvCheck = value;
                    break;
                case nameof(checksStatus._avCheck.StatusAvCheck):
                    checksStatus._avCheck.StatusAvCheck = value;
                    break;
                case nameof(checksStatus._avCheck.Action):
                    checksStatus._avCheck.Action = value;
                    break;
                case nameof(checksStatus._avCheck.Bucket):
                    checksStatus._avCheck.Bucket = value;
                    break;
                case nameof(checksStatus._avCheck.Key):
                    checksStatus._avCheck.Key = value;
                    break;
                case nameof(checksStatus._hashCheck.StatusHashCheck):
                    checksStatus._hashCheck.StatusHashCheck = value;
                    break;
                case nameof(checksStatus._hashCheck.FindingHashCheck):
                    checksStatus._hashCheck.FindingHashCheck = value;
                    break;
                case nameof(checksStatus._hashCheck.Actualhash):
                    checksStatus._hashCheck.Actualhash = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Closes the generic metadata base over WallpaperUploads without adding members, giving it a
    /// concrete non-generic type marked [Serializable].
    /// </summary>
    [Serializable]
    public class WallpaperUploadsMetadataV2 : BaseMetadataV2<WallpaperUploads>
    {

    }
}
