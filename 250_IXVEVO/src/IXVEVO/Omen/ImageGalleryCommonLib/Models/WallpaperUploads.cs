/*
 * Holds one uploaded wallpaper, mapped to the service's JSON names through Newtonsoft attributes
 * on top of the WallpaperBase fields. GetProperties flattens it into a name-to-value dictionary,
 * reaching into checksStatus for the antivirus and hash check fields. The three SetProperty
 * overloads write values back by the same names, and the value's type (int, long or string) picks
 * the overload. A name that no case of the chosen overload matches is ignored without error. Every
 * check-field access goes through checksStatus, so it must be non-null: the constructor supplies
 * one, but if it is later set to null those accesses throw NullReferenceException.
 */
using ImageGalleryCommonLib.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.ImageGalleryCommonLib.Models
{
    /// <summary>
    /// Model class for Uploads.
    /// </summary>
    [Serializable]
    public class WallpaperUploads : WallpaperBase
    {
        private readonly AvCheck _avcheckobj;
        /// <summary>
        /// The Timestamp, Finding and Status setters below write through checksStatus, which is
        /// created here; the two separate check objects are not read.
        /// </summary>
        public WallpaperUploads()
        {
            this._avcheckobj = new AvCheck();
            // Creating checksStatus here lets GetProperties and the check-field setters run on a
            // freshly constructed object without first loading any JSON.
            this.checksStatus = new ChecksStatus();
            this._hashcheckobj = new HashCheck();
        }
        /// <summary>
        /// Author.
        /// </summary>
        [JsonProperty("author")]
        public string Author { get; set; } = string.Empty;

        /// <summary>
        /// GameName.
        /// </summary>
        [JsonProperty("game_name")]
        public string GameName { get; set; } = string.Empty;

        /// <summary>
        /// ImageDownloadUrl.
        /// </summary>
        [JsonProperty("image_download_url")]
        public string ImageDownloadUrl { get; set; } = string.Empty;

        /// <summary>
        /// ImageHash.
        /// </summary>
        [JsonProperty("image_hash")]
        public string ImageHash { get; set; } = string.Empty;

        /// <summary>
        /// ImageUploadUrl.
        /// </summary>
        [JsonProperty("image_upload_url")]
        public string ImageUploadUrl { get; set; } = string.Empty;

        /// <summary>
        /// PreviewHash.
        /// </summary>
        [JsonProperty("preview_hash")]
        public string PreviewHash { get; set; } = string.Empty;

        /// <summary>
        /// State.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; } = string.Empty;

        /// <summary>
        /// Thumbnail_key.
        /// </summary>
        [JsonProperty("thumbnail_key")]
        public string ThumbnailKey { get; set; } = string.Empty;

        /// <summary>
        ///  ID
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }

        /// <summary>
        /// Tags.
        /// </summary>
        [JsonProperty("tags")]
        public ObservableCollection<string> Tags { get; set; }

        /// <summary>
        /// UploadCheckStatus.
        /// </summary>
        [JsonProperty("checks_status")]
        public ChecksStatus checksStatus { get; set; }

        /// <summary>
        /// UploadStatus.
        /// </summary>
        public int UploadStatus { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <returns>Dictionary.</returns>
        public Dictionary<string, object> GetProperties()
      => 
        new Dictionary<string, object>
        {
            {"Author", Author},
            { "ChinaHost", ChinaHost},
            { "CreatedAt" , CreatedAt},
            { "Description" , Description},
            {"GameName" , GameName},
            { "GlobalHost" , GlobalHost},
            { "Height" , Height},
            { "ID" , ID},
            { "ImageCollectionId" , ImageCollectionId},
            { "ImageDownloadUrl" , ImageDownloadUrl},
            { "ImageHash" , ImageHash},
            { "WallpaperUrl" , WallpaperUrl},
            { "ImageUploadUrl" , ImageUploadUrl},
            { "LikeCount" , LikeCount},
            { "Name" , Name},
            { "UploadStatus" , UploadStatus},
            { "PreviewHash" , PreviewHash},
            { "PreviewKey" , PreviewKey},
            { "Size" , Size},
            { "State" , State},
            { "Tags" , Tags},
            { "ThumbnailFileHash" , ThumbnailFileHash},
            { "Title" , Title},
            { "UpdatedAt" , UpdatedAt},
            { "UserId" , UserId},
            { "Width" , Width},
            { "IsUserLiked" , IsUserLiked},
            { "Action", checksStatus._avCheck.Action},
            { "Bucket", checksStatus._avCheck.Bucket},
            { "FindingAvCheck", checksStatus._avCheck.FindingAvCheck},
            { "Key", checksStatus._avCheck.Key},
            { "StatusAvCheck", checksStatus._avCheck.StatusAvCheck},
            { "TimestampAvCheck", checksStatus._avCheck.TimestampAvCheck},
            { "StatusHashCheck", checksStatus._hashCheck.StatusHashCheck},
            { "Actualhash",checksStatus._hashCheck.Actualhash},
            { "FindingHashCheck", checksStatus._hashCheck.FindingHashCheck},
            { "TimestampHashCheck",checksStatus._hashCheck.TimestampHashCheck}
       
        };

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, int value)
        {
            // Handles only the int-typed names Width, Height, IsUserLiked and UploadStatus. Any
            // other name, including long or string ones such as Size or ID, falls through with no
            // effect, so the caller must pick the overload that matches the field's type.
            switch (propertyName)
            {
                case "Width":
                    Width = value;
                    break;
                case "Height":
                    Height = value;
                    break;
                // IsUserLiked is a bool passed in as an int: 0 gives false and any other value
                // gives true, so 1 and -1 both read as liked.
                case "IsUserLiked":
                    IsUserLiked = value != 0;
                    break;
                case "UploadStatus":
                    UploadStatus = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, long value)
        {
            // Covers the long-typed fields (size, the two times and the like count) plus the two
            // check timestamps. Passing Width here as a long does nothing, since that name is
            // handled only by the int overload.
            switch (propertyName)
            {
                case "Size":
                    Size = value;
                    break;
                case "CreatedAt":
                    CreatedAt = value;
                    break;
                case "UpdatedAt":
                    UpdatedAt = value;
                    break;
                case "LikeCount":
                    LikeCount = value;
                    break;
                // The check timestamps are written into the nested objects inside checksStatus
                // under the same keys GetProperties emits, so a value read from that dictionary
                // can be fed back here by its key.
                case "TimestampAvCheck":
                    checksStatus._avCheck.TimestampAvCheck = value;
                    break;
                case "TimestampHashCheck":
                    checksStatus._hashCheck.TimestampHashCheck = value;
                    break;
            }
        }

        readonly HashCheck _hashcheckobj;

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void SetProperty(string propertyName, string value)
        {
            // Takes every string-typed name GetProperties emits. Tags, an ObservableCollection,
            // has no case in any overload, so it is not restored through SetProperty.
            switch (propertyName)
            {
                // ID has no string.Empty default, unlike the other string properties here, so it
                // stays null until this case or the JSON id value sets it.
                case "ID":
                    ID = value;
                    break;
                case "Author":
                    Author = value;
                    break;
                case "Name":
                    Name = value;
                    break;
                case "Title":
                    Title = value;
                    break;
                case "Description":
                    Description = value;
                    break;
                case "GameName":
                    GameName = value;
                    break;
                case "ImageDownloadUrl":
                    ImageDownloadUrl = value;
                    break;
                case "ThumbnailFileHash":
                    ThumbnailFileHash = value;
                    break;
                case "WallpaperUrl":
                    WallpaperUrl = value;
                    break;
                case "ImageHash":
                    ImageHash = value;
                    break;
                case "ImageUploadUrl":
                    ImageUploadUrl = value;
                    break;
                case "GlobalHost":
                    GlobalHost = value;
                    break;
                case "ChinaHost":
                    ChinaHost = value;
                    break;
                case "ImageCollectionId":
                    ImageCollectionId = value;
                    break;
                case "PreviewKey":
                    PreviewKey = value;
                    break;
                case "PreviewHash":
                    PreviewHash = value;
                    break;
                // State is stored exactly as given, with no check against any fixed set of state
                // names.
                case "State":
                    State = value;
                    break;
                case "UserId":
                    UserId = value;
                    break;
                // Matching is exact and case-sensitive, so these keys must equal the GetProperties
                // keys character for character: for example Actualhash with a lowercase h, and
                // Action, Bucket and Key without an AvCheck suffix.
                case "FindingAvCheck":
                    checksStatus._avCheck.FindingAvCheck = value;
                    break;
                case "StatusAvCheck":
                    checksStatus._avCheck.StatusAvCheck = value;
                    break;
                case "Action":
                    checksStatus._avCheck.Action = value;
                    break;
                case "Bucket":
                    checksStatus._avCheck.Bucket = value;
                    break;
                case "Key":
                    checksStatus._avCheck.Key = value;
                    break;
                // Hash check fields land in checksStatus._hashCheck while the fields above land in
                // _avCheck, so both nested objects must exist inside checksStatus for these writes
                // to succeed.
                case "StatusHashCheck":
                    checksStatus._hashCheck.StatusHashCheck = value;
                    break;
                case "FindingHashCheck":
                    checksStatus._hashCheck.FindingHashCheck = value;
                    break;
                case "Actualhash":
                    checksStatus._hashCheck.Actualhash = value;
                    break;
            }
        }
    }
}
